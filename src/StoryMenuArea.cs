/*
 * Runs the story area-selection menu. Each time it is enabled it adds up per-stage stars from
 * PlayerData2 into area totals. It then sets a lock, a star label and a frame colour for each area
 * through UIProxy, and finally initialises the area view. An area stays locked while the player's
 * total stars are below the limitStarsNum of that area's first stage. Message listeners are added
 * once and removed only in OnDestroy. Choosing an area records it in PlayerRunTimeData and sends
 * MenuCore to the stage-selection state.
 */
using UnityEngine;

public class StoryMenuArea : MonoBehaviour
{
    private ChallengeConfig m_storyConfig;
    /// <summary>
    /// Top star count of one stage; the label denominator is this times the stages per area, e.g.
    /// 12 stages give "x/36".
    /// </summary>
    private static int MAX_STAR_NUM = 3;
    private int selectAreaId;
    private int SelectAreaId { get; set; }
    private int unlockArea;
    /// <summary>
    /// Because OnDisable does not unsubscribe, this guard stops a second enable from adding the
    /// same listeners twice.
    /// </summary>
    private bool listenersAdded;
    void Start ()
    {
        SRConfig.getInstance().CurModeType = Common.GameModeType.Story;
        SRConfig.getInstance().CurPlayMode = Common.PlayMode.Story;
    }

    void OnEnable ()
    {
        m_storyConfig = GameConfig.Singleton.Story;
        UIMenuUnit.Singleton.ChallengeMenuArea.SetActive(true);
        m_storyConfig.currentStars = PlayerData2.Singleton.TotalStar;
        if (!listenersAdded)
        {
            Messenger.AddListener<int>("ChallengeMenuAreaSelected", AreaSelected); 
            Messenger.AddListener("Novice_Menu_GotoFirstArea", Novice_Menu_GotoFirstArea);        
            listenersAdded = true;
        }

		UIProxy.Inst.StoryArea_SetLock(0, false, string.Empty, false);

        int[] tempSum = new int[5]; 

        // Sorts each stage's stars into the total for its area: stages 0 to StageNumPerStoryArea-1
        // count for area 0, and so on up to the fourth area; stages past that are not counted.
        for (int i = 0; i < m_storyConfig.stage.Length; i++)
        {
            //第一张地图
            if (i < ChallengeConfig.StageNumPerStoryArea)
            {
                tempSum[0] += PlayerData2.Singleton.Storys[i].Star;
            }
            //第二张地图
            else if (i < ChallengeConfig.StageNumPerStoryArea * 2)
            {
                tempSum[1] += PlayerData2.Singleton.Storys[i].Star; 
            }
            //第三张地图
            else if (i < ChallengeConfig.StageNumPerStoryArea * 3)
            {
                tempSum[2] += PlayerData2.Singleton.Storys[i].Star;
            }            
			//第四张地图
			else if (i < ChallengeConfig.StageNumPerStoryArea * 4)
			{
				tempSum[3] += PlayerData2.Singleton.Storys[i].Star;
			}                        
        }        

        string starNumStr = string.Empty;
        string storyStarNumStr = string.Empty;
        // i jumps one area's worth of stages at a time, so stage[i] is the first stage of area
        // iStar and supplies its unlock threshold; the loop ends at StoryAreaNum or at the end of
        // the stages, whichever comes first.
        for (int i = 0, iStar=0; i < m_storyConfig.stage.Length && iStar<ChallengeConfig.StoryAreaNum; i = i + ChallengeConfig.StageNumPerStoryArea, iStar++)
        {            
            starNumStr = tempSum[iStar].ToString() + '/' + (ChallengeConfig.StageNumPerStoryArea * MAX_STAR_NUM).ToString();
			// Stars still needed, e.g. a limit of 30 with 24 stars gives "6"; it is only passed to
			// the UI in the locked branch.
			storyStarNumStr = (m_storyConfig.stage[i].limitStarsNum - PlayerData2.Singleton.TotalStar).ToString();
            if (PlayerData2.Singleton.TotalStar < m_storyConfig.stage[i].limitStarsNum)
            {
                UIProxy.Inst.StoryArea_SetLock(iStar, true, storyStarNumStr, false);
                UIProxy.Inst.StoryArea_SetStarNum(false, iStar, starNumStr);
            }
            //锁定解锁
			else if (PlayerRunTimeData.Singleton.ShowUnlockArea > 0 && PlayerRunTimeData.Singleton.ShowUnlockArea == iStar)
            {
                UIProxy.Inst.StoryArea_SetLock(iStar, true, storyStarNumStr, true);
                UIProxy.Inst.StoryArea_SetStarNum(true, iStar, starNumStr);
                PlayerData2.Singleton.Storys[i].IsJustUnlocked = false;
                PlayerRunTimeData.Singleton.ShowUnlockArea = 0;
                unlockArea = iStar;
                // Called by name after one second to swap the unlock display for the plain
                // unlocked state; OnDestroy cancels it if it is still pending.
                Invoke("AfterPlayingUnlock", 1f);
            }
            else
            {
                UIProxy.Inst.StoryArea_SetLock(iStar, false, string.Empty, false);
                UIProxy.Inst.StoryArea_SetStarNum(true, iStar, starNumStr);
            }
        }

        
        for (int i = 0; i < ChallengeConfig.StoryAreaNum; i++)
        {
            UIProxy.Inst.StoryArea_SetFrameType(i, GetFrameType(i)); //设置框的颜色
        }

        UIProxy.Inst.StoryArea_Init();
    }

	void Novice_Menu_GotoFirstArea()
	{
		AreaSelected(0);
	}

    /// <summary>
    /// Only hides the panel; the message listeners stay registered until OnDestroy.
    /// </summary>
    void OnDisable ()
    {
        if (UIMenuUnit.Singleton)
            UIMenuUnit.Singleton.ChallengeMenuArea.SetActive(false);
    }
    void OnDestroy()
    {
        if (IsInvoking())
        {
            CancelInvoke();
        }

        Messenger.RemoveListener<int>("ChallengeMenuAreaSelected", AreaSelected);
        Messenger.RemoveListener("Novice_Menu_GotoFirstArea", Novice_Menu_GotoFirstArea);
    }
    private void AfterPlayingUnlock()
    {
        UIProxy.Inst.StoryArea_SetLock(unlockArea, false, string.Empty, false);
        UIProxy.Inst.StoryArea_SetStarNum(true, unlockArea, string.Empty);
    }

    private void AreaSelected(int selectedArea)
    {
        MenuSound.Singleton.playAudioSource("ButtonEnter");

        
        // Moving to a different area sets NextStoryStage to -1, which makes
        // StoryMenuStage.OnEnable search for the first unfinished stage; picking the same area
        // again keeps the last stage.
        if (PlayerRunTimeData.Singleton.CurStoryArea != selectedArea)
            PlayerRunTimeData.Singleton.NextStoryStage = -1;

        PlayerRunTimeData.Singleton.CurStoryArea = selectedArea;
        PlayerRunTimeData.Singleton.NextStoryArea = selectedArea;
        MenuCore.Singleton.GoToState(MenuCore.State.StoryStage, 0.2f, false);
    }   

    /// <summary>
    /// Returns the lowest star count among the area's stages, starting from 3 and stopping early at
    /// 0; e.g. stars 3, 2, 3 give frame type 2. Only the first StageNumPerStoryArea loop steps read
    /// anything, and each read is offset to the area's own stages.
    /// </summary>
    private int GetFrameType(int season) //季度
    {
        int resultFrameType = 3;
        //遍历该季中最小的星数
        for (int i = 0; i < m_storyConfig.stage.Length; i++)
        {
            if (i < ChallengeConfig.StageNumPerStoryArea)
            {
               
                int nowSliceStarNum = PlayerData2.Singleton.Storys[i + season * ChallengeConfig.StageNumPerStoryArea].Star;
                resultFrameType = (resultFrameType > nowSliceStarNum ) ? nowSliceStarNum  : resultFrameType;
                if (resultFrameType == 0) 
                {
                    break;
                }
                
            }
        }
        
        return resultFrameType;
    }

    private void ComfirmCantConnect(bool isDownload)
    {
        // The confirm callback is cleared before the prompt is hidden, so no handler stays
        // attached to the prompt.
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        MenuSound.Singleton.playAudioSource("ButtonEnter");
    }        

}
