/*
 * Holds debug switches as public serialized fields on a singleton MonoBehaviour, and toggles two
 * debug aids at runtime. The auto-test component and the debug info HUD object are created on
 * first use and cached. After that, the Switch and Enable methods only flip their enabled or
 * active state. Enabling auto-test also sets story telling to the opposite state and clears the
 * player's first-set-operating flag.
 */
using System;
using UnityEngine;

public class DebugConfig : SingletonMonoBehaviour<DebugConfig>
{
    public bool AutoDownloadStage = false;

    /// <summary>
    /// 是否允许DebugGUI窗口。
    /// </summary>
    public bool m_enableDebugGUI = false;

    /// <summary>
    /// 开启物理调试。
    /// </summary>
    public bool m_debugPhysics = false;

    /// <summary>
	/// 显示DLL侧的Profiler。
	/// </summary>
	public bool m_showDLLProfiler = false;

    /// <summary>
    /// 不付费。
    /// </summary>
    public bool m_noPay = false;

    /// <summary>
    /// 直接启动游戏;
    /// </summary>
    public bool m_noHeart = false;
    /// <summary>
    /// 复制本地项目数据
    /// </summary>
    public bool m_CopyProjectData = false;
    /// <summary>
    /// 全部强制下载成功
    /// </summary>
    public bool m_ForceDownloadSuccess = false;
    /// <summary>
    /// 禁止更新所有ab
    /// </summary>
    public bool m_DisableSceneAssetBundle = false;
    /// <summary>
    /// 禁止自动加油，解决车灯问题
    /// </summary>
    public bool m_DisableAutoThrot = false;
    /// <summary>
    /// Disable Wrong Direction reset
    /// </summary>
    public bool m_DisableWrongDirReset = false;

    /// <summary>
    /// Infinite Boost
    /// </summary>
    public bool m_InfiniteBoost = false;
    /// <summary>
    /// 比赛一直没有结束
    /// </summary>
    public bool m_RaceNoFinish = false;
    /// <summary>
    /// 自动通过，跳过比赛动画
    /// </summary>
    public bool m_enableSkipRaceInAuto = true;
    /// <summary>
    /// 上传后台日志数据
    /// </summary>
    public bool m_IsUploadingBackendLogData = false;

    /// <summary>
    /// 无限车票或者自由场
    /// </summary>
    public bool m_IsInfiniteRentMotorTickets = false;

    public bool m_TestGhost = false;

    public string m_logFile = "/sdcard/srm_log.txt";

    public bool m_IsLoginRewardLoaclTime = false;

    public bool m_SkipNoviceGuide = false;
    public int m_testSceneNumber = 0;

    public int m_testTaNumber = 0;
    public bool m_skipNoviceRace = false;

    public bool m_checkMonthCardFlowUsingLocalTime = false;
    public bool m_disableSuitAbility = false;
    public bool m_autoGetQuestReward = false;
    public LogUtil.Type m_logType = LogUtil.Type.Warning;
    public bool m_enableLogFile = false;

    public float m_globalVelocityScale = 1;

    private AutoTest autoTest_;
    private GameObject debugInfoHudGo_;
    private DebugGUI debugGUI_;

    /// <summary>
    /// 唤醒DebugConfig。
    /// </summary>
    protected override void Awake()
    {
        // The base singleton setup runs before the component disables itself, so Update and Start
        // do not run until something enables it again.
        base.Awake();

        // 关闭代码编译变量。
        Debuger.EnableLog = false;
        // Debug 版本初始禁用组件。
		this.enabled = false;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// With no component yet, the first call creates auto-test in the enabled state.
    /// </summary>
    public void SwitchAutoTest()
    {
        if (autoTest_ == null)
        {
            EnableAutoTest(true);
        }
        else
        {
            EnableAutoTest(!autoTest_.enabled);
        }
    }

    public void EnableAutoTest(bool enable)
    {
        if (autoTest_ == null)
        {
            // Added to this same GameObject and kept in autoTest_, so later calls reuse it instead
            // of adding more components.
            autoTest_ = gameObject.AddComponent<AutoTest>();
        }
        autoTest_.enabled = enable;

        // NOTICE: 设置剧情播放模块
        if (SingletonMonoBehaviour<UIGeneralUnit>.Singleton.StoryTellerWindow)
        {
            // Requires the window's parent object to carry a StoryTellingManager.
            StoryTellingManager storyTellingManger = SingletonMonoBehaviour<UIGeneralUnit>.Singleton.StoryTellerWindow.transform.parent.gameObject.GetComponent<StoryTellingManager>();
            storyTellingManger.EnableTelling = !enable;
        }

        // Cleared on every call, whether auto-test is being enabled or disabled.
        SingletonClass<PlayerData2>.Singleton.IsFirstSetOperating = false;
    }

    public bool IsEnableAutoTest()
    {
        // No component yet means auto-test has never been enabled.
        if (autoTest_ == null) return false;

        return autoTest_.enabled;
    }

    public void SwitchDebugInfoHud()
    {
        if (debugInfoHudGo_ == null)
        {
            EnableDebugInfoHud(true);
        }
        else
        {
            EnableDebugInfoHud(!debugInfoHudGo_.activeSelf);
        }
    }

	public void EnableDebugInfoHud(bool enable)
	{
		if( debugInfoHudGo_ == null )
		{
			// Created once at position (0, 1, 0) and marked DontDestroyOnLoad so it survives scene
			// loads; later calls only change its active state.
			debugInfoHudGo_ = new GameObject( "DebugInfoHud" );
			debugInfoHudGo_.transform.position = new Vector3( 0.0f, 1.0f, 0.0f );
			debugInfoHudGo_.AddComponent<DebugInfoHud>();
			DontDestroyOnLoad( debugInfoHudGo_ );
		}

		debugInfoHudGo_.SetActive( enable );
	}

    public DebugGUI GetDebugGUI()
    {
        return debugGUI_;
    }
}
