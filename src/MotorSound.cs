/*
 * Plays a motorcycle's engine sounds on five AudioSources attached to the main camera, one for
 * each EngineSound.EngineType in enum order. While enabled, Update picks tracks each frame from
 * physics state and race flags and calls playTrack, which switches a track's state. updateVolume
 * then steps every fading track's level toward its target and writes the scaled volume. Levels
 * live in m_trackVolume and are scaled by SoundLoader's total and flow factors, plus the engine
 * factor for every track except skid. Sound starts only after setEnable(true), and pauseEginVolume
 * freezes all fading.
 */
using UnityEngine;

public class MotorSound : MonoBehaviour {
    private enum PlayedStatus {
        Fadein,
        Normal,
        Fadeout,
        Stop,
        Max
    }

    private bool m_release;
    private bool m_enable;
    private AudioSource[] m_audioTrack; // 0: standby, 1: runing, 2: maxspeed, 3: skid, 4: boost
    /// <summary>
    /// Fade state of each track, set by playTrack and advanced by updateVolume.
    /// </summary>
    private PlayedStatus[] m_trackPlayed;
    /// <summary>
    /// Unscaled level of each track, from 0 up to its EngineSound m_volume.
    /// </summary>
    private float[] m_trackVolume;

    // reference.
    private EngineSound[] m_engineSoundRef;

    private int m_end;
    private bool notLoadSound;

    private float m_driftAngle;
    /// <summary>
    /// Engine volume factor seen on the last fade step; a change while no fade is in progress
    /// triggers the rescale at the end of updateVolume.
    /// </summary>
    private float m_headsetValue = 1.0f;

    /// <summary>
    /// Set once the skid track has started, so updateVolume can leave the engine factor out of that
    /// track; -1 until then.
    /// </summary>
    private int m_saveSkidIndex = -1;

    private void Awake() {
        m_audioTrack = new AudioSource[5];
        m_trackPlayed = new PlayedStatus[5];
        m_trackVolume = new float[5];

        // 1 when the current motor is the last index below MotorMax, which selects the alternate
        // engine sound set; otherwise 0.
        int FrequentlyUseOrNot = (SingletonClass<PlayerData2>.Singleton.CurMotor == (SingletonClass<GameConfig>.Singleton.MotorMax - 1)) ? 1 : 0;

        m_engineSoundRef = SingletonClass<SoundLoader>.Singleton.getEngineSound(FrequentlyUseOrNot);

        GameObject target = Camera.main.gameObject;

        // The arrays above have 5 slots; this loop fills them up to EngineType.Max, and every
        // other loop here uses the same bound.
        for (int i = 0; i < (int)EngineSound.EngineType.Max; i++) {
            m_audioTrack[i] = target.AddComponent<AudioSource>();
            if (!notLoadSound) {
                m_audioTrack[i].clip = SingletonMonoBehaviour<SoundDB>.Singleton.GetSound(m_engineSoundRef[i].m_file);
            }
            m_audioTrack[i].playOnAwake = false;
            m_audioTrack[i].loop = (m_engineSoundRef[i].m_loop > 0);
            m_audioTrack[i].volume = 0.0f;

            m_trackPlayed[i] = PlayedStatus.Stop;
            m_trackVolume[i] = 0.0f;
        }
        m_release = false;
        m_enable = false;

        // Drift angle above which Update starts the skid track, taken from the current vehicle's
        // config.
        m_driftAngle = SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(SingletonClass<PlayerData2>.Singleton.CurMotor).driftAngle;
    }

    public void setEnable(bool enable) {
        m_enable = enable;
    }

    /// <summary>
    /// Play requests restart a track only from Stop or Fadeout, so repeated calls every frame do
    /// not restart it. The volume written here uses the level from before it is reset to 0, and the
    /// Fadein state then raises it in updateVolume. A stop request halts the source at once and
    /// marks it Fadeout, and updateVolume lowers the level to its Stop threshold.
    /// </summary>
    public void playTrack(EngineSound.EngineType type, bool play) {
        int index = (int)type;
        if (play == true) {
            if (m_trackPlayed[index] == PlayedStatus.Stop || m_trackPlayed[index] == PlayedStatus.Fadeout) {
                m_audioTrack[index].Play();

                if (type != EngineSound.EngineType.Skid) {
                    m_audioTrack[index].volume = m_trackVolume[index] * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume * SoundLoader.m_engineVolume;
                } else {
                    m_saveSkidIndex = index;
                    m_audioTrack[index].volume = m_trackVolume[index] * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume ;
                }

                m_trackPlayed[index] = PlayedStatus.Fadein;
                m_trackVolume[index] = 0.0f;
            }
        } else {
            if (m_trackPlayed[index] != PlayedStatus.Stop) {
                m_trackPlayed[index] = PlayedStatus.Fadeout;
                m_audioTrack[index].Stop();

            }
        }
    }

    /// <summary>
    /// Sets m_end to 1, which halts the fade loops in updateVolume; nothing here sets it back.
    /// </summary>
    public void pauseEginVolume() {
        m_end = 1;
        for (int i = 0; i < (int)EngineSound.EngineType.Max; i++) {
            m_audioTrack[i].Pause();
        }
    }

    private void updateVolume() {
        for (int i = 0; i < (int)EngineSound.EngineType.Max && m_end != 1; i++) {

            if ((int)m_trackPlayed[i] == (int)PlayedStatus.Fadein) {
                // Example: m_volume 0.8 and m_fadeIn 0.1 add 0.08 per frame. After ten steps the
                // level is 0.8, which is at least 0.75, so the next frame switches the track to
                // Normal.
                if (m_trackVolume[i] < m_engineSoundRef[i].m_volume - 0.05f) {
                    m_trackVolume[i] += m_engineSoundRef[i].m_volume * m_engineSoundRef[i].m_fadeIn;
                    if (i != m_saveSkidIndex) {
                        m_audioTrack[i].volume = m_trackVolume[i] * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume * SoundLoader.m_engineVolume;
                    } else {
                        m_audioTrack[i].volume = m_trackVolume[i] * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume * 1f;
                    }
                    m_headsetValue = SoundLoader.m_engineVolume;
                } else {
                    m_trackPlayed[i] = PlayedStatus.Normal;
                }
            }

            if (m_trackPlayed[i] == PlayedStatus.Fadeout) {
                // The level drops by m_volume times m_fadeOut each frame until it is at most 0.05,
                // and then the track stops.
                if (m_trackVolume[i] > 0.05f) {
                    m_trackVolume[i] -= m_engineSoundRef[i].m_volume * m_engineSoundRef[i].m_fadeOut;
                    if (i != m_saveSkidIndex) {
                        m_audioTrack[i].volume = m_trackVolume[i] * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume * SoundLoader.m_engineVolume;
                    } else {
                        m_audioTrack[i].volume = m_trackVolume[i] * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume *  1f;
                    }
                    m_headsetValue = SoundLoader.m_engineVolume;
                } else {
                    m_trackPlayed[i] = PlayedStatus.Stop;
                    m_audioTrack[i].Stop();
                }
            }
        }

        // Each fade step above stores the current engine factor, so this branch runs only on
        // frames where no track faded and the engine factor changed. It stops the three engine
        // tracks and rescales every source.
        if (m_headsetValue != SoundLoader.m_engineVolume) {
            playTrack(EngineSound.EngineType.Standby, false);
            playTrack(EngineSound.EngineType.Running, false);
            playTrack(EngineSound.EngineType.MaxSpeed, false);
            for (int i = 0; i < (int)EngineSound.EngineType.Max && m_end != 1; i++) {
                if (i != m_saveSkidIndex) {
                    m_audioTrack[i].volume = m_trackVolume[i] * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume * SoundLoader.m_engineVolume;
                } else {
                    m_audioTrack[i].volume = m_trackVolume[i] * SoundLoader.m_totalVolume * SoundLoader.m_flowVolume *  1f;
                }
                m_headsetValue = SoundLoader.m_engineVolume;
            }

        }
    }

    private void Start() {

    }

    private void Update() {
        if (m_enable == false) {
            playTrack(EngineSound.EngineType.Standby, false);
            playTrack(EngineSound.EngineType.Running, false);
            playTrack(EngineSound.EngineType.MaxSpeed, false);
        } else {
            // Below 0.15 only the standby track plays. Otherwise the running track plays with a
            // pitch equal to the ratio times m_baseRPM; for example, 0.5 times 2 gives pitch 1.
            float ratioMotor = PhysicsInterface.getRPM(0);
            if (ratioMotor < 0.15f) {
                playTrack(EngineSound.EngineType.Standby, true);
                playTrack(EngineSound.EngineType.Running, false);
                playTrack(EngineSound.EngineType.MaxSpeed, false);
            } else {
                playTrack(EngineSound.EngineType.Standby, false);
                playTrack(EngineSound.EngineType.MaxSpeed, false);
                playTrack(EngineSound.EngineType.Running, true);
                m_audioTrack[(int)EngineSound.EngineType.Running].pitch = ratioMotor * m_engineSoundRef[(int)EngineSound.EngineType.Running].m_baseRPM;
            }

            float FangleDumpster = PhysicsInterface.getDriftAngle(0);
            bool skid = false;

            if (Mathf.Abs(FangleDumpster) > m_driftAngle) {
                skid = true;
            }
            // Skid is suppressed while EventMgr reports a jump.
            skid = SingletonMonoBehaviour<EventMgr>.Singleton.IsJump ? false : skid;
            playTrack(EngineSound.EngineType.Skid, skid);

            int uiFlag = PhysicsInterface.getBoostUIState(0);
            // Boost plays when the boost UI state is 2, or while RaceData's overtake or landing
            // flag is set.
            if (uiFlag == 2 || SingletonClass<RaceData>.Singleton.m_isThrillingOvertake || SingletonClass<RaceData>.Singleton.m_isLanding) {
                playTrack(EngineSound.EngineType.Boost, true);
            } else {
                playTrack(EngineSound.EngineType.Boost, false);
            }

            // Fades advance only while enabled; when disabled, the three engine tracks get stop
            // requests but their levels are not stepped.
            updateVolume();
        }

    }

    private void OnDestroy() {

    }

    private void release() {
        if (m_release) {
            m_release = false;
            m_enable = false;
        }
    }
}
