/*
 * Drives the race leaderboard screen. On enable it blanks the panel, plays the enter animation,
 * marks the current race as entered, and starts a coroutine that requests the rank list and waits
 * until m_getRankList is set. GetRankList, the handler for the "GetRankList" message, fills the
 * shared PlayerRunTimeData.RankList and reconciles the player's rank and grade in CurRaceRecord.
 * It also starts a once-per-second countdown to the race end and schedules UpdateRankData to push
 * rows to the UI after the animation. Network failures go through ShowNoInternet, which stores a
 * coroutine that ConfirmNoInternetInfo reruns through ReConnect. Prompt buttons are wired by
 * assigning UILogicPromptMsg.OnConfirm before each Msg_ShowMsg call, and each confirm handler
 * clears it again.
 */
using UnityEngine;
using System.Collections;
using System;

public class RaceRank : MonoBehaviour
{
    /// <summary>
    /// Upper bound on RankList length, enforced after the player's own entry is inserted. Being
    /// static, it is shared by every instance.
    /// </summary>
    public static int MaxRankListNum = 100;

    private const float TouchOffset = 10.0f + 20.0f;
	/// <summary>
	/// Set by SendRankListRequest from the player's recorded rank when findPlayerRank is true, and
	/// reset to 6 when GetRankList cannot place the player.
	/// </summary>
	private int m_curListRank = 10;
    private bool m_hasNextPage = true;
    /// <summary>
    /// Stage name looked up in OnEnable from the current race's scene index and sent with the
    /// weekly reward request.
    /// </summary>
    private string m_curStageName = string.Empty;
    /// <summary>
    /// Completion flag for the rank list reply. It is cleared before each request and on disable or
    /// destroy, set only at the end of GetRankList, and polled by SendRequests.
    /// </summary>
    private bool m_getRankList = false;
    private bool m_isTop = false;
    /// <summary>
    /// Seconds left until the current race's m_EndTime, measured from the server time. DisplayTime
    /// decrements it once per tick.
    /// </summary>
    private float m_total_seconds = 0.0f;
    /// <summary>
    /// Number of leaderboard slots the UI fills: 3 trophy slots plus 47 ordinary rows with the
    /// default of 50. Half of it (25) is the request size.
    /// </summary>
    private int m_maxRankListNum = 50;    

    /// <summary>
    /// When true, SendRankListRequest derives m_curListRank from the player's recorded rank.
    /// OnEnable sets it.
    /// </summary>
    bool findPlayerRank = false;
    /// <summary>
    /// Coroutine to rerun after reconnecting. ShowNoInternet stores it and ConfirmNoInternetInfo
    /// consumes or drops it.
    /// </summary>
    private SRMGameClient.RedoFuction m_redoFunction;
    private int m_scene_index;

    /// <summary>
    /// Realtime at which the enter animation started, combined with WaitUIEnterTime to delay the
    /// first UpdateRankData until the animation has played.
    /// </summary>
    float mUIEnterTime = 0;
    float WaitUIEnterTime = 0.7f;
    
    void Update()
    {
	}

    /// <summary>
    /// Runs once a second via the InvokeRepeating in GetRankList. It counts m_total_seconds down by
    /// one, floors it at zero, and shows the result as days plus hh:mm:ss.
    /// </summary>
    private void DisplayTime()
    {
        if (m_total_seconds > 0)
            m_total_seconds--;
        else if (m_total_seconds <= 0)
            m_total_seconds = 0;

        // Each unit subtracts the larger units already taken. For 90061 seconds: day = 1, hour =
        // 25.01 - 24 = 1, min = 1501.01 - 1500 = 1, sec = 90061 - 90060 = 1.
        int day = (int)((float)m_total_seconds / 1.0f / 60f / 60f / 24f);
        int hour = (int)((float)m_total_seconds / 1.0f / 60f / 60f - 24 * day);
        int min = (int)((float)m_total_seconds / 1.0f / 60f - ((24 * 60) * day + hour * 60));
        int sec = (int)((float)m_total_seconds - ((24 * 60 * 60) * day + hour * 60 * 60 + min * 60));

        // The day count is followed by the day character; hours, minutes and seconds are
        // zero-padded to two digits.
        string time = string.Format("{0}天{1:00}:{2:00}:{3:00}", day, hour, min, sec);
        UIProxy.Inst.RaceRank_SetResetTime(time);
    }

    void OnEnable()
    {
		// The current race's scene index selects the stage config entry whose name is kept for the
		// weekly reward request.
		int curScene = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent().m_Race.m_Scene;
        m_curStageName = SingletonClass<GameConfig>.Singleton.StageScene.m_info[curScene].m_stage_name;

        findPlayerRank = true;
        SingletonMonoBehaviour<UIMenuUnit>.Singleton.RaceRank.SetActive(true);

        UIProxy.Inst.RaceRank_SetStageTitle(SRConfig.getInstance().CurStage);

        // OnDisable removes both of these handlers, so each enable/disable cycle leaves no handler
        // registered.
        Messenger.AddListener("RaceRankClickNextState",ClickRaceRankNextState);
        Messenger.AddListener("RaceRankClickShowReward", OnClickShowRewards);

        // Shows rank 0 and grade 0 in the title until UpdateRankData has real data.
        UIProxy.Inst.RaceRank_SetTitleSelfRank(SRConfig.getInstance().CurStage, 0, 0);
        // Blanks every slot so rows from an earlier visit are not shown while the request is
        // pending.
        ClearListData();

        // ui animation
        UIProxy.Inst.RaceRank_Enter();
        UIProxy.Inst.RaceRank_SetRaceInformation();

        // Taken before the request starts, so GetRankList can compute how much of the enter
        // animation is still left.
        mUIEnterTime = Time.realtimeSinceStartup;

        StartCoroutine(SendRequests());

        // 讲 race content 储存下来
        SaveCurrentRaceWithEnteredFlag();
    }

    /// <summary>
    /// Clears m_IsNotEntered on the current race content and persists all server race contents.
    /// </summary>
    void SaveCurrentRaceWithEnteredFlag()
    {
		RaceContent curRaceContent = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent();
        // 设置入场标志
        curRaceContent.m_IsNotEntered = false;
        // 保存
        SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.Save();
    }

    /// <summary>
    /// Scrolls to a few rows above the player's rank, clamped near the end of the list and at zero.
    /// Rank 20 with 50 slots gives 20 - 2 - 4 = 14. Rank 47 gives 50 - 5 - 4 = 41, because 50 - 47
    /// &lt;= 5. Rank 3 gives -3, which is clamped to 0.
    /// </summary>
    private void FocusOnSelf()
    {
        int playerRank = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank;
        int targetRank = playerRank - 2;

        if (m_maxRankListNum - playerRank <= 5)
        {
            targetRank = m_maxRankListNum - 5;
        }

        targetRank = targetRank - 4;

        UIProxy.Inst.RaceRank_SetScrollViewCenterTo((targetRank > 0)? targetRank : 0);
    }

    /// <summary>
    /// Waits for the request coroutine, then yields frame by frame until GetRankList reports
    /// completion, then closes the connecting prompt with a false Msg_ShowMsg call.
    /// </summary>
    IEnumerator SendRequests()
    {
        // 获取排行榜数据
        yield return StartCoroutine(SendRankListRequest());

        // If the reply never reaches GetRankList, or returns early on an empty list, this loop
        // keeps yielding.
        while (!m_getRankList)
            yield return null;

        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

    }

    /// <summary>
    /// Unregisters all four message handlers, including the per-request ones. It also stops the
    /// countdown and any pending UpdateRankData, and blanks the shared rank list.
    /// </summary>
    void OnDisable()
    {
        Messenger.RemoveListener("RaceRankClickNextState", ClickRaceRankNextState);
        Messenger.RemoveListener("RaceRankClickShowReward", OnClickShowRewards);
        Messenger.RemoveListener<JSONObject>("GetRankList", GetRankList);
        Messenger.RemoveListener<JSONObject>("GetWeekReward", GetWeekReward);

        // CancelInvoke drops both the DisplayTime repeat and a scheduled UpdateRankData.
        if (IsInvoking())
            CancelInvoke();

        m_getRankList = false;

        ResetRankList();
    }

    void OnDestroy()
    {
        // The menu singleton may already be gone during teardown, hence the null check.
        if (SingletonMonoBehaviour<UIMenuUnit>.Singleton != null)
            SingletonMonoBehaviour<UIMenuUnit>.Singleton.RaceRank.SetActive(false);
        m_getRankList = false;
    }

    /// <summary>
    /// Overwrites every entry with an empty RankData instead of removing it. The list keeps its
    /// length, so GetRankList can still write rows by rank index.
    /// </summary>
    void ResetRankList()
    {
        for (int i = 0; i < SingletonClass<PlayerRunTimeData>.Singleton.RankList.Count; i++)
        {
            PlayerRunTimeData.RankData temp;

            temp.ark_id = string.Empty;
            temp.grade = 0;
            temp.motor = 0;
            temp.motor_name = string.Empty;
            temp.nick_name = string.Empty;
            temp.rank = 0;
            temp.role = 0;
            SingletonClass<PlayerRunTimeData>.Singleton.RankList[i] = temp;
        }
    }

    /// <summary>
    /// Registers the reply handler, shows the connecting prompt, picks m_curListRank, finds the
    /// reward threshold to send, and awaits the client call. A disconnect afterwards offers a retry
    /// of this same coroutine.
    /// </summary>
    IEnumerator SendRankListRequest()
    {
        Messenger.AddListener<JSONObject>("GetRankList", GetRankList);

        m_getRankList = false;

        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CONNECTING, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

        if (findPlayerRank)
        {
            int targetRank = 0;

            // Ranks 0 to 6 map to 6. Other ranks round to a multiple of 6, up for remainders 4 and
            // 5 and down otherwise. Rank 16 gives 18, rank 15 gives 12, and rank 49 gives 48.
            if( SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank == 0 || 
                (SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank >= 1 && SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank <= 6))
            {
                targetRank = 6;
            }
            else
            {
                int curGroup = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank / 6;
                int curGroupLast = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank % 6;
  
                if (curGroupLast == 4 || curGroupLast == 5)
                {
                    targetRank = (curGroup+1) * 6;
                
                }
                else
                    targetRank = curGroup * 6;

                // Values above 48 fall back to 6, as does exactly 48 reached with remainder 3. For
                // example, rank 51 (8 * 6 + 3) and rank 52 (rounded to 54) both end at 6.
                if (targetRank > 48 || (targetRank == 48 && curGroupLast == 3))
                    targetRank = 6;

            }
        
            m_curListRank = targetRank;    
        }

		RaceContent rc = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent();

        // Low bound of the first RankUpAward condition among the race's single-game rewards, or 0
        // if there is none. It is sent with the request.
        int rank_before_me = 0;
        foreach (Reward r in rc.m_singleGameRewards)
        {
            if (r.m_Condition.m_conditionType == RewardCondition.ConditionType.RankUpAward)
            {
                rank_before_me = r.m_Condition.m_Threshold_LowBound;
                break;
            }
        }

        // Requests half of m_maxRankListNum rows from the race's rank list id. GetRankList,
        // registered above, receives the reply.
        yield return StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.getRankList((int)(m_maxRankListNum*0.5f), SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent().m_RankListID, true, rank_before_me));
       
        
        // Checked after the call returns. ShowNoInternet keeps this coroutine as the retry.
        if (SingletonMonoBehaviour<SRMGameClient>.Singleton.m_clientState == SRMGameClient.ClientState.DISCONNECT)
        {
            ShowNoInternet(new SRMGameClient.RedoFuction(SendRankListRequest));
        }

    }

    /// <summary>
    /// Registers GetWeekReward and requests the reward for m_curStageName. On disconnect it offers
    /// a retry; otherwise it waits the client's connect time before finishing.
    /// </summary>
    IEnumerator SendGetWeekRewardRequest()
    {
        Messenger.AddListener<JSONObject>("GetWeekReward", GetWeekReward);
        yield return StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.getWeekReward(m_curStageName));

        if (SingletonMonoBehaviour<SRMGameClient>.Singleton.m_clientState == SRMGameClient.ClientState.DISCONNECT)
        {
            ShowNoInternet(new SRMGameClient.RedoFuction(SendGetWeekRewardRequest));
        }
        else
        {
            yield return new WaitForSeconds(SingletonMonoBehaviour<SRMGameClient>.Singleton.m_wait_connect_server_time);
        }
    }

    /// <summary>
    /// Handles the rank list reply: reads the extra fields, starts the countdown, reconciles the
    /// player's rank, rebuilds RankList, places the player, and schedules the UI update. Only the
    /// last step sets m_getRankList.
    /// </summary>
    void GetRankList(JSONObject rank_list)
    {
        // Each request adds this listener anew in SendRankListRequest, so it is removed as soon as
        // a reply arrives.
        Messenger.RemoveListener<JSONObject>("GetRankList", GetRankList);

        if (rank_list.HasField("score_before_me"))
        {
            // Scores and grades arrive as floats and are stored as thousandths: 12.345 becomes
            // 12345.
            int score_before_me = (int)(rank_list.GetField("score_before_me").n * 1000);
            SingletonClass<PlayerRunTimeData>.Singleton.m_RankBeforeMeScore = score_before_me;
        }

        if(rank_list.HasField("server_ver") && (rank_list.GetField("server_ver").str != SingletonMonoBehaviour<SRMGameClient>.Singleton.m_server_ver))
        {
            Debuger.LogError("Need Update");
            // Also stops SendRequests and its wait on m_getRankList. The rest of this method still
            // runs.
            StopAllCoroutines();
            UILogicPromptMsg.OnConfirm = BackToMenu;
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_PLEASE_UPDATE, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
           
        }

        // Returns before m_getRankList is set, so SendRequests keeps waiting while the retry
        // prompt is up.
        if (rank_list.list == null || rank_list.list.Count == 0)
        {
            ShowNoInternet(new SRMGameClient.RedoFuction(SendRankListRequest));
            return;
        }

        // Entry 0 is the player's own row, whose value is -1 when there is none. Entries from 1 on
        // are ranked rows.
        ArrayList rankingArray = ((JSONObject)rank_list.list[0]).list;

        if (rank_list.HasField("Rank_Count"))
        {
            SingletonClass<PlayerRunTimeData>.Singleton.MaxRankNumber = (int)rank_list.GetField("Rank_Count").n;
        }

        string time = SingletonClass<PlayerRunTimeData>.Singleton.m_ServerTime;

        DateTime date1;
        // The parse result is not checked. On failure date1 keeps DateTime's default value, and
        // the computed remaining time becomes very large.
        DateTime.TryParseExact(time, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date1);

        m_total_seconds = (float)SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent().m_EndTime.Subtract(date1).TotalSeconds;

        // Cancelling first keeps a repeated reply from stacking a second countdown. It also drops
        // an UpdateRankData still pending from an earlier reply, which is scheduled again below.
        if (IsInvoking())
            CancelInvoke();
                
        InvokeRepeating("DisplayTime", 1.0f, 1.0f);

        // validate race end
        if (SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_lastServerTime > 0 && rank_list.HasField("server_time"))
        {
            float serverTime = (float)rank_list.GetField("server_time").n;
            float deltaTime = serverTime - SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_lastServerTime;

            if (deltaTime >= 350f && (int)((JSONObject)rankingArray[0]).n != -1)
            {
                Debuger.Log("SeverTime >> " + serverTime.ToString());

                // 在线获取玩家名次
                ArrayList array = ((JSONObject)rankingArray[0]).list;
                // In the self row, index 0 is the rank and index 1 the grade. The grade is kept
                // unscaled here, unlike list rows.
                float grade = (float)((JSONObject)array[1]).n;
                int rank = (int)((JSONObject)array[0]).n;

                SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank = rank;
                SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_grade = grade;
            }
            else if (deltaTime >= 350f && (int)((JSONObject)rankingArray[0]).n == -1)
            {
                SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank = 0;
                SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_grade = 0;
            }

            // update server time
            SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_lastServerTime = serverTime;
            SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.Save();
        }

        // In each row, index 0 is the rank, 1 the grade, 2 the motor index and 3 the nickname.
        // Index 4 holds the ark id, or the role when more than five fields exist, in which case
        // the ark id is at 5. The loop stops at the first -1 row.
        for (int i = 1; i < rankingArray.Count; i++)
        {
            if ((int)((JSONObject)rankingArray[i]).n != -1)
            {
                PlayerRunTimeData.RankData temp;
                ArrayList array = ((JSONObject)rankingArray[i]).list;
                string nickName = ((JSONObject)array[3]).str;
                int grade = (int)(((JSONObject)array[1]).n * 1000);
                int rank = (int)((JSONObject)array[0]).n;
                int motor = (int)((JSONObject)array[2]).n;

                int role = 0;
                string ark_id;
                if (array.Count > 5)
                {
                    role = (int)((JSONObject)array[4]).n;
                    ark_id = ((JSONObject)array[5]).str;
                }
                else
                {
                    ark_id = ((JSONObject)array[4]).str;
                
                }

                // convert unicode to string
                string unicode2string = string.Empty;
                // If the conversion leaves the string empty, the raw nickname is shown instead.
                Common.UnicodeToString2(ref unicode2string, nickName);
                if (unicode2string == string.Empty)
                {
                    unicode2string = nickName;
                }
                // -------------------------------

                string motorName = SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.region[motor].chineseName;

                temp.nick_name = unicode2string;
                temp.grade = grade;
                temp.motor_name = motorName;
                temp.role = role;
                temp.rank = rank;
                temp.ark_id = ark_id;
                temp.motor = 0;
        
                // Contains compares whole RankData values, so an identical row is not rewritten.
                // Rows are written at index rank - 1, which needs the list to be at least that
                // long, as ResetRankList keeps it.
                if (!SingletonClass<PlayerRunTimeData>.Singleton.RankList.Contains(temp))
                {
                    SingletonClass<PlayerRunTimeData>.Singleton.RankList[temp.rank - 1] = temp;
                }
  
            }
            else
            {
                break;
            }
        }

        // remove players of same ark id (caused by repeated request)
        for (int i = 0; i < SingletonClass<PlayerRunTimeData>.Singleton.RankList.Count; i++)
        {
            // Only the first match is removed. MaxRankNumber drops with it, and the player is
            // inserted again below from local record data.
            if (SingletonClass<PlayerRunTimeData>.Singleton.RankList[i].ark_id == SingletonClass<PlayerData2>.Singleton.ArkId)
            {
                SingletonClass<PlayerRunTimeData>.Singleton.RankList.RemoveAt(i);
                SingletonClass<PlayerRunTimeData>.Singleton.MaxRankNumber--;
                break;
            }
        
        }

        // focus on self
        bool isFinded = false;
        // The list is ordered by ascending grade. The player goes before the first row with a
        // larger grade, or at index MaxRankNumber. With a grade of 61.5 (61500) and rows 60000,
        // 61000, 62000, the player lands at index 2 as rank 3.
        for (int i = 0; i < SingletonClass<PlayerRunTimeData>.Singleton.RankList.Count; i++)
        {

            // A zero grade means no local record: the rank is cleared and no row is inserted.
            if (SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_grade == 0)
            {
                SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank = 0;
                break;
            }
            if (SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_grade * 1000 < SingletonClass<PlayerRunTimeData>.Singleton.RankList[i].grade || i == SingletonClass<PlayerRunTimeData>.Singleton.MaxRankNumber)
            {
                PlayerRunTimeData.RankData playerInfoData;
                playerInfoData.grade = (int)(SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_grade* 1000);
                playerInfoData.motor_name = SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.region[SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_bestMotorType].chineseName;
                playerInfoData.nick_name = SingletonClass<PlayerData2>.Singleton.NickName;
                // The stored role is m_useChar plus one.
                playerInfoData.role = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_useChar + 1;
                playerInfoData.motor = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_bestMotorType;
                playerInfoData.ark_id = SingletonClass<PlayerData2>.Singleton.ArkId;
                playerInfoData.rank = i + 1;

                if (!SingletonClass<PlayerRunTimeData>.Singleton.RankList.Contains(playerInfoData))
                {
                    if (i == SingletonClass<PlayerRunTimeData>.Singleton.MaxRankNumber)
                    {
                        SingletonClass<PlayerRunTimeData>.Singleton.RankList.Insert(i, playerInfoData);
                    }
                    else
                    {
                        SingletonClass<PlayerRunTimeData>.Singleton.RankList.Insert(i, playerInfoData);
                    }
                }

                SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank = playerInfoData.rank;

                // Drops the last row once the insertion pushes the list past MaxRankListNum.
                if (SingletonClass<PlayerRunTimeData>.Singleton.RankList.Count > MaxRankListNum)
                {
                    SingletonClass<PlayerRunTimeData>.Singleton.RankList.RemoveAt(SingletonClass<PlayerRunTimeData>.Singleton.RankList.Count - 1);
                }

                isFinded = true;
                break;
            }
        }


        // 之前是有名次，为了解决名次太后面，列表记录没有名次的情况
        if ((!isFinded) && SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank <= MaxRankListNum
            && SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_lastServerTime>0 && (int)((JSONObject)rankingArray[0]).n != -1)
        {
            // The player's rank is taken from the server's self row; no row is inserted into the
            // list.
            ArrayList array = ((JSONObject)rankingArray[0]).list;
            int rank = (int)((JSONObject)array[0]).n;

            SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank = rank;
        }

        if (!isFinded)
        {            
            m_curListRank = 6;
        }

        // Delays by whatever is left of WaitUIEnterTime since OnEnable, clamped to 0..1. A reply
        // after 0.2 s waits 0.5 s; a reply after 0.9 s runs at once.
        Invoke("UpdateRankData", Mathf.Clamp01(WaitUIEnterTime - ((Time.realtimeSinceStartup - mUIEnterTime))));

        Debuger.Log(">> " + SingletonClass<PlayerRunTimeData>.Singleton.RankList.ToString());
        Debuger.Log("STAGE >> " + SRConfig.getInstance().CurStage.ToString() + "Player Grade >> " + SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_grade.ToString() + " RANK >> " + SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank.ToString());

        // Uses the rank just settled above, so it must come after the placement steps.
        FocusOnSelf();

        // has got all the infomation needed
        m_getRankList = true;
    }

    /// <summary>
    /// Blanks the panel, writes the title with the scaled grade, then fills three trophy slots from
    /// list indexes 0 to 2. The rows come from index 3 on, and the entry whose rank equals the
    /// player's is highlighted.
    /// </summary>
    private void UpdateRankData()
    {
        ClearListData();

        // UpdateSelfData
        if (SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_grade != 0)
        {
            UIProxy.Inst.RaceRank_SetTitleSelfRank(SRConfig.getInstance().CurStage, SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank, (int)(SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_grade * 1000));
        }
        else
        {
            UIProxy.Inst.RaceRank_SetTitleSelfRank(SRConfig.getInstance().CurStage, 0, 0);
        }

        // update first three data
        for (int i = 0; i < 3; i++)
        {
            if (i < SingletonClass<PlayerRunTimeData>.Singleton.RankList.Count)
            {
                PlayerRunTimeData.RankData temp = SingletonClass<PlayerRunTimeData>.Singleton.RankList[i];
                UIProxy.Inst.RaceRank_SetTrophyRankData(i, temp.role, temp.nick_name, temp.motor_name, temp.grade, ((i + 1) == SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank) ? true : false);

            }
            else
            {
                UIProxy.Inst.RaceRank_SetTrophyRankData(i, 0, string.Empty, string.Empty, 0, false);
            }
        }


        // ui set data
        for (int i = 0; i < m_maxRankListNum - 3; i++)
        {
            // Row i shows rank i + 4. A zero-grade entry is shown empty, and rows beyond the
            // list's end keep what ClearListData wrote.
            if (i + 3 < SingletonClass<PlayerRunTimeData>.Singleton.RankList.Count && i > -1)
            {
                PlayerRunTimeData.RankData temp = SingletonClass<PlayerRunTimeData>.Singleton.RankList[i + 3];
                int rank = i + 3 + 1;
                if (temp.grade != 0)
                {
                    UIProxy.Inst.RaceRank_SetRankData(true, i, rank, temp.nick_name, temp.motor_name, temp.grade, (rank == SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank) ? true : false, false);
                }
                else
                {
                    UIProxy.Inst.RaceRank_SetRankData(false, i, rank, string.Empty, string.Empty, 0, false, false);
                }
            }
        }
    }

    /// <summary>
    /// Blanks the 3 trophy slots and m_maxRankListNum - 3 rows, labelling each row with its rank,
    /// so row 0 shows 4.
    /// </summary>
    void ClearListData()
    {
        for (int i = 0; i < 3; i++)
        {
            UIProxy.Inst.RaceRank_SetTrophyRankData(i, 0, string.Empty, string.Empty, 0, false);            
        }

        for (int i = 0; i < m_maxRankListNum - 3; i++)
        {
            UIProxy.Inst.RaceRank_SetRankData(true, i, i + 4, string.Empty, string.Empty, 0, false, false);
        }

    }

    /// <summary>
    /// Remembers fun for a retry and shows the no-internet prompt. ConfirmNoInternetInfo then
    /// either reconnects or leaves.
    /// </summary>
    void ShowNoInternet(SRMGameClient.RedoFuction fun)
    {
        Debuger.LogWarning("Show No Internet " + fun.ToString());
        m_redoFunction = fun;

        UILogicPromptMsg.OnConfirm = ConfirmNoInternetInfo;
        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_INTERNET, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
    }

    /// <summary>
    /// Triggered by the "RaceRankClickShowReward" message. The prompt's confirm only closes it.
    /// </summary>
    void OnClickShowRewards()
    {
        UILogicPromptMsg.OnConfirm = ConfirmRankAwards;
		
        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_RANK_AWARDS, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
    }

    void ConfirmRankAwards(bool isConfirm)
    {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
    }

    /// <summary>
    /// Handles the weekly reward reply. A string reply containing "not exists" or "error" means no
    /// record. A reply without the field spelled "recevied" offers a retry. An unreceived reward is
    /// credited by rank tier.
    /// </summary>
    void GetWeekReward(JSONObject reward_data)
    {
        Messenger.RemoveListener<JSONObject>("GetWeekReward", GetWeekReward);

        Debuger.Log("GetReward!!!");

        if (reward_data.str !=null && (reward_data.str.Contains("not exists")|| reward_data.str.Contains("error")))
        {
            Debuger.Log("You don't have any record on last week");
        }
        else
        {
            if (reward_data.HasField("recevied") && reward_data != null)
            {
                if (reward_data.GetField("recevied").b)
                {
                    Debuger.LogWarning("Already get reward this week");
                }
                else
                {
                    string rewardStr = string.Empty;

                    if (reward_data.HasField("return_data"))
                    {
                        int rank = (int)reward_data.GetField("return_data").GetField("rank").n;
                        int index = -1;

                        // Ranks 1 to 3 use entries 0 to 2, ranks 4 to 10 the second-to-last entry,
                        // and ranks 11 to 50 the last. With five entries, rank 7 uses index 3. Any
                        // other rank only logs.
                        if (rank >= 1 && rank <= 3)
                        {
                            index = (rank-1);
                        }
                        else if (rank >= 4 && rank <= 10)
                        {
                            index = SingletonClass<GameConfig>.Singleton.RankRewards.m_RankRewards.Length - 2;
                        }
                        else if (rank >= 11 && rank <= 50)
                        {
                            index = SingletonClass<GameConfig>.Singleton.RankRewards.m_RankRewards.Length - 1;
                        }

                        if (index == -1)
                        {
                            Debuger.Log("QQ: >> index -1  rank>> " + rank.ToString());
                        }
                        else
                        {

                            // Each configured reward adds its amount to the matching counter and
                            // appends a line to the summary. Every type but hearts is also
                            // recorded in GamePlayRecorder. INCREASE_BOOST_COUNT is only logged.
                            for (int i = 0; i < SingletonClass<GameConfig>.Singleton.RankRewards.m_RankRewards[index].rewards.Length; i++)
                            {
                                int _amount = SingletonClass<GameConfig>.Singleton.RankRewards.m_RankRewards[index].rewards[i].amount;
                                switch (SingletonClass<GameConfig>.Singleton.RankRewards.m_RankRewards[index].rewards[i].type)
                                {
                                    case UILogicResults.IconType.START_ACCELERATION:
                                        SingletonClass<PlayerData2>.Singleton.Item.StartAccelerationNum += _amount;
                                        SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromGlobalContestReward(GamePlayRecorder.ItemNumRecordIdType.StartAccelerationNum, _amount);
                                        rewardStr += "起步加速 x" + _amount.ToString() + "\n";
                                        Debuger.Log(">> YOU GET START_ACCELERATION " + _amount.ToString());
                                        break;
                                    case UILogicResults.IconType.ACCELERATION_ENHANCED:
                                        SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhancedNum += _amount;
										SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromGlobalContestReward(GamePlayRecorder.ItemNumRecordIdType.AccelerateEnhancedNum, _amount);
                                        rewardStr += "加速强化 x" + _amount.ToString() + "\n";
                                        Debuger.Log(">> YOU GET ACCELERATION_ENHANCED " + _amount.ToString());
                                        break;
                                    case UILogicResults.IconType.BOOST_ENHANCED:
                                        SingletonClass<PlayerData2>.Singleton.Item.BoostEnhancedNum += _amount;
                                        SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromGlobalContestReward(GamePlayRecorder.ItemNumRecordIdType.BoostEnhancedNum, _amount);
                                        rewardStr += "氮气强化 x" + _amount.ToString() + "\n";
                                        Debuger.Log(">> YOU GET BOOST_ENHANCED " + _amount.ToString());
                                        break;
                                    case UILogicResults.IconType.INCREASE_BOOST_COUNT:
                                        Debuger.Log(">> YOU GET INCREASE_BOOST_COUNT " + _amount.ToString());
                                        break;
                                    case UILogicResults.IconType.PROTECTIVE_COVER:
                                        SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCoverNum += _amount;
										SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromGlobalContestReward(GamePlayRecorder.ItemNumRecordIdType.ProtectiveCoverNum, _amount);
                                        rewardStr += "防护罩 x" + _amount.ToString() + "\n";
                                        Debuger.Log(">> YOU GET PROTECTIVE_COVER " + _amount.ToString());
                                        break;
                                    case UILogicResults.IconType.MONEY:
                                        SingletonClass<PlayerData2>.Singleton.Coin += _amount;
                                        SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyGainFromGlobalContestReward(_amount);
                                        rewardStr += "金币 x" + _amount.ToString() + "\n";
                                        Debuger.Log(">> YOU GET MONEY " + _amount.ToString());
                                        break;
                                    case UILogicResults.IconType.DIAMOND:
                                        SingletonClass<PlayerData2>.Singleton.Diamond += _amount;
										SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondGainFromGlobalContestReward(_amount);
                                        rewardStr += "钻石 x" + _amount.ToString() + "\n";
                                        Debuger.Log(">> YOU GET DIAMOND " + _amount.ToString());
                                        break;
                                    case UILogicResults.IconType.HEART:
                                        SingletonClass<PlayerData2>.Singleton.Heart += _amount;
                                        rewardStr += "体力 x" + _amount.ToString() + "\n";
                                        Debuger.Log(">> YOU GET HEART " + _amount.ToString());
                                        break;
                                }
                            }

                            // Saves once after all credits, then shows the rank, the grade
                            // formatted as time, and the summary.
                            SingletonClass<PlayerData2>.Singleton.Save();

                            UILogicPromptMsg.OnConfirm = ConfirmGetWeekReward;
                            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_GET_LAST_WEEK_REWARD, rank.ToString(), Common.getTimeStr((float)reward_data.GetField("return_data").GetField("grade").n), rewardStr, string.Empty, string.Empty);
                        }
                    }
                }
            }
            else
            {
                ShowNoInternet(new SRMGameClient.RedoFuction(SendGetWeekRewardRequest));
            }
        }

        
    }

    void ConfirmGetWeekReward(bool isConfirm)
    {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
    }

    /// <summary>
    /// Confirm reruns the stored coroutine through ReConnect. Cancel drops it and returns to the
    /// main menu.
    /// </summary>
    void ConfirmNoInternetInfo(bool isConfirm)
    {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

        if (isConfirm)
        {
            StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.ReConnect(m_redoFunction));
        }
        else
        {
            m_redoFunction = null;
            SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.MainMenu, 0, false);
        }

    }

    /// <summary>
    /// Allows entry when total stars fall within [lower, upper], when both bounds are -1, or when
    /// the bounds are equal and stars exceed them. With bounds 10 and 10, 10 and 11 stars pass. At
    /// 9 stars the prompt shows 10 and a gap of 1.
    /// </summary>
    void ClickRaceRankNextState()
    {
        var rc = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent();

        if (rc.m_SpecificStarLV_lower <= SingletonClass<PlayerData2>.Singleton.TotalStar && SingletonClass<PlayerData2>.Singleton.TotalStar <= rc.m_SpecificStarLV_upper)
            SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.RacePlazaCar, 0.1f, false);
        else if (rc.m_SpecificStarLV_lower == -1 && rc.m_SpecificStarLV_upper == -1)
            SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.RacePlazaCar, 0.1f, false);
        else if (rc.m_SpecificStarLV_lower == rc.m_SpecificStarLV_upper && SingletonClass<PlayerData2>.Singleton.TotalStar > rc.m_SpecificStarLV_lower)      // 没有上限
            SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.RacePlazaCar, 0.1f, false);
        else
        {
            UILogicPromptMsg.OnConfirm = ClosePrompsWindow;
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_LEVEL_NOT_FIT,
                rc.m_SpecificStarLV_upper.ToString(),
                (rc.m_SpecificStarLV_upper - SingletonClass<PlayerData2>.Singleton.TotalStar).ToString(),
                  string.Empty, string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Only confirm closes the prompt and re-arms the next button; otherwise the prompt and its
    /// handler stay in place.
    /// </summary>
    void ClosePrompsWindow(bool isConfirm)
    {
        if (isConfirm)
        {
            UILogicPromptMsg.OnConfirm = null;
            UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            UIProxy.Inst.RaceRank_ResetClickNext();
        }
    }

    /// <summary>
    /// Requests the rank list again directly, without the wait that SendRequests adds.
    /// </summary>
    void UpdateData()
    {
        StartCoroutine(SendRankListRequest());
    }

    /// <summary>
    /// Confirm handler of the update prompt. Whichever button is pressed, it closes the prompt and
    /// returns to the main menu.
    /// </summary>
    void BackToMenu(bool isConfirm)
    {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.MainMenu, 0.1f, false);

    }
}
