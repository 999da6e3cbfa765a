/*
 * Runs the daily login reward panel. It reads the player's saved progress (group, reward index,
 * repeat count and last claim day) from PlayerData2 and decides whether a new reward is due. Once
 * the main menu is showing, it fills a seven-slot calendar through UIProxy; on confirm it grants
 * the reward and saves the advanced progress. Days are compared as Year*1000 + DayOfYear integers.
 * GetDailyReward, called from Start, must load the config before CheckNewReward or SetEnable sets
 * the indices and m_curReward that Update uses to build the panel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;



public class DailyReward : SingletonMonoBehaviour<DailyReward>
{
	private bool		m_enable;				//UI激活与否
	/// <summary>
	/// Working copies of the saved progress. CheckReward loads and advances them, and only
	/// GetReward writes them back.
	/// </summary>
	private int			m_curGroupIdx;
	private int			m_curRewardIdx;
	private int			m_curRepeat;
	/// <summary>
	/// Claim day to be stored, encoded as Year*1000 + DayOfYear and set just before GetReward runs.
	/// </summary>
	private int			m_curTime;
	private bool		m_isNewReward;
	/// <summary>
	/// Set only when CheckNewReward opened the panel, and cleared in ExitDailyReward.
	/// </summary>
	private bool		m_isAutoShow;
	private bool 		m_isGetReward;
	private bool		m_GetRentTicket;
	/// <summary>
	/// Stops ExitDailyReward from running twice, for example from the delayed Invoke after a claim
	/// plus a close click. It is reset when UIEnable is set to true.
	/// </summary>
	private bool 		m_InExit;
	private DailyRewardConfig dailyConfig;
	
	private DailyRewardConfig.Reward m_curReward;
	
	/// <summary>
	/// Wraps Reconnect so that SRMGameClient.ReConnect can run the time check again after
	/// reconnecting.
	/// </summary>
	private SRMGameClient.RedoFuction m_redoFunction;
	

	private float showTime = 1.5f;					//显示的时间
	
	/// <summary>
	/// Setting this to true asks Update to build the panel and also clears m_InExit, so the next
	/// ExitDailyReward can close it.
	/// </summary>
	public bool UIEnable
	{
		get
		{
			return m_enable;
		}
		set
		{
			if (value)
			{
				m_InExit = false;
			}
			m_enable = value;
		}

	}

	/// <summary>
	/// Read-once flag: returns true the first time it is read after a claim in GetReward, then
	/// resets to false.
	/// </summary>
	public bool CanGetRentTicket
	{
		get
		{
			if (m_GetRentTicket)
			{
				m_GetRentTicket = false;
				return true;
			}
			return false;
		}
	}

	// Use this for initialization
	void Start()
	{
		GetDailyReward();
	}
	
	//初始化数据信息
	public void GetDailyReward()
	{
		// The config must be loaded here before CheckReward or SetRewardData run, since both read
		// it. The listeners added below are removed in OnDisable.
		dailyConfig = SingletonClass<GameConfig>.Singleton.DailyReward;
		Messenger.AddListener("ClickLoginReward", OnClickGetReward);
		Messenger.AddListener("CloseLoginReward", OnClickCloseReward);		
		SingletonClass<NoviceGuideManager>.Singleton.NoviceGuideEnable = false;
		m_redoFunction = new SRMGameClient.RedoFuction(Reconnect);

		
	}
	
	
	/// <summary>
	/// Used for the automatic check. When a reward is due, it marks the panel as auto-shown,
	/// requests it through UIEnable and caches the reward at the advanced indices.
	/// </summary>
	public bool CheckNewReward()
	{
		m_isNewReward = CheckReward();
		if(m_isNewReward)
		{
			m_isAutoShow = true;
			UIEnable = true;
			m_curReward = dailyConfig.GetReward(m_curGroupIdx, m_curRewardIdx);
		}
		return m_isNewReward;
	}
	
	// Update is called once per frame
	void Update()
	{
		
		// The calendar is built only once the main menu, which it shows over, is the active menu
		// state. UIEnable is cleared afterwards so the build runs a single time.
		if(UIEnable
		   && SingletonMonoBehaviour<UIMenuUnit>.Singleton != null 
		   && SingletonMonoBehaviour<MenuCore>.Singleton != null
		   && SingletonMonoBehaviour<MenuCore>.Singleton.MenuState == MenuCore.State.MainMenu)
		{
			SingletonMonoBehaviour<UIMenuUnit>.Singleton.DailyReward.SetActive(true);
			UIProxy.Inst.DailyReward_Init();
			
			SetRewardData(m_curGroupIdx, m_curRewardIdx);
			
			UIEnable = false;
		}
	}

	/// <summary>
	/// 计算当前时间与存储的时间相隔几天
	/// </summary>
	int LocalDayChange()
	{
		// The result is a difference of encoded values, so it equals a day count only when both
		// days fall in the same year.
		System.DateTime dateTime = new System.DateTime();
		dateTime = System.DateTime.Now;
		int oldDay = SingletonClass<PlayerData2>.Singleton.DailyRewardTime;
		int newDay = dateTime.Year * 1000 + dateTime.DayOfYear;

		int dayChange = newDay - oldDay;
		
		return dayChange;
	}
	
	/// <summary>
	/// Opens the panel on request even when no reward is due; in that case the calendar highlights
	/// the next day's slot. Does nothing while a build is already pending.
	/// </summary>
	public void SetEnable()
	{
		if(UIEnable)
			return;

		m_isNewReward = CheckReward();
		if(m_isNewReward)
			m_curReward = dailyConfig.GetReward(m_curGroupIdx, m_curRewardIdx);
		
		UIEnable = true;
		m_isGetReward = false;
	}
	
	public bool IsNewDailyReward()
	{
		return m_isNewReward;
	}
	
	/// <summary>
	/// Loads the saved progress and advances it in the fields only; nothing is saved here. Returns
	/// false when the saved group is outside 0 to GetGroupNum()-1, which includes the -1 written
	/// once every group is finished. Also returns false when the local day is not later than the
	/// stored claim day.
	/// </summary>
	private bool CheckReward()
	{
		m_curGroupIdx = SingletonClass<PlayerData2>.Singleton.DailyRewardGroupIdx;
		m_curRewardIdx = SingletonClass<PlayerData2>.Singleton.DailyRewardIdx;
		m_curRepeat = SingletonClass<PlayerData2>.Singleton.DailyRewardGroupRepeat;
		
		if( m_curGroupIdx >= dailyConfig.GetGroupNum())
		{
			return false;
		}
		
		if( m_curGroupIdx < 0)
		{
			return false;
		}
		
		int curTime = GetLoaclCurTime();
		if(!IsDayAcross(curTime))
		{
			return false;
		}
		
	
		// After a missed day the index is set to -1, so CheckNextReward moves it to 0 and the
		// current group's sequence restarts.
		if(!IsContinuosLogin(curTime))
		{
			m_curRewardIdx = -1;
		}
		return CheckNextReward();
	}
	
	/// <summary>
	/// Moves to the next reward slot. After the group's last slot, the group repeats if its repeat
	/// value is negative (unlimited) or the repeat count still has room; otherwise the next group
	/// starts. Past the last group, all three indices become -1 and no reward is due. Example:
	/// seven rewards, index 6, repeat limit 2 and m_curRepeat 0 gives repeat 1 and index 0.
	/// </summary>
	private bool CheckNextReward()
	{
		bool isNewReward = false;
		if(m_curRewardIdx + 1 >= dailyConfig.GetRewardNum( m_curGroupIdx ))
		{
			if( dailyConfig.Group[m_curGroupIdx].repeat < 0 || m_curRepeat + 1 < dailyConfig.Group[m_curGroupIdx].repeat) 
			{
				m_curRepeat ++;
				m_curRewardIdx = 0;
				isNewReward = true;
			}
			else
			{
				if(m_curGroupIdx + 1 < dailyConfig.GetGroupNum() )
				{
					m_curGroupIdx ++;
					isNewReward = true;
					m_curRewardIdx = 0;
					m_curRepeat = 0;
				}
				else
				{
					m_curGroupIdx = -1;
					m_curRewardIdx = -1;
					m_curRepeat = -1;
					isNewReward = false;
				}
			}
		}
		else
		{
			m_curRewardIdx ++;
			isNewReward = true;
		}
		return isNewReward;
	}
	
	//刷新奖励数据
	private void SetRewardData(int curGroupIdx, int curRewardIdx)
	{
		bool haveText = false; //7天签到时，真正显示的表格数量8个，此时需要额外调整
		// Seven slots are filled from the current group, however many rewards its config holds.
		for (int i = 0; i < 7; ++i)
		{
			DailyRewardConfig.Reward reward = dailyConfig.GetReward(m_curGroupIdx, i);
			string label = string.Empty;
			if(reward.num != 0 && reward.type != DailyRewardType.Motor)	//摩托车不显示数量
			{
				label = "x" + reward.num.ToString();
			}
			UIProxy.Inst.DailyReward_SetReward2Label(i, label);
			UIProxy.Inst.DailyReward_SetReward1Name(i, reward.name);
			UIProxy.Inst.DailyReward_SetReward1Label(i, "CC:" + string.Format("{0:N0}", reward.num2));
			UIProxy.Inst.DailyReward_SetSeventhDayMortor(false);
			switch (reward.type)
			{
			case DailyRewardType.Diamond:
				// Example: 10 diamonds gives 10/5 = 2, so picture 9.
				int diLabelNum = reward.num / 5;		//钻石图片从第7张开始
				UIProxy.Inst.DailyReward_SetPic(i, 7 + diLabelNum);
				break;
				
			case DailyRewardType.Coin:
				// Example: 12000 coins gives 12000/6000 = 2, so picture 3; any amount under 6000
				// gives picture 1.
				int cLabelNum = reward.num / 6000;		//金币图片从第2张开始
				UIProxy.Inst.DailyReward_SetPic(i, cLabelNum + 1);
				break;
				
			case DailyRewardType.Motor:
				UIProxy.Inst.DailyReward_SetPic(i, 1);
				break;
				
			default:
				UIProxy.Inst.DailyReward_SetPic(i, 0);
				break;
			}
			
			//刷新选中光圈
			if (i == curRewardIdx && m_isNewReward) //当前是有新奖励且是本次应该领取的奖励，显示高亮
			{
				UIProxy.Inst.DailyReward_SetBright(haveText ? i+1 : i);
			}
			else if (i == curRewardIdx+1 && !m_isNewReward) //当前没有新奖励且显示确是下一个奖励，就显示高亮
			{
				UIProxy.Inst.DailyReward_SetBright(haveText ? i+1 : i);
			}
			else if (i <= curRewardIdx)
			{
				UIProxy.Inst.DailyReward_SetDarkChecked(haveText ? i+1 : i);
			}
			else if (i > curRewardIdx)
			{
				UIProxy.Inst.DailyReward_SetOriginal(haveText ? i+1 : i);
		
			}
		}

		if (!m_isNewReward)
		{
			UIProxy.Inst.DailyReward_SetConfirmBtnWord(1); //1为需要隔天领取
		}
		else
		{
			UIProxy.Inst.DailyReward_SetConfirmBtnWord(0); //0为可以领取
			UIProxy.Inst.DailyReward_SetPicButtonActive(haveText ? (m_curRewardIdx ==6 ? m_curRewardIdx+1 : m_curRewardIdx) : m_curRewardIdx); //haveText为6或7的情况，7需要+1
		}
	}

	void OnDisable()
	{
		Messenger.RemoveListener("ClickLoginReward", OnClickGetReward);
		Messenger.RemoveListener("CloseLoginReward", OnClickCloseReward);
	}
	
	//UI界面的确定button的回掉函数
	void OnClickGetReward()
	{
		SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
		
		if (m_isNewReward)
		{
			if(SingletonClass<PlayerData2>.Singleton.DailyRewardGroupRepeat == 0
			   && SingletonClass<PlayerData2>.Singleton.DailyRewardIdx == -1)
			{
				//如果是第一次领取签到奖励的话
				System.DateTime dateTime = new System.DateTime();
				dateTime = System.DateTime.Now;
				m_curTime = dateTime.Year * 1000 + dateTime.DayOfYear;
				GetReward();
			}
			else
			{
				OnGetServerTime(System.DateTime.Now);
			}
		}
		else
		{
			ExitDailyReward();
		}
	}
	
	/// <summary>
	/// When disconnected, it only starts a reconnect and hands over m_redoFunction, so Reconnect
	/// makes the time request afterwards. Otherwise it requests server time and shows the
	/// no-internet prompt if the client is no longer connected.
	/// </summary>
	private IEnumerator CheckServerTime()
	{
		if(SingletonMonoBehaviour<SRMGameClient>.Singleton.m_clientState == SRMGameClient.ClientState.DISCONNECT)
		{
			yield return StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.ReConnect(m_redoFunction));
			yield break;
			
		}
		yield return StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.getServerTime());
		if(SingletonMonoBehaviour<SRMGameClient>.Singleton.m_clientState != SRMGameClient.ClientState.CONNECT)
		{
			UILogicPromptMsg.OnConfirm = OnConfirmNoInternet;
			UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_INTERNET, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		}
		yield break;
	}
	
	//UI界面的关闭button的回掉函数
	void OnClickCloseReward()
	{
		ExitDailyReward();
	}
	
	/// <summary>
	/// Checks the day against the stored claim day again. The same or an earlier day shows the
	/// no-reward prompt, whose confirm closes the panel. A later day that is not the next one
	/// restarts at slot 0 of the current group before granting.
	/// </summary>
	void OnGetServerTime(System.DateTime time)
	{
		bool isDayAcross = false;
		bool isContinuosLogin = true;
		int curTime = GetTime(time);
		if(!IsDayAcross(curTime))
		{
			UILogicPromptMsg.OnConfirm = OnConfirmNoReward;
			UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_LOGIN_REWARD, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		}
		else
		{
			isDayAcross = true;
			isContinuosLogin = IsContinuosLogin(curTime);
		}
		
		if(isDayAcross)
		{
			if(!isContinuosLogin)
			{
				m_curRewardIdx = 0;
				m_curReward = dailyConfig.GetReward( m_curGroupIdx, m_curRewardIdx);
			}
			
			m_curTime = curTime;
			GetReward();
		}
		
	}
	
	/// <summary>
	/// Uses the same encoding as GetLoaclCurTime: day 45 of year Y becomes Y*1000 + 45, so the
	/// values sort in date order.
	/// </summary>
	private int GetTime(System.DateTime time)
	{
		int year = time.Year;
		int day = time.DayOfYear;
		return year * 1000 + day;
	}
	
	private int GetLoaclCurTime()
	{
		System.DateTime dateTime = new System.DateTime();
		dateTime = System.DateTime.Now;
		return dateTime.Year * 1000 + dateTime.DayOfYear;
	}
	
	/// <summary>
	/// Only the sign of the difference matters, so any later day, even in a later year, counts.
	/// </summary>
	private bool IsDayAcross(int curTime)
	{
		int curYear = curTime / 1000;
		int curDay= curTime % 1000;
		int lastTime = SingletonClass<PlayerData2>.Singleton.DailyRewardTime;
		int dayChange = curTime - lastTime;

		return dayChange > 0;
	}
	
	/// <summary>
	/// True when curTime is the day after the stored day; within one year that is a difference of
	/// 1. Across New Year the encoding jumps: day 365 of Y to day 1 of Y+1 gives 1001 - 365 = 636,
	/// and after a 366-day leap year it gives 635. The Gregorian leap-year test on lastYear picks
	/// which of the two values counts.
	/// </summary>
	private bool IsContinuosLogin(int curTime)
	{
		int curYear = curTime / 1000;
		int curDay= curTime % 1000;
		int lastYear = curYear - 1;
		int lastTime = SingletonClass<PlayerData2>.Singleton.DailyRewardTime;
		int dayChange = curTime - lastTime;
		bool isContinuosLogin = false;
		if(dayChange == 1)
		{
			isContinuosLogin = true;
		}
		else 
		{
			if( dayChange > 500)
			{
				if( (lastYear % 4 == 0 && lastYear % 100 != 0) || lastYear % 400 == 0)
				{
					if(dayChange == 635)
					{
						isContinuosLogin = true;
					}
				}
				else
				{
					if(dayChange == 636)
					{
						isContinuosLogin = true;
					}
				}
			}
		}
		return isContinuosLogin;
	}
	
	//高亮下一天的奖励
	private void ShowNextDay()
	{
		UIProxy.Inst.DailyReward_SetBright(m_curRewardIdx + 1);
	}
	
	private void OnConfirmNoReward(bool isConfirm)
	{
		UILogicPromptMsg.OnConfirm = null;
		// The false flag hides the prompt that was opened earlier.
		UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		ExitDailyReward();
		
	}
	
	/// <summary>
	/// Unlike OnConfirmNoReward, this leaves the reward panel open so the player can press confirm
	/// again.
	/// </summary>
	private void OnConfirmNoInternet(bool isConfirm)
	{
		UILogicPromptMsg.OnConfirm = null;
		UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		
	}
	
	
	//拿到server正确的时间时，获取奖励的回掉函数
	private void GetReward(DailyRewardType type, int num)
	{
		switch (type)
		{
		   	case DailyRewardType.Coin:
			SingletonClass<PlayerData2>.Singleton.Coin += num;
			SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyGainFromDailyLogin(num);
			break;
			
		case DailyRewardType.Diamond:
			SingletonClass<PlayerData2>.Singleton.Diamond += num;
			SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondGainFromDailyLogin(num);
			break;
			
		case DailyRewardType.Back://太空服需要显示
			SingletonClass<PlayerData2>.Singleton.CurCharData.BackWear[num] = true;
			SingletonClass<PlayerData2>.Singleton.CurCharData.CurBackWear = num;
			break;
			
		case DailyRewardType.StartAcceleration:
			SingletonClass<PlayerData2>.Singleton.Item.StartAccelerationNum += num;
			SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromDailyLogin(0, num);
			break;
			
		case DailyRewardType.AccelerationEnhanced:
			SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhancedNum += num;
			SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromDailyLogin(1, num);
			break;
			
		case DailyRewardType.IncreaseBoostCount:
			break;
			
		case DailyRewardType.BoostEnhanced:
			SingletonClass<PlayerData2>.Singleton.Item.BoostEnhancedNum += num;
			SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromDailyLogin(3, num);
			break;
			
		case DailyRewardType.ProtectiveCover:
			SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCoverNum += num;
			SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromDailyLogin(4, num);
			break;
			
		case DailyRewardType.Heart:
			SingletonClass<PlayerData2>.Singleton.Heart += num;		
			break;
			
		case DailyRewardType.RentTicket:
			SingletonClass<PlayerData2>.Singleton.RentMotorTicket += num;
			SingletonClass<GamePlayRecorder>.Singleton.RecordTicketGainFromDailyLogin(num);
			break;
			
		case DailyRewardType.Motor:
			// For Motor, num is a motor index. An index outside Motors grants nothing, an already
			// enabled motor is replaced by 6000 coins, and otherwise the motor is recorded and
			// unlocked.
			if(num < SingletonClass<PlayerData2>.Singleton.Motors.Length)
			{
				if(SingletonClass<PlayerData2>.Singleton.Motors[num].Status == PlayerMotor.State.Enable)
				{
					int coin = 6000;
					SingletonClass<PlayerData2>.Singleton.Coin += coin;
					SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyGainFromDailyLogin(coin);
				}
				else
				{
					SingletonClass<GamePlayRecorder>.Singleton.RecordCarStatusAt(num, 0, SingletonClass<PlayerData2>.Singleton.TotalStar);
					SingletonClass<PlayerData2>.Singleton.Motors[num].Status = PlayerMotor.State.Enable;
				}
			}
			
			break;
		}
	}
	
	/// <summary>
	/// Grants both parts of m_curReward, then writes the advanced group, index, repeat and claim
	/// day back to PlayerData2 and saves. A later CheckReward therefore starts from this claim.
	/// </summary>
	private void GetReward()
	{
		GetReward(m_curReward.type, m_curReward.num);
		GetReward(m_curReward.type2, m_curReward.num2);
		SingletonClass<PlayerData2>.Singleton.DailyRewardGroupIdx = m_curGroupIdx;
		SingletonClass<PlayerData2>.Singleton.DailyRewardIdx = m_curRewardIdx;
		SingletonClass<PlayerData2>.Singleton.DailyRewardGroupRepeat = m_curRepeat;
		SingletonClass<PlayerData2>.Singleton.DailyRewardTime = m_curTime;
		SingletonClass<PlayerRunTimeData>.Singleton.m_GetDailyRewardTime = DateTime.Now;
		SingletonClass<PlayerData2>.Singleton.Save();
		m_isGetReward = true;
		// Consumed once through CanGetRentTicket.
		m_GetRentTicket = true;
		UIProxy.Inst.DailyReward_SetConfirmBtnWord(1);
		UIProxy.Inst.DailyReward_SetButtonWord(false);
		UIProxy.Inst.DailyReward_PlayDarkChecked(m_curRewardIdx);
		// Invoke looks the method up by its name string, so renaming ExitDailyReward breaks the
		// delayed close. The showTime delay leaves the checked animation on screen first.
		Invoke("ExitDailyReward", showTime);
	}
	
	/// <summary>
	/// Hides the panel and resets the main menu pop-out state once per opening; m_InExit blocks
	/// repeats until UIEnable is set to true again.
	/// </summary>
	private void ExitDailyReward()
	{
		if(m_InExit == false)
		{
			m_InExit = true;
			SingletonMonoBehaviour<UIMenuUnit>.Singleton.DailyReward.SetActive(false);
			SingletonMonoBehaviour<UIMenuUnit>.Singleton.SetMainMenuPopOutStateNone();
			
			if(m_isAutoShow)
			{
				m_isAutoShow = false;
			}
		}
	}
	
	/// <summary>
	/// Run by SRMGameClient through m_redoFunction after a reconnect attempt. If the client is now
	/// connected it requests server time; on either failure path it shows the no-internet prompt.
	/// </summary>
	private IEnumerator Reconnect()
	{
		if(SingletonMonoBehaviour<SRMGameClient>.Singleton.m_clientState == SRMGameClient.ClientState.CONNECT)
		{
			yield return StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.getServerTime());
			if(SingletonMonoBehaviour<SRMGameClient>.Singleton.m_clientState != SRMGameClient.ClientState.CONNECT)
			{
				UILogicPromptMsg.OnConfirm = OnConfirmNoInternet;
				UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_INTERNET, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			}
			yield break;
		}
		else
		{
			UILogicPromptMsg.OnConfirm = OnConfirmNoInternet;
			UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_INTERNET, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

		}
		yield break;
	}

}
