/*
 * Drives the settings screen. While enabled, it shows the menu's setting panel and subscribes its
 * handlers to named Messenger events. When disabled, it saves player data, hides the panel and
 * removes those same handlers. Each toggle handler writes one PlayerData2 preference and plays a
 * button sound. Cloud backup shows a connecting prompt and starts the sync flow on the client
 * object.
 */
using UnityEngine;


public class SettingPage : MonoBehaviour 
{
	public  SettingPage(){
	}
	void Start() {}
	void Update() {}

    void OnEnable()
    {
		UIMenuUnit.Singleton.Setting.SetActive(true);

		//----
        Messenger.AddListener<bool>("AudioMusicSetting", AudioMusicSetting);
        Messenger.AddListener<bool>("AudioEffectSetting", AudioEffectSetting);
        Messenger.AddListener<bool>("ControlSetting", ControlSetting);
        Messenger.AddListener<bool>("VibrationSetting", VibrationSetting);
        Messenger.AddListener("SettingCloudBackup", CloudBackup);
        UIProxy.Inst.Setting_Init();
	}    
    void OnDisable()
    {
		PlayerData2.Singleton.Save();
		// The singleton is checked before use because it may already be gone when this object is
		// disabled.
		if (UIMenuUnit.Singleton)
		{
			UIMenuUnit.Singleton.Setting.SetActive(false);
		}
        //---
        Messenger.RemoveListener<bool>("AudioMusicSetting", AudioMusicSetting);
        Messenger.RemoveListener<bool>("AudioEffectSetting", AudioEffectSetting);
        Messenger.RemoveListener<bool>("ControlSetting", ControlSetting);
        Messenger.RemoveListener<bool>("VibrationSetting", VibrationSetting);
        Messenger.RemoveListener("SettingCloudBackup", CloudBackup);
    }

    private void AudioMusicSetting(bool enable)
    {
		PlayerData2.Singleton.AudioMusic = enable;
		MenuSound.Singleton.playAudioSource("ButtonEnter");
    }

    private void AudioEffectSetting(bool enable)
    {
		PlayerData2.Singleton.AudioEffect = enable;
        MenuSound.Singleton.playAudioSource("ButtonEnter");
    }

    private void ControlSetting(bool enable)
    {
        // Any change here marks the control mode as chosen by the player.
        PlayerData2.Singleton.IsFirstSetOperating = false;
        // true selects Rotation, false selects TouchScreen.
        PlayerData2.Singleton.Ctrl = enable ? PlayerData2.CtrlType.Rotation : PlayerData2.CtrlType.TouchScreen;
        MenuSound.Singleton.playAudioSource("ButtonMove");
    }

    private void VibrationSetting(bool enable)
    {
        PlayerData2.Singleton.VibrationEffect = enable;
        MenuSound.Singleton.playAudioSource("ButtonMove");
    }
    
    private void CloudBackup()
    {
        // The earlier confirm callback is cleared so the connecting prompt cannot trigger it.
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CONNECTING, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

        SRMGameClient.Singleton.StartCoroutine(SnycPlayerData.Singleton.flow());
    }

    private void AnyKeyDown(bool enable)
    {
        if (!UIProxy.Inst.Setting_IsOperatingExplanationOnTVTimelineEnd())
        {
            UIProxy.Inst.Setting_ShowOperatingExplanationOnTV(true, 1);
        }
        else
        {
            MenuCore.Singleton.GoToState(MenuCore.State.MainMenu, 0.1f, false);    
        }
    }
}
