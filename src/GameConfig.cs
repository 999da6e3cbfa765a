/*
 * Loads each game configuration asset from the ScriptableObject folder under Resources when the
 * instance is constructed, then exposes each through a read-only property. Two fields share the
 * LoadingPageTipsConfig type but come from separate assets, one standard and one for smart TV. The
 * props config has CreateDictionary called on it right after it loads. MotorMax, CharMax and
 * StoryMax are counted from arrays in the loaded assets. StoryDefaultDownloadNum, TotalStar, TAMax
 * and TADefaultDownloadNum are fixed constants.
 */
using UnityEngine;

public class GameConfig : SingletonClass<GameConfig>
{
	private PlazaConfig m_plazaConfig;
	private NPCConfig m_npcConfig;
	/// <summary>
	/// Holds the ChallengeConfig asset, although this field and its property are named for story.
	/// </summary>
	private ChallengeConfig m_storyConfig;
	private PayMenuConfig m_payMenuConfig;
	private PropsMenuConfig m_propsMenuConfig;
	private EffectConfig m_effectConfig;
	private PromptMsgConfig m_promptMsgConfig;
	private CameraAnimConfig m_cameraAnimConfig;
	private SMSPayConfig m_SMSPayConfig;
	private StageSceneConfig m_stageSceneConfig;
	private QuestConfig m_questConfig;
	private DownloadList m_downloadList;
	private LoadingPageTipsConfig m_loadingTips;
	private LoadingPageTipsConfig m_smartLoadingTips;
	private DailyRewardConfig m_dailyReward;
	private GameFailExplanationConfig m_gameFailExplanationConfig;
    private GameSettingConfig m_gameSettingConfig;
    private GiftPackageConfig m_giftPackageConfig;
    private StoryTellingConfig m_storyTellingConfig;
    private RaceRivalConfig m_raceRivalConfig;
    private LocalPushMessageConfig m_localPushMessageConfig;
    private RankRewardConfig m_rankRewardConfig;
    private StageMappingConfig m_stageMappingConfig;
    private GamePropsConfig m_gamePropsConfig;
    private SuitAbilityConfig m_suitAbilityConfig;
    private PropsLevelConfig m_propsLevelConfig;
    private RandomNicknameConfig m_randomNickNameConfig;
    private DailyMissionConfig m_dailyMissionConfig;
	/// <summary>
	/// Private, so instances come only through the SingletonClass base. Resources.Load returns null
	/// for a missing path or a mismatched type, and the cast passes that null through. A missing
	/// asset therefore leaves its field null, and this shows up only when the property is read.
	/// </summary>
	private GameConfig()
	{
		m_plazaConfig = (PlazaConfig)Resources.Load( "ScriptableObject/PlazaConfig", typeof( PlazaConfig ) );
		m_npcConfig = (NPCConfig)Resources.Load( "ScriptableObject/NPCConfig", typeof( NPCConfig ) );
		m_storyConfig = (ChallengeConfig)Resources.Load( "ScriptableObject/ChallengeConfig", typeof( ChallengeConfig ) );
		m_payMenuConfig = (PayMenuConfig)Resources.Load( "ScriptableObject/PayMenuConfig", typeof( PayMenuConfig ) );
		m_propsMenuConfig = (PropsMenuConfig)Resources.Load( "ScriptableObject/PropsMenuConfig", typeof( PropsMenuConfig ) );
		m_effectConfig = (EffectConfig)Resources.Load( "ScriptableObject/EffectConfig", typeof( EffectConfig ) );
		m_promptMsgConfig = (PromptMsgConfig)Resources.Load( "ScriptableObject/PromptMsgConfig", typeof( PromptMsgConfig ) );
		m_cameraAnimConfig = (CameraAnimConfig)Resources.Load( "ScriptableObject/CameraAnimConfig", typeof( CameraAnimConfig ) );
		m_SMSPayConfig = (SMSPayConfig)Resources.Load( "ScriptableObject/SMSPayConfig", typeof( SMSPayConfig ) );
		m_stageSceneConfig = (StageSceneConfig)Resources.Load( "ScriptableObject/StageSceneConfig", typeof( StageSceneConfig ) );
		m_questConfig = (QuestConfig)Resources.Load( "ScriptableObject/QuestConfig", typeof( QuestConfig ) );
		m_downloadList = (DownloadList)Resources.Load( "ScriptableObject/DownloadList", typeof( DownloadList ) );
		m_loadingTips = (LoadingPageTipsConfig)Resources.Load( "ScriptableObject/LoadingPageTipsConfig", typeof( LoadingPageTipsConfig ) );
		// Same type as the previous field, but a separate asset at a different path, so the two
		// tip sets are independent.
		m_smartLoadingTips = (LoadingPageTipsConfig)Resources.Load( "ScriptableObject/SmartTVLoadingPageTipsConfig", typeof( LoadingPageTipsConfig ) );
		m_dailyReward = (DailyRewardConfig)Resources.Load( "ScriptableObject/DailyRewardConfig", typeof( DailyRewardConfig ) );
		m_gameFailExplanationConfig = (GameFailExplanationConfig)Resources.Load( "ScriptableObject/GameFailExplanationConfig", typeof( GameFailExplanationConfig ) );
        m_gameSettingConfig = (GameSettingConfig)Resources.Load("ScriptableObject/GameSettingConfig", typeof(GameSettingConfig));
        m_giftPackageConfig = (GiftPackageConfig)Resources.Load("ScriptableObject/GiftPackageConfig", typeof(GiftPackageConfig));
        m_storyTellingConfig = (StoryTellingConfig)Resources.Load("ScriptableObject/StoryTellingConfig", typeof(StoryTellingConfig));
        m_raceRivalConfig = (RaceRivalConfig)Resources.Load("ScriptableObject/RaceRivalConfig", typeof(RaceRivalConfig));
        m_localPushMessageConfig = (LocalPushMessageConfig)Resources.Load("ScriptableObject/LocalPushMessageConfig", typeof(LocalPushMessageConfig));
        m_rankRewardConfig = (RankRewardConfig)Resources.Load("ScriptableObject/RankRewardConfig", typeof(RankRewardConfig));
        m_stageMappingConfig = (StageMappingConfig)Resources.Load("ScriptableObject/StageMappingConfig", typeof(StageMappingConfig));
        m_gamePropsConfig = (GamePropsConfig)Resources.Load("ScriptableObject/GamePropsConfig", typeof(GamePropsConfig));
        // Must come after the load above. If that asset is missing, this call throws during
        // construction, unlike the other fields, which simply stay null.
        m_gamePropsConfig.CreateDictionary();
        m_suitAbilityConfig = (SuitAbilityConfig)Resources.Load("ScriptableObject/SuitAbilityConfig", typeof(SuitAbilityConfig));
        m_propsLevelConfig = (PropsLevelConfig)Resources.Load("ScriptableObject/PropsLevelConfig", typeof(PropsLevelConfig));
        m_randomNickNameConfig = (RandomNicknameConfig)Resources.Load("ScriptableObject/RandomNicknameConfig", typeof(RandomNicknameConfig));
        m_dailyMissionConfig = (DailyMissionConfig)Resources.Load("ScriptableObject/DailyMissionConfig", typeof(DailyMissionConfig));
	}

	// Plaza配置。
	public int MotorMax
	{
		get{
			// Derived from the length of the plaza config's vehicle region array, so it throws if
			// the plaza asset did not load.
			return Plaza.vehicleStuffs.region.Length;
		}
	}

	public int CharMax
	{
		get{
            // Counts the riders array in the plaza config's accessory data; it has the same
            // dependency on the plaza asset as MotorMax.
            return Plaza.accessoryStuffs.riders.Length;
		}
	}

	// 剧情TA配置(最终会合并到Challenge的文件中)。
    public int StoryMax
	{
		get{
			// Counts stages in the ChallengeConfig asset held in m_storyConfig.
			return m_storyConfig.stage.Length;
		}
	}

	public int StoryDefaultDownloadNum
	{
		get{
			// Hard-coded rather than read from any asset, unlike StoryMax.
			return 9; // 默认下载 1-1 ～ 1-3
		}
	}

	public int TotalStar
	{
		get{
			// Fixed at 240 and not computed from the stage count or any loaded asset.
			return 240;
		}
	}

    public int TAMax
	{
		get{
            // A constant, not taken from the length of any config array.
            return 6;
		}
	}

	public int TADefaultDownloadNum
	{
		get{
			// Hard-coded like StoryDefaultDownloadNum; changing the TA stage data does not change
			// this value.
			return 2; // 默认下载 1-1 1-2
		}
	}

	// 父属性
	public PlazaConfig Plaza
	{
		// Returns the cached asset; reading a property never reloads from Resources.
		get{
			return m_plazaConfig;
		}
	}
	public NPCConfig NPC
	{
		get{
			return m_npcConfig;
		}
	}
	public ChallengeConfig Story
	{
		get{
			// Returns the ChallengeConfig asset, the same one StoryMax counts.
			return m_storyConfig;
		}
	}
	public PayMenuConfig Pay
	{
		get{
			return m_payMenuConfig;
		}
	}
	public PropsMenuConfig Props
	{
		get{
			return m_propsMenuConfig;
		}
	}
	public EffectConfig Effect
	{
		get{
			return m_effectConfig;
		}
	}
	public PromptMsgConfig Msg
	{
		get{
			return m_promptMsgConfig;
		}
	}
	public CameraAnimConfig CameraAnim
	{
		get{
			return m_cameraAnimConfig;
		}
	}
	public SMSPayConfig SMSPay
	{
		get{
			return m_SMSPayConfig;
		}
	}
	public StageSceneConfig StageScene
	{
		get{
			return m_stageSceneConfig;
		}
	}
	public QuestConfig Quest
	{
		get{
			return m_questConfig;
		}
	}
	public DownloadList DownloadList
	{
		get{
			// The property name matches its type name, which C# allows; inside this class the bare
			// name refers to this property.
			return m_downloadList;
		}
	}
	public LoadingPageTipsConfig LoadingPageTipsConfig
	{
		get{
			// The standard tips asset; SmartTVLoadingPageTipsConfig returns the other asset of
			// this type.
			return m_loadingTips;
		}
	}

	public LoadingPageTipsConfig SmartTVLoadingPageTipsConfig
	{
		get{
			return m_smartLoadingTips;
		}
	}
	public DailyRewardConfig DailyReward
	{
		get
		{
			return m_dailyReward;
		}
	}
	public GameFailExplanationConfig GameFailExplanation
	{
		get
		{
			return m_gameFailExplanationConfig;
		}
	}
    public GameSettingConfig GameSetting
    {
        get
        {
            return m_gameSettingConfig;
        }
    }
    public GiftPackageConfig GiftPackage
    {
        get
        {
            return m_giftPackageConfig;
        }
    }

    public StoryTellingConfig StoryTelling
    {
        get
        {
            return m_storyTellingConfig;
        }
    }

    public RaceRivalConfig RaceRival
    {
        get
        {
            return m_raceRivalConfig;
        }
    }
    public LocalPushMessageConfig LocalPushMessage
    {
        get
        {
            return m_localPushMessageConfig;
        }
    }
    public RankRewardConfig RankRewards
    {
        get
        {
            return m_rankRewardConfig;
        }
    }

    public StageMappingConfig StageMapping
    {
        get
        {
            return m_stageMappingConfig;
        }
    }
    public GamePropsConfig GameProps
    {
        get
        {
            // Returns the asset whose CreateDictionary already ran in the constructor.
            return m_gamePropsConfig;
        }
    }

    public SuitAbilityConfig SuitAbility
    {
        get
        {
            return m_suitAbilityConfig;
        }
    }

    public PropsLevelConfig PropsLevel
    {
        get
        {
            return m_propsLevelConfig;
        }
    }

    public RandomNicknameConfig RandomNickname
    {
        get
        {
            return m_randomNickNameConfig;
        }
    }

    public DailyMissionConfig DailyMission
    {
        get
        {
            // Like every property here, this can return null if its asset failed to load.
            return m_dailyMissionConfig;
        }
    }
}
