/*
 * Holds the settings types for engine, background and flow sounds, plus a singleton loader that
 * fills them from text files. Each line of those files is a tag followed by space-separated
 * values. The static volume multipliers are read by other components and set by reloadVolume from
 * the audio settings. loadEngine writes into a preallocated 6 × 5 table, addressing each cell
 * through the most recent engine ID and sound type lines. loadBKSound finds the block for one
 * stage name. loadFlowSound rebuilds a name-keyed table that getFlowSoundHash hands out by
 * reference. Each loader falls back from the game data path to the streaming data path when the
 * file is missing.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections;

//@Engine Sound[motor_type][sound_type]
public class EngineSound
{
    /// <summary>
    /// The five real types come before Max, so Max equals 5, which is the inner array length
    /// allocated by the loader.
    /// </summary>
    public enum EngineType
    {
        Standby,        //アイドル
        Running,        //走行
        MaxSpeed,       //最高速域
        Skid,           //横滑り
        Boost,           //加速
        Max,
    };

    public int m_engineID = 0;                                          //音ID
    public int m_loop = 0;                                              //ループの有無（0 or 1） 
    public int m_gather = 0;							                //一定ピッチに達するまで待機
    public EngineType m_soundType = EngineType.Running;	                //音の種類		
    public string m_file = "null";						                //音ファイルパス
    public string m_name = "null";						                //音の種類のラベル
    public float m_volume = 0.5f;					                    //音の音量調節値（0 ~ 1の範囲）
    public float m_fadeIn = 1.0f;						                //音のフェードイン時間
    public float m_fadeOut = 1.0f;					                    //音のフェードアウト時間
    public float m_baseRPM = 1.0f;						                //音の種類利用の基準(タキメータの値)
}

//@background sound
public class BackgroundSound
{
    public string m_name = "null";		                //音の種類
    public string m_file = "null";		                //音ファイルパス
    public float m_volume = 0.8f;		                //音量
}

//@flow sound
public class FlowSound
{
    public int m_loop = 0;			                                    //ループの有無（0 or 1のみ）		
    public string m_name = "null";			                            //音の種類のラベル
    public string m_file = "null";			                            //音ファイルパス
    public float m_volume = 0.5f;			                            //音の音量調節値（0.0 ~ 1.0の範囲）
}

//@黑胶唱片Loader
public class SoundLoader : SingletonClass<SoundLoader>
{
    //@total volume_enabled or not
    public static float m_totalVolume = 0.5f;
    //@engine volume
    public static float m_engineVolume = 1.5f;
    //@background
    public static float m_bkMusicVolume = 0.5f;
    //@flow
    public static float m_flowVolume = 0.5f;

    //@engine sound
    private EngineSound[][] m_engineSound = null;

    //@background
    private BackgroundSound m_bkSound = new BackgroundSound();

    /// <summary>
    /// Fetched once, when the singleton is constructed.
    /// </summary>
    private SRConfig srConfigRef = SRConfig.getInstance();

    //@flow sound
    private Hashtable m_flowSound = new Hashtable();

    //@{update engine volume
    private float m_engineVolumeY = 1.0f;

    /// <summary>
    /// Preallocates 6 engines × 5 sound types and fills every cell with defaults. loadEngine can
    /// then set fields directly without allocating.
    /// </summary>
    private SoundLoader()
    {
        m_engineSound = new EngineSound[6][];

        for (int id = 0; id < 6; ++id)
        {
            m_engineSound[id] = new EngineSound[5];

            for (int kk = 0; kk < 5; ++kk)
            {
                m_engineSound[id][kk] = new EngineSound();                //部品追加
            }
        }
    }

    //@release
    public void release()
    {
        // Empties the same Hashtable instance that getFlowSoundHash returns to callers.
        m_flowSound.Clear();
    }
    //@reload volume
    public void reloadVolume(bool hasMaster, bool hasMusic, bool hasEffect)
    {
        if (hasMaster)
        {
            m_totalVolume = SRMobile.Singleton.m_audioMaster;
        }
        else
        {
            m_totalVolume = 0;
        }
        if (hasMusic)
        {
            m_bkMusicVolume = SRMobile.Singleton.m_audioMusic;
        }
        else
        {
            m_bkMusicVolume = 0;
        }
        if (hasEffect)
        {
            m_engineVolume = m_engineVolumeY;
            m_flowVolume = SRMobile.Singleton.m_audioEffect;
        }
        else
        {
            m_engineVolume = 0;
            m_flowVolume = 0;
        }

        // MenuSound may not exist yet, so the refresh is skipped when it is absent.
        if (MenuSound.Singleton != null)
        {
            MenuSound.Singleton.resetSoundVolume();
        }
    }
    //@change mode
    public void changeMode(bool insert)
    {
    }
    //@set option
    public void setOption()
    {
        changeMode(srConfigRef.HasInsert);
    }

    //@engine sound
    public EngineSound[] getEngineSound(int motorType)
    {
        // Returns the stored inner array itself, so callers see and change the loader's entries. A
        // motorType of 6 or more gives null.
        if (motorType < 6)
        {
            return m_engineSound[motorType];
        }

        return null;
    }

    //@background
    public BackgroundSound getBKSound()
    {
        // Returns the shared instance. loadBKSound changes it in place, and holders of the
        // reference see those changes.
        return m_bkSound;
    }

    //@FlowSound
    public FlowSound getFlowSound(string key)
    {
        if (m_flowSound.ContainsKey(key))
        {
            return (FlowSound)m_flowSound[key];
        }

        return null;
    }

    public Hashtable getFlowSoundHash()
    {
        return m_flowSound;
    }

    /// <summary>
    /// Skips index 0, which holds the tag, and the empty tokens left by repeated spaces. For
    /// example, "[soundPath]:   a.wav" splits to ["[soundPath]:", "", "", "a.wav"] and gives
    /// "a.wav". A line with no value gives the literal "null".
    /// </summary>
    private string getNextString(string[] temp)
    {
        int size = temp.Length;

        for (int ii = 1; ii < size; ++ii)
        {
            if (temp[ii] != string.Empty)
                return temp[ii];
        }

        return "null";
    }

    //@load engine sound
    public bool loadEngine(string fileName)
    {
        if (!File.Exists(fileName))
        {
            // Swaps only the GameDataPath part of the path for StreamingGameDataPath.
            fileName = fileName.Replace(Common.GameDataPath, Common.StreamingGameDataPath);
        }

        if (!File.Exists(fileName))
        {
            return false;
        }

        System.Console.Out.WriteLine(fileName + "$$$$$$$$$$ SUCESSS $$$$$$$$$$");
        using (FileStream fileRef = File.Open(fileName, FileMode.Open, FileAccess.Read))
        {
            if (fileRef != null)
            {
                using (StreamReader reader = new StreamReader(fileRef))
                {
                    string line = reader.ReadLine();
                    char[] spliter = { ' ' };

                    // engineID and soundType carry over from line to line. Every property line
                    // applies to the cell chosen by the most recent [engineID]: and [soundType]:
                    // lines, so their order in the file matters.
                    int engineID = 0;
                    int soundType = 0;

                    while (line != null)
                    {
                        string[] temp = line.Split(spliter);
                        string next_data = getNextString(temp);
                        switch (temp[0])
                        {
                            case "[engineID]:":
                                {
                                    // Convert.ToInt32 throws FormatException when the value is not
                                    // numeric, including the "null" placeholder.
                                    engineID = System.Convert.ToInt32((next_data));

                                    if (engineID >= 6)
                                    {
                                        //the number of engine sound is less than 6
                                        //fatal
                                    }
                                }
                                break;
                            case "[soundType]:":
                                {
                                    soundType = System.Convert.ToInt32((next_data));

                                    if (soundType >= 5)
                                    {
                                        //the max number of one engine sound type is less than 5
                                        //fatal
                                    }
                                }
                                break;
                            case "[soundPath]:":
                                {
                                    m_engineSound[engineID][soundType].m_file = next_data;
                                }
                                break;
                            case "[soundName]:":
                                {
                                    m_engineSound[engineID][soundType].m_name = next_data;
                                }
                                break;
                            case "[soundVolume]:":
                                {
                                    float vol = System.Convert.ToSingle(next_data);
                                    // Volumes are capped at 1. For example, 1.4 becomes 1.
                                    if (vol > 1) vol = 1;
                                    m_engineSound[engineID][soundType].m_volume = vol;
                                }
                                break;
                            case "[soundLoop]:":
                                {
                                    m_engineSound[engineID][soundType].m_loop = System.Convert.ToInt32(next_data);
                                }
                                break;
                            case "[soundGather]:":
                                {
                                    m_engineSound[engineID][soundType].m_gather = System.Convert.ToInt32(next_data);
                                }
                                break;
                            case "[soundFade_In]:":
                                {
                                    m_engineSound[engineID][soundType].m_fadeIn = System.Convert.ToSingle(next_data);
                                }
                                break;
                            case "[soundFade_Out]:":
                                {
                                    m_engineSound[engineID][soundType].m_fadeOut = System.Convert.ToSingle(next_data);
                                }
                                break;
                            case "[baseRPM]:":
                                {
                                    m_engineSound[engineID][soundType].m_baseRPM = System.Convert.ToSingle(next_data);
                                }
                                break;
                            case "[End]:":
                                {
                                    // This break only leaves the switch, so reading continues and
                                    // later blocks are still parsed.
                                    break;
                                }
                            default:
                                {
                                    break;
                                }
                        }

                        line = reader.ReadLine();
                    }

                    // Returns true for any file that was opened, even if no tag matched.
                    return true;
                }
            }
        }

        return false;
    }
    //@load background sound
    public bool loadBKSound(string fileName, string stageName)
    {
        fileName = fileName.Replace("file://", string.Empty);
        if (!File.Exists(fileName))
        {
            fileName = fileName.Replace(Common.GameDataPath, Common.StreamingGameDataPath);
        }

        if (!File.Exists(fileName))
        {
            return false;
        }

        using (FileStream fileRef = File.Open(fileName, FileMode.Open, FileAccess.Read))
        {
            if (fileRef != null)
            {
                using (StreamReader reader = new StreamReader(fileRef))
                {
                    string line = reader.ReadLine();
                    char[] spliter = { ' ' };

                    while (line != null)
                    {
                        string[] temp = line.Split(spliter);

                        if (temp[0] == "[SoundName]:")
                        {
                            string next_data = getNextString(temp);
                            // Only the first [SoundName]: block whose value equals stageName is
                            // used.
                            if (next_data == stageName)
                            {
                                m_bkSound.m_name = stageName;

                                //@stands for header inforamtions
                                for (int kk = 0; kk < 2; ++kk)
                                {
                                    line = reader.ReadLine();

                                    temp = line.Split(spliter);
                                    next_data = getNextString(temp);
                                    switch (temp[0])
                                    {
                                        case "[SoundPath]:":
                                            {
                                                m_bkSound.m_file = next_data;
                                            }
                                            break;
                                        case "[SoundVolume]:":
                                            {
                                                float vol = System.Convert.ToSingle(next_data);
                                                if (vol > 1) vol = 1;
                                                m_bkSound.m_volume = vol;
                                            }
                                            break;
                                        default:
                                            {
                                            }
                                            break;
                                    }
                                }

                                // Returns as soon as the block is read. Any field not present in
                                // the block keeps its value from earlier loads.
                                return true;
                            }
                        }

                        line = reader.ReadLine();
                    }
                }
            }
        }

        // Reached when no block matches, which leaves m_bkSound unchanged.
        return false;
    }
    //@load flow sound
    public bool loadFlowSound(string fileName)
    {
        // The table is cleared first, so a missing file leaves it empty.
        m_flowSound.Clear();

        if (!File.Exists(fileName))
        {
            fileName = fileName.Replace(Common.GameDataPath, Common.StreamingGameDataPath);
        }


        if (!File.Exists(fileName))
        {
            return false;
        }

        using (FileStream fileRef = File.Open(fileName, FileMode.Open, FileAccess.Read))
        {
            if (fileRef != null)
            {
                using (StreamReader reader = new StreamReader(fileRef))
                {
                    string line = reader.ReadLine();
                    char[] spliter = { ' ' };
                    string keyname = "null";


                    // Fields build up in this object until an "[End]" line stores it under the
                    // last [SoundName] value and starts a new one. A final block with no "[End]"
                    // line is never stored.
                    FlowSound flow_sound = new FlowSound();
                    while (line != null)
                    {
                        string[] temp = line.Split(spliter);
                        string next_data = getNextString(temp);
                        switch (temp[0])
                        {
                            case "[SoundPath]:":
                                {
                                    flow_sound.m_file = next_data;
                                }
                                break;
                            case "[SoundName]:":
                                {
                                    flow_sound.m_name = next_data;
                                    keyname = next_data;
                                }
                                break;
                            case "[SoundVolume]:":
                                {
                                    float vol = System.Convert.ToSingle(next_data);
                                    if (vol > 1) vol = 1;
                                    flow_sound.m_volume = vol;
                                }
                                break;
                            case "[Loop]:":
                                {
                                    flow_sound.m_loop = System.Convert.ToInt32(next_data);
                                }
                                break;
                            case "[End]":
                                {
                                    // Hashtable.Add throws ArgumentException if two blocks use the
                                    // same name.
                                    m_flowSound.Add(keyname, flow_sound);
                                    flow_sound = new FlowSound();
                                }
                                break;
                            default:
                                {
                                }
                                break;
                        }

                        line = reader.ReadLine();
                    }

                    return true;
                }
            }
        }

        return false;
    }
};
