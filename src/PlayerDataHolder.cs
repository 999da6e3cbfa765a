/*
 * Holds one player's saved game state as a protobuf-net contract: currencies, characters, motors,
 * suits, story and time-attack stages, gifts, quests, payment records and many one-off flags.
 * Currency-like integers such as diamonds, coins, hearts, stars and rent-motor tickets live in
 * ProtectLib shells made by the constructor, and their properties send every read and write
 * through ProtectLib, ORing any reported error into PlayerData2.Singleton.IsProtectHasError.
 * CreateNewOne builds a fresh profile sized from GameConfig. CovertVersion upgrades a loaded
 * profile from an older save version by refreshing device identity, filling null parts and growing
 * arrays to current config lengths. StageMapping, called from CovertVersion, moves story stages to
 * new indices, and Clear drops the collections.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;
using ProtoBuf;

[ProtoContract]
public class PlayerDataHolder {
	
	#region private field
	/// <summary>
	/// These shells carry no ProtoMember tag, so they are not written as they are; protected values
	/// reach the save only through tagged properties like Diamond, which read and write the shells.
	/// </summary>
	VariableProtectStruct m_protectDiamond;
	VariableProtectStruct m_protectCoin ;
	VariableProtectStruct m_protectStar;
	VariableProtectStruct m_protectRentTicket ;
	VariableProtectStruct m_Heart;
	
	/// <summary>
	/// Tag numbers identify each member in saved data and must stay fixed, or older saves would
	/// load into the wrong members; IsRequired makes protobuf-net write a value even when it equals
	/// the default.
	/// </summary>
	[ProtoMember(11, IsRequired = true)]
	PlayerChar[] m_chars;
	[ProtoMember(12, IsRequired = true)]
	PlayerMotor[] m_motors;
	[ProtoMember(13, IsRequired = true)]
	PlayerStage[] m_storys;
	[ProtoMember(14, IsRequired = true)]
	PlayerStage[] m_tas;
	[ProtoMember(15, IsRequired = true)]
	PlayerItem m_item;
	[ProtoMember(16, IsRequired = true)]
	PlayerPurchased m_purchased;
	[ProtoMember(17, IsRequired = true)]
	bool[] m_downloadFlags;
	[ProtoMember(18, IsRequired = true)]
	PlayerQuest m_quest;
	[ProtoMember(43, IsRequired = true)]
	bool[] m_suits;
	/// <summary>
	/// Backing shell for RentMotorTicket, tag 53.
	/// </summary>
	VariableProtectStruct m_RentMotorTicket ;
	[ProtoMember(73, IsRequired = true)]
	public string PhoneNumber = string.Empty;
	[ProtoMember(78, IsRequired = true)]
	int[] m_suitsLv;
	
	/// <summary>
	/// One progress counter per configured daily mission; CovertVersion pads it with zeros when the
	/// config gains missions.
	/// </summary>
	[ProtoMember(79, IsRequired = true)]
	int[] m_dailyMissionProgress;
	#endregion
	
	/// <summary>
	/// Sets flag defaults that match CreateNewOne and creates every protection shell; the shells
	/// must exist before any protected property runs, since each accessor passes its shell straight
	/// to ProtectLib.
	/// </summary>
	public PlayerDataHolder() {
		IsJustBuyGift = false;
		IsFirstDayUpload = true;
		m_IsUploadToday = true;
		NickName = string.Empty;
		TAWinTimes = 0;
		TotalRaceTimes = 0;
		GameTimeCounter = 0;
		CurSuit = 0;
		GameVersion = string.Empty;
		GradeExpireTime = string.Empty;
		m_IsPlayedTaToday = false;
		CompensateDimonds = false;
		CompensateDimondsNum = 0;
		m_LastGiftName = GiftName.TOOLGIFT;
		m_isFirstPayFor_6_Diamond = true;
		m_isFirstPayFor_21_Diamond = true;
		m_isFirstPayFor_60_Diamond = true;
		m_isFirstPayFor_122_Diamond = true;
		m_isFirstPayFor_220_Diamond = true;
		m_isFirstPayFor_SuperEnhancePackage = true;
		m_IsDownloadCloudBackupdata = true;
		m_IsNeverNoviceGuide_Menu = true;
		m_hasDoneIngameNovice = false;
		
		m_protectDiamond = ProtectLib.Instance.VariableShellCreate(VariableProtectState.ENCRYPTINT, null);
		m_protectCoin = ProtectLib.Instance.VariableShellCreate(VariableProtectState.ENCRYPTINT, null);
		m_protectStar = ProtectLib.Instance.VariableShellCreate(VariableProtectState.ENCRYPTINT, null);
		m_protectRentTicket = ProtectLib.Instance.VariableShellCreate(VariableProtectState.ENCRYPTINT, null);
		m_Heart = ProtectLib.Instance.VariableShellCreate(VariableProtectState.ENCRYPTINT, null);
		
		m_RentMotorTicket = ProtectLib.Instance.VariableShellCreate(VariableProtectState.ENCRYPTINT, null);
	}
	
	[ProtoMember(1, IsRequired = true)]
	public uint Version { get; set; }
	
	[ProtoMember(2, IsRequired = true)]
	public string DeviceID { get; set; }
	
	//这里为了防止外挂修改，加了简单的加密，所以加了get和set函数处理
	[ProtoMember(3, IsRequired = true)]
	public int Diamond
	{
	    // IntGetVal reports trouble through isError; because the result is ORed into the global
	    // flag, one failed read stays recorded even if later reads succeed.
	    get
	    {
	        bool isError = false;
	        int ret = ProtectLib.Instance.IntGetVal(m_protectDiamond, ref isError);
	        PlayerData2.Singleton.IsProtectHasError |= isError;
	        return ret;
	    }
	    set
	    {
	        // The bool IntSetVal returns is ORed into the same flag, so a true result marks an
	        // error that sticks.
	        PlayerData2.Singleton.IsProtectHasError |= ProtectLib.Instance.IntSetVal(m_protectDiamond, value);
	    }
	}

	[ProtoMember(4, IsRequired = true)]
	public int Coin
	{
	    get
	    {
	        bool isError = false;
	        int ret = ProtectLib.Instance.IntGetVal(m_protectCoin, ref isError);
	        PlayerData2.Singleton.IsProtectHasError |= isError;
	        return ret;
	    }
	    set
	    {
	        PlayerData2.Singleton.IsProtectHasError |= ProtectLib.Instance.IntSetVal(m_protectCoin, value);
	    }
	}

	[ProtoMember(5, IsRequired = true)]
	public int Heart
	{
	    get
	    {
	        bool isError = false;
	        int ret = ProtectLib.Instance.IntGetVal(m_Heart, ref isError);
	        PlayerData2.Singleton.IsProtectHasError |= isError;
	        return ret;
	    }
	    set
	    {
	        PlayerData2.Singleton.IsProtectHasError |= ProtectLib.Instance.IntSetVal(m_Heart, value);
	    }
	}
	
	[ProtoMember(6, IsRequired = true)]
	public int HeartTime { get; set; }
	
	[ProtoMember(7, IsRequired = true)]
	public int TotalStar
	{
	    get
	    {
	        bool isError = false;
	        int ret = ProtectLib.Instance.IntGetVal(m_protectStar, ref isError);
	        PlayerData2.Singleton.IsProtectHasError |= isError;
	        return ret;
	    }
	    set
	    {
	        PlayerData2.Singleton.IsProtectHasError |= ProtectLib.Instance.IntSetVal(m_protectStar, value);
	    }
	}
	
	[ProtoMember(8, IsRequired = true)]
	public PlayerData2.CtrlType Ctrl { get; set; }
	
	[ProtoMember(9, IsRequired = true)]
	public int CurChar { get; set; }
	
	[ProtoMember(10, IsRequired = true)]
	public int CurMotor { get; set; }

	[ProtoMember(19, IsRequired = true)]
	public float TotalDistance { get; set; }
	
	[ProtoMember(20, IsRequired = true)]
	public string Name { get; set; }

	[ProtoMember(21, IsRequired = true)]
	public bool AudioMusic { get; set; }
	
	[ProtoMember(22, IsRequired = true)]
	public bool AudioEffect { get; set; }

	[ProtoMember(23, IsRequired = true)]
	public int DailyRewardGroupIdx { get; set; }
	
	[ProtoMember(24, IsRequired = true)]
	public int DailyRewardGroupRepeat { get; set; }
	
	[ProtoMember(25, IsRequired = true)]
	public int DailyRewardIdx { get; set; }
	
	[ProtoMember(26, IsRequired = true)]
	public int DailyRewardTime { get; set; }
	
	[ProtoMember(27, IsRequired = true)]
	public bool IsFirstSetOperating { get; set; }
	
	[ProtoMember(28, IsRequired = true)]
	public string ArkId  { get; set; }

	/// <summary>
	/// Four entries, all true in a new profile and when CovertVersion recreates a missing array.
	/// </summary>
	[ProtoMember(29, IsRequired = true)]
	public bool[] IsStageJustCompleted { get; set; }

	[ProtoMember(30, IsRequired = true)]
	public DateTime GiftEndTime { get; set; }
	
	[ProtoMember(31, IsRequired = true)]
	public PlayerGift[] GiftPackageState { get; set; }
	
	[ProtoMember(32, IsRequired = true)]
	public int CurMotorTemp { get; set; }

	[ProtoMember(33, IsRequired = true)]
	public bool IsJustBuyGift { get; set; }
	
	[ProtoMember(34, IsRequired = true)]
	public bool[] IsFirstIntoScene { get; set; }
	
	[ProtoMember(35, IsRequired = true)]
	public string Account { get; set; }

	[ProtoMember(36, IsRequired = true)]
	public int[] CurRank { get; set; }

	[ProtoMember(37, IsRequired = true)]
	public bool[] NoviceGuideFlag { get; set; }

	[ProtoMember(38, IsRequired = true)]
	public int TAWinTimes { get; set; }

	[ProtoMember(39, IsRequired = true)]
	public int TotalRaceTimes { get; set; }
	
	[ProtoMember(40, IsRequired = true)]
	public string NickName { get; set; }
	
	[ProtoMember(41, IsRequired = true)]
	public int GameTimeCounter { get; set; }
	
	[ProtoMember(42, IsRequired = true)]
	public int CurSuit { get; set; }
	
	[ProtoMember(44, IsRequired = true)]
	public DateTime m_LastTimeConnectedToInternet { get; set; }
	
	[ProtoMember(45, IsRequired = true)]
	public bool IsFirstDayUpload { get; set; }
	
	[ProtoMember(46, IsRequired = true)]
	public string GradeExpireTime{ get; set; }

	[ProtoMember(47, IsRequired = true)]
	public bool m_IsUploadToday{ get; set; }

	[ProtoMember(48, IsRequired = true)]
	public string GameVersion{ get; set; }
	
	[ProtoMember(49, IsRequired = true)]
	public bool m_IsPlayedTaToday{ get; set; }

	[ProtoMember(50, IsRequired = true)]
	public DateTime m_LastLoginTime{ get; set; }

	/// <summary>
	/// Returns the live array, so callers edit stored state in place.
	/// </summary>
	public bool[] Suits{
		get{
			return m_suits;
		}
		set{
			m_suits = value;
		}
	}
	
	/// <summary>
	/// Levels per suit: 0 for a starting or owned suit, -1 for a suit not owned.
	/// </summary>
	public int[] SuitsLv{
		get{
			return m_suitsLv;
		}
		set{
			m_suitsLv = value;
		}
	}

	[ProtoMember(51, IsRequired = true)]
	public float[] m_LastServerTime{ get; set; }
	
	[ProtoMember(52, IsRequired = true)]
	public DailyPay m_PayMoney{ get; set; }


	[ProtoMember(53, IsRequired = true)]
	public int RentMotorTicket
	{
	    get
	    {
	        bool isError = false;
	        int ret = ProtectLib.Instance.IntGetVal(m_RentMotorTicket, ref isError);
	        PlayerData2.Singleton.IsProtectHasError |= isError;
	        return ret;
	    }
	    set
	    {
	        PlayerData2.Singleton.IsProtectHasError |= ProtectLib.Instance.IntSetVal(m_RentMotorTicket, value);
	    }
	}
	[ProtoMember(54, IsRequired = true)]
	public bool CompensateDimonds{ get; set; }
	
	[ProtoMember(55, IsRequired = true)]
	public int CompensateDimondsNum{ get; set; }
	

	[ProtoMember(56, IsRequired = true)]
	public string[] m_GlobalRaceSerialNum{ get; set; }
	
	[ProtoMember(57, IsRequired = true)]
	public int TotalBumpNum{ get; set; }
	
	[ProtoMember(58, IsRequired = true)]
	public bool m_IsShowGhost{ get; set; }
	
	public bool IsShowGhost{
		get{
			return m_IsShowGhost;
		}
		set{
			m_IsShowGhost = value;
		}
	}
	
	[ProtoMember(59, IsRequired = true)]
	public bool[] m_HadShowGift{ get; set; }
	
	public bool[] HadShowGift{
		get{
			return m_HadShowGift;
		}
		set{
			m_HadShowGift = value;
		}
	}
	
	[ProtoMember(60, IsRequired = true)]
	public bool m_IsAlreadySendPhone{ get; set; }
	public bool IsAlreadySendPhone{
		get{
			return m_IsAlreadySendPhone;
		}
		set{
			m_IsAlreadySendPhone = value;
		}
	}

	[ProtoMember(61, IsRequired = true)]
	public bool m_HasGetDownloadReward{ get; set; }
	public bool HasGetDownloadReward{
		get{
			return m_HasGetDownloadReward;
		}
		set{
			m_HasGetDownloadReward = value;
		}
	}

	[ProtoMember(62, IsRequired = true)]
	public DateTime m_AchieveNewQuestTime{ get; set; }
	public DateTime AchieveNewQuestTime{
		get{
			return m_AchieveNewQuestTime;
		}
		set{
			m_AchieveNewQuestTime = value;
		}
	}

	[ProtoMember(63, IsRequired = true)]
	public bool VibrationEffect{ get; set; }


	[ProtoMember(64, IsRequired = true)]
	public bool HadRentMotorWhenLose{ get; set; }


	/// <summary>
	/// Private tagged auto-properties are still serialized by protobuf-net; the public wrappers
	/// below only expose them.
	/// </summary>
	[ProtoMember(65, IsRequired = true)]
	private bool m_isFirstPayFor_6_Diamond{ get; set; }

	[ProtoMember(66, IsRequired = true)]
	private bool m_isFirstPayFor_21_Diamond{ get; set; }
	public bool IsFirstPayFor_6_Diamond{
		get{
			return m_isFirstPayFor_6_Diamond;
		}
		set{
			m_isFirstPayFor_6_Diamond = value;
		}
	}

	public bool IsFirstPayFor_21_Diamond{
		get{
			return m_isFirstPayFor_21_Diamond;
		}
		set{
			m_isFirstPayFor_21_Diamond = value;
		}
	}

	
	[ProtoMember(67, IsRequired = true)]
	private bool m_isFirstPayFor_SuperEnhancePackage{ get; set; }
	public bool IsFirstPayFor_SuperEnhancePackage{
		get{
			return m_isFirstPayFor_SuperEnhancePackage;
		}
		set{
			m_isFirstPayFor_SuperEnhancePackage = value;
		}
	}

	[ProtoMember(68, IsRequired = true)]
	public GiftName m_LastGiftName{ get; set; }

	[ProtoMember(69, IsRequired = true)]
	public bool m_IsDownloadCloudBackupdata{ get; set; }
	public bool IsDownloadCloudBackupdata{
		get{
			return m_IsDownloadCloudBackupdata;
		}
		set{
			m_IsDownloadCloudBackupdata = value;
		}
	}
	

	[ProtoMember(70, IsRequired = true)]
	public bool m_IsNeverNoviceGuide_Menu{get; set;}
	public bool IsNeverNoviceGuide_Menu{
		get{
			return m_IsNeverNoviceGuide_Menu;
		}
		set{
			m_IsNeverNoviceGuide_Menu = value;
		}
	}

	[ProtoMember(71, IsRequired = true)]
	public bool m_hasDoneIngameNovice { get; set; }
	public bool HasDoneIngameNovice {
		get {
			return m_hasDoneIngameNovice;
		}
		set {
			m_hasDoneIngameNovice = value;
		}
	}
	
	[ProtoMember(72, IsRequired = true)]
	public DateTime m_MonthCardRequestTime { get; set; }
	public DateTime MonthCardRequestTime {
		get {
			return m_MonthCardRequestTime;
		}
		set {
			m_MonthCardRequestTime = value;
		}
	}

	[ProtoMember(74, IsRequired = true)]
	public DateTime m_MonthCardExpireTime { get; set; }

	[ProtoMember(75, IsRequired = true)]
	private bool m_isFirstPayFor_60_Diamond { get; set; }
	[ProtoMember(76, IsRequired = true)]
	private bool m_isFirstPayFor_122_Diamond { get; set; }
	[ProtoMember(77, IsRequired = true)]
	private bool m_isFirstPayFor_220_Diamond { get; set; }
	public DateTime MonthCardExpireTime {
		get {
			return m_MonthCardExpireTime;
		}
		set {
			m_MonthCardExpireTime = value;
		}
	}

	public bool IsFirstPayFor_60_Diamond {
		get {
			return m_isFirstPayFor_60_Diamond;
		}
		set {
			m_isFirstPayFor_60_Diamond = value;
		}
	}

	public bool IsFirstPayFor_122_Diamond {
		get {
			return m_isFirstPayFor_122_Diamond;
		}
		set {
			m_isFirstPayFor_122_Diamond = value;
		}
	}

	public bool IsFirstPayFor_220_Diamond {
		get {
			return m_isFirstPayFor_220_Diamond;
		}
		set {
			m_isFirstPayFor_220_Diamond = value;

		}
	}

	#region public property
	/// <summary>
	/// These accessors hand out the live arrays and objects; CovertVersion may swap in new, longer
	/// arrays, so a reference held from before a conversion can go stale.
	/// </summary>
	public PlayerChar[] Chars
	{
		get
		{
			return m_chars;
		}
	}

	public PlayerMotor[] Motors
	{
		get
		{
			return m_motors;
		}
	}
	
	public PlayerStage[] Storys
	{
		get
		{
			return m_storys;
		}
	}
	
	public PlayerStage[] TAs
	{
		get
		{
			return m_tas;
		}
	}
	
	public PlayerItem Item
	{
		get
		{
			return m_item;
		}
	}
	
	public PlayerPurchased Purchased
	{
		get
		{
			return m_purchased;
		}
	}

	public bool[] DownloadFlags
	{
		get
		{
			return m_downloadFlags;
		}
	}
	
	public PlayerQuest Quest
	{
		get
		{
			return m_quest;
		}
	}

	public int[] DailyMissionProgress {
		get {
			return m_dailyMissionProgress;
		}
		set {
			m_dailyMissionProgress = value;
		}
	}
	#endregion
	
	#region interface
	public void Release()
	{
	}
	
	/// <summary>
	/// Resets the holder to a new-player profile. Order matters: TotalStar is set to 0 before the
	/// story and TA loops, which unlock stages by comparing limitStarsNum with it, and GameConfig
	/// counts size every array.
	/// </summary>
	public void CreateNewOne()
	{
		IsFirstSetOperating = true;
		Ctrl = PlayerData2.CtrlType.TouchScreen;//控制方式改为点击屏幕
		GameTimeCounter = 0;
		Diamond = 0;
		Coin = 1100;  //金币改为1100
		Heart = 10;
		RentMotorTicket = 1;
		TotalStar = 0;
		
		CurChar = 0;
		CurMotor = 0;
		CurSuit = 0;
		// Both the temporary and current motor start at index 0.
		CurMotorTemp = CurMotor;
		
		HeartTime = 0;
		TotalDistance = 0;
		TotalBumpNum = 0;
        Name = "DALVEREX";
        GameVersion = SRMobile.Singleton.Version;
		AudioMusic = true;	
		AudioEffect = true;
		VibrationEffect = true;
		DailyRewardGroupIdx = 0;
		DailyRewardGroupRepeat = 0;
		DailyRewardIdx = -1;
		DailyRewardTime = 0;
		TAWinTimes =  0;
		TotalRaceTimes = 0;
		ArkId = string.Empty;		
		DeviceID = SystemInfo.deviceUniqueIdentifier;
		// Account is the MD5 hex of DeviceID, so one device always yields the same 32-character
		// account string.
		Account = getHashString(DeviceID);	
		NickName = string.Empty;
		GradeExpireTime = string.Empty;

		// A fixed past timestamp stands for "never"; CovertVersion puts the same value in place of
		// unset times, so both paths share one marker.
		m_LastTimeConnectedToInternet = new DateTime(1999, 1, 1, 1, 1, 1);
		m_LastLoginTime = new DateTime(1999, 1, 1, 1, 1, 1);
		IsFirstDayUpload = true;
		m_IsUploadToday = true;
		m_IsPlayedTaToday = false;
		CompensateDimonds = false;
		CompensateDimondsNum = 0;	
		m_LastGiftName = GiftName.TOOLGIFT;
		m_isFirstPayFor_6_Diamond = true;
		m_isFirstPayFor_21_Diamond = true;
		m_isFirstPayFor_60_Diamond = true;
		m_isFirstPayFor_122_Diamond = true;
		m_isFirstPayFor_220_Diamond =true;
		m_isFirstPayFor_SuperEnhancePackage = true;
		m_IsDownloadCloudBackupdata = true;
		m_IsNeverNoviceGuide_Menu = true;

		// Eight zeroed slots, the length CovertVersion also pads to.
		m_LastServerTime = new float[8];
		for(int i = 0; i < m_LastServerTime.Length; ++i)
			m_LastServerTime[i] = 0.0f;
		
		CurRank = new int[10];
		for(int i = 0; i < CurRank.Length; ++i)
			CurRank[i] = 0;
		
		IsStageJustCompleted = new bool[4];
		for(int i = 0; i < IsStageJustCompleted.Length; ++i)
			IsStageJustCompleted[i] = true;
		
		IsFirstIntoScene = new bool[4];
		for(int i =0; i< IsFirstIntoScene.Length; ++i)
			IsFirstIntoScene[i] = true;
		
		NoviceGuideFlag = new bool[18];
		for(int i=0; i< NoviceGuideFlag.Length; ++i)
			NoviceGuideFlag[i] = false;
		m_hasDoneIngameNovice = false;
		
		//玩家初始礼包状态
		int packageNum = GameConfig.GetSingleton().GiftPackage.m_Packages.Length;
		// One reset PlayerGift per configured package, index-aligned with GiftPackage.m_Packages.
		GiftPackageState = new PlayerGift[GameConfig.GetSingleton().GiftPackage.m_Packages.Length];
		for (int i = 0;i < packageNum; i ++)
		{
			GiftPackageState[i] = new PlayerGift();
			GiftPackageState[i].Reset();
		}
		GiftEndTime = new DateTime(9999, 12, 31, 23, 59, 59);
        // Quest time starts at the local clock at profile creation.
        m_AchieveNewQuestTime = System.DateTime.Now;
		
		IsJustBuyGift = false;
		int count = GameConfig.GetSingleton().MotorMax;
		
		// One motor per MotorMax slot, each created with its own index.
		m_motors = new PlayerMotor[count];
		for(int i = 0; i < count; ++i)
		{
			PlayerMotor motor = new PlayerMotor();
			motor.CreateNewOne(i);
			m_motors[i] = motor;
			PhoneNumber = string.Empty;
		}
		
		count = GameConfig.GetSingleton().CharMax;
		m_chars = new PlayerChar[count];
		for(int i = 0; i < count; ++i)
		{
			PlayerChar pchar = new PlayerChar();
			pchar.CreateNewOne(i);
			// Only characters 0 and 1 start enabled.
			if(i<2)
				pchar.Enable = true;
			m_chars[i] = pchar;
		}

		// Suit 0 starts owned at level 0 and the rest start unowned at level -1, the same encoding
		// CovertVersion derives from m_suits.
		count = GameConfig.GetSingleton().Plaza.suits.Length;
		m_suits = new bool[count];
		if(count>0)
			m_suits[0] = true;
		for(int i=1; i<count; ++i)
		{
			m_suits[i] = false;
		}
		
		count = GameConfig.GetSingleton().Plaza.suits.Length;
		m_suitsLv = new int[count];
		if(count>0)
			m_suitsLv[0] = 0;
		for(int i=1; i<count; ++i)
		{
			m_suitsLv[i] = -1;
		}
		
		count = GameConfig.GetSingleton().StoryMax;
		m_storys = new PlayerStage[count];
		for(int i = 0; i < count; ++i)
		{
			PlayerStage story = new PlayerStage();
			story.CreateNewOne();
			// The first StoryDefaultDownloadNum stories need no download.
			if(i<GameConfig.GetSingleton().StoryDefaultDownloadNum)
				story.NeedDownload = false;

			// With TotalStar at 0 here, a disabled stage unlocks only when its limitStarsNum is
			// exactly 0; a negative limit never unlocks this way.
			if(story.Status == PlayerStage.State.Disable&&
			   GameConfig.GetSingleton().Story.stage[i].limitStarsNum>=0&&
			  	GameConfig.GetSingleton().Story.stage[i].limitStarsNum<= TotalStar)
				story.Status = PlayerStage.State.Enable;
			m_storys[i] = story;
		}
		// 三国地图第二关(索引=1)特殊处理, cd 6小时
		m_storys[1].m_requiringCDSecondTime = 6 * 60 * 60;

		count = GameConfig.GetSingleton().TAMax;
		m_tas = new PlayerStage[count];
		for(int i = 0; i < count; ++i)
		{
			PlayerStage ta = new PlayerStage();
			ta.CreateNewOne();
			// TA i checks story stage (i/2)*9 with integer division: TAs 0 and 1 use stage 0, TAs
			// 2 and 3 use stage 9, TAs 4 and 5 use stage 18, so each pair follows the same story
			// stage's star limit.
			if(ta.Status == PlayerStage.State.Disable&&
			   GameConfig.GetSingleton().Story.stage[i/2*9].limitStarsNum>=0&&
			   GameConfig.GetSingleton().Story.stage[i/2*9].limitStarsNum<= TotalStar)
				ta.Status = PlayerStage.State.Enable;
			if(i<GameConfig.Singleton.TADefaultDownloadNum)
				ta.NeedDownload = false;
			m_tas[i] = ta;
		}
		
		m_item = new PlayerItem();
		m_item.CreateNewOne();
		
		m_purchased = new PlayerPurchased();
		m_purchased.CreateNewOne();
		
		// One false flag per download list item.
		count = GameConfig.GetSingleton().DownloadList.m_downlistItems.Length;
		m_downloadFlags = new bool[count];
		for(int i = 0; i < count; ++i)
			m_downloadFlags[i] = false;
		
		m_quest = new PlayerQuest();
		m_quest.CreateNewOne();
		
		m_PayMoney = new DailyPay();
		m_PayMoney.CreatNewOne();
		
		m_GlobalRaceSerialNum = new string[6];
		for(int i = 0; i < 6; ++i)
			m_GlobalRaceSerialNum[i] = string.Empty;
		m_IsShowGhost = true;
		
		// One flag per story stage, StageNumPerStoryArea times StoryAreaNum; for example 9 per
		// area over 4 areas gives 36.
		m_HadShowGift = new bool[ChallengeConfig.StageNumPerStoryArea*ChallengeConfig.StoryAreaNum];
		for(int i = 0; i < ChallengeConfig.StageNumPerStoryArea*ChallengeConfig.StoryAreaNum; ++i)
			m_HadShowGift[i] = false;
		
		m_IsAlreadySendPhone = false;
		m_HasGetDownloadReward = false;
		HadRentMotorWhenLose = false;
		// The month card starts with its request time at MaxValue and its expiry at MinValue, so
		// any comparison with a real time finds the expiry already passed.
		m_MonthCardRequestTime = DateTime.MaxValue;
		m_MonthCardExpireTime  = DateTime.MinValue;

		count = GameConfig.GetSingleton().DailyMission.m_dailyMission.Length;
		
		m_dailyMissionProgress = new int[count];
		for(int i = 0;i < count;++i)
		{
			m_dailyMissionProgress[i] = 0;
		}
	}
	
	/// <summary>
	/// Upgrades a profile saved under fromVersion. Device identity and game version are always
	/// refreshed. Missing parts are rebuilt, and arrays such as m_chars or m_suits, when shorter
	/// than the current config, are copied into a longer array padded with defaults. It reads
	/// m_chars, m_motors, m_storys, m_tas, m_downloadFlags, GiftPackageState and the item,
	/// purchased and quest objects without null checks, so these must be present.
	/// </summary>
	public void CovertVersion(uint fromVersion)
	{
		DeviceID = SystemInfo.deviceUniqueIdentifier;
		Account = getHashString(DeviceID);
		GameVersion = SRMobile.Singleton.Version;
		
		// Only the flags already stored are cleared; growing the array to the config length
		// happens further down.
		if(fromVersion < (uint)Applocation.VersionCode.VersionCode29)			//修改下载列表结构：8-20-2012
		{
			for(int i = 0;i < DownloadFlags.Length;++i)
			{
				DownloadFlags[i] = false;
			}
		}
		// Goes through the protected setter, so the write is encrypted like any other.
		if(fromVersion < (uint)Applocation.VersionCode.VersionCode25)
		{
			RentMotorTicket = 1;
		}
		
		this.Item.CovertVersion(fromVersion);
		
		// A DateTime left unset reads as MinValue; it is replaced with the fixed past timestamp
		// CreateNewOne uses.
		if(m_LastTimeConnectedToInternet == DateTime.MinValue)
		{
			m_LastTimeConnectedToInternet = new DateTime(1999,1,1,1,1,1);
		}
		
		if(m_LastLoginTime == DateTime.MinValue)
		{
			m_LastLoginTime = new DateTime(1999,1,1,1,1,1);
		}
		
		// 三国地图第二关(索引=1)特殊处理, cd 6小时
		m_storys[1].m_requiringCDSecondTime = 6 * 60 * 60;

		if(IsFirstIntoScene == null)
		{
			IsFirstIntoScene = new bool[4];
			for(int i =0; i< IsFirstIntoScene.Length; ++i)
				IsFirstIntoScene[i] = true;
		}
		
		// Players being converted get every guide flag set to true and the in-game guide marked
		// done, unlike a new profile where the flags start false; a short array is replaced rather
		// than padded, so its old values are lost.
		if (NoviceGuideFlag == null || NoviceGuideFlag.Length < 18) {
			NoviceGuideFlag = new bool[18];
			for (int i = 0; i < NoviceGuideFlag.Length; ++i) {
				NoviceGuideFlag[i] = true;
			}
		}
		m_hasDoneIngameNovice = true;
		
		if(m_LastServerTime == null)
		{
			m_LastServerTime = new float[8];
			for(int i = 0; i < m_LastServerTime.Length; ++i)
			{
				m_LastServerTime[i] = 0.0f;
			}
		}
		else if(m_LastServerTime.Length < 8)
		{
			float[] lastServerTime = new float[8];
			for(int i = 0; i < m_LastServerTime.Length; ++i)
			{
				lastServerTime[i] = m_LastServerTime[i];
			}
			for(int i = m_LastServerTime.Length; i < 8; ++i)
			{
				lastServerTime[i] = 0.0f;
			}
			m_LastServerTime = lastServerTime;
		}
		
		if(CurRank == null)
		{
			CurRank = new int[10];
			for(int i = 0; i < CurRank.Length; ++i)
			{
				CurRank[i] = 0;
			}
		}
		
		if(IsStageJustCompleted == null)
		{
			IsStageJustCompleted = new bool[4];
			for(int i = 0; i < IsStageJustCompleted.Length; ++i)
				IsStageJustCompleted[i] = true;
		}
		
		// Existing characters convert first; characters added by the padding are built by
		// CreateNewOne and skip conversion, and unlike new profiles none is switched on here.
		for(int i = 0; i < m_chars.Length; ++i)
		{
			m_chars[i].CovertVersion(fromVersion);
		}
		int charMax = GameConfig.GetSingleton().CharMax;
		if(m_chars.Length < charMax)
		{
			PlayerChar[] charMaxes = new PlayerChar[charMax];
			for(int i = 0; i < m_chars.Length; ++i)
			{
				charMaxes[i] = m_chars[i];
			}
			for(int i = m_chars.Length; i < charMax; ++i)
			{
				PlayerChar pchar = new PlayerChar();
				pchar.CreateNewOne(i);
				charMaxes[i] = pchar;
			}
			m_chars = charMaxes;
		}
		
		// m_suits must be fixed before m_suitsLv, because the level rebuild below reads it.
		int suitMax = GameConfig.GetSingleton().Plaza.suits.Length;
		if(m_suits == null)
		{
			m_suits = new bool[suitMax];
			if(suitMax>0)
				m_suits[0] = true;
			for(int i=1; i<suitMax; ++i)
			{
				m_suits[i] = false;
			}
		}
		else if(m_suits.Length < suitMax)
		{
			bool[] gittyMaxes = new bool[suitMax];
			for(int i = 0; i < m_suits.Length; ++i)
			{
				gittyMaxes[i] = m_suits[i];
			}
			for(int i = m_suits.Length; i < suitMax; ++i)
			{
				gittyMaxes[i] = false;
			}
			m_suits = gittyMaxes;
		}

		// A missing level array is derived from ownership: an owned suit gets 0, and an unowned
		// suit or one beyond m_suits gets -1. For example m_suits {true,false,false} gives
		// {0,-1,-1}.
		if(m_suitsLv == null)
		{
			m_suitsLv = new int[suitMax];
			if(suitMax>0)
			{
				m_suitsLv[0] = 0;
				for(int i=0; i<suitMax; ++i)
				{
					if(i<m_suits.Length)
					{
						if(m_suits[i])
							m_suitsLv[i] = 0;
						else m_suitsLv[i] = -1;
					}
					else m_suitsLv[i] = -1;
				}
			}
		}
		else if(m_suitsLv.Length < suitMax)
		{
			// Added suits get level -1, matching unowned.
			int[] gittyMaxes = new int[suitMax];
			for(int i = 0; i < m_suitsLv.Length; ++i)
			{
				gittyMaxes[i] = m_suitsLv[i];
			}
			for(int i = m_suitsLv.Length; i < suitMax; ++i)
			{
				gittyMaxes[i] = -1;
			}
			m_suitsLv = gittyMaxes;
		}

		// As with characters, only existing motors are converted and padded ones come fresh from
		// CreateNewOne.
		for(int i = 0; i < m_motors.Length; ++i)
		{
			m_motors[i].CovertVersion(fromVersion);
		}
		int motorMax = GameConfig.GetSingleton().MotorMax;
		if(m_motors.Length < motorMax)
		{
			PlayerMotor[] motorMaxes = new PlayerMotor[motorMax];
			for(int i = 0; i < m_motors.Length; ++i)
			{
				motorMaxes[i] = m_motors[i];
			}
			for(int i = m_motors.Length; i < motorMax; ++i)
			{
				PlayerMotor pmotor = new PlayerMotor();
				pmotor.CreateNewOne(i);
				motorMaxes[i] = pmotor;
			}
			m_motors = motorMaxes;
		}
		
		// Each story converts before StageMapping reorders the array, so moved stages are already
		// upgraded.
		for(int i = 0; i < m_storys.Length; ++i)
		{
			m_storys[i].ConvertVersion(fromVersion);
		}
		
		StageMapping(fromVersion);
		for(int i = 0; i < m_tas.Length; ++i)
		{
			m_tas[i].ConvertVersion(fromVersion);
			// Saves from version 2 or earlier lose their TA grades.
			if(fromVersion<=2)
				m_tas[i].Grade = 0;
		}
		
		int taMax = GameConfig.GetSingleton().TAMax;
		if(m_tas.Length < taMax)
		{
			PlayerStage[] taMaxes = new PlayerStage[taMax];
			
			for(int i = 0; i < m_tas.Length; ++i)
			{
				taMaxes[i] = m_tas[i];
			}
			for(int i = m_tas.Length; i < taMax; ++i)
			{
				PlayerStage pta = new PlayerStage();
				pta.CreateNewOne();
				taMaxes[i] = pta;
			}
			m_tas = taMaxes;
		}
		
		// Null becomes six empty strings; the length check that follows pads a shorter array, for
		// example 4 entries become 6 with two empty strings.
		if(m_GlobalRaceSerialNum == null)
		{
			m_GlobalRaceSerialNum = new string[6];
			for(int i = 0; i < 6; ++i)
				m_GlobalRaceSerialNum[i] = string.Empty;
		}
		
		if(m_GlobalRaceSerialNum.Length<6)
		{
			string[] newTemp = new string[6];
			for(int i = 0; i <m_GlobalRaceSerialNum.Length; ++i)
				newTemp[i] = m_GlobalRaceSerialNum[i];
			for(int i = m_GlobalRaceSerialNum.Length; i< 6; ++i)
				newTemp[i] = string.Empty;
			m_GlobalRaceSerialNum = newTemp;	
		}
		
		int downlistMax = GameConfig.GetSingleton().DownloadList.m_downlistItems.Length;
		// A fresh all-false array is made and the old flags are copied over its start, so length 3
		// growing to 5 keeps flags 0 to 2 and adds two false ones.
		if(m_downloadFlags.Length < downlistMax)
		{
			bool[] downlistArray = new bool[downlistMax];
			for(int i = 0; i < downlistMax; ++i)
			{
				downlistArray[i] = false;
			}
			
			Array.ConstrainedCopy(m_downloadFlags, 0, downlistArray, 0, m_downloadFlags.Length);
			m_downloadFlags = downlistArray;
		}

		
		int packageNum = GameConfig.GetSingleton().GiftPackage.m_Packages.Length;
		
		PlayerGift[] GiftPackage = new PlayerGift[packageNum];
		// For version 2 or earlier, the old package at index 4 moves to slot 0 and every other
		// slot is reset. Otherwise entries keep their index, missing ones are reset, and entries
		// beyond packageNum are not carried into the new array.
		if(fromVersion <= 2)
		{
			GiftPackage[0] = GiftPackageState[4];
			for (int i = 1;i < packageNum; i ++)
			{
				GiftPackage[i] = new PlayerGift();
				GiftPackage[i].Reset();
			}
			GiftPackageState = GiftPackage;
		}
		else
		{
			for (int i = 0;i < packageNum; i ++)
			{
				if(i > GiftPackageState.Length -1)
				{
					GiftPackage[i] = new PlayerGift();
					GiftPackage[i].Reset();
				}else{
					GiftPackage[i] = GiftPackageState[i];
				}
			}
			GiftPackageState = GiftPackage;
		}
		m_item.CovertVersion(fromVersion);
		m_purchased.CovertVersion(fromVersion);
		m_quest.CovertVersion(fromVersion);
		
		// A null pay record must be built here, before m_PayMoney.CovertVersion runs further down.
		if(m_PayMoney == null)
		{
			m_PayMoney = new DailyPay();
			m_PayMoney.CreatNewOne();
		}

		// Same size rule as CreateNewOne; a short array keeps its flags and gains false entries.
		int HadShowGiftCount = ChallengeConfig.StageNumPerStoryArea*ChallengeConfig.StoryAreaNum;
		if(m_HadShowGift == null)
		{
			m_HadShowGift = new bool[HadShowGiftCount];
			for(int i = 0; i < HadShowGiftCount; ++i)
				m_HadShowGift[i] = false;
		}
		else if(m_HadShowGift.Length < HadShowGiftCount)
		{
			bool[] HadShowGiftArray = new bool[HadShowGiftCount];
			for(int i = 0; i < m_HadShowGift.Length; ++i)
			{
				HadShowGiftArray[i] = m_HadShowGift[i];
			}
			for(int i = m_HadShowGift.Length; i < HadShowGiftCount; ++i)
			{
				HadShowGiftArray[i] = false;
			}
			m_HadShowGift = HadShowGiftArray;
		}

		m_PayMoney.CovertVersion(fromVersion);
		// These two flags are set whatever the save held: cloud backup download to true and the
		// menu guide to false.
		m_IsDownloadCloudBackupdata = true;
		m_IsNeverNoviceGuide_Menu = false;
		// Daily mission progress follows the same null-or-short rule, padding with zeros.
		int dailyMissionCount = GameConfig.GetSingleton().DailyMission.m_dailyMission.Length;
		
		if(m_dailyMissionProgress == null)
		{
			m_dailyMissionProgress = new int[dailyMissionCount];
			for(int i = 0;i < dailyMissionCount;++i)
			{
				m_dailyMissionProgress[i] = 0;
			}
		}
		else if(m_dailyMissionProgress.Length < dailyMissionCount)
		{
			int[] missionProgress = new int[dailyMissionCount];
			for(int i = 0;i < m_dailyMissionProgress.Length;++i)
			{
				missionProgress[i] = m_dailyMissionProgress[i];
			}
			for(int i = m_dailyMissionProgress.Length;i < dailyMissionCount;++i)
			{
				missionProgress[i] = 0;
			}
			m_dailyMissionProgress = missionProgress;
		}
	}
	
	
	/// <summary>
	/// Drops the arrays and clears the sub-objects in place; the sub-objects stay referenced. The
	/// holder must be refilled, for example by CreateNewOne, before CovertVersion or the array
	/// accessors are used again.
	/// </summary>
	public void Clear()
	{
		m_motors = null;
		m_chars = null;
		
		m_suits = null;
		m_suitsLv = null;
		
		m_storys = null;
		m_tas = null;
		
		m_downloadFlags = null;
		m_item.Clear();
		m_purchased.Clear();
		m_quest.Clear();
		
		m_PayMoney.Clear();
	}
	#endregion

	#region private method
	/// <summary>
	/// MD5 over the UTF-8 bytes of the input, giving 16 bytes.
	/// </summary>
	private byte[] getHash(string inputString)
	{
		HashAlgorithm algorithm = MD5.Create();
		return algorithm.ComputeHash(Encoding.UTF8.GetBytes(inputString));
	}

	/// <summary>
	/// Formats each hash byte as two uppercase hex digits, giving 32 characters; for example byte
	/// 10 becomes "0A".
	/// </summary>
	private string getHashString(string inputString)
	{
		StringBuilder sb = new StringBuilder();
		foreach (byte b in getHash(inputString))
			sb.Append(b.ToString("X2"));

		return sb.ToString();
	}
	
	/// <summary>
	/// Rebuilds m_storys in a StoryMax-length array when the stage mapping config says the stage
	/// indices changed. Stages not named as an old stage in the chosen map are not carried into the
	/// new array.
	/// </summary>
	private void StageMapping(uint fromVersion)
	{
		int storyMax = GameConfig.GetSingleton().StoryMax;
		PlayerStage[] all = new PlayerStage[storyMax];

		StageMappingConfig config = GameConfig.GetSingleton().StageMapping;
		for(int i = 0; i < config.m_storyMap.Length; ++i)
		{
			StageMappingConfig.StoryMap storyMap = config.m_storyMap[i];
			
			// A map applies when the save predates its m_lessThanVersion or the stored story count
			// differs from StoryMax; because of the break, only the first map that applies runs.
			if(fromVersion < storyMap.m_lessThanVersion || m_storys.Length != storyMax)
			{
				System.Collections.Generic.List<int> oldList = new System.Collections.Generic.List<int>();
				System.Collections.Generic.List<int> newList = new System.Collections.Generic.List<int>();
				
				for(int j = 0; j < storyMap.m_stageMaps.Length; ++j)
				{
					StageMappingConfig.StageMap stageMap = storyMap.m_stageMaps[j];
					
					// The saved stage object moves to its new index, so mapping old 3 to new 5
					// puts saved stage 3 at slot 5. The assignment comes before the duplicate
					// check, so if a new index repeats, the later mapping wins and only an error
					// is logged.
					all[stageMap.m_newStage] = m_storys[stageMap.m_oldStage];
					
					if(oldList.Contains(stageMap.m_oldStage) || newList.Contains(stageMap.m_newStage))
						Debuger.LogError("stage mapping repeated!!!");
					else
					{
						oldList.Add(stageMap.m_oldStage);
						newList.Add(stageMap.m_newStage);
					}
				}
				// Empty slots get fresh stages, and every slot is enabled both in the player data
				// and in the shared GameConfig stage list, so anything else reading that config
				// also sees every stage enabled.
				for(int j = 0; j < storyMax; ++j)
				{
					if(all[j] == null)
					{
						PlayerStage story = new PlayerStage();
						story.CreateNewOne();
						all[j] = story;
					}
					
					all[j].Status = PlayerStage.State.Enable;
					
					GameConfig.GetSingleton().Story.stage[j].state = PlayerStage.State.Enable;
				}
				m_storys = all;
				break;
			}
		}
	}
	#endregion
}
