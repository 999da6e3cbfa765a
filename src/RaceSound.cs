/*
 * Drives race audio, with every AudioSource attached to the main camera's GameObject. Awake adds
 * one looping track per TrackType and one source per entry in SoundLoader's flow-sound table. It
 * keys those sources by name and keeps parallel lists of the sources and their base volumes. Each
 * effective volume is the entry's base volume times SoundLoader's static total volume and category
 * volume, so the reset methods must be called to reapply it after those statics change. Track 0
 * holds either the stage BGM, loaded from StageData, or the result and end music loaded by stage
 * name. Update plays "Boost" when the boost UI state changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RaceSound : MonoBehaviour
{
    //音频轨
    public enum TrackType
    {
        /// <summary>
        /// Also used directly as index 0 of m_audioTrack. Max is the track count and sizes that
        /// array.
        /// </summary>
        Background = 0,
        Max,
    }

    private enum Fade
    {
        In = 0,
        Out,
    }

    //release_track
    private bool m_release = false;

    //AudioSources
    private AudioSource[] m_audioTrack = null;

    //soundloader
    private SoundLoader m_soundLoaderRef = null;
    private BackgroundSound m_bkSoundRef = null;
    private FlowSound m_flowSoundRef = null;

    //state
    private int m_lastBoostState = 0;

    //@scene sound
    private AudioSource m_sceneSound = null;
    private AudioSource m_sceneSound2 = null;

    //@是否关闭全局音效
    private bool m_isFlowClose = false;

    //@是否加载音效
    private bool notLoadSound = false;

    //@ui sound track
    private List<AudioSource> m_audioSource;
    private List<float> m_audioVolum;

    //流程音效
    private Hashtable m_flowSoundDataRef = null;
    private Hashtable m_flowSound = null;

    void Awake()
    {
        m_audioTrack = new AudioSource[(int)TrackType.Max];
        // Requires Camera.main to exist when Awake runs.
        GameObject gamePlayer = Camera.main.gameObject;
        for (int ii = 0; ii < (int)TrackType.Max; ++ii)
        {
            m_audioTrack[ii] = gamePlayer.AddComponent<AudioSource>();
            m_audioTrack[ii].playOnAwake = false;
            m_audioTrack[ii].loop = true;
            m_audioTrack[ii].volume = 0.5f;
        }

        // m_bkSoundRef is the loader's own BackgroundSound instance, so a later loadBKSound
        // changes the fields read here.
        m_soundLoaderRef = SoundLoader.Singleton;

        //@
        m_bkSoundRef = m_soundLoaderRef.getBKSound();

        m_release = false;

        m_audioSource = new List<AudioSource>();
        m_audioVolum = new List<float>();
        m_flowSound = new Hashtable();
        m_flowSoundDataRef = m_soundLoaderRef.getFlowSoundHash();
        AudioSource src;
        FlowSound flow_sound;
        // A source is created only for entries already loaded into the table when Awake runs.
        // m_audioSource and m_audioVolum stay index-aligned, because each pass appends to both.
        foreach (DictionaryEntry ds in m_flowSoundDataRef)
        {
            flow_sound = (FlowSound)ds.Value;
            src = gamePlayer.AddComponent<AudioSource>();
            if (!notLoadSound)
            {
                src.clip = SoundDB.Singleton.GetSound(flow_sound.m_file);
            }
            src.playOnAwake = false;
            // Any m_loop above 0 turns looping on.
            src.loop = flow_sound.m_loop > 0 ? true : false;
            // For example, base 0.5 with total 0.5 and flow 0.5 gives 0.5 × 0.5 × 0.5 = 0.125.
            src.volume = flow_sound.m_volume * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume;
            src.Stop();
            m_audioSource.Add(src);
            m_audioVolum.Add(flow_sound.m_volume);
            m_flowSound.Add(ds.Key, src);
        }

        reloadBackgroundAudio();
    }

    /// <summary>
    /// Recomputes every flow source from its stored base volume, which also restores sources that
    /// closePlay set to 0.
    /// </summary>
    public void flowVolumeReset()
    {
        for (int ii = 0; ii < m_audioSource.Count; ++ii)
        {
            m_audioSource[ii].volume = m_audioVolum[ii] * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume;
        }
    }

    void Start()
    {
        // Records the starting state, so the first Update does not treat it as a change.
        m_lastBoostState = PhysicsInterface.getBoostUIState(0);
    }

    void Update()
    {
        int current_boost_state = PhysicsInterface.getBoostUIState(0);
        // Boost plays only on the frame the state changes to 2, not on every frame it stays 2.
        if (m_lastBoostState != current_boost_state)
        {
            //加速过程的声音调用的时ＵＩ端加速状态的变化
            if (current_boost_state == 2)
            {
                play("Boost");
            }
        }

        m_lastBoostState = current_boost_state;
    }

    public void closeFlow()
    {
        m_isFlowClose = true;
    }

    public void openFlow()
    {
        m_isFlowClose = false;
    }

    //关闭章节音效
    public void closeSceneSound()
    {
        if (m_sceneSound != null)
        {
            m_sceneSound.Pause();
            if (m_sceneSound2 != null)
            {
                m_sceneSound.Pause();
                m_sceneSound2.Pause();
            }
        }

    }

    //打开章节音效
    public void openSceneSound()
    {
        if (m_sceneSound != null)
        {
            m_sceneSound.Play();
            if (m_sceneSound2 != null)
            {
                m_sceneSound.Play();
                m_sceneSound2.Play();
            }
        }
    }



    //@reset all
    public void resetAll()
    {
        //flow
        flowVolumeReset();

        //scene
        resetScene();

        //sound loader
        m_soundLoaderRef.setOption();

        //background
        reloadBackgroundAudio();
    }
    //@reset flow
    public void resetFlow()
    {
        //flow
        flowVolumeReset();

        //sound loader
        m_soundLoaderRef.setOption();
        
        // Win is started only if it is not already playing, so repeated resets do not restart it.
        if (!isplay("Win"))
        {
            play("Win");
        }
        //scene
        resetScene();
    }
    //@reset scene sound
    public void resetScene()
    {
        if (m_sceneSound != null)
        {
            // With only the first scene source set, it gets 1.5 × total × flow. For example, 1.5 ×
            // 0.5 × 0.5 = 0.375.
            m_sceneSound.volume = 1.5f * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume;

            if (m_sceneSound2 != null)
            {
                // When a second scene source exists, the first gets a factor of 5 instead of 1.5.
                // With the default statics that is 1.25, and the second source gets 0.25.
                m_sceneSound.volume = 5f * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume;
                m_sceneSound2.volume = 1f * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume;
            }
        }
    }

    //@reset flow sound
    public void resetFlowInitial()
    {
        //sound loader
        m_soundLoaderRef.setOption();

        // Applies the same scene volumes as resetScene, but only after setOption has run.
        if (m_sceneSound != null)
        {
            m_sceneSound.volume = 1.5f * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume;

            if (m_sceneSound2 != null)
            {
                m_sceneSound.volume = 5f * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume;
                m_sceneSound2.volume = 1f * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume;
            }
        }
    }
    //@set option sound
    public void setOptionSound()
    {
        m_soundLoaderRef.setOption();
        reloadBackgroundAudio();
    }

    public void play(string name)
    {
        // Names that are not in the table are ignored, as in all the per-name methods below.
        if (m_flowSound.ContainsKey(name))
            ((AudioSource)m_flowSound[name]).Play();
    }

    /// <summary>
    /// Mutes the source without stopping it. flowVolumeReset brings the volume back.
    /// </summary>
    public void closePlay(string name)
    {
        if (m_flowSound.ContainsKey(name))
        {
            ((AudioSource)m_flowSound[name]).volume = 0;
        }
    }

    public bool isplay(string name)
    {
        if (m_flowSound.ContainsKey(name))
            return ((AudioSource)m_flowSound[name]).isPlaying;
        else
            return false;
    }
    public void pause(string name)
    {
        if (m_flowSound.ContainsKey(name))
            ((AudioSource)m_flowSound[name]).Pause();
    }
    public void stop(string name)
    {
        if (m_flowSound.ContainsKey(name))
            ((AudioSource)m_flowSound[name]).Stop();
    }
    //@自由流程声音

    //@点过终点后播放声音
    public void playResultMusic(string name)
    {
        // Updates the shared BackgroundSound in place. If no block matches name, track 0 reuses
        // the previous file and volume.
        m_soundLoaderRef.loadBKSound(Common.GameDataPath + "Script/sound/race/background_sound.txt", name);
        if (!notLoadSound)
        {
            m_audioTrack[0].clip = SoundDB.Singleton.GetSound(m_bkSoundRef.m_file);
        }
        m_audioTrack[0].volume = m_bkSoundRef.m_volume * SoundLoader.m_totalVolume * SoundLoader.m_bkMusicVolume;
        // Plays once, whereas playEndMusic sets the same track to loop.
        m_audioTrack[0].loop = false;
        m_audioTrack[0].Play();
    }

    //@点过终点后播放声音
    public void playEndMusic(string name)
    {
        m_soundLoaderRef.loadBKSound(Common.GameDataPath + "Script/sound/race/background_sound.txt", name);
        if (!notLoadSound)
        {
            m_audioTrack[0].clip = SoundDB.Singleton.GetSound(m_bkSoundRef.m_file);
        }
        m_audioTrack[0].volume = m_bkSoundRef.m_volume * SoundLoader.m_totalVolume * SoundLoader.m_bkMusicVolume;
        m_audioTrack[0].loop = true;
        m_audioTrack[0].Play();
    }
    public bool isMusicPlay()
    {
        if (m_audioTrack[0].isPlaying)
            return true;
        else
            return false;
    }
    /// <summary>
    /// Overwrites the shared BackgroundSound with the stage BGM and volume from StageData. The clip
    /// is read from disk by GetBGMSound, which blocks until loaded. It does not start playback.
    /// </summary>
    public void reloadBackgroundAudio()
    {
        //初始化播放音频
        if (!notLoadSound)
        {
            m_bkSoundRef.m_file = StageData.Singleton.m_BGM;
            m_bkSoundRef.m_volume = StageData.Singleton.m_BGMVolume;
            m_audioTrack[0].clip = SoundDB.Singleton.GetBGMSound(m_bkSoundRef.m_file);
        }
        m_audioTrack[0].volume = m_bkSoundRef.m_volume * SoundLoader.m_totalVolume * SoundLoader.m_bkMusicVolume;
    }

    //@wait for swithing
    public void playBackgroundAudio()
    {
        // Plays whatever clip track 0 last received.
        m_audioTrack[0].Play();
    }

    /// <summary>
    /// OnDisable, OnDestroy and OnApplicationQuit all go through release, so calling it more than
    /// once has no further effect.
    /// </summary>
    void OnDisable()
    {
        release();
    }
    void OnDestroy()
    {
        release();
    }
    void OnApplicationQuit()
    {
        release();
    }
    private void release()
    {
        if (m_release)
        {
            m_release = false;
        }
    }
}
