/*
 * Holds the setup for one race: the starting vehicles, end and star conditions, combo and bump
 * tuning, laps, music, script file paths and scene info. Load first restores defaults with Reset,
 * then finds the stage file for the mode and stage in GameModeMapping.csv. It reads that file
 * through LoadStageData and finally fills CurScene from SceneInfo.csv, using the scene name the
 * stage file gave. Each file is looked for under Common.GameDataPath first and, if missing, under
 * Common.StreamingGameDataPath. m_totalObj holds the player at index 0 followed by NPCs or ghosts,
 * and the is* helpers classify an object id by its m_type string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Start data for one vehicle: position and direction as x, y, z triples, initial speed in
/// m_intiVel, an AI path index, a type string and a name. Only NPC entries set m_vehicleType and
/// m_getaway.
/// </summary>
public class ObjInitData
{
    //trigger data
    public float[] m_initPos = new float[3];
    public float[] m_initDir = new float[3];
    public float m_intiVel;
    public int m_aiPath;
    public string m_type;
    public string m_name;

    // Properties
    public int m_vehicleType;
    public float m_getaway;
}

public class StageData : SingletonClass<StageData>
{
    // Race Settings
    public List<ObjInitData> m_totalObj = new List<ObjInitData>();
    /// <summary>
    /// True whenever the stage file contains a RollingStart row, whatever that row holds.
    /// </summary>
    public bool m_rollingStart = false;         // 滾動出發    
    public int m_direction;

    // Actors
    public int m_totalObjNum = 0;
    /// <summary>
    /// m_totalObjNum is the sum of the player, NPC and street counts, and it is only set at the end
    /// of LoadStageData.
    /// </summary>
    public int m_playerNum = 0;
    public int m_npcNum = 0;
    public int m_streetNum = 0;

    // Effects
    public List<int> m_endList = new List<int>();
    public List<int> m_lapList = new List<int>();

    // Conditions
    public StoryMode.EndCheckType m_endCondition = StoryMode.EndCheckType.NONE;
    public float m_timeLimit = 0f;
    public int m_boostCountRatio = 1;
    public int m_overtakeCombo = 0;
    public float m_overtakeComboAddTime;
    public float m_bumpBehindDis = 0f;
    public float m_bumpFrontDis = 0f;
    public float m_bumpResetVel = 0f;
    /// <summary>
    /// These defaults match those set in Reset and stay in force when the stage has no BumpData
    /// row.
    /// </summary>
    public float m_bumpComboTime = 8f;
    public int m_bumpComboNum = 3;
    public float m_bumpAddScoreRatio = 0.1f;
    public float m_bumpMaxScoreRatio = 2f;

    public float m_collisionPunishTime = 0f;
    public int m_starCondition = 0;

    // Laps
    public int m_totalLap = 0;

    // Environment
    private string m_curSceneName;
    private SceneData m_sceneData = new SceneData();
    public SceneData CurScene { get { return m_sceneData; } }

    // Music
    public string m_BGM = string.Empty;
    public float m_BGMVolume = 1f;

    // Entry files
    public string[] m_fileNames = new string[SingletonClass<GameConfig>.Singleton.RaceRival.RivalNum];
    public string[] m_headerFileNames = new string[SingletonClass<GameConfig>.Singleton.RaceRival.RivalNum];
    public string m_aiFile = null;
    public string m_soundFile = null;
    public string m_triggerFile = null;
    public string m_eventFile = null;

    /// <summary>
    /// The three star thresholds read from the Star row, replaced with zeros by Reset.
    /// </summary>
    public float[] m_starThreshold = new float[3];

    // ghost
    public int m_realGhostNum = 0;

    /// <summary>
    /// Indexed by the integer value of the play mode. For example, mode value 1 and stage 4 give
    /// the mapping key "TAStage4".
    /// </summary>
    public static string[] ModeStr = new string[] { "ST", "TA", "NT" };

    #region Interface

    /// <summary>
    /// Returns null for an id at or past the end of m_totalObj, and the is* helpers then return
    /// false.
    /// </summary>
    public ObjInitData getInitData(int objID)                                  
    {
        if(objID < m_totalObj.Count)
        {
            return m_totalObj[objID];
        }
        return null;
    }

    public bool isGhost(int objID)
    {
        ObjInitData stageData = getInitData(objID);
        if( stageData != null )
        {
            return ( stageData.m_type == "Ghost" );
        }
        return false;
    }
    
    public bool isPlayer(int objID)
    {
        ObjInitData stageData = getInitData(objID);
        if( stageData != null )
        {
            return ( stageData.m_type == "Player" );
        }
        return false;
    }

    public bool isNpc(int objID)
    {
        ObjInitData stageData = getInitData(objID);
        if( stageData != null )
        {
            // NPCMotor counts as NPC here, as a street car in isStreetCar and as a motor in
            // isMotor, so one id can pass all three. Ghost entries are not NPCs here, although
            // loading counts them in m_npcNum.
            return ( stageData.m_type == "NPCMotor" || stageData.m_type == "NPCTruck");
        }
        return false;
    }

    public bool isStreetCar(int objID)
    {
        ObjInitData stageData = getInitData(objID);
        if( stageData != null )
        {
            return ( stageData.m_type == "NPCMotor" );
        }
        return false;
    }

    public bool isTruck(int objID)
    {
        ObjInitData stageData = getInitData(objID);
        if( stageData != null )
        {
            return ( stageData.m_type == "NPCTruck" );
        }
        return false;
    }
    
    public bool isMotor(int objID)
    {
        ObjInitData stageData = getInitData(objID);
        if( stageData != null )
        {
            return ( stageData.m_type == "NPCMotor" || stageData.m_type == "Player" );
        }
        return false;
    }
    
    #endregion

    /// <summary>
    /// Restores the field defaults before a load, but m_realGhostNum and the CurScene values are
    /// left as they are.
    /// </summary>
    private void Reset()
    {
        m_rollingStart = false;
        m_direction = 0;
        m_totalObjNum = m_playerNum = m_npcNum = m_streetNum = 0;
        m_endCondition = StoryMode.EndCheckType.NONE;
        m_timeLimit = 0f;
        m_boostCountRatio = 1;
        m_overtakeCombo = 0;
        m_overtakeComboAddTime = 0f;
        m_bumpBehindDis = 0f;
        m_bumpFrontDis = 0f;
        m_bumpResetVel = 0f;
        m_bumpComboTime = 8f;
        m_bumpComboNum = 3;
        m_bumpAddScoreRatio = 0.1f;
        m_bumpMaxScoreRatio = 2f;

        m_collisionPunishTime = 0f;
        m_starCondition = 0;
        m_starThreshold = new float[3];
        m_totalLap = 0;
        m_BGM = string.Empty;
        m_BGMVolume = 1f;
        m_aiFile = null;
        m_soundFile = null;
        m_triggerFile = null;
        m_eventFile = null;
        m_curSceneName = null;
        m_endList.Clear();
        m_lapList.Clear();
        m_totalObj.Clear();

        // Rival files are named by position from 1: with RivalNum 3 they are "1.dat" to "3.dat"
        // and "1_header.dat" to "3_header.dat".
        for (int i = 0; i < SingletonClass<GameConfig>.Singleton.RaceRival.RivalNum; ++i)
        {
            m_fileNames[i] = (i+1) + ".dat";
            m_headerFileNames[i] = (i + 1) + "_header.dat";
        }
    }

    public void Load(Common.PlayMode curMode, int curStage)
    {
        Reset();

        CSVLoader csv = new CSVLoader();
        string path = Common.GameDataPath + "Script/game/GameModeMapping.csv";
        string csvPath = Common.GameDataPath + "Script/game/";
        // If the writable data copy is missing, both the mapping file and the folder used for
        // stage paths switch to the streaming copy.
        if ( !File.Exists(path) )
        {
            path = Common.StreamingGameDataPath + "Script/game/GameModeMapping.csv";
            csvPath = Common.StreamingGameDataPath + "Script/game/";
        }
        bool success = csv.load(path, true);
        if (!success)
        {
            Debuger.LogError( " !!! MappingFile load failed !!! " );
            // If loading fails, the fields keep the defaults that Reset set.
            return;
        }

        csv.searchKey(ModeStr[(int)curMode]+"Stage"+curStage);
        string temp = csv.getString();
        // The mapping holds paths relative to "../data/script/game/", which are rewritten to point
        // into the folder where the mapping was found.
        string stagePath = temp.Replace("../data/script/game/", csvPath);

        LoadStageData(stagePath);

        path = Common.GameDataPath + "Script/game/SceneInfo.csv";
        if ( !File.Exists(path) )
        {
            path = Common.StreamingGameDataPath + "Script/game/SceneInfo.csv";
        }
        // The scene name comes from the stage file's Scene row, so LoadStageData must run first.
        loadSceneData(path, m_curSceneName);
    }

    /// <summary>
    /// Reads one stage file. Required rows come first, optional ones are read only when searchKey
    /// finds them, and the vehicle list is built at the end.
    /// </summary>
    private void LoadStageData(string filename)
    {
        if ( !File.Exists(filename) )
        {
            // Falls back to the streaming copy by swapping the path's root.
            filename = filename.Replace(Common.GameDataPath, Common.StreamingGameDataPath);
        }
        CSVLoader csv = new CSVLoader();
        bool success = csv.load(filename, true);
        if (!success)
        {
            Debuger.LogError( " !!! StageFile load failed !!! " );
            return;
        }

        csv.searchKey("Scene");
        m_curSceneName = csv.getString(0);

        csv.searchKey("Direction");
        m_direction = csv.getInt(0); 	        //環道方向

        csv.searchKey("AiFile");                    //ai file path
        // The four script paths are stored relative to "../data/script/" and each is rewritten
        // under GameDataPath + "Script/", then moved to the streaming copy if that file is
        // missing.
        m_aiFile = csv.getString(0).Replace("../data/script/", Common.GameDataPath + "Script/");
        if ( !File.Exists(m_aiFile) )
        {
            m_aiFile = m_aiFile.Replace(Common.GameDataPath, Common.StreamingGameDataPath);
        }

        csv.searchKey("SoundFile");                 //sound file path
        m_soundFile = csv.getString(0).Replace("../data/script/", Common.GameDataPath + "Script/");
        if ( !File.Exists(m_soundFile) )
        {
            m_soundFile = m_soundFile.Replace(Common.GameDataPath, Common.StreamingGameDataPath);
        }

        csv.searchKey("TriggerFile");               //trigger path
        m_triggerFile = csv.getString(0).Replace("../data/script/", Common.GameDataPath + "Script/");
        if ( !File.Exists(m_triggerFile) )
        {
            m_triggerFile = m_triggerFile.Replace(Common.GameDataPath, Common.StreamingGameDataPath);
        }

        csv.searchKey("EventFile");                 //Event path
        m_eventFile = csv.getString(0).Replace("../data/script/", Common.GameDataPath + "Script/");
        if ( !File.Exists(m_eventFile) )
        {
            m_eventFile = m_eventFile.Replace(Common.GameDataPath, Common.StreamingGameDataPath);
        }

        m_rollingStart = csv.searchKey("RollingStart");

        if(csv.searchKey("Condition"))
        {
            string endCondition = csv.getString();
            // Enum.Parse expects the exact name of an EndCheckType value and throws an
            // ArgumentException on any other text.
            m_endCondition = (StoryMode.EndCheckType)(Enum.Parse(typeof(StoryMode.EndCheckType), endCondition));

            switch(m_endCondition)
            {
                case StoryMode.EndCheckType.TimeLimit:
                case StoryMode.EndCheckType.Distance:
                case StoryMode.EndCheckType.Overtake:
                case StoryMode.EndCheckType.Bump:
                    m_timeLimit = csv.getFloat();
                    break;

                case StoryMode.EndCheckType.InfiniteBoost:
                    m_boostCountRatio = csv.getInt();
                    break;
            }
        }

        if( csv.searchKey("OvertakeCombo") )
        {
            m_overtakeCombo = csv.getInt();
            m_overtakeComboAddTime = csv.getFloat();
        }

        if( csv.searchKey("BumpData") )
        {
            m_bumpBehindDis = csv.getFloat(0);
            m_bumpFrontDis = csv.getFloat(1);
            m_bumpResetVel = csv.getFloat(2);
            m_bumpComboTime = csv.getFloat(3);
            m_bumpComboNum = csv.getInt(4);
            m_bumpAddScoreRatio = csv.getFloat(5);
            m_bumpMaxScoreRatio = csv.getFloat(6);
        }

        if(csv.searchKey("CollisionPunishTime"))
        {
            m_collisionPunishTime = csv.getFloat();
        }

        if(csv.searchKey("Star"))
        {
            string starCondition = csv.getString();
            // The check type is stored as its integer value. The row goes on to give the three
            // thresholds in order.
            m_starCondition      = (int)(Enum.Parse(typeof(StoryMode.StarCheckType), starCondition));

            m_starThreshold[0] = csv.getFloat();
            m_starThreshold[1] = csv.getFloat();
            m_starThreshold[2] = csv.getFloat();
        }

        if(csv.searchKey("TotalLap"))
        {
            m_totalLap = csv.getInt();
        }

        // Background music
        if(csv.searchKey("BGM"))
        {
            m_BGM = csv.getString();
            m_BGMVolume = csv.getFloat();
        }

        // The player row holds position in values 0 to 2, direction in 3 to 5 and speed in 6, with
        // an AI path in value 7 only when the row has at least 8 values.
        ObjInitData stageData = new ObjInitData();

        // Player
        csv.searchKey("PlayerIniPos");
        stageData.m_initPos = new float[]{csv.getFloat(0), csv.getFloat(1), csv.getFloat(2)}; 
        stageData.m_initDir = new float[]{csv.getFloat(3), csv.getFloat(4), csv.getFloat(5)}; 
        stageData.m_intiVel = csv.getFloat(6);
        if(csv.getParameterCount() >= 8)
        {
            stageData.m_aiPath = csv.getInt(7);
        }
        stageData.m_type = "Player";
        stageData.m_name = "GuestRider"; //Player name
        m_totalObj.Add(stageData);

        // The player is always id 0 in the end list.
        m_endList.Add(0);
        m_lapList.Add(-1);

        m_playerNum = 1;

        // NPC
        csv.searchKey("NPC");
        int idCounter = 1;
        string[] vehicleIds = csv.getValue();

        // Outside Time Attack the NPC row lists vehicle ids. A trailing '*' adds that vehicle's
        // object id to the end list, so "B*" in second place adds id 2, and the vehicle's own rows
        // are read under the keys "BName", "BType" and so on.
        if (SRConfig.getInstance().CurPlayMode != Common.PlayMode.Ta)
        {
            for(int i = 0 ; i < vehicleIds.Length ; ++i)
            {
                if (vehicleIds[i][vehicleIds[i].Length - 1] == '*')
                {
                    m_endList.Add(idCounter);
                    m_lapList.Add(-1);
                }

                stageData = new ObjInitData();

                string vehicleId = vehicleIds[i].Replace("*", string.Empty);

                // Vehicle name
                csv.searchKey(vehicleId + "Name");
                stageData.m_name = csv.getString();

                // Vehicle type
                csv.searchKey(vehicleId + "Type");
                stageData.m_type = csv.getString();
                // NPCMotor, Ghost and NPCTruck count as NPCs; any other type counts as a street
                // vehicle.
                if(stageData.m_type == "NPCMotor" || stageData.m_type == "Ghost" || stageData.m_type == "NPCTruck")
                    m_npcNum++;
                else
                    m_streetNum++;

                // Initial pos
                csv.searchKey(vehicleId + "InitPos");
                stageData.m_initPos = new float[]{csv.getFloat(0), csv.getFloat(1), csv.getFloat(2)}; 
                stageData.m_initDir = new float[]{csv.getFloat(3), csv.getFloat(4), csv.getFloat(5)}; 
                stageData.m_intiVel = csv.getFloat(6);
                if(csv.getParameterCount() >= 8)
                {
                    stageData.m_aiPath = csv.getInt(7);
                }

                // Vehicle type
                csv.searchKey(vehicleId + "Vehicle");
                stageData.m_vehicleType = csv.getInt();

                // Vehicle getaway
                if ( csv.searchKey(vehicleId + "Getaway") )
                {
                    stageData.m_getaway = csv.getFloat();
                } else {
                    stageData.m_getaway = 0f;
                }

                m_totalObj.Add(stageData);
                idCounter++;
            }
        }
        else if (!SingletonMonoBehaviour<DebugConfig>.Singleton.m_TestGhost) //Time Attack
        {
            for (int i = 0; i < m_realGhostNum; ++i)
            {
                stageData = new ObjInitData();
                stageData.m_initPos = m_totalObj[0].m_initPos;
                stageData.m_initDir = m_totalObj[0].m_initDir;
                stageData.m_intiVel = m_totalObj[0].m_intiVel;
                stageData.m_aiPath = m_totalObj[0].m_aiPath;
                stageData.m_type = "Ghost"; 
                stageData.m_name = "GuestRider"; //Player name
                m_totalObj.Add(stageData);

                m_endList.Add(idCounter);
                m_lapList.Add(-1);

                idCounter++;
                m_npcNum++;
            }
        }

        // For example, 1 player, 3 NPC-type vehicles and 2 others give 6 objects.
        m_totalObjNum = m_playerNum + m_npcNum + m_streetNum;
    }

    /// <summary>
    /// Each row key is the scene name plus a suffix, so a scene named "Bay" reads "BayHe", "BayCam"
    /// and so on. The near and far planes come from values 1 and 2 of the Cam row.
    /// </summary>
    private void loadSceneData(string fileName, string sceneName)
    {
        CurScene.m_name = sceneName;
        CSVLoader csv = new CSVLoader();
        bool success = csv.load(fileName, true);
        if (!success)
        {
            Debuger.LogError( " !!! SceneInfo load failed !!! " );
            return;
        }

        csv.searchKey(CurScene.m_name + "He");
        CurScene.m_he = csv.getString();

        csv.searchKey(CurScene.m_name + "Cam");
        CurScene.m_nearPlane = csv.getFloat(1);
        CurScene.m_farPlane  = csv.getFloat(2);

        csv.searchKey(CurScene.m_name + "Lap");
        CurScene.m_lap = csv.getInt();
        // The scene's lap count applies only when the stage file gave no TotalLap, leaving
        // m_totalLap at 0.
        if (m_totalLap == 0) m_totalLap = CurScene.m_lap;

        csv.searchKey(CurScene.m_name + "IsNight");
        // Only the value 1 means true; any other number reads as false.
        CurScene.m_isNight = (csv.getInt() == 1) ? true : false;

        csv.searchKey(CurScene.m_name + "IsCircle");
        CurScene.m_isCircle = (csv.getInt() == 1) ? true : false;
    }
}
