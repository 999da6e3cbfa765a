/*
 * Runs the global race menu: when enabled it fetches race data from the server, merges it with the
 * locally saved race list, claims season rewards for races the server no longer lists, then builds
 * the menu UI. SendGetRaceDataRequest drives this as a coroutine that polls GlobalRaceReciever
 * each frame, and GetSeasonRaceReward is its per-race server callback. Earned rewards queue in
 * m_GotRewardsInfo, and Update shows them one prompt at a time once results are done.
 * OnConfirmReward grants each reward through SetRewardToPlayer. Choosing a stage either starts a
 * stage-data download or moves to the ranking state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds what one reward prompt shows: the rank reached, the grade the server returned, the race
/// title and the matched reward entry.
/// </summary>
public class RewardMsgBoxContent
{
    public int m_Rank;
    public float m_Time;
    public string m_Title;
    public Reward m_Reward;

    public RewardMsgBoxContent(int rank, float time, string title, Reward r)
    {
        m_Rank = rank;
        m_Time = time;
        m_Reward = r;
        m_Title = title;
    }
}

/// <summary>
/// Drives the global race menu's data flow, reward prompts and stage selection, keeping its
/// progress in the flags declared below.
/// </summary>
public class RaceMenu : MonoBehaviour
{
    private ArkClient.DataHandler m_commandCallback;

    /// <summary>
    /// Starts at -1, so the first CurStage assignment of any other value writes through to
    /// PlayerRunTimeData.
    /// </summary>
    private int m_curStage = -1;

    /// <summary>
    /// The setter touches PlayerRunTimeData.SelectedTa only when the value actually changes, so
    /// assigning the same stage twice writes nothing.
    /// </summary>
    private int CurStage
    {
        get
        {
            return m_curStage;
        }
        set
        {
            if (value != m_curStage)
            {
                m_curStage = value;
                SingletonClass<PlayerRunTimeData>.Singleton.SelectedTa = m_curStage;
            }
        }
    }
    /// <summary>
    /// Set just before each checkEventRank call so that GetSeasonRaceReward knows which race's
    /// reward list and title to use.
    /// </summary>
    private RaceContent m_currentRaceContent;
    /// <summary>
    /// Queue of earned reward prompts, consumed from the end, so the last one added is shown first.
    /// </summary>
    private List<RewardMsgBoxContent> m_GotRewardsInfo;

    void Start()
    {
        SRConfig.getInstance().CurModeType = Common.GameModeType.TA;
        SRConfig.getInstance().CurPlayMode = Common.PlayMode.Ta;
    }

    /// <summary>
    /// Written by GetSeasonRaceReward and read by SendGetRaceDataRequest right after the rank check
    /// finishes. False means the race is kept in the saved file.
    /// </summary>
    private bool m_getRewardSuccess;
    /// <summary>
    /// Starts true so Update shows nothing until GetSeasonRaceReward queues a reward and clears it.
    /// </summary>
    private bool m_clickRewardConfirm = true;
    /// <summary>
    /// Keeps reward prompts from appearing before the merge, save and menu init in
    /// SendGetRaceDataRequest are done.
    /// </summary>
    private bool m_isEndOfCalculateResults;

    void Update()
    {
        // Shows at most one prompt per pending entry: setting the flag true stops repeats on later
        // frames, and OnConfirmReward clears it again so the next entry appears.
        if (m_GotRewardsInfo != null && m_GotRewardsInfo.Count > 0 && m_clickRewardConfirm == false && m_isEndOfCalculateResults)
        {
            m_clickRewardConfirm = true;
            UILogicPromptMsg.OnConfirm = this.OnConfirmReward;
            UIProxy.Inst.Msg_SetGlobalRaceRewardMsg(m_GotRewardsInfo[m_GotRewardsInfo.Count - 1]);
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_GLOBAL_RACE_REWARD, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Builds the menu after the data merge, then restores the last selected stage page from
    /// PlayerRunTimeData.
    /// </summary>
    private void RaceMenuInit()
    {
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

        SingletonMonoBehaviour<UIMenuUnit>.Singleton.RaceMenu.SetActive(true);
        UIProxy.Inst.Race_SetGlobalRaceMenu();
        UIProxy.Inst.Race_Init();

        // Reads SelectedTa back through the property, so the write-back in the setter stores the
        // same value.
        CurStage = SingletonClass<PlayerRunTimeData>.Singleton.SelectedTa;
        UIProxy.Inst.Race_SetPage(CurStage);
    }

    /// <summary>
    /// Grants the reward shown (the last queue entry) and then removes it. A false answer leaves
    /// the entry and flag as they are.
    /// </summary>
    private void OnConfirmReward(bool isConfirm)
    {
        if (isConfirm)
        {
            UILogicPromptMsg.OnConfirm = null;
            UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

            // Clearing the flag before the entry is removed lets Update show the next queued
            // reward on a later frame, while the queue is not empty.
            m_clickRewardConfirm = false;
            SetRewardToPlayer(m_GotRewardsInfo[m_GotRewardsInfo.Count - 1].m_Reward, m_GotRewardsInfo[m_GotRewardsInfo.Count - 1].m_Rank);
            m_GotRewardsInfo.RemoveAt(m_GotRewardsInfo.Count - 1);
        }
    }

    /// <summary>
    /// Called for any answer to the no-internet prompt; it clears the callback and returns to the
    /// main menu.
    /// </summary>
    private void OnConfirmNoInternet(bool isConfirm)
    {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.MainMenu, 0.0f, false);
    }

    /// <summary>
    /// Each enable restarts the whole fetch: the receive state is reset to UNRECIEVE so the
    /// coroutine requests fresh data, and prompts are blocked until it finishes.
    /// </summary>
    void OnEnable()
    {
        // These listeners are removed in OnDisable with the same delegates, which keeps them
        // paired across enable cycles.
        Messenger.AddListener<int>("SelectRaceMenuStage", this.SelectRaceMenuStage);
        Messenger.AddListener("StageDataDownloadDone", this.RefreshUI);

        SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_RecieveRaceState = DataRecieveState.UNRECIEVE;
        m_isEndOfCalculateResults = false;

        StartCoroutine(SendGetRaceDataRequest());

        SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode = (int)PlayerRunTimeData.GAMEMODE.GM_GLOBAL_RACE;
    }

    void RefreshUI()
    {
        UIProxy.Inst.Race_SetGlobalRaceMenu();
    }

    /// <summary>
    /// If an update is flagged and a URL is known, shows the update prompt once, clearing
    /// m_needUpdate, then waits while m_hasMainMenuUpdateShown stays true. Otherwise it waits for
    /// the client's version check.
    /// </summary>
    private IEnumerator CheckUpade()
    {
        if (SingletonClass<PlayerRunTimeData>.Singleton.m_needUpdate == true && SingletonClass<PlayerRunTimeData>.Singleton.m_updateURL != string.Empty)
        {
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_PLEASE_UPDATE, "ver " + SingletonClass<PlayerRunTimeData>.Singleton.m_updateVer,
            string.Empty, string.Empty, string.Empty, string.Empty);
            UILogicPromptMsg.OnConfirm = SingletonMonoBehaviour<SRMGameClient>.Singleton.CheckUpdateGame;

            SingletonClass<PlayerRunTimeData>.Singleton.m_needUpdate = false;
            while (SingletonClass<PlayerRunTimeData>.Singleton.m_hasMainMenuUpdateShown == true)
            {
                yield return null;
            }
        }
        else
        {
            yield return StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.CheckUpdateVer());
        }
    }

    /// <summary>
    /// Waits for the update check, then polls each frame. Once data is RECIEVED it merges, saves
    /// and initialises the menu. In the UNRECIEVE state it runs the fetch. If the client is
    /// disconnected it shows the no-internet prompt and stops.
    /// </summary>
    private IEnumerator SendGetRaceDataRequest()
    {
        yield return StartCoroutine(CheckUpade());

        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CONNECTING, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

        while (true)
        {
            if (SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_RecieveRaceState == DataRecieveState.RECIEVED)
            {
                List<RaceContent> grcs = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.m_RaceContents;
                List<RaceContent> failedSeasonRewardRaces = new List<RaceContent>();

                GlobalRaceContents grcCurrent = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents;
                // The file holds the race list saved on a previous visit. It may be null, and then
                // there is nothing to merge or claim.
                GlobalRaceContents grcFile = GlobalRaceContents.Load();
                if (grcFile != null)
                {
                    foreach (RaceContent rc in grcFile.m_RaceContents)
                    {

                        // A saved race still on the server keeps its record. It stays new only if
                        // both saved flags are set, so a race once entered is never marked new
                        // again.
                        int raceIndex = grcCurrent.HasRaceContent(rc.m_RankListID);
                        if (raceIndex >= 0)
                        {
                            grcCurrent.m_RaceContents[raceIndex].m_IsNew = rc.m_IsNotEntered && rc.m_IsNew;
                            grcCurrent.m_RaceContents[raceIndex].m_Record = rc.m_Record;
                        }
                        else
                        {
                            // A saved race missing from the server's list is treated as finished:
                            // its rank is checked for a season reward, and its ghost data is
                            // deleted whether or not the claim worked.
                            m_currentRaceContent = rc;
                            // The coroutine waits for the server reply; GetSeasonRaceReward sets
                            // m_getRewardSuccess and may queue reward prompts before the next line
                            // reads the flag.
                            yield return StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.checkEventRank(rc.m_RankListID, GetSeasonRaceReward));
                            if (m_getRewardSuccess == false)
                            {
                                failedSeasonRewardRaces.Add(rc);
                            }
                            else
                            {
                                yield return StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.updateReward(rc.m_RankListID));
                            }
                            GhostDataBase.DeleteGhostDataBase(rc.m_RankListID);
                        }
                    }
                }

                // Races whose claim failed are added after the server's races in the saved file,
                // so the next visit finds them missing from the server again and retries.
                // Otherwise the server list is saved as is.
                if (failedSeasonRewardRaces.Count > 0)
                {
                    GlobalRaceContents grcTemp = new GlobalRaceContents();
                    grcTemp.m_CurSelectRaceContentIdx = grcCurrent.m_CurSelectRaceContentIdx;
                    for (int i = 0; i < grcCurrent.m_RaceContents.Count; ++i)
                    {
                        grcTemp.m_RaceContents.Add(grcCurrent.m_RaceContents[i]);
                    }
                    foreach (RaceContent rc in failedSeasonRewardRaces)
                    {
                        grcTemp.m_RaceContents.Add(rc);
                    }
                    grcTemp.Save();
                }
                else
                {
                    grcCurrent.Save();
                }
                RaceMenuInit();
                // Set only after the save and menu init, so Update can start showing queued
                // rewards from here on.
                m_isEndOfCalculateResults = true;
                break;
            }

            // The RECIEVED check above runs first, so a fetch that completes is handled on the
            // next pass of the loop.
            if (SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_RecieveRaceState == DataRecieveState.UNRECIEVE)
            {
                yield return StartCoroutine(SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.GetRaceData());
            }
            else if (SingletonMonoBehaviour<SRMGameClient>.Singleton.m_clientState == SRMGameClient.ClientState.DISCONNECT)
            {
                UILogicPromptMsg.OnConfirm = OnConfirmNoInternet;
                UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_INTERNET, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Server callback for a rank check. It starts by assuming failure. An error marks the client
    /// disconnected and returns before the save. Missing result, reward or rank fields, or a
    /// still-active race, also leave the claim failed.
    /// </summary>
    void GetSeasonRaceReward(string ark_type, int ark_status, JSONObject ark_data, string serialNum, string errorMsg)
    {
        m_getRewardSuccess = false;
        if (errorMsg != null)
        {
            Debuger.LogWarning(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));

            SingletonMonoBehaviour<SRMGameClient>.Singleton.m_clientState = SRMGameClient.ClientState.DISCONNECT;
            SingletonMonoBehaviour<SRMGameClient>.Singleton.requestSccess = false;

            // The game is not connected to the server.
            return;
        }

        // A token-expired message asks the client to refresh, but processing of this reply still
        // continues.
        if (ark_data.ToString().Contains("Error: Token has expired on"))
        {
            Debuger.LogWarning("Refresh!!");
            SingletonMonoBehaviour<SRMGameClient>.Singleton.Refresh();
        }

        // A nonzero cmd_status is only broadcast; it does not stop the reply from being read.
        if (ark_data.HasField("cmd_status") && (int)ark_data.GetField("cmd_status").n != 0)
        {
            Messenger.Broadcast("Command_Error");
        }

        if (ark_data.HasField("cmd_data"))
        {
            Debuger.Log("cmd_type:" + ark_data.GetField("cmd_type").str + "\ncmd_data: " + ark_data.GetField("cmd_data").print());

            if (!ark_data.GetField("cmd_data").HasField("result"))
            {
                Debuger.LogWarning("Server didn't return a result");
                return;
            }
            if (ark_data.GetField("cmd_data").GetField("result").HasField("still_active"))
            {
                Debuger.Log("The race not closed yet");
                return;
            }
            if (!ark_data.GetField("cmd_data").GetField("result").HasField("reward"))
            {
                Debuger.Log("Server database no reward record");
                return;
            }

            // Success is set whenever rank is present, even when nothing is queued, for example a
            // rank of -1 or a true reward flag. The race is then dropped from the saved list.
            if (ark_data.GetField("cmd_data").GetField("result").HasField("rank") == true)
            {
                int rank = (int)ark_data.GetField("cmd_data").GetField("result").GetField("rank").n;
                bool getReward = ark_data.GetField("cmd_data").GetField("result").GetField("reward").b;

                if (rank != -1 && getReward == false)
                {
                    List<Reward> rewardList = m_currentRaceContent.m_seasonGameRewards;
                    float time = (float)ark_data.GetField("cmd_data").GetField("result").GetField("grade").n;

                    if (m_GotRewardsInfo == null)
                        m_GotRewardsInfo = new List<RewardMsgBoxContent>();

                    // Bounds are inclusive, and every matching entry is queued. For example, with
                    // rank 3, entries covering 1..3 and 3..10 both match and give two prompts.
                    for (int i = 0; i < rewardList.Count; ++i)
                    {
                        if (rewardList[i].m_Condition.m_Threshold_LowBound <= rank &&
                        rank <= rewardList[i].m_Condition.m_Threshold_UpperBound)
                        {
                            m_clickRewardConfirm = false;
                            m_GotRewardsInfo.Add(new RewardMsgBoxContent(rank, time, m_currentRaceContent.m_Title, rewardList[i]));
                        }
                    }
                }
                m_getRewardSuccess = true;
            }
        }

        // Reached only when no early return happened, so failed or incomplete replies do not save
        // player data here.
        SingletonClass<PlayerData2>.Singleton.Save();
    }

    /// <summary>
    /// Applies one reward to PlayerData2 and saves. Currency, ticket and heart amounts are added
    /// only when positive, and each coin, diamond and item gain is recorded for stats.
    /// </summary>
    void SetRewardToPlayer(Reward reward, int rank)
    {
        if(reward.m_Coin > 0)
        {
            SingletonClass<PlayerData2>.Singleton.Coin += reward.m_Coin;
            SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyGainFromGlobalContestReward(reward.m_Coin);
        }
        if(reward.m_Diamond > 0)
        {
            SingletonClass<PlayerData2>.Singleton.Diamond += reward.m_Diamond;
            SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondGainFromGlobalContestReward(reward.m_Diamond);
        }
        if(reward.m_Ticket > 0)
        {
            SingletonClass<PlayerData2>.Singleton.RentMotorTicket += reward.m_Ticket;
        }
        if(reward.m_Heart > 0)
        {
            SingletonClass<PlayerData2>.Singleton.Heart += reward.m_Heart;
        }
        // A motor not yet enabled is unlocked. One already enabled is paid back at its shop price
        // in diamonds or gold. Price types other than these two give nothing.
        if(reward.m_Motors.Count > 0)
        {
            for(int i = 0; i < reward.m_Motors.Count; ++i)
            {
                if(SingletonClass<PlayerData2>.Singleton.Motors[reward.m_Motors[i]].Status != PlayerMotor.State.Enable)
                {
                    SingletonClass<PlayerData2>.Singleton.Motors[reward.m_Motors[i]].Status = PlayerMotor.State.Enable;
                }
                else
                {
                    if (SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(reward.m_Motors[i]).priceType == TypeOfPrice.Diamond)
                    {
                        int compensationPrice = SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(reward.m_Motors[i]).price;
                        SingletonClass<PlayerData2>.Singleton.Diamond += compensationPrice;
                        SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondGainFromGlobalContestReward(compensationPrice);
                    }
                    else if (SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(reward.m_Motors[i]).priceType == TypeOfPrice.Gold)
                    {
                        int compensationPrice = SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(reward.m_Motors[i]).price;
                        SingletonClass<PlayerData2>.Singleton.Coin += compensationPrice;
                        SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyGainFromGlobalContestReward(compensationPrice);
                    }
                }
            }
        }
        // Suits are indexed by id: a locked suit is unlocked at level 0, and an owned one is paid
        // back at its shop price, the same way as motors.
        if(reward.m_Suits.Count > 0)
        {
            for(int i = 0; i < reward.m_Suits.Count; ++i)
            {
                if (SingletonClass<PlayerData2>.Singleton.Suits[reward.m_Suits[i]] == false)
                {
                    SingletonClass<PlayerData2>.Singleton.Suits[reward.m_Suits[i]] = true;
                    SingletonClass<PlayerData2>.Singleton.SuitsLv[reward.m_Suits[i]] = 0;
                    // Only suit id 4 triggers the top menu red-tip refresh.
                    if(reward.m_Suits[i] == 4)
                    {
                        UIProxy.Inst.TOP_RefreshTopMenuRedTip();
                    }
                    SingletonClass<GamePlayRecorder>.Singleton.RecordSuitStatus(reward.m_Suits[i], 1);
                }
                else
                {
                    if (SingletonClass<GameConfig>.Singleton.Plaza.suits[reward.m_Suits[i]].priceType == TypeOfPrice.Diamond)
                    {
                        int compensationPrice = SingletonClass<GameConfig>.Singleton.Plaza.suits[reward.m_Suits[i]].price;
                        SingletonClass<PlayerData2>.Singleton.Diamond += compensationPrice;
                        SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondGainFromGlobalContestReward(compensationPrice);
                    }
                    else if (SingletonClass<GameConfig>.Singleton.Plaza.suits[reward.m_Suits[i]].priceType == TypeOfPrice.Gold)
                    {
                        int compensationPrice = SingletonClass<GameConfig>.Singleton.Plaza.suits[reward.m_Suits[i]].price;
                        SingletonClass<PlayerData2>.Singleton.Coin += compensationPrice;
                        SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyGainFromGlobalContestReward(compensationPrice);
                    }
                }
            }
        }
        if(reward.m_Items.Count > 0)
        {
            for(int i = 0; i < reward.m_Items.Count; ++i)
            {
                RaceRewardItem item = reward.m_Items[i];
                // Items with a zero or negative amount are skipped, and ids outside 0..4 fall
                // through the switch with no effect.
                if(item.m_amount > 0)
                {
                    switch (item.m_id)
                    {
                        case 0://SpeedCoefficient
                            SingletonClass<PlayerData2>.Singleton.Item.StartAccelerationNum += item.m_amount;
                            SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromGlobalContestReward(0, item.m_amount);
                            break;

                        case 1://SpeedEnhanced
                            SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhancedNum += item.m_amount;
                            SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromGlobalContestReward(1, item.m_amount);
                            break;

                        case 2://IncreaseBoostCount
                            SingletonClass<PlayerData2>.Singleton.Item.IncreaseBoostCountNum += item.m_amount;
                            SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromGlobalContestReward(2, item.m_amount);
                            break;

                        case 3://BoostEnhanced
                            SingletonClass<PlayerData2>.Singleton.Item.BoostEnhancedNum += item.m_amount;
                            SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromGlobalContestReward(3, item.m_amount);
                            break;

                        case 4://ProtectiveCover
                            SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCoverNum += item.m_amount;
                            SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromGlobalContestReward(4, item.m_amount);
                            break;
                    }
                }
            }
        }

        SingletonClass<PlayerData2>.Singleton.Save();
    }

    /// <summary>
    /// The null check guards the UI lookup when the menu singleton is no longer present. Listener
    /// removal always runs.
    /// </summary>
    void OnDisable()
    {
        if (SingletonMonoBehaviour<UIMenuUnit>.Singleton != null)
        {
            SingletonMonoBehaviour<UIMenuUnit>.Singleton.RaceMenu.SetActive(false);
        }

        Messenger.RemoveListener<int>("SelectRaceMenuStage", this.SelectRaceMenuStage);
        Messenger.RemoveListener("StageDataDownloadDone", this.RefreshUI);
    }

    /// <summary>
    /// Saves player data when the menu is destroyed, in addition to the saves after each reward
    /// claim.
    /// </summary>
    void OnDestroy()
    {
        SingletonClass<PlayerData2>.Singleton.Save();
    }

    /// <summary>
    /// Ignored while the client is disconnected. Otherwise it selects the race, sets the stage
    /// scene and either requests the stage data download or moves to the ranking state after a 0.5
    /// second delay.
    /// </summary>
    private void SelectRaceMenuStage(int idx)
    {
        if (SingletonMonoBehaviour<SRMGameClient>.Singleton.m_clientState == SRMGameClient.ClientState.DISCONNECT)
        {
            return;
        }

        SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.m_CurSelectRaceContentIdx = idx;

        SRConfig.getInstance().CurStage = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent().m_Race.m_Scene;
        Debuger.Log("CurStage " + SRConfig.getInstance().CurStage);

        SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");

        var nStage = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent().m_Race.m_Scene;
        Debug.Log("scene : " + nStage);
        // Maps the scene number to a download flag slot. For example, scene 6 gives index 2, and
        // scenes 0 and 1 give -1, which skips the download check and goes straight to ranking.
        int index = nStage / 2 - 1;
        if (index >= 0 && SingletonClass<PlayerData2>.Singleton.DownloadFlags[index] == false)
        {
            SingletonMonoBehaviour<SRMGameClient>.Singleton.CheckDownloadStageData(true);
        }
        else
        {
            SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.RaceRanking, 0.5f, false);
        }
    }

    /// <summary>
    /// Plays the button sound and clears the pending confirm callback before the prompt call.
    /// </summary>
    private void ComfirmCantConnect(bool isDownload)
    {
        SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
    }

}
