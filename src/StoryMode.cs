/*
 * Runs one story-mode race as a per-frame state machine: Start prepares the HUD for the stage's
 * star condition and enters Loading, then Update dispatches on m_modeType through Rolling,
 * CheckOperating, TellStory or NoviceGuide, Ready (a timed 3-2-1-GO), Start, Run, Reward and Exit.
 * During Run it reads places, laps and distances from TriggerInterface, keeps RaceData and the HUD
 * current, and checkEndCondition with calcResult turns finished laps, time limits and star
 * thresholds into a star count and a RaceResult stored in the shared RaceData. The result screens
 * then award coins, items and progress in PlayerData2. Many steps are modal prompts: a handler is
 * stored in UILogicPromptMsg.OnConfirm, and diamond purchases go through PayCheckManager under a
 * name that matches a Messenger event bound in Awake. Coins earned are held in totalCoin until
 * stExit or ClickExitRetry add them to the player and save.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StoryMode : MonoBehaviour
{
	/// <summary>
	/// Factor between km/h and m/s: stage initial speeds are divided by it for the AI and physics,
	/// and physics velocity is multiplied by it for the speedometer.
	/// </summary>
	private const float KMHRTOMS = 3.6f;
	
	/// <summary>
	/// How the race ends, copied from StageData in Awake. In checkEndCondition, TimeLimit,
	/// Distance, Overtake and Bump end when game time reaches the limit; Rank, InfiniteBoost and
	/// TimeLimit score through calcResult when a car finishes its last lap; every other value, Boss
	/// included, decides win or lose directly on that lap.
	/// </summary>
	public enum EndCheckType
	{
		NONE,
		/*巡航模式與隨來秀技*/																Rank,         
		/*秒秒五噴射＋穿越卡車模式*/													InfiniteBoost,
		/*涼爽開車＋燃燒吧，卡車模式＋碰撞車輛模式*/					TimeLimit,
		/*超速通行模式*/																	Distance,
		/*趕過前方模式*/																	Overtake,
		/*推撞模式*/																			Bump,
		/*頭目車*/																					Boss
	}
	
	/// <summary>
	/// Cast from the integer StageData.m_starCondition, so the declared order is the stored value;
	/// OnConfirmAddTime and BuyAddTime test the raw value 2, which is Time.
	/// </summary>
	public enum StarCheckType
	{
		Rank,
		Overtake,
		Time,
		FirstAndTime, 
		Distance,      
		FirstAndBossDistance,
		Score
	}
	
	/// <summary>
	/// Max is the idle value: it is the initial state and the state stExit leaves, and Update has
	/// no case for it, so nothing runs per frame until Start calls changeMode(Loading) or after
	/// Exit completes.
	/// </summary>
	public enum StoryMode_Type{
		Loading,
		Rolling,
		CheckOperating,
		Ready,
		TellStory,
		Start,
		Run,
		Reward,
		Exit,
		LoseInfoProc,
		NoviceGuide,
		
		Max
	}
	
	/// <summary>
	/// Slots of m_rewardList; UnlockStage is accepted by ShowRewardItem but shows nothing.
	/// </summary>
	private enum RewardItem
	{
		None,
		NewAchieved,
		UnlockStage,
		UnlockCar
	}
	
	/// <summary>
	/// When true, Update returns before advancing m_time or running the state; FixedUpdate does not
	/// check it, so the simulation keeps stepping.
	/// </summary>
	public bool m_pause = false;
	/// <summary>
	/// Seconds spent in the current state; changeMode resets it, stReward waits for 5 s of it and
	/// ClickExitResume ignores clicks until it passes 3 s.
	/// </summary>
	private float m_time = 0;
	/// <summary>
	/// Accumulated only in stRun and never reset, so PassDialog starts one second after GO and then
	/// runs every Run frame.
	/// </summary>
	private float m_timeAfterGo = 0;
	
	public StoryMode_Type m_modeType = StoryMode_Type.Max;
	
	bool m_release = false;
	
	public EndCheckType m_endCheckType;
	
	/// <summary>
	/// Stars for the finished race, 0 to 3, written by calcResult and forced to 3 by the
	/// immediate-win methods; WinInfoProc reads it for the reward tier and saves it.
	/// </summary>
	public int m_starCount = 0;
	/// <summary>
	/// Counts finishing cars in Rank star mode so calcResult can settle the result before the
	/// player finishes.
	/// </summary>
	public int m_endCarCount = 0;
	
	private RaceSound m_raceSoundRef;
	private RaceData m_raceDataRef;
	private StageData m_stageDataRef;
	private EventMgr m_eventMgrRef;
	
	private bool m_hasBoss;
	/// <summary>
	/// m_bossList and m_bossIdx are parallel: entry i is the GameObject and its index in
	/// RaceData.CurObjs, which TriggerInterface calls take as a car id. Both pairs are filled once
	/// when Ready is entered.
	/// </summary>
	private List<GameObject> m_bossList = new List<GameObject>();
	
	private List<GameObject> m_roroList = new List<GameObject>();

	private List<int> m_bossIdx = new List<int>();
	private List<int> m_roroIdx = new List<int>();

	/// <summary>
	/// Last whole-second countdown value shown, so the "Time" sound plays once per second rather
	/// than every frame.
	/// </summary>
	private int m_lastTime;
	
	private bool m_showRemainDis = false;
	/// <summary>
	/// Negated largest track distance between the player and any boss, from updateBossIcon; used as
	/// the FirstAndBossDistance score.
	/// </summary>
	private int m_distanceWithBoss;

	/// <summary>
	/// Price looked up when the rent offer is shown and charged if a paid rent is confirmed.
	/// </summary>
	private int m_loseRentMotorPrice;
	private BumpModeCalculator bumpModeCalculator;
	/// <summary>
	/// While true, ClickExitResume ignores clicks so the rent offer after a loss is not skipped by
	/// leaving the results screen.
	/// </summary>
	private bool m_WaitForPopOutWindow = false;
	
	private bool m_UseMaxMotorEnhance = false;

	/// <summary>
	/// Three reward slots filled by WinInfoProc, earned items first in the order quest, stage, car,
	/// and None after them.
	/// </summary>
	private RewardItem [] m_rewardList = new RewardItem[3];
	/// <summary>
	/// Result text for the results screen, built by calcResult with the unit of the star condition.
	/// </summary>
	private string m_resultString;

	/// <summary>
	/// Seconds spent in Run, shown at the left of the HUD in non-Time modes and passed to the win
	/// screen.
	/// </summary>
	private float m_RaceTime = 0;
	/// <summary>
	/// Keeps the more-coins offer to one showing per race; Awake clears it.
	/// </summary>
	private bool m_hadShowTenfoldMoneyMsg = false;
	/// <summary>
	/// Coins pending for this race: set by WinInfoProc, multiplied by SetTenfoldMoney, and added to
	/// PlayerData2.Coin then zeroed by stExit or ClickExitRetry.
	/// </summary>
	private int totalCoin = 0;
	
	#region initialize stuff
	
	/// <summary>
	/// Sets the state, resets m_time and runs that state's one-time entry action; the per-frame
	/// work of a state is in the st* method Update calls. Entry actions may call changeMode again,
	/// as LoseInfoProc does.
	/// </summary>
	private void changeMode(StoryMode_Type type)
	{
		m_modeType = type;
		m_time = 0;
		
		switch(type)
		{
		case StoryMode_Type.Rolling:
			// Rolling start only: AI drives every car, the player at index 0 included, along its
			// path at the stage's initial speed; Update moves on to CheckOperating on the next
			// frame.
			if (m_stageDataRef.m_rollingStart)
			{
				AIInterface.enableAI(true);
				// Player at index 0 plus each NPC.
				int num = m_stageDataRef.m_npcNum + 1;
				PhysicsInterface.setVehicleType(0,0);
				
				for (int i = 0; i < num; i++)
				{
					//initdata
					ObjInitData initData = m_stageDataRef.getInitData(i);
					// For example an m_intiVel of 72 km/h becomes 20 m/s.
					float initVel = initData.m_intiVel / KMHRTOMS;
					//control
					AIInterface.enableAIVeh(i, true, initVel , initData.m_aiPath);
					//phsyics
					PhysicsInterface.rollingStart(initVel, i);
				}
				// Triggers stay off until Run turns them back on.
				AIInterface.enableTrigger(false);
			}
			break;
		case StoryMode_Type.Ready:
			//update one frame first
			SRGSInterface.SRGS_update(0.01f);
			TriggerInterface.setStartPoint();
			
			// Starts at 1 to skip the player car. A car flagged as both boss and roro counts only
			// as a boss.
			for (int i = 1; i < m_raceDataRef.CurObjs.Count; i++) 
			{
				ModelGraphicsHandler mgh = m_raceDataRef.CurObjs[i].GetComponent<ModelGraphicsHandler>();
				if(mgh == null){
					continue;
				}
				if(mgh.IsBoss)
				{
					m_hasBoss = true;
					m_bossList.Add(m_raceDataRef.CurObjs[i]);
					m_bossIdx.Add(i);
				}
				else if(mgh.IsRoro)
				{
					m_roroList.Add (m_raceDataRef.CurObjs[i]);
					m_roroIdx.Add(i);
				}
			} 
			if(m_bossList.Count != 0)
			{
				UIProxy.Inst.HUD_SetNumIconBoss(m_bossList.Count);
			}
			if(m_roroList.Count != 0)
			{
				// Passes 2 whatever the ghost count, matching the two slots updateRoroIcon uses: 2
				// for the chosen car ahead and 1 for the chosen car behind.
				UIProxy.Inst.HUD_SetNumIconGhost(2);
			}
			
			break;
		case StoryMode_Type.CheckOperating:
			break;
		case StoryMode_Type.TellStory:
			break;
		case StoryMode_Type.Start:
			// Saves player data as the countdown begins.
			SingletonClass<PlayerData2>.Singleton.Save();
			break;
		case StoryMode_Type.Run:
			SingletonClass<GameMgr>.Singleton.IsRaceStart = true;
			// Rolling start: car 0's vehicle type is switched and its AI velocity control turned
			// off, while NPC AI stays on from Rolling. Standing start: every car gets
			// standingStart first, then AI is enabled.
			if (m_stageDataRef.m_rollingStart)
			{
				PhysicsInterface.setVehicleType(2,0);
				AIInterface.disableAIVel(0, false, false);
			}
			else
			{
				int num = m_stageDataRef.m_npcNum + 1;
				
				for (int i = 0; i < num; i++)
				{
					//phsyics
					PhysicsInterface.standingStart(i);
				}
				AIInterface.enableAI(true);
			}
			AIInterface.enableTrigger(true);			
			
			break;
		// WinInfoProc builds the results screen for both wins and losses.
		case StoryMode_Type.Reward:
			WinInfoProc();
			break;

		// Entered from ClickExitResume after a loss.
		case StoryMode_Type.LoseInfoProc:
			LoseInfoProc();
			break;

		// Hides every tip and the result panel; stExit then runs on the next Update.
		case StoryMode_Type.Exit:
			UIProxy.Inst.AccomplishTip_ShowTip(false , AccomplishTipType.NewCar);
			UIProxy.Inst.AccomplishTip_ShowTip(false , AccomplishTipType.QuestDone);
			UIProxy.Inst.AccomplishTip_ShowTip(false, AccomplishTipType.UnlockStage);
			UIProxy.Inst.Results_ShowStoryResult(false, StoryMode.EndCheckType.NONE, false, string.Empty, string.Empty, 0,0);
			break;
		case StoryMode_Type.NoviceGuide:
			noviceGuide();
			break;
		}
	}

	/// <summary>
	/// Handler for the more-coins prompt. It closes the prompt; on confirm with enough diamonds it
	/// charges MoreMoneyCostDiamond, saves and multiplies, and otherwise chains to the no-diamond
	/// prompt. Declining leaves totalCoin unchanged.
	/// </summary>
	private void TenfoldMoneyMsg(bool confirm)
	{
		UILogicPromptMsg.OnConfirm = null;
		UIProxy.Inst.Msg_ShowMsg(false , UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH , string.Empty , string.Empty );
		if(confirm)
		{
			if(SingletonClass<PlayerData2>.Singleton.Diamond >= MoreMoneyCostDiamond)
			{
				SingletonClass<PlayerData2>.Singleton.Diamond -= MoreMoneyCostDiamond;
				SingletonClass<PlayerData2>.Singleton.Save();
				SetTenfoldMoney(true);
			}
			else
			{
				UILogicPromptMsg.OnConfirm = OnConfirmDiamondNotEnough;
				UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_DIAMOND, string.Empty , string.Empty);
			}
		}
	}

	/// <summary>
	/// Starts a diamond purchase under the name "SetTenfoldMoney", the Messenger event Awake binds
	/// to SetTenfoldMoney, which is how the purchase result returns here.
	/// </summary>
	void OnConfirmDiamondNotEnough (bool isConfirm)
	{
		UILogicPromptMsg.OnConfirm = null;
		UIProxy.Inst.Msg_ShowMsg(false , UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH , string.Empty , string.Empty );
		if(isConfirm)
		{
			SingletonMonoBehaviour<PayCheckManager>.Singleton.CheckPay("SetTenfoldMoney" , PayMenuConfig.GoodsType.Diamond , MoreMoneyCostDiamond , true, false);
		}
	}
	
	/// <summary>
	/// Price of the coin offer in diamonds; MoreMoneyGetRate is its multiplier. For example 500
	/// coins are offered as 500 against 1500 for 2 diamonds.
	/// </summary>
	int MoreMoneyCostDiamond = 2;
	int MoreMoneyGetRate = 3;
	
	/// <summary>
	/// On success multiplies totalCoin by MoreMoneyGetRate and rewrites the coin number on
	/// whichever result panel matches the race result; on failure nothing changes.
	/// </summary>
	void SetTenfoldMoney (bool isSuccessful)
	{
		if(isSuccessful)
		{
			totalCoin *= MoreMoneyGetRate;
			if(m_raceDataRef.m_result == RaceData.RaceResult.Lose)
			{
				UIProxy.Inst.Results_ResetStoryLoseResultCoinNum(totalCoin);
			}
			else if(m_raceDataRef.m_result == RaceData.RaceResult.Win)
			{
				UIProxy.Inst.Results_ResetStoryWinResultCoinNum(totalCoin);
			}
		}
	}

	
	/// <summary>
	/// Called by Invoke from WinInfoProc. It sets the flag first, and the prompt shows the current
	/// and multiplied totals with the diamond price.
	/// </summary>
	private void ShowMoreMoneyMsg()
	{
		m_hadShowTenfoldMoneyMsg = true;
		UILogicPromptMsg.OnConfirm = TenfoldMoneyMsg;
		
		string firstStr = totalCoin.ToString();
		string secondStr = (totalCoin * MoreMoneyGetRate).ToString();
		
		UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_GET_MORE_MONEY, firstStr, secondStr, MoreMoneyCostDiamond.ToString());
	}
	
	private bool m_isFirstThreeStar = false;
	
	/// <summary>
	/// Builds the outcome for the finished race. It does nothing until the first-race tutorial is
	/// done, then counts the play, sets totalCoin and records play stats. A win also saves stars,
	/// works out unlocks and the all-pass bonus; a loss may schedule the rent offer.
	/// </summary>
	private void WinInfoProc()
	{
		if(! SingletonClass<PlayerRunTimeData>.Singleton.m_hasDoneFisrtRaceNovice)
		{
			return;
		}
		
		totalCoin = 0 ;
		
		// Seconds before the more-coins offer appears: 7 after a win, 2 after a loss.
		float delay = 0f;
		
		SingletonClass<PlayerData2>.Singleton.Storys[SRConfig.getInstance().CurStage].PlayNum ++;
		
		switch(m_raceDataRef.m_result)		
		{
		case RaceData.RaceResult.Win:
			
			delay = 7f;
			
			m_isFirstThreeStar = false;

			bool isMeetFirstThreeStar = false;
			
			bool isUnlockCar = false;
			bool isUnlockStage = false;
			bool isNewQuestDone = false;
			bool isAllPass = false;
			
			// Advances NextStoryStage by one but not past StageNumPerStoryArea - 1.
			if(SingletonClass<PlayerRunTimeData>.Singleton.NextStoryStage < ChallengeConfig.StageNumPerStoryArea - 1)
				SingletonClass<PlayerRunTimeData>.Singleton.NextStoryStage ++;

			// Saves the stars for the current stage and returns through the out parameters whether
			// all stages are passed, whether this is the first three-star clear and what got
			// unlocked; m_isFirstThreeStar drives the banner in stReward.
			SingletonClass<PlayerData2>.Singleton.SetStoryStar(SRConfig.getInstance().CurStage, m_starCount, out isAllPass, out m_isFirstThreeStar, out isMeetFirstThreeStar, out isUnlockStage, out isUnlockCar);
			
			isNewQuestDone = SingletonClass<QuestMgr>.Singleton.CheckQuestEndRace();
			
			if(isNewQuestDone)
				SingletonClass<PlayerData2>.Singleton.AchieveNewQuestTime = DateTime.Now;
			
			Debuger.Log("Reward cur stage "+SingletonClass<GameConfig>.Singleton.Story.selectedStage);
			
			ChallengeConfig.Conditions.Rank CondRank;
			
			// The star count picks the reward tier; 1 and 2 map to their tiers and any other value
			// uses threeStar.
			switch(m_starCount)
			{
			case 1:
				CondRank = SingletonClass<GameConfig>.Singleton.Story.CurStage.conditions.oneStar;
				break;
				
			case 2:
				CondRank = SingletonClass<GameConfig>.Singleton.Story.CurStage.conditions.twoStar;
				break;
				
			default://3
				CondRank = SingletonClass<GameConfig>.Singleton.Story.CurStage.conditions.threeStar;
				break;
			}
			
			// 獎勵
			

			SingletonClass<GamePlayRecorder>.Singleton.RecordStarRank(m_starCount);
			SingletonClass<GamePlayRecorder>.Singleton.RecordN2OFinalRemain(SingletonClass<PlayerData2>.Singleton.Item.BoostCount);
			SingletonClass<GamePlayRecorder>.Singleton.RecordGameType(0);
			SingletonClass<GamePlayRecorder>.Singleton.RecordPlayStage(SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex);
			SingletonClass<GamePlayRecorder>.Singleton.RecordPlayDate(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
			
			// index packs the earned rewards at the front; at most three can be earned, so the
			// array is never overrun.
			int index = 0;
			
			// new achievvied
			if(isNewQuestDone){
				m_rewardList[index++] = RewardItem.NewAchieved;
			}

			if( isUnlockStage )
			{
				m_rewardList[index++] = RewardItem.UnlockStage;
			}
			
			if(isUnlockCar)
			{
				m_rewardList[index++] = RewardItem.UnlockCar;
			}

			while(index < 3)
			{
				m_rewardList[index++] = RewardItem.None;
			}

			m_showRewardTime = 0;
			
			// show reward
			for(int i=0;i<3;++i)
			{
				ShowRewardItem(m_rewardList[i], true);	
			}

			int firstThreeStarExtraReward = 
					m_isFirstThreeStar ? 
						SingletonClass<GameConfig>.Singleton.Story.CurStage.threeStarsPassBonus : 
						0;
			// For example a tier rewardNum of 300, a first three-star bonus of 200 and 50 coins
			// picked up in the race give 550.
			totalCoin = CondRank.rewardNum + firstThreeStarExtraReward + SingletonClass<PlayerRunTimeData>.Singleton.TotalInGameMoneyReward;

			SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyGainFromCareer(totalCoin);

			UIProxy.Inst.Results_ShowStoryResult(true, m_endCheckType,
				m_hasBoss, m_resultString, 
				totalCoin.ToString(),
				m_starCount, m_RaceTime);

			// The all-pass bonus is granted at once by getIconReward, which adds it to
			// PlayerData2; without a bonus the panel is hidden.
			if(isAllPass && SingletonClass<GameConfig>.Singleton.Story.CurStage.allPassBonusNum > 0 )
			{
				string iconStr = getIconReward(SingletonClass<GameConfig>.Singleton.Story.CurStage.allPassBonusType,
					SingletonClass<GameConfig>.Singleton.Story.CurStage.allPassBonusNum);
				
				UIProxy.Inst.Results_SetAllPassReward(true,
					SingletonClass<GameConfig>.Singleton.Story.CurStage.allPassBonusType,
					iconStr,
					SingletonClass<GameConfig>.Singleton.Story.CurStage.allPassBonusNum);
			}
			else 
			{
				UIProxy.Inst.Results_SetAllPassReward(false,
					UILogicResults.IconType.ACCELERATION_ENHANCED,
					string.Empty,
					0);
			}
			
			// After a win with the max motor enhancement, remembers the current motor so stExit
			// can offer it at a discount.
			if(SingletonClass<PlayerRunTimeData>.Singleton.UseMaxMotorEnhanceWin)
			{
				SingletonClass<PlayerRunTimeData>.Singleton.GoPlazaBuyCar = SingletonClass<PlayerData2>.Singleton.CurMotor;
			}

			break;
			
		case RaceData.RaceResult.Lose:
			
			delay = 2f;

			// A loss pays a flat 100 coins plus the coins picked up in the race.
			totalCoin = 100 + SingletonClass<PlayerRunTimeData>.Singleton.TotalInGameMoneyReward;
			
			UIProxy.Inst.Results_ShowFail(true, m_endCheckType, m_hasBoss, totalCoin);
			
			SingletonClass<GamePlayRecorder>.Singleton.RecordStarRank(0);
			SingletonClass<GamePlayRecorder>.Singleton.RecordN2OFinalRemain(SingletonClass<PlayerData2>.Singleton.Item.BoostCount);
			SingletonClass<GamePlayRecorder>.Singleton.RecordGameType(0);
			SingletonClass<GamePlayRecorder>.Singleton.RecordPlayStage(SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex);
			SingletonClass<GamePlayRecorder>.Singleton.RecordPlayDate(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
			
			SingletonClass<PlayerRunTimeData>.Singleton.UseMaxMotorEnhanceWin = false;
			
			m_WaitForPopOutWindow = false;
			
			// The last entry of CanBeSelectedMotors; if that motor is not enabled and this is not
			// story 1, the rent offer opens after 1.5 s and exit clicks are held off until it is
			// answered.
			int carIndex = SingletonClass<PlayerRunTimeData>.Singleton.CanBeSelectedMotors[SingletonClass<PlayerRunTimeData>.Singleton.CanBeSelectedMotors.Count - 1];
			
			if(SingletonClass<PlayerData2>.Singleton.Motors[carIndex].Status != PlayerMotor.State.Enable && SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex != 1)
			{
				Invoke("ShowRentMotorMsgWhenLose", 1.5f);
				m_WaitForPopOutWindow = true;
			}
			
			break;
		}
		
		// The more-coins offer is made only on story index 1 and at most once per race.
		if(! m_hadShowTenfoldMoneyMsg) {
			if(SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex == 1)
			{
				Invoke("ShowMoreMoneyMsg",delay);
			}
		}
	}
	
	/// <summary>
	/// After a loss, offers to enhance the current motor if it is enabled and not at max level;
	/// otherwise it exits at once. GoStoryBuyCar is set to the current motor either way, and
	/// OnConfirmLoseInfo clears it if the offer is declined.
	/// </summary>
	private void LoseInfoProc()
	{	
		ChallengeConfig.ContinueInfo[] continueInfo = SingletonClass<GameConfig>.Singleton.Story.CurStage.continueSelect;
		
		bool isEnhance = false;
		
		if(! SingletonClass<PlayerData2>.Singleton.IsMaxLvMotor(SingletonClass<PlayerData2>.Singleton.CurMotor) 
			&& SingletonClass<PlayerData2>.Singleton.Motors[SingletonClass<PlayerData2>.Singleton.CurMotor].Status == PlayerMotor.State.Enable)
		{
			SingletonClass<PlayerRunTimeData>.Singleton.GoStoryBuyCar = SingletonClass<PlayerData2>.Singleton.CurMotor;
			UILogicPromptMsg.OnConfirm = OnConfirmLoseInfo;
			UIProxy.Inst.Msg_ShowMsg(true , UILogicPromptMsg.PromptMsg.MSG_ENHANCE_CAR , string.Empty , string.Empty );
			isEnhance = true;
		}
		
		if(!isEnhance)
		{
			changeMode(StoryMode_Type.Exit);
			
			SingletonClass<PlayerRunTimeData>.Singleton.GoStoryBuyCar = SingletonClass<PlayerData2>.Singleton.CurMotor;
		}
	}
	
	/// <summary>
	/// Shows the rent offer for the last selectable motor. regionIndex counts carLevel from the
	/// other end: with 4 CarLevelType names, level 1 is shown as 2. The price is read by the
	/// unreversed level.
	/// </summary>
	void ShowRentMotorMsgWhenLose()
	{
		int motorIdx = SingletonClass<PlayerRunTimeData>.Singleton.CanBeSelectedMotors[SingletonClass<PlayerRunTimeData>.Singleton.CanBeSelectedMotors.Count - 1];
		int curRegion = (int)SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.region[motorIdx].carLevel;
		int regionIndex = System.Enum.GetNames(typeof(CarLevelType)).Length - curRegion - 1;
		
		m_loseRentMotorPrice = SingletonClass<GameConfig>.Singleton.Pay.loseRentMotorPrice[curRegion].price;
		
		UILogicPromptMsg.OnConfirm = OnConfirmRentMotor;
		UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_ENHANCE_CONTINUE, regionIndex.ToString() , m_loseRentMotorPrice.ToString() );
	}
	
	/// <summary>
	/// Rent offer handler. The first rent is free: the flag is saved and the rent applied at once.
	/// Later rents charge diamonds through "RentMotorWhenBuy", whose result returns to
	/// RentMotorWhenBuy. Declining allows overturn again and clears the wait flag 0.1 s later.
	/// </summary>
	void OnConfirmRentMotor(bool isSuccess)
	{
		UILogicPromptMsg.OnConfirm = null;
		UIProxy.Inst.Msg_ShowMsg(false , UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH , string.Empty , string.Empty );
		if(isSuccess)
		{
			m_raceSoundRef.play("ButtonEnter");

			if(SingletonClass<PlayerData2>.Singleton.HadRentMotorWhenLose)
			{
				SingletonMonoBehaviour<PayCheckManager>.Singleton.CheckPay("RentMotorWhenBuy" , PayMenuConfig.GoodsType.Diamond , m_loseRentMotorPrice, true, false);
			}
			else
			{
				SingletonClass<PlayerData2>.Singleton.HadRentMotorWhenLose = true;
				SingletonClass<PlayerData2>.Singleton.Save();
				RentMotorWhenBuy(true);
			}
		}
		else
		{
			SRConfig.getInstance().CanOverTurn = true;
			Invoke("SetWaitForPopOutWindowFalse", 0.1f);
		}	
	}

	void SetWaitForPopOutWindowFalse()
	{
		m_WaitForPopOutWindow = false;
	}
	
	/// <summary>
	/// On success grants the max motor enhancement, one of each boost item and a heart, marks the
	/// rent, saves and asks RaceCore to restart the race. On failure the offer is shown again, so
	/// the player can retry or decline.
	/// </summary>
	void RentMotorWhenBuy(bool isSuccessPay)
	{
		if(isSuccessPay)
		{
			SingletonClass<PlayerData2>.Singleton.Item.MaxMotorEnhance = true;
			SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhanced = true;
			SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhancedNum ++;
			SingletonClass<PlayerData2>.Singleton.Item.BoostEnhanced = true;
			SingletonClass<PlayerData2>.Singleton.Item.BoostEnhancedNum ++;
			
			SingletonClass<PlayerData2>.Singleton.Item.StartAcceleration = true;
			SingletonClass<PlayerData2>.Singleton.Item.StartAccelerationNum ++;
			SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover = true;
			SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCoverNum ++;
			
			SingletonClass<PlayerData2>.Singleton.Heart ++;
			
			SingletonClass<PlayerRunTimeData>.Singleton.m_IsRentForBatCar = true;
			
			SingletonClass<PlayerData2>.Singleton.Save();

			SRConfig.getInstance().CanOverTurn = false;
			SingletonMonoBehaviour<RaceCore>.Singleton.RaceState = RaceCore.State.RestartRace;
		}
		else
		{
			ShowRentMotorMsgWhenLose();
		}
	}
	
	/// <summary>
	/// Declining clears both buy targets and the restart flag; both answers then go to Exit.
	/// </summary>
	void OnConfirmLoseInfo(bool isSuccess)
	{
		UILogicPromptMsg.OnConfirm= null;
		UIProxy.Inst.Msg_ShowMsg(false , UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH , string.Empty , string.Empty );
		if(!isSuccess)
		{
			SingletonClass<PlayerRunTimeData>.Singleton.GoPlazaBuyCar = -1;
			SingletonClass<PlayerRunTimeData>.Singleton.GoStoryBuyCar = -1;
			SingletonClass<PlayerRunTimeData>.Singleton.Restart = false;
		}
		else
		{
			m_raceSoundRef.play("ButtonEnter");
		}
		changeMode(StoryMode_Type.Exit);
	}
	
	/// <summary>
	/// Caches the components and singletons, copies the end type to the HUD, clears per-race
	/// counters and subscribes to Messenger events; each subscription here needs a matching removal
	/// in OnDestroy.
	/// </summary>
	private void Awake()
	{
		m_raceSoundRef = GetComponent<RaceSound>();
		m_raceDataRef = SingletonClass<RaceData>.Singleton;
		m_stageDataRef = SingletonClass<StageData>.Singleton;
		m_eventMgrRef = GetComponent<EventMgr>();
		m_endCheckType = m_stageDataRef.m_endCondition;
		
		UILogicHUD ui = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		ui.m_endCheckType = m_endCheckType;
		
		m_endCarCount = 0;
		m_RaceTime = 0;
		m_hadShowTenfoldMoneyMsg = false;

		Messenger.AddListener("ClickExitResume", ClickExitResume);
		Messenger.AddListener("ClickExitRetry", ClickExitRetry);
		
		Messenger.AddListener("StoryTellingEnd", StoryTellingEnd);
		
		Messenger.AddListener("noviceGuideAfterStart", noviceGuideAfterStart);
		
		Messenger.AddListener<bool>("BuyAddTime", BuyAddTime);
		Messenger.AddListener<bool>("RentMotorWhenBuy" , RentMotorWhenBuy);
		Messenger.AddListener<bool>("BuyEntry", BuyEntry);
		Messenger.AddListener<bool>("SetTenfoldMoney", SetTenfoldMoney);
		
	}
	
	/// <summary>
	/// Unsubscribes everything Awake added, destroys the boss and ghost GameObjects gathered when
	/// Ready was entered, and drops the lists.
	/// </summary>
	private void OnDestroy()
	{
		Messenger.RemoveListener("ClickExitResume", ClickExitResume);
		Messenger.RemoveListener("ClickExitRetry", ClickExitRetry);

		Messenger.RemoveListener("StoryTellingEnd", StoryTellingEnd);
		
		Messenger.RemoveListener("noviceGuideAfterStart", noviceGuideAfterStart);
		
		
		Messenger.RemoveListener<bool>("BuyAddTime", BuyAddTime);
		Messenger.RemoveListener<bool>("RentMotorWhenBuy" , RentMotorWhenBuy);
		Messenger.RemoveListener<bool>("BuyEntry", BuyEntry);
		Messenger.RemoveListener<bool>("SetTenfoldMoney", SetTenfoldMoney);

		m_bossIdx.Clear();
		m_bossIdx.Capacity = 0;
		m_bossIdx = null;

		for(int i = 0; i < m_bossList.Count; i++)
		{
			Destroy(m_bossList[i]);
		}

		m_bossList.Clear();
		m_bossList.Capacity = 0;
		m_bossList = null;

		m_roroIdx.Clear();
		m_roroIdx.Capacity = 0;
		m_roroIdx = null;

		for(int i = 0; i < m_roroList.Count; i++)
		{
			Destroy(m_roroList[i]);
		}
		
		m_roroList.Clear();
		m_roroList.Capacity = 0;
		m_roroList = null;
		
		m_rewardList = null;
	}

	/// <summary>
	/// After a successful purchase, sets the current story's m_tillTheEndOfCDTime to now, then
	/// retries through ClickExitRetry, whose CheckCD test comes first.
	/// </summary>
	private void BuyEntry(bool isSuccessfull)
	{
		if (isSuccessfull) {
			SingletonClass<PlayerData2>.Singleton.Storys[SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex].m_tillTheEndOfCDTime = DateTime.Now;
			ClickExitRetry();
		}
	}
	
	/// <summary>
	/// Sets up the HUD before the race: difDis and otherDis get one zero per racer so updateDis can
	/// index them, and the star condition picks the challenge type, goal, starting value and stars
	/// shown. The remaining-distance tips are enabled only for Rank, Time, FirstAndTime and
	/// FirstAndBossDistance.
	/// </summary>
	private void Start()
	{
		UIProxy.Inst.HUD_ShowHUD(false);

		m_showRemainDis = false;
		
		m_release = true;
		for(int i = 0; i < m_raceDataRef.m_raceNum; ++i)
		{
			m_raceDataRef.m_difDis.Add(0f);
			m_raceDataRef.m_otherDis.Add(0f);
		}
		
		SingletonClass<PlayerRunTimeData>.Singleton.GoPlazaBuyCar = -1;
		SingletonClass<PlayerRunTimeData>.Singleton.GoStoryBuyCar = -1;
		
		UIProxy.Inst.HUD_SetSpeed(0);
		UIProxy.Inst.HUD_SetBoostNum(SingletonClass<PlayerData2>.Singleton.Item.BoostCount);
		
		if(SingletonClass<StageData>.Singleton.m_starCondition != (int)StoryMode.StarCheckType.Time)
		{
			UIProxy.Inst.HUD_SetTotalTimeAtLeftSide(true, 0);
		}
		else
		{
			UIProxy.Inst.HUD_SetTotalTimeAtLeftSide(false, 0);
		}
			
		switch((StoryMode.StarCheckType)SingletonClass<StageData>.Singleton.m_starCondition)
		{
		case StoryMode.StarCheckType.Rank:
			UIProxy.Inst.HUD_SetChallengeType(ChallengeType.Rank);
			UIProxy.Inst.HUD_SetTitleRank(true);
			
			// Rank values are shown minus one, here and in updateTargetUI and updateDis, so place
			// 1 displays as 0.
			UIProxy.Inst.HUD_SetGoalValue(ChallengeType.Rank, (2));
			UIProxy.Inst.HUD_SetSelfValue(ChallengeType.Rank, (m_raceDataRef.m_curRank - 1));
			
			UIProxy.Inst.HUD_SetStarsNum(1);

			m_showRemainDis = true;

			UIProxy.Inst.HUD_ShowLapsInfoUI(true);
			break;
			
		case StoryMode.StarCheckType.Overtake:
			UIProxy.Inst.HUD_SetChallengeType(ChallengeType.Overtake);
			UIProxy.Inst.HUD_SetTitleRank(false);
			UIProxy.Inst.HUD_SetCountDown((int)m_stageDataRef.m_timeLimit);
			
			UIProxy.Inst.HUD_SetGoalValue(ChallengeType.Overtake, (int)SingletonClass<StageData>.Singleton.m_starThreshold[2]);
			
			UIProxy.Inst.HUD_SetSelfValue(ChallengeType.Overtake, m_raceDataRef.m_overtakeStreetCarTotalCount);
			
			UIProxy.Inst.HUD_SetStarsNum(1);

			UIProxy.Inst.HUD_ShowLapsInfoUI(false);
			break;
			
		case StoryMode.StarCheckType.Score:
			UIProxy.Inst.HUD_SetChallengeType(ChallengeType.Bump);
			UIProxy.Inst.HUD_SetTitleRank(false);
			UIProxy.Inst.HUD_SetCountDown((int)m_stageDataRef.m_timeLimit);
			
			UIProxy.Inst.HUD_SetGoalValue(ChallengeType.Bump, (int)SingletonClass<StageData>.Singleton.m_starThreshold[2]);
			
			UIProxy.Inst.HUD_SetSelfValue(ChallengeType.Bump, (int)m_raceDataRef.m_score);
			
			UIProxy.Inst.HUD_SetStarsNum(1);
			
			UIProxy.Inst.HUD_ShowLapsInfoUI(false);
			break;
			

		case StoryMode.StarCheckType.Time:
			UIProxy.Inst.HUD_SetChallengeType(ChallengeType.CountDown);
			UIProxy.Inst.HUD_SetTitleRank(false);
			UIProxy.Inst.HUD_SetCountDown((int)m_stageDataRef.m_timeLimit);
			
			UIProxy.Inst.HUD_SetSelfValue(ChallengeType.CountDown, (int)m_stageDataRef.m_timeLimit);
			// Goal is the countdown value at which the best star is lost: with a 90 s limit and
			// threshold 60 it shows 30.
			UIProxy.Inst.HUD_SetGoalValue(ChallengeType.CountDown, (int)(m_stageDataRef.m_timeLimit - SingletonClass<StageData>.Singleton.m_starThreshold[0]));
			
			UIProxy.Inst.HUD_SetStarsNum(3);

			m_showRemainDis = true;

			UIProxy.Inst.HUD_ShowLapsInfoUI(false);
			break;
			
		case StoryMode.StarCheckType.FirstAndTime:
			UIProxy.Inst.HUD_SetChallengeType(ChallengeType.Boss);
			UIProxy.Inst.HUD_SetTitleRank(true);
			
			UIProxy.Inst.HUD_SetGoalValue(ChallengeType.Boss, (int)SingletonClass<StageData>.Singleton.m_starThreshold[0]);
			
			UIProxy.Inst.HUD_SetSelfValue(ChallengeType.Boss, (int)m_stageDataRef.m_timeLimit);
			
			UIProxy.Inst.HUD_SetStarsNum(3);

			m_showRemainDis = true;	
			UIProxy.Inst.HUD_ShowLapsInfoUI(true);
			break;
			
		case StoryMode.StarCheckType.Distance:
			UIProxy.Inst.HUD_SetChallengeType(ChallengeType.Distance);
			UIProxy.Inst.HUD_SetTitleRank(false);
			UIProxy.Inst.HUD_SetCountDown((int)m_stageDataRef.m_timeLimit);
			
			UIProxy.Inst.HUD_SetGoalValue(ChallengeType.Distance, (int)SingletonClass<StageData>.Singleton.m_starThreshold[2]);
			
			UIProxy.Inst.HUD_SetSelfValue(ChallengeType.Distance, (int)TriggerInterface.getCarTotalDis(0));
			
			UIProxy.Inst.HUD_SetStarsNum(1);

			UIProxy.Inst.HUD_ShowLapsInfoUI(false);
			break;
			
		case StoryMode.StarCheckType.FirstAndBossDistance:
			UIProxy.Inst.HUD_SetChallengeType(ChallengeType.Boss);
			UIProxy.Inst.HUD_SetTitleRank(true);
			
			UIProxy.Inst.HUD_SetGoalValue(ChallengeType.Boss, (int)SingletonClass<StageData>.Singleton.m_starThreshold[0]);
			
			UIProxy.Inst.HUD_SetSelfValue(ChallengeType.Boss, (int)m_stageDataRef.m_timeLimit);
			
			UIProxy.Inst.HUD_SetStarsNum(3);
			
			m_showRemainDis = true;	
			UIProxy.Inst.HUD_ShowLapsInfoUI(true);
			break;
		}
		
		UIProxy.Inst.HUD_SetReduceTime(0);
		UIProxy.Inst.HUD_SetTotalRank(m_stageDataRef.m_endList.Count);
		UIProxy.Inst.HUD_SetCurRank(1);
		
		UIProxy.Inst.HUD_SetPauseButtonActive(false);
		UIProxy.Inst.HUD_SetBoostButtonActive(false);
		
		UIProxy.Inst.HUD_ShowHideTurnArrow(SingletonClass<PlayerData2>.Singleton.Ctrl == PlayerData2.CtrlType.TouchScreen);
		
		UIProxy.Inst.HUD_SetMaxLaps(m_raceDataRef.m_totalLap);
		
		// Loading is entered last, so the HUD is ready before the first state runs.
		changeMode(StoryMode_Type.Loading);
		
		// Stage 0 gets a tutorial component: Novice_Ingame before the first-race tutorial is done,
		// Novice_Ingame_2 after; noviceGuide later reaches them as singletons.
		if(SRConfig.getInstance().CurStage == 0)
		{
			if(! SingletonClass<PlayerRunTimeData>.Singleton.m_hasDoneFisrtRaceNovice)
			{
				gameObject.AddComponent<Novice_Ingame>();

			}
			else
			{
				gameObject.AddComponent<Novice_Ingame_2>();
			}
		}
	}
	#endregion
	
	#region update stuff
	/// <summary>
	/// Runs the current state's per-frame step. Ready lasts one frame because st321Go switches to
	/// Start. NoviceGuide, LoseInfoProc and Max do nothing here and wait for events or prompt
	/// handlers.
	/// </summary>
	void Update()
	{
		if(m_pause)
		{
			return;
		}
		m_time += Time.deltaTime;
		switch(m_modeType)
		{
		case StoryMode_Type.Loading :
            stLoading();
            break;
        case StoryMode_Type.Rolling :
			changeMode(StoryMode_Type.CheckOperating);
            break;
		case StoryMode_Type.CheckOperating:
			stCheckOperating();
			break;
		case StoryMode_Type.TellStory:
			stTellStory();	
			break;	
        case StoryMode_Type.Ready :
            st321Go();
            break;
        case StoryMode_Type.Start :
            stStart();
            break;
        case StoryMode_Type.Run :
            stRun();
            break;
		case StoryMode_Type.Reward:
            stReward();
			break;
		case StoryMode_Type.Exit :
			stExit();
			break;
		case StoryMode_Type.NoviceGuide:
			break;
		}
	}
	#endregion
	
	/// <summary>
	/// Scores the race as if the player had finished, then forces three stars and Win. The state is
	/// not changed here; the next Run frame's checkEndCondition moves to Reward.
	/// </summary>
	public void ImediateWin()
	{
		calcResult(0);
		m_starCount = 3;
		m_raceDataRef.m_result = RaceData.RaceResult.Win;
	}
	
	/// <summary>
	/// Sets Lose; the next Run frame's checkEndCondition moves to Reward.
	/// </summary>
	public void ImediateLose()
	{
		m_raceDataRef.m_result = RaceData.RaceResult.Lose;
	}
	
	#region steps
	
	#region loading
	/// <summary>
	/// Switches to Rolling and fires goLoadEnd once isFinish holds.
	/// </summary>
	private void stLoading()
	{
		bool isFinish = true;
		int num = m_stageDataRef.m_playerNum + m_stageDataRef.m_npcNum;
		for (int i = 0; i < num; i++)
		{
		}
		if (isFinish)
		{
			changeMode(StoryMode_Type.Rolling);
			
			m_eventMgrRef.goLoadEnd();
		}
	}
	#endregion
	
	#region CheckOprating
	/// <summary>
	/// Runs every frame in this state. It parents the camera to the player car. Stage 0 goes to the
	/// tutorial. Otherwise it hides the tutorial UIs and, while IsFirstSetOperating holds,
	/// broadcasts the control-setup request whenever the pause menu is closed; once the flag is
	/// cleared it moves on to TellStory.
	/// </summary>
	private void stCheckOperating() 
	{
		Camera.main.transform.parent = SingletonClass<RaceData>.Singleton.CurObjs[0].transform;
		
		if(SRConfig.getInstance().CurStage == 0)
		{
			changeMode(StoryMode_Type.NoviceGuide);;
		}
		else
		{
			InactiveNoviceGuide();
			
			if(SingletonClass<PlayerData2>.Singleton.IsFirstSetOperating && SingletonMonoBehaviour<RaceCore>.Singleton.GetComponent<PauseMenu>().Status == PauseMenu.MenuType.Non)
			{
				Messenger.Broadcast("ClickPauseOperatingSelect");
			}
			else if(! SingletonClass<PlayerData2>.Singleton.IsFirstSetOperating)
			{
				changeMode(StoryMode_Type.TellStory);
			}
			
		}
	}
	#endregion
	
	#region TellStory
	/// <summary>
	/// Makes the story broadcast happen once; the state then waits for StoryTellingEnd.
	/// </summary>
	bool isToldStory = false;
	
	private void stTellStory()
	{
		if(! isToldStory)
		{
			// Picks the in-game short talk by story index before asking the story teller to show.
			SingletonClass<PlayerRunTimeData>.Singleton.CurrentTalk = SingletonClass<GameConfig>.Singleton.StoryTelling.m_ShortTalking_InGame[SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex];
			Messenger.Broadcast<bool>("ShowStoryTeller", true);
			
			isToldStory = true;
		}
	}
	
	/// <summary>
	/// Entry action of NoviceGuide. The first race spawns the tutorial trigger prefab and shows
	/// Novice_Ingame's guide; later stage 0 races show Novice_Ingame_2's guide. The
	/// noviceGuideAfterStart event then moves on to Ready.
	/// </summary>
	void noviceGuide()
	{
		if(! SingletonClass<PlayerRunTimeData>.Singleton.m_hasDoneFisrtRaceNovice)
		{	
			Instantiate(Resources.Load("Prefabs/NoviceGuideTrigger"));
			SingletonMonoBehaviour<Novice_Ingame>.Singleton.ShowIngameNoviceGuide(true);
		}
		else
		{
			SingletonMonoBehaviour<Novice_Ingame_2>.Singleton.ShowIngameNoviceGuide(true);
		}
	}
	void noviceGuideAfterStart()
	{
		changeMode(StoryMode_Type.Ready);
	}
	
	void StoryTellingEnd()
	{
		changeMode(StoryMode_Type.Ready);
	}
	#endregion
	
	#region start stuff
	//3
	void st3() 
	{
		// st3, st2, st1 and stGO are run by Invoke from st321Go at 1, 2, 3 and 4 seconds, each
		// playing its camera clip and firing its event.
		Camera.main.animation.Play("321go_3");
		UIProxy.Inst.HUD_ShowReadyGO();
		
		m_eventMgrRef.goStart3();
	}
	
	//2
	void st2() 
	{
		Camera.main.animation.Play("321go_2");
		m_eventMgrRef.goStart2();
	}
	
	//1
	void st1() 
	{
		Camera.main.animation.Play("321go_1");
		m_eventMgrRef.goStart1();
	}
	
	/// <summary>
	/// Starts the race: fires GO, enables boosting, sets Racing, stops the camera animation, shows
	/// the HUD and enters Run. Racing has to be set here, because checkEndCondition only checks
	/// laps and time while Racing.
	/// </summary>
	void stGO()
	{
		m_eventMgrRef.goStartGo();

		//讓新手教學有先出前導劇情再進入遊戲中的UI提示
		if( SRConfig.getInstance().CurStage != 0 )
			UIProxy.Inst.HUD_SetPauseButtonActive(true);

		UIProxy.Inst.HUD_SetBoostButtonActive(true);
		SingletonMonoBehaviour<RaceCore>.Singleton.CanBoost = true;

		m_raceDataRef.m_result = RaceData.RaceResult.Racing;
		if(SingletonClass<StageData>.Singleton.isTruck(1))
			m_raceSoundRef.play("Trumpet");
		Camera.main.animation.Stop();
		// The root of a hierarchy has no parent, so this detaches the camera from the player car
		// it was parented to in stCheckOperating.
		Camera.main.transform.parent = Camera.main.transform.root.parent;
		UIProxy.Inst.HUD_ShowHUD(true);
		changeMode(StoryMode_Type.Run);
	}
	
	//3_2_1_GO
	void st321Go()
	{
		if(m_endCheckType == EndCheckType.Bump)
		{
			bumpModeCalculator = gameObject.AddComponent<BumpModeCalculator>();
		}
		
		m_eventMgrRef.loadEnd();
		
		Invoke("st3", 1f);
		Invoke("st2", 2f);
		Invoke("st1", 3f);
		Invoke("stGO",4f);
		
		changeMode(StoryMode_Type.Start);
	}
	
	//set bar animation
	private void stStart()
	{
		updateDis();
	}
	#endregion
	
	#region run
	//update
	private void stRun()
	{			
		m_timeAfterGo += Time.deltaTime;
		
		// Despite its name, ms is km/h: for example 25 m/s times 3.6 with a scale of 1 shows 90.
		float ms = PhysicsInterface.getVel(0) * KMHRTOMS * m_raceDataRef.m_magicSpeedScale;
		
		//set speed
		UIProxy.Inst.HUD_SetSpeed((int)ms);
		
		//set laps
		int laps = TriggerInterface.getCarRound(0);						
		UIProxy.Inst.HUD_SetCurLaps(laps);
		
		// Lap events: reaching totalLap - 1 fires the final-lap event, lower laps fire the one-lap
		// event, and reaching totalLap fires neither here.
		if(laps != m_raceDataRef.m_curLap)
		{
			if(laps < m_raceDataRef.m_totalLap)
			{
				if(laps == (m_raceDataRef.m_totalLap -1 ) )
				{
					m_eventMgrRef.goFinalLap();
					showDifDis();
				}
				else
				{
					m_eventMgrRef.goOneLap();	
					showDifDis();
				}
			}
			
			m_raceDataRef.m_curLap = laps;
		}
		
		// cur lap time
		m_raceDataRef.m_curLapTime += Time.deltaTime;
		
		//curDist and rank
		updateDis();
	
		updateTargetUI();
		
		updateBossIcon();
		
		if(m_roroList.Count != 0)
		{
			updateRoroIcon();
		}
		
		if(m_timeAfterGo > 1f)
		{
            PassDialog();
		}
		
		//check end
		checkEndCondition();		
		
		//game time		
		m_raceDataRef.m_gameTime += Time.deltaTime;
		// Remaining time may go below zero; the countdown displays clamp it at 0.
		m_raceDataRef.m_remainTime = m_stageDataRef.m_timeLimit - m_raceDataRef.m_gameTime;
		
		if(SingletonClass<StageData>.Singleton.m_starCondition != (int)StoryMode.StarCheckType.Time)
		{
			UIProxy.Inst.HUD_SetTotalTimeAtLeftSide(true, m_RaceTime);
		}
		
		m_RaceTime += Time.deltaTime;
	}
	
	/// <summary>
	/// Gives each boss and ghost car a chance to speak, using the track distance between that car
	/// and the player.
	/// </summary>
	private void PassDialog()
	{
		ModelGraphicsHandler mgh = null;
		
        for(int i = 0; i < m_bossList.Count; i++)
        {
			mgh = m_bossList[i].GetComponent<ModelGraphicsHandler>(); 
			if(mgh == null){
				continue;
			}
			float dist = TriggerInterface.getCarDisBetween(m_bossIdx[i] , 0);
            NPCSaySomething(mgh, dist);
		}
		
		for(int i = 0; i < m_roroList.Count; i++)
		{
			mgh = m_roroList[i].GetComponent<ModelGraphicsHandler>(); 
			if(mgh == null){
				continue;
			}
			float dist = TriggerInterface.getCarDisBetween(m_roroIdx[i] , 0);
			NPCSaySomething(mgh, dist);
		}
	}
    
    /// <summary>
    /// Shows an NPC line when the distance to the player crosses the NPC's threshold, found by a
    /// sign change of (d - dt). For example with dt 10, a previous 12 and a current 8, (2)(-2) &lt;
    /// 0 triggers, and d2 - d1 = -4 gives the direction. ToPlayerDistance is updated on every call.
    /// </summary>
    private void NPCSaySomething(ModelGraphicsHandler mgh, float dist)
    {
        NPCConfig.NPC npc = SingletonClass<GameConfig>.GetSingleton().NPC.npc[mgh.NpcID];
        float d1, d2, dt;
        d2 = dist;
        d1 = mgh.ToPlayerDistance;
        mgh.ToPlayerDistance = d2;
        dt = npc.PassingDistanceThreshold;
        if((d1 - dt) * (d2 - dt) < 0f)
        {
            UIProxy.Inst.HUD_ShowNPCMsg(mgh.NpcID, d2 - d1);
        }
    }

	/// <summary>
	/// Shows a boss icon in slot i+1 when the boss is within 300 world units of the player, and
	/// hides it otherwise. ret keeps the largest track distance so far; for example distances -120
	/// and -40 make m_distanceWithBoss 40. With no bosses the field keeps its value.
	/// </summary>
	private void updateBossIcon()
	{
		ModelGraphicsHandler mgh = null;
		
		float ret = -99999f;
		
		float tmpDis = 0f;

		for(int i = 0; i < m_bossList.Count; i++)
		{
			mgh = m_bossList[i].GetComponent<ModelGraphicsHandler>(); 
			if(mgh == null){
				continue;
			}
			tmpDis = Vector3.Distance(m_bossList[i].transform.position, SingletonClass<RaceData>.Singleton.CurObjs[0].transform.position);
			float dist = TriggerInterface.getCarDisBetween(m_bossIdx[i] , 0);
			
			ret = ret > dist ? ret : dist;
			
			if(tmpDis < 300)
			{
				UIProxy.Inst.HUD_SetIconBossPos(Camera.main.WorldToViewportPoint(mgh.HeadIconDummy.transform.position), i+1);
				UIProxy.Inst.HUD_SetIconBossDis(dist, i+1);
			}
			else
			{
				UIProxy.Inst.HUD_HideIconBoss(i+1);
			}
			
			m_distanceWithBoss = (int)(ret * -1f);
		}
	}
	
	/// <summary>
	/// Chooses at most two ghost cars by place: slot 2 for a car whose place number is at least the
	/// player's rank, slot 1 for the others, the closest in places winning and later ones winning
	/// ties through &gt;=. A slot is hidden when its car is over 300 units away, when none is
	/// chosen, or, after that, slot 1 at rank 1 and slot 2 in last place.
	/// </summary>
	private void updateRoroIcon()
	{
		ModelGraphicsHandler mgh = null;
		
		float tmpDis = 0f;
		
				
		int frontIndex = -1;
		int backIndex = -1;
		
		int frontTmp = 9999;
		int backTmp = 9999;
		
		for(int i = 0; i < m_roroList.Count; i++)
		{
			int absVar = Mathf.Abs(m_raceDataRef.m_curRank - TriggerInterface.getCarPlace(m_roroIdx[i]));
			
			if(TriggerInterface.getCarPlace(m_roroIdx[i]) >= m_raceDataRef.m_curRank) // choose front one
			{
				if(frontIndex == -1)
				{
					frontIndex = i;
					frontTmp = absVar;
				}
				else
				{
					if(frontTmp >= absVar)
					{
						frontTmp = absVar;
						frontIndex = i;
					}
				}
			}
			else // choose back one
			{
				if(backIndex == -1)
				{
					backIndex = i;
					backTmp = absVar;
				}
				else
				{
					if(backTmp >= absVar)
					{
						backTmp = absVar;
						backIndex = i;
					}
				}
			}
		}

		//update front
		if(frontIndex != -1)
		{
			mgh = m_roroList[frontIndex].GetComponent<ModelGraphicsHandler>();
			tmpDis = Vector3.Distance(m_roroList[frontIndex].transform.position, SingletonClass<RaceData>.Singleton.CurObjs[0].transform.position);
			if(tmpDis < 300)
			{
				float dist = TriggerInterface.getCarDisBetween(m_roroIdx[frontIndex] , 0);
				UIProxy.Inst.HUD_SetIconGhostPos(Camera.main.WorldToViewportPoint(mgh.HeadIconDummy.transform.position), 2);
				UIProxy.Inst.HUD_SetIconGhostDis(dist, 2);
			}
			else
			{
				UIProxy.Inst.HUD_HideIconGhost(2);
			}
		}
		else
		{
			UIProxy.Inst.HUD_HideIconGhost(2);
		}
		
		//update back
		if(backIndex != -1)
		{
			mgh = m_roroList[backIndex].GetComponent<ModelGraphicsHandler>();
			tmpDis = Vector3.Distance(m_roroList[backIndex].transform.position, SingletonClass<RaceData>.Singleton.CurObjs[0].transform.position);
			if(tmpDis < 300)
			{
				float dist = TriggerInterface.getCarDisBetween(m_roroIdx[backIndex] , 0);
				UIProxy.Inst.HUD_SetIconGhostPos(Camera.main.WorldToViewportPoint(mgh.HeadIconDummy.transform.position), 1);
				UIProxy.Inst.HUD_SetIconGhostDis(dist, 1);
			}
			else
			{
				UIProxy.Inst.HUD_HideIconGhost(1);
			}
		}
		else
		{
			UIProxy.Inst.HUD_HideIconGhost(1);
		}
		
		if(m_raceDataRef.m_curRank == 1)
		{
			UIProxy.Inst.HUD_HideIconGhost(1);
		}
		else if(m_raceDataRef.m_curRank == m_raceDataRef.m_raceNum)
		{
			UIProxy.Inst.HUD_HideIconGhost(2);
		}
	}
	
	/// <summary>
	/// Updates rank, milestone tips, remaining distance, bump score and gap tables, then the
	/// challenge value. A milestone is crossed when old and new distance lie on opposite sides of
	/// the last whole kilometre: 1995 then 2003 gives (−5)(3) &lt; 0 and shows 2000.
	/// </summary>
	private void updateDis()
	{
		m_raceDataRef.m_curRank = TriggerInterface.getCarPlace(0);
		
		float _distOld = m_raceDataRef.m_dis;
		
		float _dist = TriggerInterface.getCarTotalDis(0);
		
		float _distPrev = 1000f * ((int)(_dist / 1000));
		if((_distOld - _distPrev)*(_dist - _distPrev) < 0 && _distPrev > 0)
		{
			UIProxy.Inst.HUD_ShowDistanceAccomplish((int)_distPrev);
		}
		
		// Remaining-km tip: for total 5000, old 1995 and new 2003 this is 3000;
		// (5000−3000−2003)(5000−3000−1995) = (−3)(5) < 0, so remainKm is 3 and the 3 km tip shows.
		_distPrev = 1000f * ((int)((m_raceDataRef.m_totalDis - _dist)/1000f + 1));
		if(m_showRemainDis && (m_raceDataRef.m_totalDis - _distPrev - _dist) * (m_raceDataRef.m_totalDis - _distPrev -_distOld) < 0 && _distPrev > 0)
		{
            int remainKm = (int)((m_raceDataRef.m_totalDis - _dist) / 1000f) + 1;
			if(remainKm > 1)
                UIProxy.Inst.HUD_ShowRemaimKilometerTip(remainKm);
            UIProxy.Inst.HUD_ShowRemaimMeterTip((remainKm <= 1));
		}
		
		// Remaining metres to the finish. This value is negative once the player passes the total
		// distance, and the tip is hidden then.
		int m = (int)(m_raceDataRef.m_totalDis - _dist);
		if(m < 0) {
			UIProxy.Inst.HUD_ShowRemaimMeterTip(false);
		}else if(m < 1000){
			UIProxy.Inst.HUD_SetRemaimMeter(m);
		}
		
		
		m_raceDataRef.m_dis = TriggerInterface.getCarTotalDis(0);
		
		// Bump score grows with distance driven: a ratio of 2 and 3 m driven add 30 points. Each
		// NPC more than m_bumpBehindDis behind the player is reset in front of it at the stage's
		// reset speed.
		if(m_endCheckType == EndCheckType.Bump)
		{
			float offset = m_raceDataRef.m_dis - _distOld;
			SingletonClass<RaceData>.Singleton.m_score += (m_raceDataRef.m_bumpScoreRatio * 5f) * offset;
			
			for(int i = 1; i <= SingletonClass<StageData>.Singleton.m_npcNum; i++)
            {
				if(TriggerInterface.getCarDisBetween(0, i) > SingletonClass<StageData>.Singleton.m_bumpBehindDis)
					PhysicsInterface.resetFrontOfPlayer(i , 0 , SingletonClass<StageData>.Singleton.m_bumpResetVel, SingletonClass<StageData>.Singleton.m_bumpFrontDis);
            }
		}
		
		// difDis[i] is the player's distance minus car i's, positive when the player is ahead.
		for(int i = 0; i < m_raceDataRef.m_raceNum; ++i)
		{
			m_raceDataRef.m_difDis[i] = ( TriggerInterface.getCarTotalDis(0) - TriggerInterface.getCarTotalDis(i) );
			m_raceDataRef.m_otherDis[i] = TriggerInterface.getCarTotalDis(i);
		}
		UIProxy.Inst.HUD_SetCurRank(m_raceDataRef.m_curRank);	
		
		int timeTmp = 0;
		switch((StoryMode.StarCheckType)SingletonClass<StageData>.Singleton.m_starCondition)
		{
		case StoryMode.StarCheckType.Rank: // 排名
			UIProxy.Inst.HUD_SetSelfValue(ChallengeType.Rank, m_raceDataRef.m_curRank-1);
			break;
		case StoryMode.StarCheckType.Overtake: // 超車
			// Countdown modes clamp the shown time at 0 and play the "Time" sound once per whole
			// second when under 11.
			timeTmp = (int)(m_stageDataRef.m_timeLimit - m_raceDataRef.m_gameTime);
			if(timeTmp < 0) 
				timeTmp = 0;
			UIProxy.Inst.HUD_SetCountDown(timeTmp);
			UIProxy.Inst.HUD_SetSelfValue(ChallengeType.Overtake, (m_raceDataRef.m_overtakeStreetCarTotalCount));
			
			if(m_lastTime != timeTmp)
			{
				if(timeTmp < 11)
					m_raceSoundRef.play("Time");
				m_lastTime = timeTmp;
			}
			break;
		case StoryMode.StarCheckType.Score: // 積分
			timeTmp = (int)(m_stageDataRef.m_timeLimit - m_raceDataRef.m_gameTime);
			if(timeTmp < 0) 
				timeTmp = 0;
			UIProxy.Inst.HUD_SetCountDown(timeTmp);
			UIProxy.Inst.HUD_SetSelfValue(ChallengeType.Bump, (int)m_raceDataRef.m_score);
			
			if(m_lastTime != timeTmp)
			{
				if(timeTmp < 11)
					m_raceSoundRef.play("Time");
				m_lastTime = timeTmp;
			}
			break;
		case StoryMode.StarCheckType.Time: //	倒數
			timeTmp = (int)(m_stageDataRef.m_timeLimit - m_raceDataRef.m_gameTime);
			if(timeTmp < 0) 
				timeTmp = 0;
			UIProxy.Inst.HUD_SetCountDown(timeTmp);
			UIProxy.Inst.HUD_SetSelfValue(ChallengeType.CountDown, timeTmp);
			
			if(m_lastTime != timeTmp)
			{
				if(timeTmp < 11)
					m_raceSoundRef.play("Time");
				m_lastTime = timeTmp;
			}
			break;
		case StoryMode.StarCheckType.FirstAndTime: // 第一
			// FirstAndTime works in milliseconds, the same unit calcResult and updateTargetUI
			// compare against the thresholds.
			UIProxy.Inst.HUD_SetSelfValue(ChallengeType.Boss, (int)(m_raceDataRef.m_gameTime * 1000f));
			break;
		case StoryMode.StarCheckType.Distance: // 里程
			timeTmp = (int)(m_stageDataRef.m_timeLimit - m_raceDataRef.m_gameTime);
			if(timeTmp < 0) 
				timeTmp = 0;
			UIProxy.Inst.HUD_SetCountDown(timeTmp);
			UIProxy.Inst.HUD_SetSelfValue(ChallengeType.Distance, (int)(TriggerInterface.getCarTotalDis(0)));
			
			if(m_lastTime != timeTmp)
			{
				if(timeTmp < 11)
					m_raceSoundRef.play("Time");
				m_lastTime = timeTmp;
			}
			break;			
		case StoryMode.StarCheckType.FirstAndBossDistance: // 第一Boss里程
			UIProxy.Inst.HUD_SetSelfValue(ChallengeType.Boss, (m_distanceWithBoss));
			break;					
		}
	}
	#endregion
	
	#region reward
	
	/// <summary>
	/// Turns the result-screen element for one reward on or off.
	/// </summary>
	void ShowRewardItem(RewardItem item, bool show)
	{
		switch(item)
		{
		case RewardItem.NewAchieved:
			UIProxy.Inst.Results_ShowSuccess(show);
			break;
			
		case RewardItem.UnlockStage:
			break;
			
		case RewardItem.UnlockCar:
			UIProxy.Inst.Results_ShowSuccessNewCar(show);
			break;

		case RewardItem.None:
			break;
		}
	}
	
	float m_showRewardTime = 0;
	
	/// <summary>
	/// Runs every Reward frame: keeps boosting, pause and boost buttons off and hides the meter
	/// tip. The first three-star banner and sound come once, after 5 s in Reward, because the flag
	/// is cleared.
	/// </summary>
	void stReward()
	{
		m_showRewardTime += Time.deltaTime;
		
		SingletonMonoBehaviour<RaceCore>.Singleton.CanBoost = false;
		UIProxy.Inst.HUD_ShowRemaimMeterTip(false);
		
		UIProxy.Inst.HUD_SetPauseButtonActive(false);
		UIProxy.Inst.HUD_SetBoostButtonActive(false);
		
		if( m_isFirstThreeStar && m_time >= 5f)
		{
    		m_isFirstThreeStar = false;
			
			UIProxy.Inst.Results_SetFirstTimeThreeStar(true);
			
			m_raceSoundRef.play("NewRecord");
		}
		
		SingletonClass<GameMgr>.Singleton.IsRaceStart = false;
	}
	#endregion
	
	/// <summary>
	/// Runs once, because it moves the state to Max. A win with the max motor enhancement first
	/// offers the motor at a discount and ends the race when that prompt is answered; otherwise the
	/// race ends now. Pending coins are then credited and saved.
	/// </summary>
	public void stExit()
	{
		Debuger.Log("!!!!!!!!!!!!!!!!! in stExit");
		release();
		
		m_modeType = StoryMode_Type.Max;
		
		SingletonMonoBehaviour<RaceCore>.Singleton.CanBoost = false;
		
		SRConfig.getInstance().CanOverTurn = true;
		
		if(SingletonClass<PlayerRunTimeData>.Singleton.UseMaxMotorEnhanceWin)
		{
			UILogicPromptMsg.OnConfirm = OnConfirmExit;
			UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_BUY_MOTOR_DISCOUNT, SingletonClass<PlayerRunTimeData>.Singleton.GoPlazaBuyCar.ToString() , string.Empty );
		}
		else
		{
			SingletonMonoBehaviour<RaceCore>.Singleton.RaceState = RaceCore.State.End;
			
			SingletonClass<PlayerRunTimeData>.Singleton.UseMaxMotorEnhanceForExit = false;
		}
		
		SingletonClass<PlayerData2>.Singleton.Coin += totalCoin;
		totalCoin = 0;
		SingletonClass<PlayerData2>.Singleton.Save();
	}
	
	/// <summary>
	/// Either answer ends the race and clears the exit flag.
	/// </summary>
	void OnConfirmExit(bool confirm)
	{
		UILogicPromptMsg.OnConfirm = null;
		UIProxy.Inst.Msg_ShowMsg(false , UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH , string.Empty , string.Empty );
		
		SingletonMonoBehaviour<RaceCore>.Singleton.RaceState = RaceCore.State.End;
		
		SingletonClass<PlayerRunTimeData>.Singleton.UseMaxMotorEnhanceForExit = false;
	}
	
	#region function
	private void onApplicaationQuit () 
	{
		release();
	}
	
	private void release()
	{
		if (m_release)
		{
			//release
			m_release = false;
		}
	}
	#endregion
	
	/// <summary>
	/// Steps the simulation with the fixed step only in Run and Reward, and in Ready for rolling
	/// starts.
	/// </summary>
	void FixedUpdate()
	{
		if((m_stageDataRef.m_rollingStart && m_modeType == StoryMode_Type.Ready)
			|| m_modeType == StoryMode_Type.Run || m_modeType == StoryMode_Type.Reward)
		{
			SRGSInterface.SRGS_update(Time.fixedDeltaTime);
		}
	}
	#endregion
	
	#region logic
	/// <summary>
	/// Two parts. While Racing, it applies the time limit and checks each watched car for a new
	/// lap. Once the result is set, LoseWait becomes a paid +10 s offer in timed modes or Lose, and
	/// Win or Lose enters Reward except in the first-race tutorial.
	/// </summary>
	private void checkEndCondition()
	{	
		if(m_raceDataRef.m_result == RaceData.RaceResult.Racing)
		{		
			switch(m_endCheckType)
			{
			case EndCheckType.TimeLimit:
			case EndCheckType.Distance:
			case EndCheckType.Overtake:
			case EndCheckType.Bump:
				if(m_raceDataRef.m_gameTime >= m_stageDataRef.m_timeLimit)
				{	
					calcResult(-1);
				}
				break;
			}
			
			for(int id = 0; id < m_stageDataRef.m_endList.Count ; id++)
			{
				// m_endList holds car indices, and m_lapList is indexed by car index, so each
				// car's lap change is handled once.
				int i =	m_stageDataRef.m_endList[id];
				int round = TriggerInterface.getCarRound(i);
				int lastRound = m_stageDataRef.m_lapList[i];
				if(round != lastRound)
				{
					switch(m_endCheckType)
					{
					case EndCheckType.Rank:
					case EndCheckType.InfiniteBoost:
					case EndCheckType.TimeLimit:
						if(round >= m_raceDataRef.m_totalLap)
						{
							calcResult(i);
						}
						break;
					// For the other end types, crossing the final lap decides the result directly:
					// the player finishing wins, with stars and result settled by calcResult, and
					// any other car finishing first puts the player in LoseWait.
					default:
						int winId = -1;
						if(round >= m_raceDataRef.m_totalLap)
						{
							
							winId = i;
						}
						
						if(winId != -1)
						{
							if(winId == 0)
							{
								calcResult(0);
								m_raceDataRef.m_result = RaceData.RaceResult.Win;
							}
							else
							{
								m_raceDataRef.m_result = RaceData.RaceResult.LoseWait;
							}
						}
						break;
					}
					
					m_stageDataRef.m_lapList[i] = round;
				}	
			}
		}
		
		if(m_raceDataRef.m_result != RaceData.RaceResult.Racing)
		{			
			// The game is paused while the +10 s prompt is open; OnConfirmAddTime or BuyAddTime
			// sets the result and restores the time scale.
			if(m_raceDataRef.m_result == RaceData.RaceResult.LoseWait && (Time.timeScale >= 0f))
			{
				
				if(m_endCheckType == EndCheckType.TimeLimit 
				   || m_endCheckType == EndCheckType.Overtake 
				   || m_endCheckType == EndCheckType.Distance
				   || m_endCheckType == EndCheckType.Bump)
				{
					m_raceDataRef.m_result = RaceData.RaceResult.LoseAddTime;
					
					UILogicPromptMsg.OnConfirm = OnConfirmAddTime;
					UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_ADD_TEN_SECOND, string.Empty , string.Empty );
					Time.timeScale = 0;
				}
				else
				{
					m_raceDataRef.m_result = RaceData.RaceResult.Lose;
				}
			}
			
			if(m_raceDataRef.m_result == RaceData.RaceResult.Lose)
			{
				if(! SingletonClass<PlayerRunTimeData>.Singleton.m_hasDoneFisrtRaceNovice)
				{
					// 新手教學過場
					return;
				}

                m_eventMgrRef.goStoryLose();
                SingletonClass<PlayerData2>.Singleton.TotalDistance += m_raceDataRef.m_dis;
                SingletonClass<PlayerData2>.Singleton.TotalBumpNum += m_raceDataRef.m_totalBump;
                changeMode(StoryMode_Type.Reward);
			}
			
			if(m_raceDataRef.m_result == RaceData.RaceResult.Win)
			{
				if(! SingletonClass<PlayerRunTimeData>.Singleton.m_hasDoneFisrtRaceNovice)
				{
					// 新手教學過場
					return;
				}
				
				m_eventMgrRef.goStoryWin();
                SingletonClass<PlayerData2>.Singleton.TotalDistance += m_raceDataRef.m_dis;
                SingletonClass<PlayerData2>.Singleton.TotalBumpNum += m_raceDataRef.m_totalBump;
                changeMode(StoryMode_Type.Reward);
			}
			
			// Daily mission 0 advances once per race, on the frame it is won or lost, up to its
			// configured maximum.
			if((m_raceDataRef.m_result == RaceData.RaceResult.Win || m_raceDataRef.m_result == RaceData.RaceResult.Lose)
			   && SingletonClass<PlayerData2>.Singleton.DailyMissionProgress[0] < SingletonClass<GameConfig>.Singleton.DailyMission.m_dailyMission[0].m_maxValue)
			{
				SingletonClass<PlayerData2>.Singleton.DailyMissionProgress[0] += 1;
			}
		}
	}
	
	/// <summary>
	/// Shows the next star goal and the stars currently held. Higher-is-better modes start at one
	/// star and walk thresholds 2 down to 0; time modes start at three and walk up. For example
	/// Overtake thresholds {30, 20, 10} and 22 overtakes stop at index 0 with 2 stars and goal 30.
	/// </summary>
	void updateTargetUI()
	{
		float star3 = 0;
		float cur = 0 ;
		int star = 1;
		switch((StoryMode.StarCheckType)SingletonClass<StageData>.Singleton.m_starCondition)
		{
		case StoryMode.StarCheckType.Rank:
			cur = TriggerInterface.getCarPlace(0);
			for(int i = 2; i >= 0; i--)
			{
				star3 = SingletonClass<StageData>.Singleton.m_starThreshold[i];
				if(cur > star3 || i == 0){
					break;
				}
				star++;
			}
			UIProxy.Inst.HUD_SetGoalValue(ChallengeType.Rank, ((int)star3 - 1));
			UIProxy.Inst.HUD_SetStarsNum(star);
			break;
		case StoryMode.StarCheckType.Overtake: // 超車
			cur = m_raceDataRef.m_overtakeStreetCarTotalCount;
			for(int i = 2; i >= 0; i--)
			{
				star3 = SingletonClass<StageData>.Singleton.m_starThreshold[i];
				if(cur < star3 || i == 0){
					break;
				}
				star++;
			}
			UIProxy.Inst.HUD_SetGoalValue(ChallengeType.Overtake, (int)star3);
			UIProxy.Inst.HUD_SetStarsNum(star);
			break;
		case StoryMode.StarCheckType.Score: // 積分
			cur = m_raceDataRef.m_score;
			for(int i = 2; i >= 0; i--)
			{
				star3 = SingletonClass<StageData>.Singleton.m_starThreshold[i];
				if(cur < star3 || i == 0){
					break;
				}
				star++;
			}
			UIProxy.Inst.HUD_SetGoalValue(ChallengeType.Bump, (int)star3);
			UIProxy.Inst.HUD_SetStarsNum(star);
			UIProxy.Inst.HUD_SetBumpComboFilled(bumpModeCalculator.GetFillAmount());
			break;
		case StoryMode.StarCheckType.Time: //	倒數
			star = 3;
			cur = m_raceDataRef.m_gameTime;
			for(int i = 0; i < 3; i++)
			{
				star3 = SingletonClass<StageData>.Singleton.m_starThreshold[i];
				if(cur < star3 || i == 2){
					break;
				}
				star--;
			}
			// Time mode shows its goal as remaining seconds, clamped at 0.
			star3 = m_stageDataRef.m_timeLimit - star3;
			if(star3 < 0)
				star3 = 0;
			UIProxy.Inst.HUD_SetGoalValue(ChallengeType.CountDown, (int)star3);
			UIProxy.Inst.HUD_SetStarsNum(star);
			break;
		case StoryMode.StarCheckType.FirstAndTime: // 第一
			
			star = 3;
			cur = m_raceDataRef.m_gameTime * 1000f;
			for(int i = 0; i < 3; i++)
			{
				star3 = SingletonClass<StageData>.Singleton.m_starThreshold[i];
				if(cur < star3 || i == 2){
					break;
				}
				star--;
			}
			UIProxy.Inst.HUD_SetGoalValue(ChallengeType.Boss, (int)star3);
			UIProxy.Inst.HUD_SetStarsNum(star);		
				
			break;
		case StoryMode.StarCheckType.Distance: // 里程
			cur = TriggerInterface.getCarTotalDis(0);
			for(int i = 2; i >= 0; i--)
			{
				star3 = SingletonClass<StageData>.Singleton.m_starThreshold[i];
				if(cur < star3 || i == 0){
					break;
				}
				star++;
			}
			UIProxy.Inst.HUD_SetGoalValue(ChallengeType.Distance, (int)star3);
			UIProxy.Inst.HUD_SetStarsNum(star);
			break;
		case StoryMode.StarCheckType.FirstAndBossDistance: // 第一Boss里程
			cur = m_distanceWithBoss;
			for(int i = 2; i >= 0; i--)
			{
				star3 = SingletonClass<StageData>.Singleton.m_starThreshold[i];
				if(cur < star3 || i == 0){
					break;
				}
				star++;
			}
			UIProxy.Inst.HUD_SetGoalValue(ChallengeType.Boss, (int)star3);
			UIProxy.Inst.HUD_SetStarsNum(star);		
			break;					
		}
		
	}
	
	/// <summary>
	/// Scores the race. carId is the finishing car: 0 is the player and -1 is a time-out. The star
	/// count starts at 3 and drops for each threshold missed in order; thresholds[0] is the best.
	/// For example overtakes 22 with {30, 20, 10} give 2, and place 2 with {1, 2, 3} also gives 2.
	/// Any stars mean Win, none LoseWait.
	/// </summary>
	void calcResult(int carId)
	{
		float val = 0f;
		bool isBigger = false;
		bool isCalculateStar = true;
		bool isSpecial = false;
		
		switch((StoryMode.StarCheckType)SingletonClass<StageData>.Singleton.m_starCondition)
		{
		case StoryMode.StarCheckType.Rank: // 排名
			
			// On stage 0 only the player's finish scores, and isSpecial guarantees at least one
			// star.
			if(SRConfig.getInstance().CurStage == 0)
			{
				if(carId != 0)
				{
					return;
				}
				
				val = TriggerInterface.getCarPlace(0);
				m_resultString = ((int)val).ToString();
				isBigger = false;
				
				
				isSpecial = true;
			}
			else
			{
				// Otherwise the result is settled when the player finishes, when the third car
				// finishes, or once all but one of the watched cars have finished; until then it
				// returns.
				if(carId >= 0)
				{
					m_endCarCount++;
				}
				
				if(carId == 0 || m_endCarCount == 3 
					|| m_endCarCount >= m_stageDataRef.m_endList.Count - 1)
				{
					val = TriggerInterface.getCarPlace(0);
					m_resultString = ((int)val).ToString();
					isBigger = false;
				}
				else
				{
					return;
				}
			}
			
			break;
			
		case StoryMode.StarCheckType.Overtake: // 超車
			
			val = (m_raceDataRef.m_overtakeStreetCarTotalCount);
			m_resultString = val.ToString()+" 台";
			isBigger = true;
			
			break;
		case StoryMode.StarCheckType.Time: //	 倒數
		case StoryMode.StarCheckType.FirstAndTime: // 第一秒數
			// Only the player's finish scores here; another car finishing or a time-out gives 0
			// stars and LoseWait.
			if(carId == 0)
			{
				if(SingletonClass<StageData>.Singleton.m_starCondition == (int)StarCheckType.Time)
				{
					val = m_raceDataRef.m_gameTime;
					int time = (int)(m_stageDataRef.m_timeLimit - m_raceDataRef.m_gameTime);
					m_resultString = time.ToString()+" 秒";
				}
				else
				{
					// For example 83.456 s becomes 83456 ms and is shown as 01'23"456.
					val = m_raceDataRef.m_gameTime * 1000f;
					int ms = (int)val;
					int min = ms / 1000 / 60;
					int sec = (ms / 1000) % 60;
					int milSec = ms % 1000;
					
					m_resultString = string.Format("{0:00}\'{1:00}\"{2:000}",min, sec, milSec);
					isSpecial = true;
				}
				
				isBigger = false;
			}
			else
			{
				m_starCount = 0;
				isCalculateStar = false;
			}
			break;
		case StoryMode.StarCheckType.Distance: // 里程
			val = TriggerInterface.getCarTotalDis(0);
			m_resultString = ((int)val).ToString() + " 公尺";
			isBigger = true;
			break;
		case StoryMode.StarCheckType.FirstAndBossDistance: // 第一Boss里程
			val = m_distanceWithBoss;
			m_resultString = ((int)val).ToString() + " 公尺";
			isBigger = true;
			break;
		case StoryMode.StarCheckType.Score: // 積分
			val = SingletonClass<RaceData>.Singleton.m_score;
			m_resultString = ((int)val).ToString() + " 分";
			isBigger = true;
			
			break;	
		}
		
		if(isCalculateStar)
		{
			m_starCount = 3;
			if(isBigger)
			{
				for(int i = 0; i < 3; i++)
				{
					if(val >= SingletonClass<StageData>.Singleton.m_starThreshold[i])
					{
						break;
					}
					m_starCount--;
				}
			}
			else
			{
				for(int i = 0 ; i < 3; ++i)
				{
					if(val <= SingletonClass<StageData>.Singleton.m_starThreshold[i])
					{
						break;
					}
					m_starCount--;
				}
			}
		}
		
		// isSpecial guarantees at least one star for the stage 0 Rank race and for FirstAndTime.
		if(isSpecial && m_starCount == 0)
		{
			m_starCount = 1;
		}
		
		if(m_starCount > 0)
		{
			m_raceDataRef.m_result = RaceData.RaceResult.Win;
		}
		else
		{
			m_raceDataRef.m_result = RaceData.RaceResult.LoseWait;
		}
		
		UIProxy.Inst.HUD_DetachProtectionBtnFunction();
		
		m_raceDataRef.m_curStar = m_starCount;
	}
	
	/// <summary>
	/// +10 s prompt handler. With a diamond it charges one, extends the limit, returns to Racing
	/// and resumes time; in Time mode the thresholds move by the same 10 s, so the extra time does
	/// not cost stars. Without diamonds the game stays paused and a purchase is offered; declining
	/// means Lose.
	/// </summary>
	void OnConfirmAddTime(bool isConfirm)
	{
		UILogicPromptMsg.OnConfirm = null;
		UIProxy.Inst.Msg_ShowMsg(false , UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH , string.Empty , string.Empty );
		if(isConfirm)
		{
			m_raceSoundRef.play("ButtonEnter");
			if(SingletonClass<PlayerData2>.Singleton.Diamond >= 1)
			{
				//add 10 sec
				m_stageDataRef.m_timeLimit += 10f;
				SingletonClass<GamePlayRecorder>.Singleton.RecordExtendFor10SecTimes(1);
				
				SingletonClass<PlayerData2>.Singleton.Diamond--;
				SingletonClass<PlayerData2>.Singleton.Save();
				
				m_raceDataRef.m_result = RaceData.RaceResult.Racing;
				if(SingletonClass<StageData>.Singleton.m_starCondition == 2)
				{
					for(int i = 0; i < 3; ++i)
					{
						SingletonClass<StageData>.Singleton.m_starThreshold[i] += 10;
					}
				}
				Time.timeScale = 1;
			}
			else
			{
				Time.timeScale = 0;
				//buy
				UILogicPromptMsg.OnConfirm = OnConfirmPayAddTime;
				UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_DIAMOND, string.Empty , string.Empty);
			}
		}
		else
		{
			m_raceDataRef.m_result = RaceData.RaceResult.Lose;
			Time.timeScale = 1;
		}
	}
	
	/// <summary>
	/// Declining loses the race and resumes time; confirming buys one diamond under "BuyAddTime",
	/// whose result comes back to BuyAddTime.
	/// </summary>
	void OnConfirmPayAddTime(bool isConfirm)
	{
		UIProxy.Inst.Msg_ShowMsg(false , UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH , string.Empty , string.Empty);
		UILogicPromptMsg.OnConfirm = null;
		if(!isConfirm)
		{
			m_raceDataRef.m_result = RaceData.RaceResult.Lose;
			Time.timeScale = 1;
			return;
		}
		
		m_raceSoundRef.play("ButtonEnter");
		SingletonMonoBehaviour<PayCheckManager>.Singleton.CheckPay("BuyAddTime" , PayMenuConfig.GoodsType.Diamond , 1, false, false);
	}
	
	/// <summary>
	/// Result of the add-time purchase: success applies the same extension as OnConfirmAddTime and
	/// spends the diamond, failure means Lose; time resumes either way.
	/// </summary>
	void BuyAddTime(bool isSuccessPay)
	{
		if(isSuccessPay)
		{
			//add 10 sec
			m_stageDataRef.m_timeLimit += 10f;
			SingletonClass<GamePlayRecorder>.Singleton.RecordExtendFor10SecTimes(1);

			SingletonClass<PlayerData2>.Singleton.Diamond--;
			SingletonClass<PlayerData2>.Singleton.Save();
			
			if(SingletonClass<StageData>.Singleton.m_starCondition == 2)
			{
				for(int i = 0; i < 3; ++i)
				{
					SingletonClass<StageData>.Singleton.m_starThreshold[i] += 10;
				}
			}
			
			m_raceDataRef.m_result = RaceData.RaceResult.Racing;
		}
		else
		{
			m_raceDataRef.m_result = RaceData.RaceResult.Lose;
		}
		Time.timeScale = 1;
	}
	
	/// <summary>
	/// Finds the gap to show at a lap change: as leader, the smallest lead over any other car;
	/// otherwise the negative difDis closest to zero, the nearest car ahead.
	/// </summary>
	private void showDifDis()
	{
		int rank = m_raceDataRef.m_curRank;
		float dis = 0;
		if(rank == 1)
		{
			dis = 9.999999E6f;
			for(int i = 1; i < m_raceDataRef.m_raceNum; i ++)
			{
				float tmp = m_raceDataRef.m_difDis[i];
				if(tmp < dis)
				{
					dis = tmp;
				}
			}
		}
		else
		{
			dis = -9.999999E6f;
			for(int i = 1; i < m_raceDataRef.m_raceNum; i ++)
			{
				float tmp = m_raceDataRef.m_difDis[i];	
				if(tmp < 0f && tmp > dis )
				{
					dis = tmp;
				}
			}
		}
	}
	
	/// <summary>
	/// Adds the reward to PlayerData2, records it where tracked, and returns the label shown;
	/// INCREASE_BOOST_COUNT returns a label without adding anything.
	/// </summary>
	private string getIconReward(UILogicResults.IconType icon, int num)
	{
		switch(icon)
		{
		case UILogicResults.IconType.ACCELERATION_ENHANCED:
			SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhancedNum += num;
			SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromCareer(1, num);
			return "加速强化";
			
		case UILogicResults.IconType.BOOST_ENHANCED:
			SingletonClass<PlayerData2>.Singleton.Item.BoostEnhancedNum += num;
			SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromCareer(3, num);
			return "氮气强化";
			
		case UILogicResults.IconType.DIAMOND:
			SingletonClass<PlayerData2>.Singleton.Diamond += num;
			SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondGainFromCareer(num);
			return "钻石";
			
		case UILogicResults.IconType.HEART:
			SingletonClass<PlayerData2>.Singleton.Heart += num;
			return "体力";
			
		case UILogicResults.IconType.INCREASE_BOOST_COUNT:
			return "＋３氮气";
			
		case UILogicResults.IconType.MONEY:
			SingletonClass<PlayerData2>.Singleton.Coin += num;
			SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyGainFromCareer(num);
			return "金钱";
			
		case UILogicResults.IconType.START_ACCELERATION:
			SingletonClass<PlayerData2>.Singleton.Item.StartAccelerationNum += num;
			SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromCareer(0, num);
			return "起步加速";
			
		case UILogicResults.IconType.PROTECTIVE_COVER:
			SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCoverNum += num;
			SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromCareer(4, num);
			return "防护罩";
			
		default:
			return string.Empty;
		}
	}
	#endregion
	
	/// <summary>
	/// Immediates the win.
	/// </summary>
	public void ImmediateWin()
	{
		// Guarded so a race already won is not scored again.
		if(m_raceDataRef.m_result != RaceData.RaceResult.Win)
		{
			calcResult(0);
			m_starCount = 3;
			m_raceDataRef.m_result = RaceData.RaceResult.Win;
			
			checkEndCondition();
			
			// checkEndCondition has entered Reward already, except in the first-race tutorial.
			if(m_modeType != StoryMode.StoryMode_Type.Reward)
            	changeMode(StoryMode.StoryMode_Type.Reward);
		}
	}
	
    /// <summary>
    /// Gets the race result.
    /// </summary>
    /// <returns>The race result.</returns>
	public RaceData.RaceResult GetRaceResult() 
	{
		return m_raceDataRef.m_result;
	}
	
	/// <summary>
	/// Leaves the results screen. Clicks are ignored for 3 s after the state change, while a prompt
	/// is open, or while the rent offer is pending. A loss goes to LoseInfoProc; a win moves to the
	/// next story, up to index 79, unless the menu tutorial flag is set or this is story 0.
	/// </summary>
	void ClickExitResume()
	{
		if(m_time > 3f && (! SingletonMonoBehaviour<UIGeneralUnit>.Singleton.MsgBase.activeSelf) && !m_WaitForPopOutWindow)
		{
			if(m_raceDataRef.m_result == RaceData.RaceResult.Lose)
			{
				changeMode(StoryMode_Type.LoseInfoProc);
			}
			else
			{
				if(SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex + 1 <= 79 
					&& ! SingletonClass<PlayerData2>.Singleton.IsNeverNoviceGuide_Menu
					&& SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex != 0)
				{
					SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex ++;
					SRConfig.getInstance().CurStage = SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex;
					SingletonClass<GameConfig>.Singleton.Story.selectedStage = SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex;
				}
				
				changeMode(StoryMode_Type.Exit);
			}
		}
	}
	
	/// <summary>
	/// Retry from the results screen. The cooldown check comes first; then Exit is entered (stExit
	/// follows on the next Update) and the pending coins are credited. A loss with
	/// UseMaxMotorEnhanceForExit reopens the rent offer; otherwise the race restarts through
	/// RaceCore.
	/// </summary>
	void ClickExitRetry()
	{
		// Check if the race still in CD
		if(! SingletonClass<PlayerRunTimeData>.Singleton.CheckCD()) 
			return;
		
		changeMode(StoryMode_Type.Exit);
		
		SingletonClass<PlayerData2>.Singleton.Coin += totalCoin;
		totalCoin = 0;
		SingletonClass<PlayerData2>.Singleton.Save();
		if(m_raceDataRef.m_result == RaceData.RaceResult.Lose)
		{
			if(SingletonClass<PlayerRunTimeData>.Singleton.UseMaxMotorEnhanceForExit)
			{
				ShowRentMotorMsgWhenLose();
				m_WaitForPopOutWindow = true;
			}
			else
			{
				if(m_raceDataRef.m_result == RaceData.RaceResult.Lose)
				{
					SingletonClass<PlayerRunTimeData>.Singleton.Restart = true;
					SingletonMonoBehaviour<RaceCore>.Singleton.RaceState = RaceCore.State.Exit;
				}
				else
				{
					if(SingletonClass<PlayerData2>.Singleton.Item.StartAcceleration || 
						SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhanced ||
						SingletonClass<PlayerData2>.Singleton.Item.BoostEnhanced ||
						SingletonClass<PlayerData2>.Singleton.Item.IncreaseBoostCount ||
						SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover ||
						SingletonClass<PlayerData2>.Singleton.Item.MaxMotorEnhance)
					{
						UILogicPromptMsg.OnConfirm = Retry;
						UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_ITEM_WILL_BE_LOST, string.Empty , string.Empty );
					}
					else
					{
						SingletonClass<PlayerRunTimeData>.Singleton.Restart = true;
						SingletonMonoBehaviour<RaceCore>.Singleton.RaceState = RaceCore.State.Exit;
					}
				}
			}
		}
		else
		{
			SingletonClass<PlayerRunTimeData>.Singleton.Restart = true;
			SingletonMonoBehaviour<RaceCore>.Singleton.RaceState = RaceCore.State.Exit;
		}
	}
	
	/// <summary>
	/// Confirming restarts the race, drops the event row recorded for this play and disables the
	/// result buttons; declining only closes the prompt.
	/// </summary>
	void Retry(bool isRetry)
	{
		UILogicPromptMsg.OnConfirm = null;
		UIProxy.Inst.Msg_ShowMsg(false , UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH , string.Empty , string.Empty);
		if(isRetry)
		{
			SingletonClass<PlayerRunTimeData>.Singleton.Restart = true;
			
			SingletonMonoBehaviour<RaceCore>.Singleton.RaceState = RaceCore.State.Exit;
			
			SingletonClass<GamePlayRecorder>.Singleton.DeattachAnInGameEventRowData();
			UIProxy.Inst.Results_SetButtonUnactive();
		}
	}
	
	/// <summary>
	/// Hides both in-game tutorial UIs for stages other than 0.
	/// </summary>
	void InactiveNoviceGuide()
	{
		UIlogicNovice_Ingame ui = UiMgr.Inst.GetUi("UIlogicNovice_Ingame") as UIlogicNovice_Ingame;
        ui.gameObject.SetActive(false);
		
		UIlogicNovice_Ingame_2 ui2 = UiMgr.Inst.GetUi("UIlogicNovice_Ingame_2") as UIlogicNovice_Ingame_2;
		ui2.gameObject.SetActive(false);
	}
}
