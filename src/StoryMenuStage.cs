/*
 * Runs the story stage-selection menu for the area stored in PlayerRunTimeData.CurStoryArea.
 * OnEnable copies stage statuses and total stars into the shared ChallengeConfig, sends them to
 * the UI, subscribes to messages and picks the page to show. Update then watches the UI's move
 * flag and the fresh-gift flag every frame. Selecting a stage either starts a stage-data download
 * check, or passes the CD check and then opens the novice stage or the story-note state. After
 * that it may mark a gift car based on the stage's motor limit. Listeners added in OnEnable are
 * removed in OnDisable, so the two calls must stay paired.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryMenuStage : MonoBehaviour
{
    private ChallengeConfig m_storyConfig;

    /// <summary>
    /// When true, the next UI move refreshes every stage on the page even if the page index has not
    /// changed.
    /// </summary>
    private bool IsSetPage = false;
    /// <summary>
    /// Absolute stage index of the first stage on the page that was last refreshed.
    /// </summary>
    private int prePageIdx = 0;   

    void Start()
    {
        SRConfig.getInstance().CurModeType = Common.GameModeType.Story;
        SRConfig.getInstance().CurPlayMode = Common.PlayMode.Story;
    }

    void Update()
    {
        // Absolute index of the first stage on the visible page, e.g. area 1 with 12 stages per
        // area, page 2 and 4 stages per page gives 12 + 8 = 20.
        int nowPageIdx = PlayerRunTimeData.Singleton.CurStoryArea * ChallengeConfig.StageNumPerStoryArea + UIProxy.Inst.StoryStage_GetSelectedIdx() * ChallengeConfig.StageNumPerStoryPage;
       
        if (UIProxy.Inst.StoryStage_IsMove())
        {
            // Clearing the move flag right away means one UI move triggers only one refresh.
            UIProxy.Inst.StoryStage_SetIsMove(false);
            if (prePageIdx != nowPageIdx)
            {
                Debuger.Log("Page Change");
                IsSetPage = true;
                prePageIdx = nowPageIdx;
            }
            if (IsSetPage)
            {                
                // Runs per-stage handling for each stage on the page, which clears their
                // just-passed flags.
                for (int i = 0; i < ChallengeConfig.StageNumPerStoryPage; i++)
                {
                    int nowLevel = nowPageIdx + i;

					SetPerStageState(nowLevel);
                }
                IsSetPage = false;
            }          
        }        

        // The fresh-gift popup waits until the story-teller window is closed; clearing the flag
        // first makes it appear only once.
        if (PlayerRunTimeData.Singleton.IsShowFreshGift && !UIGeneralUnit.Singleton.StoryTellerWindow.activeSelf)
        {
            PlayerRunTimeData.Singleton.IsShowFreshGift = false;

            var script = UIMenuUnit.Singleton.GiftPackage.GetComponent<GiftManager>();
            script.CurPopOut = GiftName.FRESHMAN;
            script.ShowGiftPopOut(true); //出礼包

			PlayerRunTimeData.Singleton.EnforceMotorTo = 0; 
        }               
    }			   

    private void SetPerStageState(int index)
    {
        float duration = 0.5f;

        // The just-passed flag is used up here, after OnEnable has already read it to choose the
        // page, since Update runs after OnEnable.
        if (PlayerData2.Singleton.Storys[index].IsJustPass)
        {
			PlayerData2.Singleton.Storys[index].IsJustPass = false;
            duration = duration + 1.0f;
        }
    }


    void OnEnable()
    {
		// The opening talk for an area is queued only the first time the area is entered; saving
		// right away keeps that true in later sessions.
		if(PlayerData2.Singleton.IsFirstIntoScene[PlayerRunTimeData.Singleton.CurStoryArea])
		{
			PlayerRunTimeData.Singleton.CurrentTalk = GameConfig.Singleton.StoryTelling.m_ShortTalking_BeginScene[PlayerRunTimeData.Singleton.CurStoryArea];
			PlayerData2.Singleton.IsFirstIntoScene[PlayerRunTimeData.Singleton.CurStoryArea] = false;
			PlayerData2.Singleton.Save();
		}

        m_storyConfig = GameConfig.Singleton.Story;
        UIMenuUnit.Singleton.ChallengeMenuStage.SetActive(true);		
        UIProxy.Inst.StoryStage_ShowTeachingIcon((PlayerRunTimeData.Singleton.CurStoryArea==0)? true:false);
        UIProxy.Inst.StoryStage_Init();

		// Forces the first move after enabling to refresh the page's stages even if the page index
		// matches the previous one.
		IsSetPage = true;
		
        //总的星数
        m_storyConfig.currentStars = PlayerData2.Singleton.TotalStar;
        //关卡的状态
        for (int i = 0; i < m_storyConfig.stage.Length; i++)
        {
            // Copies each saved stage status into the shared config so StoryStage_UpdateData draws
            // the current locks.
            m_storyConfig.stage[i].state = PlayerData2.Singleton.Storys[i].Status;
        }          
        //更新UI状态
        UIProxy.Inst.StoryStage_UpdateData(PlayerRunTimeData.Singleton.CurStoryArea, ref m_storyConfig, -1);
        // These subscriptions are made on every enable and undone in OnDisable.
        Messenger.AddListener<int>("ChallengeMenuStageSelected", StageSelected);
        Messenger.AddListener("StageDataDownloadDone", UpdateLockUI); 
        Messenger.AddListener<bool>("BuyEntry", BuyEntry);
		Messenger.AddListener("Novice_Menu_Goto2ndStage", Novice_Menu_Goto2ndStage);

		// Sets the move flag so the next Update refreshes the page's stages.
		UIProxy.Inst.StoryStage_SetIsMove(true);
        // A negative NextStoryStage, set when the area changes, means a page has to be chosen by
        // searching the area's stages.
        if (PlayerRunTimeData.Singleton.NextStoryStage < 0)
        {
            //找到新的，第一个未通过的关卡
            int targetStage = -1;
            int tempIdx = 0;
            // The first stage with no stars wins right away and is stored directly, with -2
            // marking that. Otherwise the first stage whose Star is below StageNumPerStoryPage is
            // kept, and if nothing matches, stage 0 is used. E.g. stars 3, 3, 1, 0 pick stage 3.
            for (int i = 0; i < ChallengeConfig.StageNumPerStoryArea; i++)
            {
                tempIdx = PlayerRunTimeData.Singleton.CurStoryArea * ChallengeConfig.StageNumPerStoryArea + i;

                if (PlayerData2.Singleton.Storys[tempIdx].Star <= 0)
                {
                    targetStage = -2;
                    PlayerRunTimeData.Singleton.NextStoryStage = i;
                    break;
                }
                else if (targetStage == -1 && PlayerData2.Singleton.Storys[tempIdx].Star < ChallengeConfig.StageNumPerStoryPage)
                {
                    targetStage = i;
                }
            }

            if (targetStage == -1)
            {
                PlayerRunTimeData.Singleton.NextStoryStage = 0;
            }
            else if (targetStage >= 0)
            {
                PlayerRunTimeData.Singleton.NextStoryStage = targetStage;
            }

            //如果刚通过场景最后一关，需要倒退一页，以便给用户反馈
            int tempIndex = NGUIMath.ClampIndex((PlayerRunTimeData.Singleton.NextStoryStage/ChallengeConfig.StageNumPerStoryPage ) - 1, ChallengeConfig.StageNumPerStoryPage);
            //说明，最后一关未通过，跳不回去，否则跳回去
            if (!PlayerData2.Singleton.Storys[(PlayerRunTimeData.Singleton.NextStoryArea * ChallengeConfig.StageNumPerStoryArea) + (tempIndex * ChallengeConfig.StageNumPerStoryPage) + ChallengeConfig.StageNumPerStoryPage - 1].IsJustPass)
            {
                UIProxy.Inst.StoryStage_SetPage(PlayerRunTimeData.Singleton.NextStoryStage / ChallengeConfig.StageNumPerStoryPage);
            }
            else
            {
                UIProxy.Inst.StoryStage_SetPage(tempIndex);
                Debuger.Log("just pass Boss Stage!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!"); 
            }             
        }
        else
        {
            // A stored stage is kept, and the menu opens on the page that contains it.
            UIProxy.Inst.StoryStage_SetPage(PlayerRunTimeData.Singleton.NextStoryStage / ChallengeConfig.StageNumPerStoryPage);
        }        
    }

    void OnDisable ()
    {
        if (UIMenuUnit.Singleton)
            UIMenuUnit.Singleton.ChallengeMenuStage.SetActive(false);
        
        Messenger.RemoveListener<int>("ChallengeMenuStageSelected", StageSelected);
        Messenger.RemoveListener("StageDataDownloadDone", UpdateLockUI);      
		Messenger.RemoveListener("Novice_Menu_Goto2ndStage", Novice_Menu_Goto2ndStage);
		Messenger.RemoveListener<bool>("BuyEntry", BuyEntry);

    }

	private void Novice_Menu_Goto2ndStage()
	{
		StageSelected(1);
	}

	/// <summary>
	/// After a successful purchase, the stored stage's CD end time is set to now and the selection
	/// is tried again.
	/// </summary>
	void BuyEntry(bool isSuccessfull)
	{
		if(isSuccessfull)
		{						
			PlayerData2.Singleton.Storys[PlayerRunTimeData.Singleton.CurStoryIndex].m_tillTheEndOfCDTime = System.DateTime.Now;
			StageSelected(PlayerRunTimeData.Singleton.CurStoryIndex);
		}
	}

    private void StageSelected(int selectedStage)
    {
        // Absolute index into the stage tables: area offset plus the stage's position in the area.
        int realStage = PlayerRunTimeData.Singleton.CurStoryArea * ChallengeConfig.StageNumPerStoryArea + selectedStage;
        MenuSound.Singleton.playAudioSource("ButtonEnter");

        // Scene 0 needs no download. Any other scene needs DownloadFlags[scene - 1]; if that is
        // not set, a download check starts and no selection state changes.
        if ((int)GameConfig.Singleton.Story.stage[realStage].scene != 0 &&
           !PlayerData2.Singleton.DownloadFlags[((int)GameConfig.Singleton.Story.stage[realStage].scene - 1)])
        {
            SRMGameClient.Singleton.CheckDownloadStageData(true);
            return;
        }
       
        // Current and next stage are saved before the CD check, so they stay set even when CheckCD
        // returns false and the method stops.
        PlayerRunTimeData.Singleton.CurStoryStage = selectedStage;
        PlayerRunTimeData.Singleton.NextStoryStage = selectedStage;
        m_storyConfig.selectedStage = PlayerRunTimeData.Singleton.CurStoryIndex;

        if(!PlayerRunTimeData.Singleton.CheckCD())
            return;
		
        SRConfig.getInstance().CurStage = PlayerRunTimeData.Singleton.CurStoryIndex;		
		PlayerData2.Singleton.Storys[PlayerRunTimeData.Singleton.CurStoryIndex].IsNew = false;

		// Absolute stage 0 goes to the novice stage instead of the story-note screen.
		if(SRConfig.getInstance().CurStage == 0)
		{
			GameMgr.Singleton.GoToNoviceStage();
		}
		else
		{
	        MenuCore.Singleton.GoToState(MenuCore.State.StoryNote, 0.2f, false);
		}

		{
			List<int> tempShowMotorList = new List<int>();
			ShowStoryLimitMotor(tempShowMotorList);

			// HadShowGift makes this run once per stage. Car 11 comes first, then car 5, then cars
			// 1 or 3, and a gift is chosen only if that car is not already Enable.
			if(!PlayerData2.Singleton.HadShowGift[PlayerRunTimeData.Singleton.CurStoryIndex])
			{
				PlayerData2.Singleton.HadShowGift[PlayerRunTimeData.Singleton.CurStoryIndex] = true;

				if(tempShowMotorList.Contains(11))
				{
					if(PlayerData2.Singleton.Motors[11].Status != PlayerMotor.State.Enable)
					{
						UIMenuUnit.Singleton.GiftPackage.GetComponent<GiftManager>().CurPopOut = GiftName.BATMAN;
						PlayerRunTimeData.Singleton.GoStoryBuyCar = 11; 
					}
				}
				else if(tempShowMotorList.Contains(5))
				{
					if(PlayerData2.Singleton.Motors[5].Status != PlayerMotor.State.Enable)
					{
						UIMenuUnit.Singleton.GiftPackage.GetComponent<GiftManager>().CurPopOut = GiftName.PANDAMAN;
						PlayerRunTimeData.Singleton.GoStoryBuyCar = 5; 
					}
				}
				else if (tempShowMotorList.Contains(1) || tempShowMotorList.Contains(3))
				{
					if(PlayerData2.Singleton.Motors[1].Status != PlayerMotor.State.Enable)
					{
						UIMenuUnit.Singleton.GiftPackage.GetComponent<GiftManager>().CurPopOut = GiftName.FRESHMAN;
						PlayerRunTimeData.Singleton.GoStoryBuyCar = 1;
					}
					else if(PlayerData2.Singleton.Motors[3].Status != PlayerMotor.State.Enable)
					{
						UIMenuUnit.Singleton.GiftPackage.GetComponent<GiftManager>().CurPopOut = GiftName.FRESHMAN;
						PlayerRunTimeData.Singleton.GoStoryBuyCar = 3; 
					}
				}
			}
		}
    }
    void OnDestroy()
    {
    }


    /// <summary>
    /// Sends the config to the UI again after stage data has downloaded, so the locks are redrawn.
    /// </summary>
    private void UpdateLockUI()
    {
        UIProxy.Inst.StoryStage_UpdateData(PlayerRunTimeData.Singleton.CurStoryArea, ref m_storyConfig, -1);
    }
    private void OpenStage(bool isSuccess)
    {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

        // On success, the stage is unlocked, saved, and the move flag is set so Update redraws the
        // page.
        if (isSuccess)
        {
            UnlockStage(m_storyConfig.selectedStage);
            PlayerData2.Singleton.Save();
            UIProxy.Inst.StoryStage_SetIsMove(true);
        }
    }
    /// <summary>
    /// Updates both the saved status and the config copy before refreshing the UI, so both show the
    /// same state.
    /// </summary>
    private void UnlockStage(int idx)
    {
        PlayerData2.Singleton.Storys[idx].Status = PlayerStage.State.Enable;
        m_storyConfig.stage[idx].state = PlayerData2.Singleton.Storys[idx].Status;
        UIProxy.Inst.StoryStage_UpdateData(PlayerRunTimeData.Singleton.CurStoryArea, ref m_storyConfig, -1);
    }

    /// <summary>
    /// Returns a display label for each listed icon type; any other type gives an empty string.
    /// </summary>
    private string IconTypeToString(UILogicResults.IconType icon)
    {
        switch (icon)
        {
            case UILogicResults.IconType.ACCELERATION_ENHANCED:
                return "加速强化";
            case UILogicResults.IconType.BOOST_ENHANCED:
                return "氮气强化";
            case UILogicResults.IconType.DIAMOND:
                return "钻石";
            case UILogicResults.IconType.HEART:
                return "体力";
            case UILogicResults.IconType.INCREASE_BOOST_COUNT:
                return "＋３氮气";
            case UILogicResults.IconType.MONEY:
                return "金钱";
            case UILogicResults.IconType.START_ACCELERATION:
                return "起步加速";
		    case UILogicResults.IconType.PROTECTIVE_COVER:
			    return "防护罩";
            default:
                return string.Empty;
        }
    }

	/// <summary>
	/// Fills the list with the car indices allowed by the current stage's motor limit.
	/// MotorAppointed stores motorIndex - 1, LevelAppointed adds cars at exactly that level, and
	/// LevelBelow uses IsLevelBelow. Any other limit type, or an empty result, falls back to all
	/// enabled cars and logs an error.
	/// </summary>
	private void ShowStoryLimitMotor(List<int> shownMotorIdx)
	{
		//增加赠送免费赛车时可用车的要求，避免免费赛车赠送案例。
		shownMotorIdx.Clear();

		ChallengeConfig.Stage stage = GameConfig.Singleton.Story.stage[PlayerRunTimeData.Singleton.CurStoryIndex];
		MotorLimitType motorLimitType = stage.motorLimit.type;
		CarLevelType motorLevel = stage.motorLimit.level;
		if(motorLimitType == MotorLimitType.MotorAppointed)
		{
			shownMotorIdx.Add(stage.motorLimit.motorIndex - 1);
		}
		else if(motorLimitType == MotorLimitType.LevelAppointed)
		{
			for (int k = 0; k < GameConfig.Singleton.MotorMax; k++)
			{
				if (GameConfig.Singleton.Plaza.vehicleStuffs.region[k].carLevel == motorLevel)
				{
					shownMotorIdx.Add(k);
				}
			}
		}
		else if (motorLimitType == MotorLimitType.LevelBelow)
		{
			for (int k = 0; k < GameConfig.Singleton.MotorMax; k++)
			{
				if (IsLevelBelow(motorLevel, GameConfig.Singleton.Plaza.vehicleStuffs.region[k].carLevel))
				{
					shownMotorIdx.Add(k);
				}
			}
		}

		if(shownMotorIdx.Count <= 0)
		{
			ShowAllEnableMotor(shownMotorIdx);
			Debug.LogError("the count must not be <= 0");
		}
	}

	/// <summary>
	/// True when tag is at or below orig in the order S, A, B, C, D, E. S as orig accepts every
	/// car, and S as tag fails unless orig is S too. Each pair of checks removes one level from the
	/// top.
	/// </summary>
	private bool IsLevelBelow(CarLevelType orig, CarLevelType tag)
	{
		// return true : 当目标等级小于等于原始等级
		if(orig == CarLevelType.S) { return true; }
		if(tag == CarLevelType.S) { return false; }
		if(orig == CarLevelType.A) { return true; }
		if(tag == CarLevelType.A) { return false; }
		if(orig == CarLevelType.B) { return true; }
		if(tag == CarLevelType.B) { return false; }
		if(orig == CarLevelType.C) { return true; }
		if(tag == CarLevelType.C) { return false; }
		if(orig == CarLevelType.D) { return true; }
		if(tag == CarLevelType.D) { return false; }
		if(orig == CarLevelType.E) { return true; }
		if(tag == CarLevelType.E) { return false; }
		// Reached only when neither level is one of S through E.
		return true;
	}

	/// <summary>
	/// Adds every car that is either enabled in the plaza config or has Enable status in the
	/// player's data.
	/// </summary>
	private void ShowAllEnableMotor(List<int> shownMotorIdx)
	{
		//增加赠送免费赛车时可用车的要求，避免免费赛车赠送案例。
		shownMotorIdx.Clear();
		
		for (int k = 0; k < GameConfig.Singleton.MotorMax; k++)
		{
			if (GameConfig.Singleton.Plaza.vehicleStuffs.region[k].enable || 
				PlayerData2.Singleton.Motors[k].Status == PlayerMotor.State.Enable)
			{
				shownMotorIdx.Add(k);
			}
		}		
	}
}
