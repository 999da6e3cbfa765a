/*
 * Runs the settings screen: four on/off toggle pairs for music, sound effects, control mode and
 * vibration, a cloud backup button, and a hidden tap gesture that opens a debug HUD. Start sets
 * each pair from PlayerData2. While the page is enabled, any change on an "On" toggle is broadcast
 * through Messenger. Five taps on the touch collider within three seconds, with music and effects
 * off and control set to Rotation, turn the debug HUD on for three seconds. Update times this
 * through touchCounter, touchTimer and showFlag.
 */
using UnityEngine;

public class UILogicSettingPage : UILogicBase
{
    [SerializeField]
    UITimeLine m_All;
    [SerializeField]
    UIToggle m_MusicOn;
    [SerializeField]
    UIToggle m_MusicOff;
    [SerializeField]
    UIToggle m_SoundEffectOn;
    [SerializeField]
    UIToggle m_SoundEffectOff;
    [SerializeField]
    UIToggle m_OperationOn;
    [SerializeField]
    UIToggle m_OperationOff;
    [SerializeField]
    UIToggle m_VibrationOn;
    [SerializeField]
    UIToggle m_VibrationOff;
    [SerializeField]
    GameObject m_touchCollider;
    [SerializeField]
    GameObject m_cloudCollider;
    [SerializeField]
    GameObject m_cloudRedTip;
    /// <summary>
    /// Taps counted by CounterAdd; Update sets it back to zero when the window lapses or the HUD
    /// opens.
    /// </summary>
    private int touchCounter;
    /// <summary>
    /// Real time at which the current tap window or HUD display began.
    /// </summary>
    private float touchTimer;
    private bool showFlag;

    void Start()
    {
        // Each pair gets opposite startsActive values, so exactly one of On and Off starts
        // selected; for control, Rotation maps to On.
        SetAudioMusicStartsActive(SingletonClass<PlayerData2>.Singleton.AudioMusic);
        SetAudioEffectStartsActive(SingletonClass<PlayerData2>.Singleton.AudioEffect);
        SetControlStartsActive((SingletonClass<PlayerData2>.Singleton.Ctrl == PlayerData2.CtrlType.Rotation) ? true : false);
        SetVibrationStartsActive(SingletonClass<PlayerData2>.Singleton.VibrationEffect);
        UIEventListener.Get(m_touchCollider).onClick = CounterAdd;
        UIEventListener.Get(m_cloudCollider).onClick = CloudBackup;
    }

    void Update()
    {
        if (!showFlag)
        {
            // While no tap has landed, the window start follows the clock, so the three seconds
            // count from about the first tap.
            if (touchCounter == 0)
            {
                touchTimer = Time.realtimeSinceStartup;
            }

            // Example: taps at 0.2 s, 0.8 s, 1.5 s, 2.1 s and 2.6 s reach five before 3 s and open
            // the HUD; a gap longer than 3 s sets the count back to zero.
            if (Time.realtimeSinceStartup - touchTimer > 3.0f)
            {
                touchTimer = Time.realtimeSinceStartup;
                touchCounter = 0;
            }
            else if(touchCounter >= 5)
            {
                touchTimer = Time.realtimeSinceStartup;
                touchCounter = 0;
                showFlag = true;
                SingletonMonoBehaviour<DebugConfig>.Singleton.EnableDebugInfoHud(true);
            }
        }
        else
        {
            // The HUD stays three seconds from when it opened, then closes and tap counting starts
            // over.
            if (Time.realtimeSinceStartup - touchTimer > 3.0f)
            {
                showFlag = false;
                SingletonMonoBehaviour<DebugConfig>.Singleton.EnableDebugInfoHud(false);
            }
        }
    }

    void OnEnable()
    {
        base.OnEnable();
        // Only the "On" toggle of each pair is hooked; MyChangeFunc tells them apart by
        // UIToggle.current.
        EventDelegate.Add(this.m_MusicOn.onChange, new EventDelegate.Callback(MyChangeFunc));
        EventDelegate.Add(this.m_SoundEffectOn.onChange, new EventDelegate.Callback(MyChangeFunc));
        EventDelegate.Add(this.m_OperationOn.onChange, new EventDelegate.Callback(MyChangeFunc));
        EventDelegate.Add(this.m_VibrationOn.onChange, new EventDelegate.Callback(MyChangeFunc));
    }

    void OnDisable()
    {
        base.OnDisable();
        // Removes the same callbacks OnEnable added, so handlers do not pile up across enable
        // cycles.
        EventDelegate.Remove(this.m_MusicOn.onChange, new EventDelegate.Callback(MyChangeFunc));
        EventDelegate.Remove(this.m_SoundEffectOn.onChange, new EventDelegate.Callback(MyChangeFunc));
        EventDelegate.Remove(this.m_OperationOn.onChange, new EventDelegate.Callback(MyChangeFunc));
        EventDelegate.Remove(this.m_VibrationOn.onChange, new EventDelegate.Callback(MyChangeFunc));
        // Leaving the page also closes any open HUD; the singleton is null-checked here, though
        // Update calls it directly.
        showFlag = false;
        if (SingletonMonoBehaviour<DebugConfig>.Singleton != null)
        {
            SingletonMonoBehaviour<DebugConfig>.Singleton.EnableDebugInfoHud(false);
        }
    }

    void CounterAdd(GameObject buttton)
    {
        // A tap counts only when music and effects are both off and control is Rotation; any other
        // tap is ignored.
        if (!SingletonClass<PlayerData2>.Singleton.AudioMusic && !SingletonClass<PlayerData2>.Singleton.AudioEffect && SingletonClass<PlayerData2>.Singleton.Ctrl == PlayerData2.CtrlType.Rotation)
            touchCounter++;
    }

    void CloudBackup(GameObject buttton)
    {
        // Clears the cloud data flag, refreshes the top-menu tip, then hides this page's tip from
        // the now-false flag before broadcasting the backup event.
        SingletonClass<PlayerData2>.Singleton.IsDownloadCloudBackupdata = false;

        UIProxy.Inst.TOP_RefreshTopMenuRedTip();

        m_cloudRedTip.SetActive(SingletonClass<PlayerData2>.Singleton.IsDownloadCloudBackupdata);

        Messenger.Broadcast("SettingCloudBackup");

    }
    public void Init()
    {
        // Shows the red tip when cloud backup data is flagged, then restarts the page timeline
        // from frame 0.
        m_cloudRedTip.SetActive(SingletonClass<PlayerData2>.Singleton.IsDownloadCloudBackupdata);

        m_All.GotoAndStop(0);
        m_All.Play();
    }

    public void SetAudioMusicStartsActive(bool enable)
    {
        m_MusicOn.startsActive = enable;
        m_MusicOff.startsActive = !enable;
    }
    public void SetAudioEffectStartsActive(bool enable)
    {
        m_SoundEffectOn.startsActive = enable;
        m_SoundEffectOff.startsActive = !enable;
    }
    public void SetControlStartsActive(bool enable)
    {
        m_OperationOn.startsActive = enable;
        m_OperationOff.startsActive = !enable;
    }
    public void SetVibrationStartsActive(bool enable)
    {
        m_VibrationOn.startsActive = enable;
        m_VibrationOff.startsActive = !enable;
    }

    public void MyChangeFunc()
    {
        // The value sent is the On toggle's state, so true means the setting was switched on.
        if (UIToggle.current == m_MusicOn)
        {
            Messenger.Broadcast<bool>("AudioMusicSetting", UIToggle.current.value);
        }
        else if (UIToggle.current == m_SoundEffectOn)
        {
            Messenger.Broadcast<bool>("AudioEffectSetting", UIToggle.current.value);
        }
        else if (UIToggle.current == m_OperationOn)
        {
            Messenger.Broadcast<bool>("ControlSetting", UIToggle.current.value);
        }
        else if (UIToggle.current == m_VibrationOn)
        {
            Messenger.Broadcast<bool>("VibrationSetting", UIToggle.current.value);
        }
    }
}
