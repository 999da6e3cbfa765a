/*
 * Drives the race end screens (pause menu, failure, story-mode win results and time-attack
 * rewards) by rewinding and playing UITimeLine animations. Button clicks are wired to handlers
 * that broadcast named Messenger events or switch the control type. Each result sequence is staged
 * with Invoke delays: a Show method first rewinds its timelines, then schedules private steps that
 * play them in order. Those steps set a shared count-up state, the additionEffect fields and
 * addEffNum, which Update advances every frame to roll reward numbers from zero to their target
 * while playing a coin sound. Flags set by the ShowSuccess methods are used up by the next story
 * result that is shown.
 */
using UnityEngine;

public class UILogicResults : UILogicBase {
	
	[System.Serializable]
	public class RankingRow{
		
		public NGUINumberAssign m_rank;
		public UILabel m_rider;
		public UILabel m_time;
	}
	
	[SerializeField]
	UITimeLine tl_end = null;
	
	[SerializeField]
	GameObject endRetry = null;
	
	[SerializeField]
	GameObject endMenu = null;
	
	[SerializeField]
	GameObject endOption = null;
	
	[SerializeField]
	Camera m_ResultCamera = null;
	
// Pause ----------
	[SerializeField]
	UITimeLine tl_pause = null;
	
	[SerializeField]
	GameObject pauseResume = null;
	
	[SerializeField]
	GameObject pauseRestart = null;
	
	[SerializeField]
	GameObject pauseOption = null;
	
	[SerializeField]
	GameObject pauseQuit = null;
	
	void Start()
	{
		// Handlers are wired here, so any GameObject field left unassigned in the inspector fails
		// at startup.
		SetButtonActive();
		
	  	// Clears every time-attack reward target, so no reward slot plays until SetTAReward gives
	  	// it a positive amount.
	  	for ( int i = 0; i < addEffNum.Length; i++ )
		{
			addEffNum[i] = 0;
		}
	}
	
	void Update()
	{
		// The count-up runs only while a starter method has set the flag and a target label. The
		// branch is chosen from the current game mode, so modes other than story and global race
		// do nothing.
		if ( additionEffectStart == true && additionEffectTag != null ){
			if ( SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode == (int)PlayerRunTimeData.GAMEMODE.GM_STORY ){
				// Real time is used, so the count-up keeps running while the game's time scale is
				// changed.
				float passTime = Time.realtimeSinceStartup - additionEffectStartTime;
				if ( passTime >= additionEffectDuration ){
					additionEffectTag.text = additionEffectNum.ToString();
					SingletonMonoBehaviour<RaceCore>.Singleton.Sound.closePlay("GetCoin");
					additionEffectStart = false;
				}
				else{
					// The value is rounded down to the elapsed fraction of the target. For
					// example, a target of 300 with a duration of 1.5 s, read at 0.75 s, shows
					// 150.
					additionEffectTag.text = ((int)(additionEffectNum*(passTime/additionEffectDuration))).ToString();
					// From 0.4 s on, the coin sound is requested every frame until the duration
					// ends, and closePlay is called once at the end.
					if(passTime >= 0.4f)
					{
						SingletonMonoBehaviour<RaceCore>.Singleton.Sound.play("GetCoin");
					}
				}
			}else if ( SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode == (int)PlayerRunTimeData.GAMEMODE.GM_GLOBAL_RACE ){
				float passTime = Time.realtimeSinceStartup - additionEffectStartTime;
				// Each time-attack slot with a positive amount counts up on its own label under
				// "item/Label". additionEffectTag is only checked for null here and is not
				// written.
				for ( int i = 0; i < addEffNum.Length; i++ )
				{
					// Once the duration has passed, every positive slot shows its full amount in
					// that same frame, because the loop continues after the flag is cleared.
					if ( passTime >= additionEffectDuration ){
						if(addEffNum[i] > 0)
						{
							(tl_TA_rewards[i].gameObject.transform.FindChild("item").FindChild("Label").GetComponent<UILabel>()).text = addEffNum[i].ToString();
							SingletonMonoBehaviour<RaceCore>.Singleton.Sound.closePlay("GetCoin");
							additionEffectStart = false;
						}
					}
					else{
						if(addEffNum[i] > 0)
						{
							(tl_TA_rewards[i].gameObject.transform.FindChild("item").FindChild("Label").GetComponent<UILabel>()).text = ((int)(addEffNum[i]*(passTime/additionEffectDuration))).ToString();
							if(passTime >= 0.4f)
							{
								SingletonMonoBehaviour<RaceCore>.Singleton.Sound.play("GetCoin");
							}
						}
					}
				}
			}
			
		}
	}
	
	public Camera GetCamera()
	{
		return m_ResultCamera;
	}
	
	/// <summary>
	/// The integer values are used directly as sprite indices by SetAllPassReward, so they follow
	/// the sprite order, not the order of declaration.
	/// </summary>
	public enum IconType{
		START_ACCELERATION = 0,
		BOOST_ENHANCED = 1,
		INCREASE_BOOST_COUNT = -1,
		ACCELERATION_ENHANCED = 3, // 加速強化
		PROTECTIVE_COVER = 2,      // 保護膜
		MONEY = 4,
		HEART = 5,
		DIAMOND = 6,
	}
	
	/// <summary>
	/// Every handler assigned here replaces the previous one, so calling this after
	/// SetButtonUnactive restores normal clicks.
	/// </summary>
	public void SetButtonActive()
	{
		// End系-
		UIEventListener.Get(endRetry).onClick = ClickRetry;
		UIEventListener.Get(endMenu).onClick = ClickMenu;
		UIEventListener.Get(endOption).onClick = ClickOption;

		UIEventListener.Get(exitResume).onClick = ClickExitResume;
		UIEventListener.Get(exitRetry).onClick = ClickExitRetry;
		// Pause系-
		UIEventListener.Get(pauseResume).onClick = ClickResume;
		UIEventListener.Get(pauseRestart).onClick = ClickRestart;
		UIEventListener.Get(pauseOption).onClick = ClickPauseOperatingSelect;
		UIEventListener.Get(pauseQuit).onClick = ClickOQuit;
		// 選択UI
		UIEventListener.Get(ClickTurnOperation).onClick = ButtonClickOperationSelcect;
		UIEventListener.Get(SteerTurnOperation).onClick = ButtonSteerOperationSelcect;
	}
	
	/// <summary>
	/// Only the end and pause buttons are switched to UC.Wait. The exit buttons and the two
	/// control-selection buttons keep their handlers.
	/// </summary>
	public void SetButtonUnactive()
	{
		// End系-
		UIEventListener.Get(endRetry).onClick = UC.Wait;
		UIEventListener.Get(endMenu).onClick = UC.Wait;
		UIEventListener.Get(endOption).onClick = UC.Wait;

		// Pause系-
		UIEventListener.Get(pauseResume).onClick = UC.Wait;
		UIEventListener.Get(pauseRestart).onClick = UC.Wait;
		UIEventListener.Get(pauseOption).onClick = UC.Wait;
		UIEventListener.Get(pauseQuit).onClick = UC.Wait;
	}
	
	
	[SerializeField]
	UITimeLine tl_rankUp = null;
	[SerializeField]
	RankingRow rankingUpSelf = null;
	[SerializeField]
	RankingRow rankingUpRival = null;
	
	/// <summary>
	/// Rewinding before playing means a repeated show restarts the animation from frame 0, and a
	/// hide leaves it stopped at frame 0.
	/// </summary>
	public void ShowRankUp(bool _isShow)
	{
		tl_rankUp.GotoAndStop(0);
		if(_isShow)
			tl_rankUp.Play(0);
	}
	
	public void SetSelfRankUpData( int ranking, string name, int time)
	{
		// A ranking of zero or less fills every digit with the hyphen sprite instead of a number.
		if( ranking > 0 ){
			rankingUpSelf.m_rank.AssignNumber(ranking);
		}
		else{
			SetSpriteChangeChildrenToHyphen(rankingUpSelf.m_rank);
		}
		rankingUpSelf.m_rider.text = name;
		if( time > 0 ){
			// The time is in milliseconds. For example, 83456 gives 83456/60000 = 1,
			// (83456/1000)%60 = 23 and 83456%1000 = 456, shown as 01'23"456.
			rankingUpSelf.m_time.text = string.Format("{0:00}",time/(60000)) + string.Format("'{0:00}",(time/1000) % 60) + string.Format("\"{0:000}",time % 1000);
		}
		else{
			// A time of zero or less shows the placeholder instead.
			rankingUpSelf.m_time.text = "--'--\"---";
		}
	}
	/// <summary>
	/// Mirrors SetSelfRankUpData for the rival row, with the same hyphen and time-format rules.
	/// </summary>
	public void SetRivalRankUpData( int ranking, string name, int time)
	{
		if( ranking > 0 ){
			rankingUpRival.m_rank.AssignNumber(ranking);
		}
		else{
			SetSpriteChangeChildrenToHyphen(rankingUpRival.m_rank);
		}
		rankingUpRival.m_rider.text = name;
		if( time > 0 ){
			rankingUpRival.m_time.text = string.Format("{0:00}",time/(60000)) + string.Format("'{0:00}",(time/1000) % 60) + string.Format("\"{0:000}",time % 1000);
		}
		else{
			rankingUpRival.m_time.text = "--'--\"---";
		}
	}
	/// <summary>
	/// Sets every digit sprite of the number display to index 10.
	/// </summary>
	void SetSpriteChangeChildrenToHyphen(NGUINumberAssign parent)
	{
		for(int i = 0; i < parent.m_numbers.Length;i++)
		{
			parent.m_numbers[i].ChangeSprite(10);//「-」が入っているインデックス
		}
	}
	
	[SerializeField]
	UITimeLine tl_NewRecord = null;
	public void ShowNewRecord(bool _isShow)
	{
		tl_NewRecord.GotoAndStop(0);
		if(_isShow)
			tl_NewRecord.Play(0);
	}
	public void ShowEnd(bool _isShow)
	{
		tl_end.GotoAndStop(0);
		if(_isShow)
			tl_end.Play(0);
	}
	
	public void ShowPause(bool _isShow)
	{
		tl_pause.GotoAndStop(0);
		if(_isShow)
			tl_pause.Play(0);
	}

	[SerializeField]
	UITimeLine tl_fail = null;
	[SerializeField]
	UITimeLine tl_failReward = null;
	[SerializeField]
	UILabel LoseReason = null;
	
	/// <summary>
	/// Picks the failure text, replays the fail timeline, and schedules the reward panel at 0.5 s
	/// and the exit buttons at 1.0 s. Hiding cancels both pending calls, so a fail screen that is
	/// closed quickly does not pop them in later.
	/// </summary>
	public void ShowFail(bool _isShow, StoryMode.EndCheckType gameMode, bool hasBoss, int reward = 0)
	{
		GameFailExplanationConfig.GameFailExplanation Explain;

		// Rank goals with a boss and Boss goals share entry 6. Every other goal reads the entry
		// one below its enum value, so a goal whose value is 3 reads entry 2.
		if((gameMode==StoryMode.EndCheckType.Rank && hasBoss) || gameMode==StoryMode.EndCheckType.Boss){
			Explain = SingletonClass<GameConfig>.Singleton.GameFailExplanation.m_gameFailExplanation[6];
		}else{
			Explain = SingletonClass<GameConfig>.Singleton.GameFailExplanation.m_gameFailExplanation[(int)gameMode-1];
		}
		LoseReason.text = Explain.m_failExplanation;

		tl_fail.GotoAndStop(0);
		if(_isShow)
			tl_fail.Play(0);
		// Stored so that the delayed ShowFailReward can write the amount after this method has
		// returned.
		rewardMoney = reward;
		if(_isShow)
		{
			Invoke("ShowFailReward", 0.5f);
			Invoke("ShowFailExitButton", 1.0f);
		}
		else
		{
			CancelInvoke("ShowFailReward");
			CancelInvoke("ShowFailExitButton");
		}
	}

	private void ShowFailReward(){
		// Shows the stored amount at once; ResetStoryLoseResultCoinNum targets this same label if
		// a count-up is wanted.
		UC.GetUILabel(tl_failReward.transform.Find("item/Label")).text = rewardMoney.ToString();
		tl_failReward.GotoAndStop(0);
		tl_failReward.Play(0);
	}
	
	[SerializeField]
	TimeLineJumpBehavior tlj_exitBtnIn = null;
	[SerializeField]
	GameObject exitResume = null;
	[SerializeField]
	GameObject exitRetry = null;
	private void ShowFailExitButton(){
		// Enables the resume and restart sprites before jumping the exit-button timeline to branch
		// 1.
		UC.GetSprite(exitResume.transform.Find("Resume")).enabled = true;
		UC.GetSprite(exitRetry.transform.Find("Restart")).enabled = true;
		tlj_exitBtnIn.JumpOther(1, 0);
	}

	/// <summary>
	/// Starts a 0.5 s story-mode count-up toward num on the first reward panel's money label.
	/// Update animates it only while the current game mode is story mode.
	/// </summary>
	public void ResetStoryWinResultCoinNum ( int num )
	{
		additionEffectNum = num;
		additionEffectDuration = 0.5f;
		additionEffectStart = true;
		additionEffectStartTime = Time.realtimeSinceStartup;
		additionEffectTag = UC.GetUILabel(m_Storyreward1.Find("Money").Find("Label"));
	}

	/// <summary>
	/// Same as the win version, but the count-up runs on the fail reward label.
	/// </summary>
	public void ResetStoryLoseResultCoinNum ( int num )
	{
		additionEffectNum = num;
		additionEffectDuration = 0.5f;
		additionEffectStart = true;
		additionEffectStartTime = Time.realtimeSinceStartup;
		additionEffectTag = UC.GetUILabel(tl_failReward.transform.Find("item/Label"));
	}

	[SerializeField]
	UITimeLine tl_bonus = null;
	[SerializeField]
	UILabel uiLabel_bonus = null;
	[SerializeField]
	UITimeLine tl_bonusSuccess = null;
	[SerializeField]
	UILabel uiLabel_bonusSuccess = null;
	
	/// <summary>
	/// These flags are raised by the ShowSuccess methods and cleared when ShowStoryResult schedules
	/// the matching tip.
	/// </summary>
	private bool newCarTip;
	private bool newStageTip;
	private bool newQuestDoneTip;
	/// <summary>
	/// Only raises the flag; _isShow is not read. The tip itself appears during the next shown
	/// story result.
	/// </summary>
	public void ShowSuccess(bool _isShow)
	{
		newQuestDoneTip = true;
	}

	public void ShowSuccessNewCar(bool _isShow)
	{
		newCarTip = true;
	}

	public void ShowSuccessNewStage(bool _isShow)
	{
		newStageTip = true;
	}
	
	/// <summary>
	/// Rewinds the bonus timeline and, when showing, sets its text.
	/// </summary>
	public void ShowBonus(bool _isShow, string _text = "")
	{
		tl_bonus.GotoAndStop(0);
		if(_isShow)
			uiLabel_bonus.text = _text;
	}
	
	public void ShowBonusSuccess(bool _isShow, string _text = "")
	{
		tl_bonusSuccess.GotoAndStop(0);
		if(_isShow)
			uiLabel_bonusSuccess.text = _text;
	}

	[SerializeField]
	UITimeLine tl_PassCup = null;
	/// <summary>
	/// The type's integer value selects the sprite for both the icon and the name. The count is
	/// shown as "X" followed by num, for example "X3".
	/// </summary>
	public void SetAllPassReward(bool active, IconType type, string reward, int num)
	{
		// INCREASE_BOOST_COUNT has no sprite (index -1).
		if (type == IconType.INCREASE_BOOST_COUNT)
		{
			Debug.LogWarning(" INCREASE_BOOST_COUNT icon is invalid");
		}
		// The active state of this node is read later by ShowStoryResult to decide whether the
		// second reward panel plays, so it must be set before that call.
		Transform t = m_Storyreward2.Find("Money").Find("VisbilityCtr");
		t.gameObject.SetActive(active);
		if(active)
		{
			UC.GetSpriteChange(t.Find("Icon")).ChangeSprite((int)type);
			UC.GetSpriteChange(t.Find("Name")).ChangeSprite((int)type);
			UC.GetUILabel(t.Find("Num")).text = "X" + num;
		}
	}

	public void SetFirstTimeThreeStar(bool active)
	{
		Transform t = m_Storyreward1.Find("Money").Find("Three Star");
		t.gameObject.SetActive(active);
	}

	[SerializeField]
	UITimeLine tl_Continue = null;
	[SerializeField]
	UITimeLine[] storyStar = null;
	[SerializeField]
	Transform m_StoryStarBack = null;
	[SerializeField]
	Transform m_Storytime = null;
	[SerializeField]
	Transform m_Storyreward1 = null;
	[SerializeField]
	Transform m_Storyreward2 = null;
	/// <summary>
	/// Rewinds everything, writes the goal text to the label for the goal type, then schedules the
	/// whole reveal. With three stars the timings are: pass cup at once, star back at 1.3 s, stars
	/// at 1.4, 2.0 and 2.6 s, then tips, result label and total time at 3.2 s, the first reward at
	/// 3.7 s, the second at 5.2 s if visible, and the exit buttons at 6.4 s.
	/// </summary>
	public void ShowStoryResult(bool _isShow, StoryMode.EndCheckType _gameType, bool hasBoss, string _grad = "", string _reward = "", int _starNum = 0, float _raceTime=0f)
	{
		StoryResultInit();

		if(_isShow)
		{
			float appearTime = 0.6f;
			float timer = 0.0f;
			if(_gameType==StoryMode.EndCheckType.Rank)
			{
				if(!hasBoss)
					Result_Rank_Label.text = _grad;
				else
					Result_Distance_Label.text = _grad;
			}
			else if(_gameType==StoryMode.EndCheckType.Boss)
			{
				Result_Distance_Label.text = _grad;
			}
			else if(_gameType==StoryMode.EndCheckType.TimeLimit)
			{
				Result_Time_Label.text = _grad;
			}
			else if(_gameType==StoryMode.EndCheckType.Distance)
			{
				Result_Distance_Label.text = _grad;
			}
			else if(_gameType==StoryMode.EndCheckType.InfiniteBoost)
			{
				Result_Speed_Label.text = _grad;
			}
			else if(_gameType==StoryMode.EndCheckType.Overtake)
			{
				Result_Overtake_Label.text = _grad;
			}
			else if(_gameType==StoryMode.EndCheckType.Bump)
			{
				Result_Bump_Label.text = _grad;
			}
			// When showing, _reward must hold an integer string; the default empty string makes
			// int.Parse throw a FormatException.
			additionEffectNum = int.Parse(_reward);

			StoryShowPassCup();
			timer += 1.3f;
			Invoke("StoryShowStarBack", timer);
			timer += 0.1f;
			// Kept so that StoryShowFirstStar can pick the star sound.
			star = _starNum;
			if(_starNum >= 1){
				Invoke("StoryShowFirstStar", timer);
				timer += appearTime;
			}
			if(_starNum >= 2){
				Invoke("StoryShowSecondStar", timer);
				timer += appearTime;
			}
			if(_starNum >= 3){
				Invoke("StoryShowThirdStar", timer);
				timer += appearTime;
			}

			// All three tips use the same time, so any tips that are raised appear together.
			if(newQuestDoneTip){
				Invoke("ShowNewQuestDoneTip", timer);
				newQuestDoneTip = false;
			}
			if(newStageTip){
				Invoke("ShowNewStageTip", timer);
				newStageTip = false;
			}
			if(newCarTip){
				Invoke("ShowNewCarTip", timer);
				newCarTip = false;
			}

			if(_gameType==StoryMode.EndCheckType.Rank)
			{
				if(!hasBoss)
				{
					Invoke("StoryShowResultRank", timer);
				}
				else
				{
					Invoke("StoryShowResultDistance", timer);
				}
			}
			else if(_gameType==StoryMode.EndCheckType.Boss)
			{
				Invoke("StoryShowResultDistance", timer);
			}
			else if(_gameType==StoryMode.EndCheckType.TimeLimit)
			{
				Invoke("StoryShowResultTime", timer);
			}
			else if(_gameType==StoryMode.EndCheckType.Distance)
			{
				Invoke("StoryShowResultDistance", timer);
			}
			else if(_gameType==StoryMode.EndCheckType.InfiniteBoost)
			{
				Invoke("StoryShowResultSpeed", timer);
			}
			else if(_gameType==StoryMode.EndCheckType.Overtake)
			{
				Invoke("StoryShowResultOvertake", timer);
			}
			else if(_gameType==StoryMode.EndCheckType.Bump)
			{
				Invoke("StoryShowResultBump", timer);
			}
			// The total time is shown for every goal except TimeLimit, which already displays a
			// time.
			if(_gameType != StoryMode.EndCheckType.TimeLimit)
			{
				// _raceTime is in seconds. For example, 75.5 gives msec 500, sec 15 and min 1,
				// shown as 1'15"500, with the seconds padded to two digits and the milliseconds to
				// three.
				int msec = (int)((_raceTime-(int)_raceTime)*1000);
				int sec = (int)(_raceTime) % 60;
				int min = (int)(_raceTime) / 60;
				tl_TotalTime_Label.text = min.ToString() + "\'" + ((sec<10)?"0":string.Empty) + sec.ToString() + "\"" + ((msec<10)?"00":((msec<100)?"0":string.Empty)) + msec.ToString();
				Invoke("PlayTotalRaceTime", timer);
			}
			timer += 0.5f;
			
			Invoke("StoryShowReward1",timer);
			timer += 1.5f;
			// Reads the visibility set earlier by SetAllPassReward; when it is hidden, the exit
			// buttons come 1.2 s sooner.
			if(m_Storyreward2.Find("Money").Find("VisbilityCtr").gameObject.activeSelf)
			{
				Invoke("StoryShowReward2",timer);
				timer += 1.2f;
			}
			Invoke("StoryExitBtn", timer);
		}
	}

	/// <summary>
	/// The first story entry (index 0) jumps the exit-button timeline to branch 2; every other
	/// entry jumps to branch 0.
	/// </summary>
	void StoryExitBtn()
	{
		if ( SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex == 0 )
		{
			tlj_exitBtnIn.JumpOther(2, 0f);
		}
		else
		{
			tlj_exitBtnIn.JumpOther(0, 0f);
		}
	}
	
	/// <summary>
	/// Hides the three accomplishment tips and rewinds every story-result timeline to frame 0, so
	/// timelines from an earlier result do not stay on screen.
	/// </summary>
	void StoryResultInit()
	{
		UIProxy.Inst.AccomplishTip_ShowTip(false,AccomplishTipType.NewCar);
		UIProxy.Inst.AccomplishTip_ShowTip(false,AccomplishTipType.QuestDone);
		UIProxy.Inst.AccomplishTip_ShowTip(false,AccomplishTipType.UnlockStage);
		tl_PassCup.GotoAndStop(0);
		m_StoryStarBack.GetTimeLine().GotoAndStop(0);
		storyStar[0].GotoAndStop(0);
		storyStar[1].GotoAndStop(0);
		storyStar[2].GotoAndStop(0);
		
		tl_Result_Rank.GotoAndStop(0);
		tl_Result_Overtake.GotoAndStop(0);
		tl_Result_Distance.GotoAndStop(0);
		tl_Result_Speed.GotoAndStop(0);
		tl_Result_Time.GotoAndStop(0);
		tl_Result_Bump.GotoAndStop(0);
		
		m_Storyreward1.GetTimeLine().GotoAndStop(0);
		m_Storyreward2.GetTimeLine().GotoAndStop(0);
		
	}
	void ShowNewCarTip()
	{
		UIProxy.Inst.AccomplishTip_ShowTip(true, AccomplishTipType.NewCar);
	}
	void ShowNewQuestDoneTip()
	{
		UIProxy.Inst.AccomplishTip_ShowTip(true, AccomplishTipType.QuestDone);
	}
	void ShowNewStageTip()
	{
		UIProxy.Inst.AccomplishTip_ShowTip(true, AccomplishTipType.UnlockStage);
	}
	
	/// <summary>
	/// Re-enables the exit sprites and rewinds the fail reward panel, which may have been left
	/// showing by a previous failure.
	/// </summary>
	private void StoryShowPassCup()
	{
		UC.GetSprite(exitResume.transform.Find("Resume")).enabled = true;
		UC.GetSprite(exitRetry.transform.Find("Restart")).enabled = true;
		tl_failReward.GotoAndStop(0);
		tl_PassCup.Play(0);
	}
	private void StoryShowStarBack()
	{
		m_StoryStarBack.GetTimeLine().Play(0);
	}
	
	private void StoryShowFirstStar()
	{
		// The sound name carries the total star count, for example "Star2" for two stars, and it
		// plays only when the first star appears.
		SingletonMonoBehaviour<RaceCore>.Singleton.Sound.play("Star" + star.ToString());
		storyStar[0].Play(0);
	}
	private void StoryShowSecondStar()
	{
		storyStar[1].Play(0);
	}
	private void StoryShowThirdStar()
	{
		storyStar[2].Play(0);
	}
	
	[SerializeField]
	UITimeLine tl_Result_Rank = null;
	[SerializeField]
	UILabel Result_Rank_Label = null;
	[SerializeField]
	UITimeLine tl_Result_Overtake = null;
	[SerializeField]
	UILabel Result_Overtake_Label = null;
	[SerializeField]
	UITimeLine tl_Result_Distance = null;
	[SerializeField]
	UILabel Result_Distance_Label = null;
	[SerializeField]
	UITimeLine tl_Result_Speed = null;
	[SerializeField]
	UILabel Result_Speed_Label = null;
	[SerializeField]
	UITimeLine tl_Result_Time = null;
	[SerializeField]
	UILabel Result_Time_Label = null;
	[SerializeField]
	UITimeLine tl_Result_Bump = null;
	[SerializeField]
	UILabel Result_Bump_Label = null;
	private void StoryShowResultRank()
	{
		tl_Result_Rank.Play(0);
	}
	private void StoryShowResultTime()
	{
		tl_Result_Time.Play(0);
	}
	private void StoryShowResultBump()
	{
		tl_Result_Bump.Play(0);
	}
	private void StoryShowResultDistance()
	{
		tl_Result_Distance.Play(0);
	}
	private void StoryShowResultSpeed()
	{
		tl_Result_Speed.Play(0);
	}
	private void StoryShowResultOvertake()
	{
		tl_Result_Overtake.Play(0);
	}
	
	/// <summary>
	/// Plays the first reward panel and starts a 1.5 s count-up toward the amount parsed in
	/// ShowStoryResult.
	/// </summary>
	private void StoryShowReward1()
	{
		m_Storyreward1.GetTimeLine().Play(0);
		additionEffectDuration = 1.5f;
		additionEffectStart = true;
		additionEffectStartTime = Time.realtimeSinceStartup;
		additionEffectTag = UC.GetUILabel(m_Storyreward1.Find("Money").Find("Label"));
	}
	
	private void StoryShowReward2()
	{
		m_Storyreward2.GetTimeLine().Play(0);
	}
	
	private void StoryShowContinue()
	{
	}
	
	[SerializeField]
	UITimeLine tl_ResultsTA = null;
	[SerializeField]
	UILabel uiLabel_TAtime = null;
	[SerializeField]
	UILabel uiLabel_TAReward = null;
	
	[SerializeField]
	UILabel uiLabel_TAMapName = null;
	
	/// <summary>
	/// When showing, sets the map name and the time, then plays the panel. The count-up starts at
	/// 1.7 s, the score at 1.7 s, and reward slots 1 to 6 at 2.2, 2.5, 2.8, 3.1, 3.4 and 3.7 s.
	/// </summary>
	public void ShowTimeResult(bool _isShow, string _time = "--'--\"---", string _BestTime = "--'--\"---", string _reward = "", string _area = "")
	{
		tl_ResultsTA.GotoAndStop(0);
		if(_isShow)
		{
			uiLabel_TAMapName.text = _area;
			uiLabel_TAtime.text = _time;
			tl_ResultsTA.Play(0);
			
			Invoke("SetTaNumberEffect",1.7f);
			
			float timer = 1.7f;
			Invoke("ShowTA_Score", timer);
			timer += 0.5f;
			Invoke("ShowTA_Reward1", timer);
			timer += 0.3f;
			Invoke("ShowTA_Reward2", timer);
			timer += 0.3f;
			Invoke("ShowTA_Reward3", timer);
			timer += 0.3f;
			Invoke("ShowTA_Reward4", timer);
			timer += 0.3f;
			Invoke("ShowTA_Reward5", timer);
			timer += 0.3f;
			Invoke("ShowTA_Reward6", timer);
			
		}
	}

	[SerializeField]
	UITimeLine tl_TA_score = null;
	[SerializeField]
	UITimeLine[] tl_TA_rewards = null;

	/// <summary>
	/// Rewinds before playing so that a second result replays the score animation.
	/// </summary>
	void ShowTA_Score()
	{
		tl_TA_score.GotoAndStop(0);
		tl_TA_score.Play(0f);
	}

	/// <summary>
	/// Each reward step plays its slot only when SetTAReward gave it a positive amount, so empty
	/// slots stay hidden.
	/// </summary>
	private void ShowTA_Reward1()
	{
		if(addEffNum[0] > 0)
		{
			tl_TA_rewards[0].Play(0f);
		}
			
	}
	
	private void ShowTA_Reward2()
	{
		if(addEffNum[1] > 0)
			tl_TA_rewards[1].Play(0f);
	}
	
	private void ShowTA_Reward3()
	{
		if(addEffNum[2] > 0)
			tl_TA_rewards[2].Play(0f);
	}
	
	private void ShowTA_Reward4()
	{
		if(addEffNum[3] > 0)
			tl_TA_rewards[3].Play(0f);

	}
	
	private void ShowTA_Reward5()
	{
		if(addEffNum[4] > 0)
			tl_TA_rewards[4].Play(0f);
	}
	
	private void ShowTA_Reward6()
	{
		if(addEffNum[5] > 0)
			tl_TA_rewards[5].Play(0f);
	}

	public void ShowTA_Continue()
	{
		tlj_exitBtnIn.JumpOther(0, 0);
	}
	
	/// <summary>
	/// Starts the shared count-up in real time. In global race mode, Update fills the slot labels
	/// from addEffNum, not uiLabel_TAReward.
	/// </summary>
	private void SetTaNumberEffect()
	{
		additionEffectDuration = 1.5f;
		additionEffectStart = true;
		additionEffectStartTime = Time.realtimeSinceStartup;
		additionEffectTag = uiLabel_TAReward;
	}
	
	/// <summary>
	/// The target that the story-mode count-up rolls toward.
	/// </summary>
	private int additionEffectNum;
	private float additionEffectStartTime;
	/// <summary>
	/// The default of 2 s is replaced by every method shown that starts a count-up.
	/// </summary>
	private float additionEffectDuration = 2f;
	private bool additionEffectStart;
	UILabel additionEffectTag;
	
	/// <summary>
	/// One target per time-attack reward slot, matching the tl_TA_rewards indices and the six
	/// ShowTA_Reward steps.
	/// </summary>
	int[] addEffNum = new int[6];
	
	private int star;
	/// <summary>
	/// Set by ShowFail and read by the delayed ShowFailReward.
	/// </summary>
	private int rewardMoney;
	
	//-------------------------------------

	private void ClickRetry(GameObject button)
	{
		Messenger.Broadcast("ClickRetry");
	}
	
	private void ClickMenu(GameObject button)
	{
		Messenger.Broadcast("ClickMenu");
	}
	
	private void ClickOption(GameObject button)
	{
		Messenger.Broadcast("ClickOption");
	}
	
	/// <summary>
	/// Hides the pause panel before broadcasting, so the selection screen opens without it.
	/// </summary>
	private void ClickPauseOperatingSelect(GameObject button)
	{
		UIProxy.Inst.Results_ShowPause(false);
		Messenger.Broadcast("ClickPauseOperatingSelect");
	}
	
	private void ClickResume(GameObject button)
	{
		Messenger.Broadcast("ClickResume");
	}
	
	private void ClickRestart(GameObject button)
	{
		Messenger.Broadcast("ClickRestart");
	}
	
	private void ClickOQuit(GameObject button)
	{
		Messenger.Broadcast("ClickQuit");
	}
	private void ClickExitResume(GameObject button)
	{
		Messenger.Broadcast("ClickExitResume");
	}
	
	private void ClickExitRetry(GameObject button)
	{
		Messenger.Broadcast("ClickExitRetry");
	}
	
	//---------------
	[SerializeField]
	Transform m_ResumeBtnPos = null;
	
	/// <summary>
	/// WorldToScreenPoint returns a Vector3; the implicit conversion to Vector2 drops the depth
	/// component.
	/// </summary>
	public Vector2 GetResumeButtonScreenPos()
	{
		return m_ResultCamera.WorldToScreenPoint(m_ResumeBtnPos.position);
	}

	//-------------------------
	[SerializeField]
	UITimeLine tl_operatingSelection = null;
	[SerializeField]
	GameObject ClickTurnOperation = null;
	[SerializeField]
	GameObject SteerTurnOperation = null;
	
	public int GetOperatingSelectionTimelineFrame()
	{
		return tl_operatingSelection.NowFrame;
	}
	
	/// <summary>
	/// Showing plays only from frame 0, and hiding plays only when the timeline is at frame 2, so
	/// repeated calls in either state do nothing.
	/// </summary>
	public void ShowOperatingSelection(bool _isShow)
	{
		if(_isShow && tl_operatingSelection.NowFrame == 0)
		{
			tl_operatingSelection.Play(0);
		}
		
		if(!_isShow && tl_operatingSelection.NowFrame == 2)
		{
			tl_operatingSelection.GotoAndStop(2);
			tl_operatingSelection.Play(0);
		}
	}
	
	/// <summary>
	/// Switches to rotation control, hides the HUD turn arrow, and then broadcasts so that
	/// listeners read the new setting.
	/// </summary>
	private void ButtonClickOperationSelcect(GameObject button)
	{
		SingletonClass<PlayerData2>.Singleton.Ctrl = PlayerData2.CtrlType.Rotation;
		UIProxy.Inst.HUD_ShowHideTurnArrow(false);
		Messenger.Broadcast("SetOperating");
	}
	private void ButtonSteerOperationSelcect(GameObject button)
	{
		SingletonClass<PlayerData2>.Singleton.Ctrl = PlayerData2.CtrlType.TouchScreen;
		UIProxy.Inst.HUD_ShowHideTurnArrow(true);
		Messenger.Broadcast("SetOperating");
	}
	
	
	//-------------------------
	public void SetTAReward(int idx, int icon, int num)
	{
		if(idx == -1)
		{
			for(int i = 0; i < tl_TA_rewards.Length; i++)
			{
				tl_TA_rewards[i].GotoAndStop(0);
			}		
		}
		else
		{
			tl_TA_rewards[idx].GotoAndStop(0);
			Transform target = tl_TA_rewards[idx].gameObject.transform.FindChild("item");
			addEffNum[idx] = num;
			(target.FindChild("Label").gameObject.GetComponent<UILabel>()).text = "0";
			(target.FindChild("Scale").FindChild("Icon").gameObject.GetComponent<NGUISpriteChange>()).ChangeSprite(icon);
		}
	}
	
	public void CloseTAScore()
	{
		tl_TA_score.GotoAndStop(0);
	}
	
	[SerializeField]
	UITimeLine tl_TotalTime = null;
	[SerializeField]
	UILabel tl_TotalTime_Label = null;
	/// <summary>
	/// Rewinds first so that the total-time animation replays on every story result.
	/// </summary>
	private void PlayTotalRaceTime()
	{
		tl_TotalTime.GotoAndStop(0);
		tl_TotalTime.Play(0);
	}

}
