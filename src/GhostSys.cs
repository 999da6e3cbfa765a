using System.Collections.Generic;

/*
    -Race flow-
Once enter race scene

1.  GhostSys.getInstance().initial(curScene);	// data init, clear all data container

    -Crash back-
GhostSys.getInstance().raceInitial();       // create ghost, record initial
GhostSys.getInstance().raceLoadPath();      // load ghost
GhostSys.getInstance().raceStart();         // set path and record flag
GhostSys.getInstance().raceRelease();		// release

    -Race finish-
GhostInterface.ghostSetRecord(false);       // stop record
GhostInterface.ghostStop();                 // stop play
GhostSys.getInstance().raceSaveLocal();     // save local
*/

public class GhostSys
{
    /// <summary>
    /// Passed to the native recorder as the sampling interval.
    /// </summary>
    const float RECORD_TIME_INTERVAL = 0.2399f;

    // 記錄格式
    // Nick Name	= 玩家暱稱
    // Time			= 完成紀錄時間
    // URL			= 紀錄路徑
    // headerURL	= 對應URL的header路徑
    // nickName		= 對應URL的玩家暱稱
    // role			= 對應URL的角色
    public string m_filepath = string.Empty;

    // set by Stage Data
    private string m_prefix = null;

    // my net prefix
    public const string m_myPrefix = "My";
    public const string m_otherPrefix = "Other";
    public const string m_myNetPrefix = "MyNet";		// for public record
    public const string m_tempPrefix = "Temp";

    // filename
    private string m_ghostFileName = "MyGhost.dat";
    private string m_ghostHeaderFileName = "MyGhostHeader.dat";

    // file path and header name
    private string m_fileNamePath = string.Empty;
    private string m_fileNameHeader = string.Empty;

    private string m_fileNamePathPostfix = "_Ghost.dat";
    private string m_fileNameHeaderPostfix = "_GhostHeader.dat";

    public bool m_hasGhost = false;          // Now Sys has loaded ghost

    // ghost pointer ref
    private List<GhostData> m_ghosts = new List<GhostData>();

    private GhostData m_player = new GhostData();

    private GhostData m_ghost = new GhostData();        // network public record

    public GhostSys()
    {
    }

    static GhostSys m_self = null;
    /// <summary>
    /// Lazy singleton that is not thread-safe; it is meant to be called from the main thread.
    /// </summary>
    public static GhostSys getInstance()
    {
        if (m_self == null)
        {
            m_self = new GhostSys();
        }
        return m_self;
    }

    // ghost file name
    public string GhostFileName
    {
        get
        {
            return m_ghostFileName;
        }
    }

    // ghost header file name
    public string GhostHeaderFileName
    {
        get
        {
            return m_ghostHeaderFileName;
        }
    }

    // ============================================================================================================
    // Player ghost
    // ============================================================================================================

    // set Player record mode and record time
    // GhostInterface.ghostSetRecord(true);
    public void setPlayerLapTime(int idx, float time)
    {
        m_player.setLapTime(idx, time);
    }

    /// <summary>
    /// A ghostID beyond the loaded ghosts returns -1, the same value as a lap that has not been
    /// run.
    /// </summary>
    public float getGhostLapTime(int lap, int ghostID)
    {
        if (ghostID < m_ghosts.Count)
        {
            return m_ghosts[ghostID].getLapTime(lap);
        }
        return -1.0f;
    }

    public float getGhostTotalTime(int ghostID)
    {
        if (ghostID < m_ghosts.Count)
        {
            return m_ghosts[ghostID].getTotalTime();
        }
        return -1.0f;
    }

    // ============================================================================================================
    // Data and Operate
    // ============================================================================================================
    public List<GhostData> getGhostData()
    {
        return m_ghosts;
    }

    public GhostData getGhostData(int ghostID)
    {
        if (ghostID < m_ghosts.Count)
        {
            return m_ghosts[ghostID];
        }
        return null;
    }

    // save header file and return path
    // param in   - curScene        = Road Scene idx
    // param out  - headerName      = info header save path
    // param out  - pathName        = record save path
    public bool saveHeaderFile(int curScene, string prefix, GhostData data, ref string headerName, ref string pathName)
    {
        // File names are prefix + scene + postfix, e.g. prefix "My" and scene 3 give
        // "My3_GhostHeader.dat" and "My3_Ghost.dat".
        headerName = Common.GhostDownloadDataPath + prefix + curScene.ToString() + m_fileNameHeaderPostfix;
        pathName = Common.GhostDownloadDataPath + prefix + curScene.ToString() + m_fileNamePathPostfix;
		if (data.save(headerName))
		{
			return true;
		}
		
		return false;
    }

    // load header file and return path
    // param in   - curScene        = Road Scene idx
    // param out  - headerName      = info header load path
    // param out  - pathName        = record load path
    public bool loadHeaderFile(int curScene, string prefix, ref GhostData data, ref string headerName, ref string pathName)
    {
        headerName = Common.GhostDownloadDataPath + prefix + curScene.ToString() + m_fileNameHeaderPostfix;
        pathName = Common.GhostDownloadDataPath + prefix + curScene.ToString() + m_fileNamePathPostfix;
		if (data.load(headerName))
		{
			return true;
		}
		
		return false;
    }

    // ============================================================================================================
    // Release
    // ============================================================================================================
    public void initial(int curScene)
    {
        m_player.clear();
        m_ghost.clear();
        m_ghosts.Clear();
        m_hasGhost = false;

        m_prefix = null;

        m_player.SceneIdx = curScene;

        // record path name
        m_fileNamePath = curScene.ToString() + m_fileNamePathPostfix;
        m_fileNameHeader = curScene.ToString() + m_fileNameHeaderPostfix;
    }

    public bool loadAndSetGhostHeaderFile(string prefix)
    {
        m_prefix = prefix;
        // Depends on m_fileNameHeader set by initial; without that call the path lacks the scene
        // number.
        return load(Common.GhostDownloadDataPath + prefix + m_fileNameHeader);
    }

    /// <summary>
    /// Each successful load appends another ghost. A failed load clears m_hasGhost even when
    /// earlier ghosts are already loaded.
    /// </summary>
    public bool load(string path)
    {
        GhostData ghost = new GhostData();

        if(ghost.load(path))
        {
		    m_hasGhost = true;

            m_ghosts.Add(ghost);
            
            return true;
        }
		
		m_hasGhost = false;
        
        return false;
    }

    public string getPrefix()
    {
        return m_prefix;
    }

    // ============================================================================================================
    // Flow
    // ============================================================================================================
    public void raceInitial(int recordVehID, int ghostVehID)
    {
        // set record time
        GhostInterface.ghostSetRecordInterval(RECORD_TIME_INTERVAL);

        // initial main
        GhostInterface.ghostInitial(recordVehID, ghostVehID);

		// Snapshots the current bike and suit into the player header so a later save reflects the
		// setup used for this race.
		m_player.EngineLV = SingletonClass<PlayerData2>.Singleton.CurMotorData.AccelerationLV;
		m_player.HandleLV = SingletonClass<PlayerData2>.Singleton.CurMotorData.HandleLV;
        m_player.ColorIndex = SingletonClass<PlayerData2>.GetSingleton().CurMotorData.CarColor;
		m_player.MotoType = SingletonClass<PlayerData2>.Singleton.CurMotor;
		m_player.RiderID = SingletonClass<PlayerData2>.Singleton.CurChar;
		m_player.CharBody = SingletonClass<GameConfig>.Singleton.Plaza.suits[SingletonClass<PlayerData2>.Singleton.CurSuit].accessory[(int)ECharAccessory.ECA_BODY].index;
		m_player.CharHead = SingletonClass<GameConfig>.Singleton.Plaza.suits[SingletonClass<PlayerData2>.Singleton.CurSuit].accessory[(int)ECharAccessory.ECA_HEAD].index;
		m_player.CharBack = SingletonClass<GameConfig>.Singleton.Plaza.suits[SingletonClass<PlayerData2>.Singleton.CurSuit].accessory[(int)ECharAccessory.ECA_BACK].index;
        
    }

    public void raceRelease()
    {
        // release main
        GhostInterface.ghostRelease();
    }

    // 關卡選擇用，在進入關卡前判斷是否能夠追鬼之前，先對所有與關卡有關的鬼文件作讀取
    public bool raceLoadPath()
    {
        // Loads the native ghost path file for each downloaded URL. The result of ghostLoad does
        // not change the return value, which reflects only header loads through m_hasGhost.
        if (!SingletonMonoBehaviour<DebugConfig>.Singleton.m_TestGhost)
        {
            for (int i = 0; i < SingletonClass<StageData>.Singleton.m_realGhostNum; ++i)
            {   
                if (SingletonMonoBehaviour<DebugConfig>.Singleton.m_TestGhost)
                {
                    break;
                }
                System.Uri _uri = new System.Uri(SingletonClass<PlayerRunTimeData>.Singleton.ghostDataURLs[i]);
                string filename = _uri.Segments [_uri.Segments.Length - 1];
                if (GhostInterface.ghostLoad(Common.GhostDownloadDataPath + filename))
                {
                    // spupper who record and ghost in same scene
                    continue;
                }
            }
        }

        return m_hasGhost;
    }

    // 玩家決定追鬼後，對選擇的鬼進行追鬼與紀錄, load path 若沒有載入鬼檔會跳過
    public void raceStart()
    {
        // set record and auto record in ("_Ghost.dat")
        GhostInterface.ghostSetRecord(true);

        // set ghost play path
        if (m_hasGhost)
        {
            // Requires at least one loaded ghost, because index 0 is read here.
            GhostInterface.ghostSetPlay(true);
            Debuger.Log(m_ghosts[0].getTotalTime().ToString());
        }        
    }

    // 玩家賽車完畢後，存檔或上傳記錄，不判斷是否為最佳紀錄
    public bool raceSaveLocal()
    {
        // Save local data
        // path will use curScen, so cannot move to initial and after curScene change
        m_player.save(Common.GhostDownloadDataPath + m_ghostHeaderFileName);
        GhostInterface.ghostSave(Common.GhostDownloadDataPath + m_ghostFileName);

        return true;
    }
}
