using UnityEngine;

/// <summary>
/// Track scene of a story stage. BEGINNING is built in; scene n &gt; 0 is downloaded and has
/// PlayerData2.DownloadFlags[n - 1]. The scene texture index is scene * 2 + direction.
/// </summary>
public enum _E_TRACK_SCENE
{
	BEGINNING = 0,
}

/// <summary>
/// Story stages (GameConfig.Story, Resources "ScriptableObject/ChallengeConfig"): StoryAreaNum
/// areas of StageNumPerStoryArea stages, shown StageNumPerStoryPage to a page.
/// </summary>
public class ChallengeConfig : ScriptableObject
{
	public const int StageNumPerStoryArea = 9;
	public const int StageNumPerStoryPage = 3;
	public const int StoryAreaNum = 4;

	/// <summary>
	/// Stage type names, indexed by ChallengeType.
	/// </summary>
	public static string[] TypeInChinese = { "排名赛", "首领赛", "速度赛", "倒计时赛", "距离赛", "超车赛", "冲撞赛", "计时赛", "无" };

	[System.Serializable]
	public class Conditions
	{
		[System.Serializable]
		public class Rank
		{
			public string conditionMsg;
			public int rewardNum;
			public TypeOfPrice typeOfPrice;
		}

		public Rank oneStar;
		public Rank twoStar;
		public Rank threeStar;
		public string passCondition;
	}

	[System.Serializable]
	public class MotorLimit
	{
		public MotorLimitType type;
		public CarLevelType level;
		/// <summary>
		/// 1-based motor index for MotorAppointed.
		/// </summary>
		public int motorIndex;
	}

	[System.Serializable]
	public class ContinueInfo
	{
	}

	[System.Serializable]
	public class Stage
	{
		public ChallengeType type;
		public _E_TRACK_SCENE scene;
		public int direction;
		/// <summary>
		/// Total stars that unlock the stage; negative: unlocked by passing the stage before.
		/// </summary>
		public int limitStarsNum;
		public PlayerStage.State state;
		public int bossIdx;
		public Conditions conditions;
		public MotorLimit motorLimit;
		public int threeStarsPassBonus;
		public int allPassBonusNum;
		public UILogicResults.IconType allPassBonusType;
		public float rentBossMotorBonusTime;
		public ContinueInfo[] continueSelect;
		public TipsType tipType;
		public int tipsNum;
	}

	public Stage[] stage;
	public int selectedStage;
	public int currentStars;

	public Stage CurStage
	{
		get { return stage[selectedStage]; }
	}
}
