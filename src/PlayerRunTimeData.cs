using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Session state that is not saved: menu positions, the current race mode and story stage,
/// server race data, and flags that hand work from one menu state to the next. Initial() resets
/// it at boot; ints that name an index use -1 for none.
/// </summary>
public class PlayerRunTimeData : SingletonClass<PlayerRunTimeData>
{
	public enum GAMEMODE
	{
		GM_STORY = 0,
		GM_GLOBAL_RACE = 1,
	}

	public struct RankData
	{
		public string ark_id;
		public int grade;
		public int motor;
		public string motor_name;
		public string nick_name;
		public int rank;
		public int role;
	}

	public struct RivalData
	{
		public string ark_id;
		public double grade;
		public string nick_name;
		public int role;
	}

	/// <summary>
	/// Rows of the global race ranking; RaceRank writes entries into their rank slot.
	/// </summary>
	private const int RankListNum = 50;
	/// <summary>
	/// Diamonds asked to end a money stage cooldown at once.
	/// </summary>
	private const int ResetCDCost = 10;

	public int CurGameMode;
	public Common.GameModeType LastGameMode;
	public bool Restart;

	public int CurStoryArea;
	public int CurStoryStage;
	public int NextStoryArea;
	public int NextStoryStage;
	public int ShowUnlockArea;
	public StoryTellingConfig.CShortTalking CurrentTalk;
	public bool IsShowFreshGift;
	public bool IsFirstShowTVExplanation;

	public int EnforceMotorTo;
	public int GoStoryBuyCar;
	public int GoPlazaBuyCar;
	public int LastSelectedCar;
	public int PlazaSelectedCar;
	public int m_prevOwnMotor;
	public int m_currViewingMotor;
	public List<int> CanBeSelectedMotors;
	public int CurrentGiftPackageID;
	public int m_PayMenuPageIdx;

	public int SelectedTa;
	public int ContinueTime;
	public int TotalInGameMoneyReward;
	public bool UseMaxMotorEnhance;
	public bool UseMaxMotorEnhanceWin;
	public bool UseMaxMotorEnhanceForExit;
	public bool m_IsRentForBatCar;
	public bool m_IsPressBoostManual;
	public bool m_hasDoneFisrtRaceNovice;

	public bool m_hasMainMenuUpdateShown;
	public bool m_hasMainMenuLoginRewardShown;
	public bool m_hasMainMenuGiftPackageShown;
	public bool m_hasAnnouncementShown;
	public bool m_needUpdate;
	public string m_updateURL;
	public string m_updateVer;
	public DateTime m_GetDailyRewardTime;

	public string m_ServerTime;
	public DateTime m_SystemTimeAtRaceMenu;
	public int MaxRankNumber;
	public int m_RankBeforeMeScore;
	public List<RankData> RankList;
	public List<RivalData> RivalsData;
	public bool m_IsGetRivalFinished;
	public List<string> ghostDataURLs;
	public List<string> ghostHeaderDataURLs;

	private PlayerRunTimeData()
	{
		Initial();
	}

	/// <summary>
	/// Global story stage index: area * StageNumPerStoryArea + stage in the area.
	/// </summary>
	public int CurStoryIndex
	{
		get { return CurStoryArea * ChallengeConfig.StageNumPerStoryArea + CurStoryStage; }
		set
		{
			CurStoryArea = value / ChallengeConfig.StageNumPerStoryArea;
			CurStoryStage = value % ChallengeConfig.StageNumPerStoryArea;
		}
	}

	public void Initial()
	{
		CurGameMode = (int)GAMEMODE.GM_STORY;
		LastGameMode = Common.GameModeType.Menu;
		Restart = false;
		CurStoryArea = 0;
		CurStoryStage = 0;
		NextStoryArea = 0;
		NextStoryStage = -1;
		ShowUnlockArea = 0;
		CurrentTalk = null;
		IsShowFreshGift = false;
		IsFirstShowTVExplanation = true;
		EnforceMotorTo = -1;
		GoStoryBuyCar = -1;
		GoPlazaBuyCar = -1;
		LastSelectedCar = 0;
		PlazaSelectedCar = 0;
		m_prevOwnMotor = 0;
		m_currViewingMotor = 0;
		CanBeSelectedMotors = new List<int>();
		CurrentGiftPackageID = -1;
		m_PayMenuPageIdx = 0;
		SelectedTa = 0;
		UseMaxMotorEnhance = false;
		UseMaxMotorEnhanceWin = false;
		UseMaxMotorEnhanceForExit = false;
		m_IsRentForBatCar = false;
		m_hasDoneFisrtRaceNovice = false;
		m_hasMainMenuUpdateShown = false;
		m_hasMainMenuLoginRewardShown = false;
		m_hasMainMenuGiftPackageShown = false;
		m_hasAnnouncementShown = false;
		m_needUpdate = false;
		m_updateURL = string.Empty;
		m_updateVer = string.Empty;
		// No claim yet this session; LocalPushManager treats this value as invalid.
		m_GetDailyRewardTime = new DateTime(1, 1, 1, 1, 1, 1);
		m_ServerTime = string.Empty;
		m_SystemTimeAtRaceMenu = DateTime.Now;
		MaxRankNumber = 0;
		m_RankBeforeMeScore = 0;
		RankList = new List<RankData>();
		for (int i = 0; i < RankListNum; ++i)
			RankList.Add(new RankData { ark_id = string.Empty, motor_name = string.Empty, nick_name = string.Empty });
		RivalsData = new List<RivalData>();
		m_IsGetRivalFinished = false;
		ghostDataURLs = new List<string>();
		ghostHeaderDataURLs = new List<string>();
		ResetInRace();
	}

	/// <summary>
	/// Clears the per-race counters at the start of every race.
	/// </summary>
	public void ResetInRace()
	{
		ContinueTime = 0;
		TotalInGameMoneyReward = 0;
		m_IsPressBoostManual = false;
	}

	/// <summary>
	/// True when the current story stage may be entered. While its cooldown runs, this offers to
	/// end it for diamonds (a paid entry ends in Messenger "BuyEntry") and returns false.
	/// </summary>
	public bool CheckCD()
	{
		TimeSpan remain;
		if (!InCD(CurStoryIndex, out remain))
			return true;
		UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_RESET_MONEY_STAGE_TIME, ResetCDCost.ToString(), string.Empty, string.Empty, string.Empty, string.Empty);
		UIProxy.Inst.Msg_SetMoneyStageResetTime((int)remain.TotalHours, remain.Minutes, remain.Seconds);
		UILogicPromptMsg.OnConfirm = OnConfirmResetCD;
		return false;
	}

	/// <summary>
	/// True when the stage has no cooldown running.
	/// </summary>
	public bool CheckMoneyStageCD(int storyIndex)
	{
		TimeSpan remain;
		return !InCD(storyIndex, out remain);
	}

	/// <summary>
	/// The server's time now is the last server time plus the local time passed since it came.
	/// </summary>
	public bool isRaceTimeOut(DateTime endTime)
	{
		DateTime serverTime;
		if (!DateTime.TryParseExact(m_ServerTime, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out serverTime))
			return true;
		return serverTime + (DateTime.Now - m_SystemTimeAtRaceMenu) >= endTime;
	}

	public bool IsStageUnLocked(int stageIdx)
	{
		return SingletonClass<PlayerData2>.Singleton.Storys[stageIdx].Status == PlayerStage.State.Enable;
	}

	private bool InCD(int storyIndex, out TimeSpan remain)
	{
		PlayerStage stage = SingletonClass<PlayerData2>.Singleton.Storys[storyIndex];
		remain = stage.m_tillTheEndOfCDTime - DateTime.Now;
		return stage.m_requiringCDSecondTime > 0 && remain.TotalSeconds > 0;
	}

	private void OnConfirmResetCD(bool isConfirm)
	{
		UILogicPromptMsg.OnConfirm = null;
		UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_RESET_MONEY_STAGE_TIME, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		if (isConfirm)
			SingletonMonoBehaviour<PayCheckManager>.Singleton.CheckPay("BuyEntry", PayMenuConfig.GoodsType.Diamond, ResetCDCost, true);
	}
}
