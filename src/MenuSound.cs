/*
 * Builds and drives the menu's audio: one looping background source, plus one AudioSource for each
 * flow sound that SoundLoader describes, all added to this GameObject in Awake. Awake stores each
 * flow source twice. It goes into m_flowSound, keyed like SoundLoader's hash, for lookup by name.
 * It also goes into m_audioSource, with its base volume at the same index in m_volume, so the
 * reset methods can rescale every source. Each final volume is the base volume times
 * SoundLoader.m_totalVolume times a category factor, m_flowVolume or m_bkMusicVolume. Background
 * playback needs reloadBackgroundAudio before playBackgroundAudio, since Awake creates that source
 * without a clip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuSound : SingletonMonoBehaviour<MenuSound> {
    private bool m_release;

    private SoundLoader m_soundLoaderRef;
    /// <summary>
    /// SoundLoader's table of FlowSound entries; its keys are also the keys of m_flowSound.
    /// </summary>
    private Hashtable m_flowSoundDataRef;

    private BackgroundSound m_bkSoundRef;
    private AudioSource m_bkSoundSource;
    private Hashtable m_flowSound;
    /// <summary>
    /// Base volume of each flow sound, kept at the same index as its source in m_audioSource; the
    /// rescale loops rely on the two lists staying in step.
    /// </summary>
    private List<float> m_volume;
    private List<AudioSource> m_audioSource;
    private bool notLoadSound;

    protected override void Awake() {
        base.Awake();

        m_release = false;
        m_flowSound = new Hashtable();
        m_volume = new List<float>();
        m_audioSource = new List<AudioSource>();

        m_bkSoundSource = gameObject.AddComponent<AudioSource>();
        m_bkSoundSource.playOnAwake = false;

        m_soundLoaderRef = SingletonClass<SoundLoader>.Singleton;
        m_bkSoundRef = m_soundLoaderRef.getBKSound();
        m_flowSoundDataRef = m_soundLoaderRef.getFlowSoundHash();

        AudioSource source;
        FlowSound data;

        // Example: a FlowSound with m_volume 0.5, a total factor of 1.0 and a flow factor of 0.8
        // gets volume 0.4, and an m_loop above 0 makes it loop.
        foreach (DictionaryEntry elem in m_flowSoundDataRef) {
            data = (FlowSound)elem.Value;
            source = gameObject.AddComponent<AudioSource>();
            if (!notLoadSound) {
                source.clip = SingletonMonoBehaviour<SoundDB>.Singleton.GetSound(data.m_file);
            }
            source.playOnAwake = false;
            source.loop = (data.m_loop > 0);
            source.volume = data.m_volume * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume;
            source.Stop();

            m_volume.Add(data.m_volume);
            m_audioSource.Add(source);
            m_flowSound.Add(elem.Key, source);
        }
    }

    public void setOptionSound() {
        m_soundLoaderRef.setOption();
        reloadBackgroundAudio();
    }

    /// <summary>
    /// Reapplies options and rescales every flow source, then makes sure the first source in
    /// m_audioSource is playing; that is whichever entry the Hashtable enumerated first in Awake,
    /// not a chosen name.
    /// </summary>
    public void resetFlow() {
        m_soundLoaderRef.setOption();
        for (int i = 0; i < m_audioSource.Count; i++) {
            m_audioSource[i].volume = m_volume[i] * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume;
        }
        if (!m_audioSource[0].isPlaying) {
            m_audioSource[0].Play();
        }
    }

    /// <summary>
    /// Same rescale as resetFlow, without starting any playback.
    /// </summary>
    public void resetFlowInitial() {
        m_soundLoaderRef.setOption();
        for (int i = 0; i < m_audioSource.Count; i++) {
            m_audioSource[i].volume = m_volume[i] * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume;
        }
    }

    public void resetAll() {
        m_soundLoaderRef.setOption();
        for (int i = 0; i < m_audioSource.Count; i++) {
            m_audioSource[i].volume = m_volume[i] * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume;
        }
        reloadBackgroundAudio();
    }

    private void Start() {

    }

    private void Update() {

    }


    /// <summary>
    /// Reloads the clip and volume of every flow sound without changing its play state; keys with
    /// no source in m_flowSound are skipped.
    /// </summary>
    public void resetAudioSource() {
        AudioSource source;
        FlowSound data;

        foreach (DictionaryEntry elem in m_flowSoundDataRef) {
            data = (FlowSound)elem.Value;
            source = (AudioSource)m_flowSound[elem.Key];
            if (source == null) {
                continue;
            }
            if (!notLoadSound) {
                source.clip = SingletonMonoBehaviour<SoundDB>.Singleton.GetSound(data.m_file);
            }
            source.volume = data.m_volume * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume;
        }
    }

    /// <summary>
    /// Like resetAudioSource, but also plays every source, so all flow sounds start together.
    /// </summary>
    public void reloadAudioSource() {
        AudioSource source;
        FlowSound data;

        foreach (DictionaryEntry elem in m_flowSoundDataRef) {
            data = (FlowSound)elem.Value;
            source = (AudioSource)m_flowSound[elem.Key];
            if (source == null) {
                continue;
            }
            if (!notLoadSound) {
                source.clip = SingletonMonoBehaviour<SoundDB>.Singleton.GetSound(data.m_file);
            }
            source.volume = data.m_volume * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume;
            source.Play();
        }
    }
    /// <summary>
    /// Returns null for an unknown name; playAudioSource likewise does nothing for one.
    /// </summary>
    public AudioSource getAudioSource(string name) {
        if (m_flowSound.ContainsKey(name)) {
            return (AudioSource)m_flowSound[name];
        }
        return null;
    }

    public void playAudioSource(string name) {
        if (m_flowSound.ContainsKey(name)) {
            ((AudioSource)m_flowSound[name]).Play();
        }
    }

    /// <summary>
    /// Fills in the clip and volume that Awake leaves unset on the background source, and forces
    /// looping whatever the BackgroundSound data says.
    /// </summary>
    public void reloadBackgroundAudio() {

        if (!notLoadSound) {
            m_bkSoundSource.clip = SingletonMonoBehaviour<SoundDB>.Singleton.GetSound(m_bkSoundRef.m_file);
        }
        m_bkSoundSource.volume = m_bkSoundRef.m_volume * SoundLoader.m_totalVolume * SoundLoader.m_bkMusicVolume;
        m_bkSoundSource.loop = true;
    }

    public void playBackgroundAudio() {
        m_bkSoundSource.Play();
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        release();
    }

    void OnApplicationQuit() {
        release();
    }
    private void release() {
        if (m_release) {
            m_release = false;
        }
    }

    /// <summary>
    /// Rescales background and flow volumes from the current SoundLoader factors, without calling
    /// setOption or reloading clips.
    /// </summary>
    public void resetSoundVolume() {
        m_bkSoundSource.volume = m_bkSoundRef.m_volume * SoundLoader.m_totalVolume * SoundLoader.m_bkMusicVolume;
        for (int i = 0; i < m_audioSource.Count; i++) {
            m_audioSource[i].volume = m_volume[i] * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume;
        }
    }
}
