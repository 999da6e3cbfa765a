/*
 * Boots the game from a persistent object. Awake keeps the object across scene loads, records it
 * as AttachObject, starts the initialize coroutine and then disables the component. initialize
 * sets device options and shows a loading heading with rotating random tips. It creates the data
 * folders and runs its setup steps in a fixed order, moving the loading bar from 0.1 to 1.0. After
 * a short pause it may start a basic stage download, enters the Loading state and routes to cloud
 * sync or the menu. It then checks whether the stage package must be unzipped. On quit, player
 * data is saved and released and SRGS is powered off.
 */
using System;
using System.Collections;
using System.IO;

using UnityEngine;


public class SRMobile : SingletonMonoBehaviour<SRMobile>
{
  


	public static int resolutionX_ = 1280;
	public static int resolutionY_ = 720;
	[NonSerialized]	public float resolutionXScale_ = 1f;
	[NonSerialized] public float resolutionYScale_ = 1f;

    public UITimeLine tl_PokerLogo;
    public bool m_needUnZip = false;

	//-----------
	public float m_audioMaster = 0.7f;
	public float m_audioMusic = 0.5f;
	public float m_audioEffect = 0.8f;
    //--------------

    public string Version { get { return "1.41"; } } //ex: 1.01
	public string BundleId { get { return "com.dalverex.speedriderCN"; } }// ex: com.yourcompany.yourgame
	public string Copyright { get { return "© DALVEREX All Rights Reserved."; } }

    [NonSerialized]	public string m_agentID = "Non";
 	
	/// <summary>
    /// attach a game instance
    /// </summary>
    public GameObject AttachObject
    {
        get;
        set;
    }
	
	private int cur_recorder = -1;
    //------------

    #region MonoBehaviour
    protected override void Awake()
    {    
        base.Awake();

        // Only an enabled component is made persistent. Disabling it afterwards does not stop the
        // coroutine or the InvokeRepeating it starts, because both keep running on a disabled
        // MonoBehaviour.
        if (enabled)
            DontDestroyOnLoad(gameObject);

        AttachObject = gameObject;
        StartCoroutine(initialize());
		enabled = false;
    }

    IEnumerator initialize()
    {
        // makes every instance of the game play different
        UnityEngine.Random.seed = DateTime.Now.Second;
        //set up common data
        QualitySettings.vSyncCount = 1;



        // never sleep
        Screen.sleepTimeout  = SleepTimeout.NeverSleep;
        // full screen
        Screen.fullScreen    = true;

		UIGeneralUnit.Singleton.gameObject.AddComponent<UIStartCameraManager>();

        SetLoadingBar(0.1f);
        // Picks a new tip every 3 seconds after a 0.5 second delay, until the CancelInvoke call
        // once GameMgr has initialized.
        InvokeRepeating("changeLoadingTip", 0.5f, 3f);

        UIGeneralUnit.Singleton.ShowHeading(true);
        int tipsCount = GameConfig.Singleton.LoadingPageTipsConfig.mainloadingTips.Length;
        // The integer Random.Range excludes its upper bound, so 5 tips give indices 0 to 4.
        int index = UnityEngine.Random.Range(0, tipsCount);
        string tip = GameConfig.Singleton.LoadingPageTipsConfig.mainloadingTips[index].tip;
        UIGeneralUnit.Singleton.SetLoadingTips(tip);



        if (!Directory.Exists(Common.GameDataPath))
        {
            Directory.CreateDirectory(Common.GameDataPath);
        }

        if (!Directory.Exists(Common.GhostDownloadDataPath))
        {
            Directory.CreateDirectory(Common.GhostDownloadDataPath);
            
        }

        SetLoadingBar(0.3f);
        
        // Each yield return StartCoroutine waits for that step to finish before the bar advances,
        // so the steps run strictly one after another.
        yield return StartCoroutine(CopyStreamAssets.CopyFilesToPersistent());
		SetLoadingBar(0.5f);
        yield return StartCoroutine(Singleton<ModelGenerator>.Instance.Initialize());
        SetLoadingBar(0.7f);
		bool bPowerOn = SRGSInterface.SRGS_powerOn();
		// SRGS is given the persistent data path only after the power-on call returns.
		SRGSInterface.SRGS_setDataPath(Application.persistentDataPath);
        
        SingletonClass<SceneManager>.Singleton.Initialize(this.gameObject);
        //mobile add for manager system
        SetLoadingBar(0.9f);

		string agentFile = Common.GameDataPath + "agent.txt";
		// Lines starting with '#' are skipped. A line starting with agent_id is split on '=', and
		// the text after the first '=' is trimmed, so "agent_id = 42" gives "42". A later matching
		// line overwrites an earlier one. With no file or no match, m_agentID stays "Non".
		if (File.Exists(agentFile))
		{
			string[] fileStr = File.ReadAllLines(agentFile);
			foreach (string data in fileStr)
			{
				if (data.StartsWith("#"))
				{
					continue;
				}
				if (data.StartsWith("agent_id"))
				{
					string[] split = data.Split('=');
					m_agentID = split[1];
					m_agentID = m_agentID.Trim();
				}
			}
		}
        GameMgr.Singleton.Initial();

		CancelInvoke("changeLoadingTip");

        SetLoadingBar(1.0f);

        yield return new WaitForSeconds(0.5f);

        // The basic stage download starts only when its flag is not yet set, and it runs on the
        // client object rather than here.
        if (!PlayerData2.Singleton.DownloadFlags[(int)PlayerData2.DownloadStage.Basic])
        {
            SRMGameClient.Singleton.StartCoroutine(SRMGameClient.Singleton.downloadStageData());
        }

        GameMgr.Singleton.GameState = GameMgr.State.Loading;

		CheckCloudDownload(null);
		//---------

		//check .ndz asset
		string downloadFileName = SRMGameClient.Singleton.m_stageDataPackageName;
		// The name is appended directly to persistentDataPath, so backslashes are turned into
		// forward slashes first.
		downloadFileName = downloadFileName.Replace("\\", "/");
		string downloadFile = Application.persistentDataPath + downloadFileName;
		
		if (File.Exists (downloadFile))
        {
            bool needUnZip = false;
            // Walks every flag from Basic to the end. For each stage marked downloaded, it checks
            // that the files in its list exist.
            for (int i = (int)PlayerData2.DownloadStage.Basic; i < PlayerData2.Singleton.DownloadFlags.Length; ++i)
            {
                if (PlayerData2.Singleton.DownloadFlags[i] == true)
                {
                    string[] downloadStageList = GameConfig.Singleton.DownloadList.m_downlistItems[i].item;
                    // The bound Length - 1 leaves the last entry of each list unchecked.
                    for (int j = 0; j < downloadStageList.Length - 1; ++j)
                    {
                        string filename = downloadStageList[j];
                        filename = filename.Replace("\\", "/");
                        if (!File.Exists(Application.persistentDataPath + filename))
                        {
                            Debug.LogWarning("NeedUnZip, because we don't have " + filename);
                            needUnZip = true;
                            // The break leaves only the inner loop, but needUnZip stays true, so
                            // one missing file is enough to unzip.
                            break;
                        }
                    }
                }
            }

            if (needUnZip)
            {
                // The whole package is extracted into persistentDataPath.
                CompressFile.UnZipFile(downloadFile, Application.persistentDataPath, string.Empty);
            }
		}
        else
        {
            // Without the package file, every flag from Basic onward is cleared, so those stages
            // count as not downloaded.
            for (int i = (int)PlayerData2.DownloadStage.Basic; i < PlayerData2.Singleton.DownloadFlags.Length; ++i)
            {
                PlayerData2.Singleton.SetDownloadFlag(i, false);
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    private void OnApplicationQuit()
    {
		// Data is saved before Release.
		PlayerData2.Singleton.Save();
		PlayerData2.Singleton.Release();
		SRGSInterface.SRGS_powerOff();
    }

    #endregion MonoBehaviour

    #region LoadingPage Method
    IEnumerator PlayPokerLogo()
    {
        while (tl_PokerLogo.NowFrame != tl_PokerLogo.FrameLength - 1)
        {
            tl_PokerLogo.Play();
            yield return null;
        }
    }
    #endregion

    private void changeLoadingTip()
    {
		int tipsCount = GameConfig.Singleton.LoadingPageTipsConfig.mainloadingTips.Length;
		int index = UnityEngine.Random.Range(0, tipsCount);
		string tip = GameConfig.Singleton.LoadingPageTipsConfig.mainloadingTips[index].tip;
        UIGeneralUnit.Singleton.SetLoadingTips(tip);
    }


    private void SetLoadingBar(float loadingRatio)  //mobile add for handle loadBar
    {
        UIGeneralUnit.Singleton.HeadingLoadingBar.fillAmount = loadingRatio;
        // The cast truncates the percentage, so 0.7 shows "70%" and 0.999 shows "99%".
        UIGeneralUnit.Singleton.HeadingLoadingBarPersent.text = ((int)(loadingRatio * 100)).ToString() + "%";
    }

	public void StartSnycPlayerData()
	{
        StartCoroutine(SnycPlayerData.Singleton.first_login());
        // first_time is cleared at once, while first_login is still running.
        PlayerData2.Singleton.first_time = false;
	}

	void CheckCloudDownload(GameObject go)
	{
        // The go argument is not read. first_time alone decides between running the first-login
        // sync on the client object and going straight to the menu or the novice flow.
        if (PlayerData2.Singleton.first_time)
        {
            SRMGameClient.Singleton.StartCoroutine(SnycPlayerData.Singleton.first_login());
        }
        else
        {
            GameMgr.Singleton.GoToMenuOrNovice();
        }
	}
}
