/*
 * Runs one global time-attack race from loading to results as a per-frame state machine. Update
 * dispatches on ModeState, and every state change passes through OnChangeModeState, which runs
 * entry actions and resets the shared m_time timer that the countdown, reward and wait states
 * measure against. Entering Reward grants the single-game rewards whose conditions the finished
 * run meets, fills the results UI and records play statistics. After a new local record the grade
 * is uploaded, possibly after a nickname prompt, and the server's reply reaches UploadingFininsh
 * through a Messenger message. Prompt callbacks registered on UILogicPromptMsg, not Update, move
 * the flow on from the waiting states, and most paths end in Exit, which updates race counters and
 * shows the continue UI.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Unity calls Awake, OnEnable, Start, Update, FixedUpdate, OnDisable and OnDestroy on this
/// component; subclasses add per-frame race logic by overriding StateRun and can use the protected
/// ghost list and references.
/// </summary>
public class BaseRaceMode : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Results slots are indexed 0 to 3; reward kinds beyond the first four non-zero totals are
    /// still granted but get no slot.
    /// </summary>
    const int m_MaxShowInstanceRewardUINum = 4; // show first something instance reward to HUD at results UI.

    bool m_pause = false;
    /// <summary>
    /// Ghost objects in the same order as RivalsData. updateGhostIcon reads entries 0 up to
    /// m_realGhostNum - 1, so the list must hold at least that many.
    /// </summary>
    protected System.Collections.Generic.List<UnityEngine.GameObject> m_ghostList = new System.Collections.Generic.List<UnityEngine.GameObject>();		//ghost
    protected System.Collections.Generic.List<int> m_ghostIdx = new System.Collections.Generic.List<int>();
    /// <summary>
    /// All state writes should go through this property so that the entry actions and the timer
    /// reset in OnChangeModeState run.
    /// </summary>
    protected State ModeState
    {
        get
        {
            return m_state;
        }
        set
        {
            // Assigning the current state again does nothing: no entry actions run and m_time
            // keeps counting.
            if (m_state != value)
            {
                // The handler runs before the field is stored, so inside it m_state still reports
                // the previous state.
                this.OnChangeModeState(m_state, value);
                m_state = value;
            }
        }
    }

    public bool getIsInRunState()
    {
        if (this.ModeState == State.Run)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Messenger events are handled only while this component is enabled; the resume and retry
    /// buttons and the rank-upload reply all arrive this way.
    /// </summary>
    private void OnEnable()
    {
        Messenger.AddListener("ClickExitResume", ClickExitResume);
        Messenger.AddListener("ClickExitRetry", ClickExitRetry);
        Messenger.AddListener<JSONObject>("RankUploadSucess", UploadingFininsh);
    }

    
    /// <summary>
    /// Each listener added in OnEnable is removed here with the same name and handler, so disabling
    /// and re-enabling does not subscribe twice.
    /// </summary>
    private void OnDisable()
    {
        Messenger.RemoveListener("ClickExitResume", ClickExitResume);
        Messenger.RemoveListener("ClickExitRetry", ClickExitRetry);
        Messenger.RemoveListener<JSONObject>("RankUploadSucess", UploadingFininsh);
    }

    /// <summary>
    /// Starts at Non, which Update ignores, so nothing runs per frame until the state is set to
    /// Loading or another handled value. SerializeField shows this private field in the Inspector.
    /// </summary>
    [SerializeField]
    State m_state = State.Non;
    /// <summary>
    /// Latched by StateUpload so that its body runs only on the first frame in Upload; this private
    /// flag is never cleared in this class.
    /// </summary>
    private bool m_uploadingGrade = false;

    protected bool m_release = false;
    /// <summary>
    /// Countdown step counter for State321Go: 0 before '3', then 1, 2 and 3. Each step fires only
    /// when the counter holds its expected value.
    /// </summary>
    protected int m_ready321Go = 0;
    protected RaceData m_raceDataRef;
    protected EventMgr m_eventMgrRef;
    protected GhostSys m_ghostSysRef;
    /// <summary>
    /// Seconds accumulated in Update while not paused and reset to zero on every state change, so
    /// it measures time spent in the current state.
    /// </summary>
    protected float m_time = 0.0f;
    protected SRConfig m_srConfigRef;
    /// <summary>
    /// Keeps StateLose from running its body more than once.
    /// </summary>
    protected bool m_isInLoseProc = false;
    /// <summary>
    /// Set in Awake to the current race's single-game reward list. It is the same list object as
    /// the race content's, not a copy.
    /// </summary>
    private List<Reward> m_gameRewards = null;
    /// <summary>
    /// Update runs one handler per value; Non has no case and does no per-frame work.
    /// </summary>
    protected enum State
    {
        Loading,
        CheckOperating,
        Ready,
        Start,
        Run,
        Reward,
        Exit,
        Upload,
        WaitClick,
        Lose,
        Non,
        EnterPhone,
        CheckRaceTimeOut,
    }

    #region -- @ run configuration ---
    /// <summary> run interface that any modes need use. </summary>
    void Awake()
    {
        //---------------check
        RaceContent raceCtn = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent();
        // Each entry cost is recorded only when it is positive. Coin and diamond costs are also
        // added to separate global-race spending totals, while the heart cost is recorded only as
        // an attend cost.
        if (raceCtn.m_HeartCost > 0)
        {
            SingletonClass<GamePlayRecorder>.Singleton.RecordGlobalRaceAttendCost((int)GamePlayRecorder.ItemType.HEART, raceCtn.m_HeartCost);
        }
        if (raceCtn.m_CoinCost > 0)
        {
            SingletonClass<GamePlayRecorder>.Singleton.RecordGlobalRaceAttendCost((int)GamePlayRecorder.ItemType.COIN, raceCtn.m_CoinCost);
            SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyCostInGlobalRace(raceCtn.m_CoinCost);
        }
        if (raceCtn.m_DiamondCost > 0)
        {
            SingletonClass<GamePlayRecorder>.Singleton.RecordGlobalRaceAttendCost((int)GamePlayRecorder.ItemType.DIAMOND, raceCtn.m_DiamondCost);
            SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondCostInGlobalRace(raceCtn.m_DiamondCost);
        }

        //---------------peer var. 
        m_srConfigRef = SRConfig.getInstance();
        m_raceDataRef = SingletonClass<RaceData>.Singleton;
        // EventMgr is looked up on this same GameObject, so the mode expects one there; countdown
        // and finish events go through it.
        m_eventMgrRef = this.GetComponent<EventMgr>();
        m_ghostSysRef = GhostSys.getInstance();

        // With the debug ghost test off, the ghost race is initialised and its path loaded, and
        // each ghost slot gets its physics manager type and rollover state set. With the test on,
        // only the initialisation runs.
        if (!SingletonMonoBehaviour<DebugConfig>.Singleton.m_TestGhost)
        {
            this.settingGhost();

            // Slots run from 1 to m_realGhostNum inclusive, so index 0 is left unchanged;
            // elsewhere in this class index 0 is the player's object (CurObjs[0], getCarPlace(0)).
            for (int i = 1; i <= SingletonClass<StageData>.Singleton.m_realGhostNum; i++)
            {
                PhysicsInterface.setPhyMgrType(i, 1);
                PhysicsInterface.setRolloverState(12, i);
            }
        }
        else
        {
            m_ghostSysRef.raceInitial(0, 1);
        }

        //---------------@check race result if player join TA today.
        SingletonClass<PlayerData2>.Singleton.IsPlayedTaToday = true;

        //---------------@initial gifts user get in this game.
        SetRewardContent(SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent().m_singleGameRewards);
    }

    /// <summary>
    /// The left-side total-time readout is hidden for this mode.
    /// </summary>
    void Start()
    {
        UIProxy.Inst.HUD_SetTotalTimeAtLeftSide(false, 0);
    }

    

    /// <summary>
    /// Runs one state handler per frame, each given the frame's delta. A handler may change
    /// ModeState, and the new state's handler first runs on the next frame.
    /// </summary>
    void Update()
    {
        // While paused, neither the state machine nor m_time advances.
        if (m_pause)
            return;

        // m_time is increased before dispatch, so a handler that checks m_time > 1f sees a time
        // that includes this frame.
        m_time += UnityEngine.Time.deltaTime;
        switch (this.ModeState)
        {
            case State.CheckOperating:
                this.StateCheckOperating();
                break;
            case State.Loading:
                this.StateLoading(UnityEngine.Time.deltaTime);
                break;
            case State.Ready:
                this.State321Go(UnityEngine.Time.deltaTime);
                break;
            case State.Start:
                this.StateStart(UnityEngine.Time.deltaTime);
                break;
            case State.Run:
                this.StateRun(UnityEngine.Time.deltaTime);
                break;
            case State.Reward:
                this.StateReward(UnityEngine.Time.deltaTime); 
                break;
            case State.CheckRaceTimeOut:
                this.StateCheckRaceTimeOut(UnityEngine.Time.deltaTime);
                break;
            case State.Upload:
                this.StateUpload(UnityEngine.Time.deltaTime); 
                break;
            case State.WaitClick:
                this.StateWaitClick(UnityEngine.Time.deltaTime); 
                break;
            case State.Exit:
                this.StateExit(UnityEngine.Time.deltaTime); 
                break;
            case State.Lose:
                this.StateLose(); 
                break;
            case State.EnterPhone:
                this.StateEnterPhone();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The race simulation is stepped at the fixed rate only in Run and Reward, so it keeps
    /// stepping after the finish until Reward is left.
    /// </summary>
    void FixedUpdate()
    {
        if (this.ModeState == State.Run || this.ModeState == State.Reward)
        {
            SRGSInterface.SRGS_update(UnityEngine.Time.fixedDeltaTime);
        }
    }

    /// <summary>
    /// Stores the list reference that the Reward entry pass iterates. A null list disables reward
    /// granting, including in-game money.
    /// </summary>
    void SetRewardContent(List<Reward> rewards)
    {
        m_gameRewards = rewards;
    }
    /// <summary>
    /// Produces the value that a reward condition's bounds are tested against. LocalRankAward gives
    /// the player's place, or -1 when there are no ghosts; RankUpAward and ScoreAward give m_time
    /// in whole milliseconds; AttendAward gives 1; any other type gives 0.
    /// </summary>
    int GetScoreAccordingToTheType(RewardCondition.ConditionType rc)
    {
        int score = 0;
        switch (rc)
        {
            case RewardCondition.ConditionType.LocalRankAward:
                if (SingletonClass<StageData>.Singleton.m_realGhostNum <= 0)
                {
                    score = -1;
                }
                else
                {
                    score = (int)TriggerInterface.getCarPlace(0);
                }
                break;
            case RewardCondition.ConditionType.RankUpAward:
                // Called while entering Reward, before OnChangeModeState resets m_time, so this is
                // the time since the previous state change. The cast truncates: 65.5 s gives
                // 65500.
                score = (int)(m_time * 1000f);
                break;
            case RewardCondition.ConditionType.ScoreAward:
                score = (int)(m_time * 1000f);
                break;
            case RewardCondition.ConditionType.AttendAward:
                score = 1;
                break;
        }
        return score;
    }

    /// <summary> change mode situation to what. </summary>
    /// <param name="fromState"> the state you are from </param>
    /// <param name="toState"> to what state you will change to </param>
    void OnChangeModeState(State fromState, State toState)
    {
        // Entry actions keyed on the new state; states without a case only get the m_time reset
        // below.
        switch (toState)
        {
            case State.Ready: //before we start about 0.5 sec.
                
                // Before 3、2、1 , set car physics state !!
                PhysicsInterface.standingStart(0);
                // The load-end event is signalled after standingStart has been applied to car 0.
                m_eventMgrRef.loadEnd();
                break;
            case State.Start: //while 321 start and count up playing.
                
                // Player data is saved when the countdown ends and the race begins.
                SingletonClass<PlayerData2>.Singleton.Save();
                break;
            case State.Reward: //after car hit goal point and goto finish state. 
                // Directly Get Reward. 
                
                if (SingletonClass<PlayerData2>.Singleton.DailyMissionProgress[1] < SingletonClass<GameConfig>.Singleton.DailyMission.m_dailyMission[1].m_maxValue)
                    SingletonClass<PlayerData2>.Singleton.DailyMissionProgress[1]++;
                

                // Any exception in granting, UI or statistics is logged and StateExit runs, so the
                // race counters still update and the continue UI appears. Rewards already added
                // before the throw are kept.
                try
                {
                    m_eventMgrRef.goTAFinish();
                    // Boost is disabled at the finish; State321Go enables it at 'go'.
                    SingletonMonoBehaviour<RaceCore>.Singleton.CanBoost = false;

                    // Stays 0 unless this run set a new local record, in which case it is the
                    // run's time, so the best-time field shows a formatted 0 otherwise.
                    float bestRecord = 0f;
                    //Check NewRecordLocal
                    if (m_raceDataRef.m_result == RaceData.RaceResult.NewRecordLocal)
                    {
                        UIProxy.Inst.Results_ShowNewRecord(true);
                        bestRecord = m_raceDataRef.m_gameTime;
                    }
                    

                    int totalMoneyInGame = SingletonClass<PlayerRunTimeData>.Singleton.TotalInGameMoneyReward;
                    int get_coin_num = 0;
                    int get_diamond_num = 0;
                    int get_heart_num = 0;
                    int get_ticket_num = 0;
                    int get_accelerationNum_num = 0;
                    int get_accelerationEnhancedNum_num = 0;
                    int get_boostEnhancedNum_num = 0;
                    int get_protectiveCoverNum_num = 0;
                    // With no reward list, neither in-game money nor any reward is granted and no
                    // reward slots are filled.
                    if (m_gameRewards != null)
                    {
                        // Money picked up during the race is credited first and counts toward the
                        // coin total shown.
                        if (totalMoneyInGame > 0)
                        {
                            SingletonClass<PlayerData2>.Singleton.Coin += totalMoneyInGame;
                            SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyGainFromGlobalContest(totalMoneyInGame);
                            get_coin_num += totalMoneyInGame;
                        }

                        // Each reward is checked on its own, so when several rewards match, all of
                        // them pay out and their amounts add up per kind.
                        for (int i = 0; i < m_gameRewards.Count; i++)
                        {
                            
                            int score = GetScoreAccordingToTheType(m_gameRewards[i].m_Condition.m_conditionType);

                            // Before the bound check, RankUpAward conditions are adjusted through
                            // ModifyThresholdBound with m_RankBeforeMeScore, and the resulting
                            // bounds are logged.
                            if (m_gameRewards[i].m_Condition.m_conditionType == RewardCondition.ConditionType.RankUpAward)
                            {
                                m_gameRewards[i].m_Condition.ModifyThresholdBound(0, SingletonClass<PlayerRunTimeData>.Singleton.m_RankBeforeMeScore);
                                Debuger.Log("Reward bound : " + m_gameRewards[i].m_Condition.m_Threshold_LowBound + " ~ " + m_gameRewards[i].m_Condition.m_Threshold_UpperBound);
                            }

                            // Both bounds are inclusive. With bounds 1 to 3, a LocalRankAward
                            // score of 3 matches and 4 does not; the -1 score of a race without
                            // ghosts matches only if the low bound is at most -1.
                            if (m_gameRewards[i].m_Condition.m_Threshold_LowBound <= score && score  <= m_gameRewards[i].m_Condition.m_Threshold_UpperBound)
                            {
                                if (m_gameRewards[i].m_Coin > 0)
                                {
                                    SingletonClass<PlayerData2>.Singleton.Coin += m_gameRewards[i].m_Coin;
                                    SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyGainFromGlobalContest(m_gameRewards[i].m_Coin);
                                    SingletonClass<GamePlayRecorder>.Singleton.GetCurInGameEvent().coin += m_gameRewards[i].m_Coin;
                                    get_coin_num += m_gameRewards[i].m_Coin;
                                }
                                if (m_gameRewards[i].m_Diamond > 0)
                                {
                                    SingletonClass<PlayerData2>.Singleton.Diamond += m_gameRewards[i].m_Diamond;
                                    SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondGainFromGlobalContest(m_gameRewards[i].m_Diamond);
                                    SingletonClass<GamePlayRecorder>.Singleton.GetCurInGameEvent().diamond += m_gameRewards[i].m_Diamond;
                                    get_diamond_num += m_gameRewards[i].m_Diamond;
                                }
            
                                if (m_gameRewards[i].m_Heart > 0)
                                {
                                    SingletonClass<PlayerData2>.Singleton.Heart += m_gameRewards[i].m_Heart;
                                    get_heart_num += m_gameRewards[i].m_Heart;
                                }

                                if (m_gameRewards[i].m_Ticket > 0)
                                {
                                    SingletonClass<PlayerData2>.Singleton.RentMotorTicket += m_gameRewards[i].m_Ticket;
                                    get_ticket_num += m_gameRewards[i].m_Ticket;
                                    SingletonClass<GamePlayRecorder>.Singleton.GetCurInGameEvent().ticket += m_gameRewards[i].m_Ticket;
                                }

                                // Items are matched by numeric id. Only ids 0, 1, 3 and 4 grant
                                // anything, and non-positive amounts are skipped.
                                for (int j = 0; j < m_gameRewards[i].m_Items.Count; j++)
                                {
                                    int num = m_gameRewards[i].m_Items[j].m_amount;
                                    switch (m_gameRewards[i].m_Items[j].m_id)
                                    {
                                        case 0: // acceleration
                                            if (num > 0)
                                            {
                                                SingletonClass<PlayerData2>.Singleton.Item.StartAccelerationNum += num;
                                                SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromGlobalContest((int)GamePlayRecorder.ItemType.START_ACCELERATION, num);
                                                SingletonClass<GamePlayRecorder>.Singleton.GetCurInGameEvent().startAcceleration += num;
                                            
                                                get_accelerationNum_num += num;
                                            }
                                            break;
                                        case 1: // Acceleration Enhanced Item
                                            if (num > 0)
                                            {
                                                SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhancedNum += num;
                                                SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromGlobalContest((int)GamePlayRecorder.ItemType.ACCELERATION_ENHANCED, num);
                                                SingletonClass<GamePlayRecorder>.Singleton.GetCurInGameEvent().accelerationEnhanced += num;

                                                get_accelerationEnhancedNum_num += num;
                                            }
                                            break;
                                        case 3: //Boost Enhanced Item
                                            if (num > 0)
                                            {
                                                SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromGlobalContest((int)GamePlayRecorder.ItemType.BOOST_ENHANCED, num);
                                                SingletonClass<PlayerData2>.Singleton.Item.BoostEnhancedNum += num;
                                                SingletonClass<GamePlayRecorder>.Singleton.GetCurInGameEvent().boostEnhanced += num;

                                                get_boostEnhancedNum_num += num;
                                            }
                                            break;
                                        case 4: //Protective Cover Item
                                            if (num > 0)
                                            {
                                                SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromGlobalContest((int)GamePlayRecorder.ItemType.PROTECTIVE_COVER, num);
                                                SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCoverNum += num;
                                                SingletonClass<GamePlayRecorder>.Singleton.GetCurInGameEvent().protectiveCover += num;

                                                get_protectiveCoverNum_num += num;
                                            }
                                            break;
                                    } // switch
                                }
                            }
                        }

                        // Non-zero totals fill results slots in a fixed order, coin first and
                        // protective cover last, stopping at four. Example: if coin, ticket,
                        // acceleration, boost enhancer and cover are all earned, slots 0 to 3 go
                        // to the first four and the cover gets no slot.
                        int cur_index = 0;
                        if (get_coin_num > 0 && cur_index < m_MaxShowInstanceRewardUINum)
                        {
                            UIProxy.Inst.Results_SetTAReward(cur_index, (int)SItemModel.ItemType.Coin, get_coin_num);
                            ++cur_index;
                        }
                        if (get_diamond_num > 0 && cur_index < m_MaxShowInstanceRewardUINum)
                        {
                            UIProxy.Inst.Results_SetTAReward(cur_index, (int)SItemModel.ItemType.Diamond, get_diamond_num);
                            ++cur_index;
                        }
                        if (get_heart_num > 0 && cur_index < m_MaxShowInstanceRewardUINum)
                        {
                            UIProxy.Inst.Results_SetTAReward(cur_index, (int)SItemModel.ItemType.Heart, get_heart_num);
                            ++cur_index;
                        }
                        if (get_ticket_num > 0 && cur_index < m_MaxShowInstanceRewardUINum)
                        {
                            UIProxy.Inst.Results_SetTAReward(cur_index, (int)SItemModel.ItemType.MotorTicket, get_ticket_num);
                            ++cur_index;
                        }
                        if (get_accelerationNum_num > 0 && cur_index < m_MaxShowInstanceRewardUINum)
                        {
                            UIProxy.Inst.Results_SetTAReward(cur_index, (int)SItemModel.ItemType.Acceleration, get_accelerationNum_num);
                            ++cur_index;
                        }
                        if (get_accelerationEnhancedNum_num > 0 && cur_index < m_MaxShowInstanceRewardUINum)
                        {
                            UIProxy.Inst.Results_SetTAReward(cur_index, (int)SItemModel.ItemType.AccelerationEnhanced, get_accelerationEnhancedNum_num);
                            ++cur_index;
                        }
                        if (get_boostEnhancedNum_num > 0 && cur_index < m_MaxShowInstanceRewardUINum)
                        {
                            UIProxy.Inst.Results_SetTAReward(cur_index, (int)SItemModel.ItemType.N2OEnhancer, get_boostEnhancedNum_num);
                            ++cur_index;
                        }
                        if (get_protectiveCoverNum_num > 0 && cur_index < m_MaxShowInstanceRewardUINum)
                        {
                            UIProxy.Inst.Results_SetTAReward(cur_index, (int)SItemModel.ItemType.ProtectieCover, get_protectiveCoverNum_num);
                            ++cur_index;
                        }
                    }
                    

                    // Shows this run's time, the best-record value from above, and the current
                    // stage's name looked up by CurStage.
                    UIProxy.Inst.Results_ShowTAResult(true, Common.getTimeStr(m_raceDataRef.m_gameTime), Common.getTimeStr(bestRecord), string.Empty, SingletonClass<GameConfig>.Singleton.StageScene.m_info[(int)SRConfig.getInstance().CurStage].m_stage_name_CS);
                    
                    // Record Time Attack Statistics
                    SingletonClass<GamePlayRecorder>.Singleton.RecordGameType((int)GamePlayRecorder.GameType.GLOBAL_RACE);

                    // int.Parse throws on a non-numeric event id. That sends control to the catch
                    // below and skips the remaining statistics and the save.
                    int eventID = int.Parse(SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent().m_EventID);
                    SingletonClass<GamePlayRecorder>.Singleton.RecordPlayStage(eventID);

                    string RankListId = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent().m_RankListID;
                    // Keeps the text after the last underscore, so 'list_7' gives '7'. With no
                    // underscore, LastIndexOf returns -1 and the whole id is kept. If the result
                    // is not numeric, TryParse leaves cycle_id at 0.
                    RankListId = RankListId.Substring(RankListId.LastIndexOf("_") + 1);
                    int cycle_id = 0;
                    int.TryParse(RankListId, out cycle_id);
                    SingletonClass<GamePlayRecorder>.Singleton.RecordGlobalRaceCycleID(cycle_id);
                    SingletonClass<GamePlayRecorder>.Singleton.RecordStarRank((int)GamePlayRecorder.StarType.NO_OBJ); // no star in time attack

                    SingletonClass<GamePlayRecorder>.Singleton.RecordN2OFinalRemain(SingletonClass<PlayerData2>.Singleton.Item.BoostCount);
                    SingletonClass<GamePlayRecorder>.Singleton.RecordPlayDate(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                    // Saves the reward and counter changes made above.
                    SingletonClass<PlayerData2>.Singleton.Save();
                }
                catch (System.Exception e)
                {
                    Debuger.LogError(e.ToString());
                    this.StateExit(Time.deltaTime);
                }
                break;
            case State.Lose:
                break;
        }
        // Runs for every real state change, after the entry actions, so each state's timing
        // thresholds count from that state's own start.
        m_time = 0f;
    }

    #endregion

    #region -- @ game running ---
    /// <summary>
    /// Moves straight to CheckOperating, signals the load end and starts a player-data upload
    /// coroutine. Because the state has changed, the next frame runs StateCheckOperating instead.
    /// </summary>
    private void StateLoading(float time)
    {
        
        bool isSuccess = true; // test.
        if (isSuccess) //ready to start race.
        {
            ModeState = State.CheckOperating;
            m_eventMgrRef.goLoadEnd();
        }
        
        this.StartCoroutine(SingletonClass<SnycPlayerData>.Singleton.Upload(false));
    }

    /// <summary>
    /// Polled every frame. The camera is kept parented to the player's object, and the flow waits
    /// here while the first-time control setup is pending.
    /// </summary>
    private void StateCheckOperating()
    {
        Camera.main.transform.parent = SingletonClass<RaceData>.Singleton.CurObjs[0].transform; //Set Parent to self character
        // The setup request is broadcast on each frame where the first-setup flag is set and the
        // pause menu shows nothing. While another menu is open and the flag is still set, nothing
        // happens.
        if (SingletonClass<PlayerData2>.Singleton.IsFirstSetOperating && SingletonMonoBehaviour<RaceCore>.Singleton.GetComponent<PauseMenu>().Status == PauseMenu.MenuType.Non)
        {
            Messenger.Broadcast("ClickPauseOperatingSelect");
        }
        else if (!SingletonClass<PlayerData2>.Singleton.IsFirstSetOperating)
        {
            // Once the flag is cleared elsewhere, the countdown starts; entering Ready applies
            // standingStart to car 0.
            ModeState = State.Ready;
        }
    }

    /// <summary>
    /// m_time was reset when Ready was entered, so the steps fire just after 1, 2, 3 and 4 seconds.
    /// The ifs run one after another, so one long frame can fire several steps in order: a first
    /// frame with m_time at 2.5 shows '3' and then '2'.
    /// </summary>
    private void State321Go(float time)
    {
        if (m_ready321Go == 0 && m_time > 1f)
        {

            Camera.main.animation.Play("321go_3");
            UIProxy.Inst.HUD_ShowReadyGO();
            // A single small simulation step is taken before the start point is set, because
            // FixedUpdate does not step the simulation during Ready.
            SRGSInterface.SRGS_update(0.01f);
            TriggerInterface.setStartPoint();
            m_ready321Go++;
            m_eventMgrRef.goStart3();
        }


        if (m_ready321Go == 1 && m_time > 2f)
        {
            Camera.main.animation.Play("321go_2");
            m_ready321Go++;
            m_eventMgrRef.goStart2();
        }


        if (m_ready321Go == 2 && m_time > 3f)
        {
            Camera.main.animation.Play("321go_1");
            m_ready321Go++;
            m_eventMgrRef.goStart1();

        }


        // At 'go' the HUD appears and the state moves to Start. The protective cover button is
        // hidden when the race content lists item id 4 as a constraint, the same id that the
        // reward pass uses for the cover.
        if (m_ready321Go == 3 && m_time > 4f)
        {
            UIProxy.Inst.HUD_ShowHUD(true);
            RaceContent content_ = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent();
            //內部限制無法使用保護罩
            if (content_.m_ConstraintItems.Contains(4))
            {
                UIProxy.Inst.HUD_ShowHideProtectiveCoverButton(false);
            }
            m_eventMgrRef.goStartGo();

            // ModeState changes before CanBoost and the buttons are set, so the Start entry action
            // (a save) runs first.
            ModeState = State.Start;
            SingletonMonoBehaviour<RaceCore>.Singleton.CanBoost = true;
            UIProxy.Inst.HUD_SetPauseButtonActive(true);
            UIProxy.Inst.HUD_SetBoostButtonActive(true);
            Camera.main.animation.Stop();
            // Set Camera Parent to InGameStageScene for camera control
            Camera.main.transform.parent = Camera.main.transform.root.parent;
        }
    }

    /// <summary>
    /// Runs for a single frame: it marks the race started, starts ghost playback and moves to Run.
    /// </summary>
    private void StateStart(float time)
    {
        SingletonClass<GameMgr>.Singleton.IsRaceStart = true;
        m_ghostSysRef.raceStart();

        m_raceDataRef.m_result = RaceData.RaceResult.Racing;
        ModeState = State.Run;

        // Object 1 is activated and the ghost count shown only when the ghost system reports a
        // ghost.
        if (m_ghostSysRef.m_hasGhost)
        {
            SingletonClass<RaceData>.Singleton.CurObjs[1].SetActive(true);
            UIProxy.Inst.HUD_SetNumIconGhost(SingletonClass<StageData>.Singleton.m_realGhostNum);
        }
    }


    /// <summary>
    /// Empty here. Subclasses put their per-frame race logic in an override, and Update calls it on
    /// every frame in Run.
    /// </summary>
    protected virtual void StateRun(float time)
    {

    }

    #endregion

    #region --- @ Game Reward --- 
    /// <summary>
    /// Messenger handler: ends the race in RaceCore and hides the rank-up panel.
    /// </summary>
    private void ClickExitResume()
    {
        SingletonMonoBehaviour<RaceCore>.Singleton.RaceState = RaceCore.State.End;
        UIProxy.Inst.Results_ShowRankUp(false);
    }

    /// <summary>
    /// Same as ClickExitResume, but sets the Restart flag first.
    /// </summary>
    private void ClickExitRetry()
    {
        SingletonClass<PlayerRunTimeData>.Singleton.Restart = true;
        SingletonMonoBehaviour<RaceCore>.Singleton.RaceState = RaceCore.State.End;
        UIProxy.Inst.Results_ShowRankUp(false);
    }

    /// <summary>
    /// On each frame of the four-second results delay the HUD controls stay disabled. After the
    /// delay, player data is uploaded and the next state depends on the result.
    /// </summary>
    private void StateReward(float time)
    {
        UIProxy.Inst.HUD_DetachProtectionBtnFunction();//去除保護罩綁定事件
        UIProxy.Inst.HUD_ShowRemaimMeterTip(false);//去除距離修正用的TIP，以防擋到ResultsUI
        UIProxy.Inst.HUD_SetPauseButtonActive(false);
        UIProxy.Inst.HUD_SetBoostButtonActive(false);

        if (m_time > 4f)
        {
            this.StartCoroutine(SingletonClass<SnycPlayerData>.Singleton.Upload(false));
            // Only a new local record goes on to the time-out check and grade upload. Otherwise a
            // rank other than 1 leads to Lose, and rank 1 leads to Exit.
            if (m_raceDataRef.m_result == RaceData.RaceResult.NewRecordLocal)
            {
                ModeState = State.CheckRaceTimeOut;
            }
            else
            {
                if (m_raceDataRef.m_result != RaceData.RaceResult.NewRecordLocal && m_raceDataRef.m_curRank != 1)
                {
                    ModeState = State.Lose;
                }
                else
                {
                    ModeState = State.Exit;
                }
            }
        }
    }

    /// <summary>
    /// If the race's end time has passed, a time-out message is shown and the flow waits in
    /// WaitClick; the message's confirm button also leads to Exit. Otherwise the grade upload
    /// starts.
    /// </summary>
    private void StateCheckRaceTimeOut(float time)
    {
        if (SingletonClass<PlayerRunTimeData>.Singleton.isRaceTimeOut(SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent().m_EndTime))
        {
            Debuger.Log("Global race time out !!!!!!");
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_RACE_TIMEOUT, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            UILogicPromptMsg.OnConfirm = this.OnConfirmRaceTimeOut;
            this.ModeState = State.WaitClick;
        }
        else
        {
            this.ModeState = State.Upload;
        }
    }
    /// <summary>
    /// Runs its body on the first frame only. Without a nickname, a name prompt is shown and its
    /// buttons go to ConfirmEnterNickName and RandomNickName; with one, the upload coroutine
    /// starts. Either way, callbacks and the upload reply drive the rest of the flow, not this
    /// state.
    /// </summary>
    private void StateUpload(float time)
    {
        if (m_uploadingGrade)
        {
            return;
        }
        // The local ghost record is saved before the upload, whose request passes the ghost
        // system's file names.
        m_ghostSysRef.raceSaveLocal();
        //判斷未有玩家進行初次設定名稱
        if (SingletonClass<PlayerData2>.Singleton.NickName == string.Empty)
        {
            UILogicPromptMsg.OnConfirm = this.ConfirmEnterNickName;
            UILogicPromptMsg.OnConfirmInt = this.RandomNickName;
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_INPUT_PLAYER_NICK_NAME, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            //先輸入玩家名稱
            Debuger.Log("First Input Player NickName");
        }
        else
        {
            UIProxy.Inst.Msg_ShowUploadingIcon();
            this.StartCoroutine(StartUploadGrade());
        }
        // Set after both branches, so a pending name prompt also keeps this body from running
        // again.
        m_uploadingGrade = true;
    }
    /// <summary>
    /// Any touch or key press moves on to Exit, but input during the first three seconds in this
    /// state is ignored. IsRaceStart is cleared on every frame spent waiting.
    /// </summary>
    private void StateWaitClick(float time)
    {
        if (UnityEngine.Input.touchCount > 0 || UnityEngine.Input.anyKeyDown)
        {
            if (m_time > 3f)
            {
                ModeState = State.Exit;
            }
        }
        SingletonClass<GameMgr>.Singleton.IsRaceStart = false;
    }
    /// <summary>
    /// Rank 1 counts as a win, and every call counts a race. Moving to Non stops further calls from
    /// Update, so the counters are updated once per pass through Exit.
    /// </summary>
    private void StateExit(float time)
    {
        if (m_raceDataRef.m_curRank == 1)
        {
            SingletonClass<PlayerData2>.Singleton.TAWinTimes += 1;
        }

        SingletonClass<PlayerData2>.Singleton.TotalRaceTimes += 1;
        ModeState = State.Non;
        UIProxy.Inst.Results_ShowTA_Continue();
    }
    private void StateEnterPhone()
    {
    }


    /// <summary>
    /// The flag makes the body run only once; it then moves to Exit.
    /// </summary>
    private void StateLose()
    {
        if (m_isInLoseProc)
        {
            return;
        }

        m_isInLoseProc = true;
        bool isIncludeItem = false;
        if (!isIncludeItem)
        {
            ModeState = State.Exit;
        }
    }

    void OnConfirmLoseInfo(bool isSuccess)
    {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        SingletonMonoBehaviour<RaceCore>.Singleton.Sound.play("ButtonEnter");

        ModeState = State.Exit;
    }
    #endregion
    /// <summary>
    /// For each ghost within 300 units of the player's object, places its HUD icon at the viewport
    /// position of the ghost model's head dummy and labels it with the decoded rival nickname;
    /// farther ghosts have their icons hidden. HUD icon slots are numbered from 1, so ghost i uses
    /// slot i + 1, and RivalsData must hold an entry for each ghost index.
    /// </summary>
    protected void updateGhostIcon()
    {
        ModelGraphicsHandler mgh = null;
        float dist = 0;
        for (int i = 0; i < SingletonClass<StageData>.Singleton.m_realGhostNum; i++)
        {
            dist = Vector3.Distance(m_ghostList[i].transform.position, SingletonClass<RaceData>.Singleton.CurObjs[0].transform.position);
            if (dist < 300f)
            {

                mgh = m_ghostList[i].GetComponent<ModelGraphicsHandler>();
                string label = string.Empty;
                Common.UnicodeToString2(ref label, SingletonClass<PlayerRunTimeData>.Singleton.RivalsData[i].nick_name);
                UIProxy.Inst.HUD_SetIconGhostPos(Camera.main.WorldToViewportPoint(mgh.HeadIconDummy.transform.position), i + 1);
                UIProxy.Inst.HUD_SetIconGhostLabel(label, i + 1);
            }
            else
            {
                UIProxy.Inst.HUD_HideIconGhost(i + 1);
            }
        }
    }

    /// <summary>
    /// Teardown is handed to release.
    /// </summary>
    void OnDestroy()
    {
        this.release();
    }

    /// <summary>
    /// Acts only when m_release is set and clears the flag first, so the ghost race is released at
    /// most once per setting of the flag. The ghost system is then re-initialised for the current
    /// scene.
    /// </summary>
    void release()
    {
        if (m_release)
        {
            m_release = false;
            m_ghostSysRef.raceRelease();
            SRConfig sRConfig_ = SRConfig.getInstance();
            m_ghostSysRef.initial(sRConfig_.CurScene);
        }
    }

    /// <summary>
    /// ConfirmNoInternetInfo is registered as the prompt callback before the message is shown, so
    /// the button press reaches it.
    /// </summary>
    private void ShowNoInternet()
    {
        UILogicPromptMsg.OnConfirm = this.ConfirmNoInternetInfo;
        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_INTERNET, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
    }

    /// <summary>
    /// Confirming retries: ReConnect is handed StartUploadGrade to run. Cancelling gives up and
    /// exits.
    /// </summary>
    void ConfirmNoInternetInfo(bool isConfirm)
    {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (isConfirm)
        {
            this.StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.ReConnect(this.StartUploadGrade));
        }
        else
        {
            ModeState = State.Exit;
        }
    }

    /// <summary>
    /// Checks connectivity first and shows the no-internet prompt instead of uploading when
    /// disconnected. Otherwise it waits for uploadGrade to finish, and a failed request shows the
    /// same prompt. The reply is handled by UploadingFininsh, which listens for the
    /// 'RankUploadSucess' message.
    /// </summary>
    IEnumerator StartUploadGrade()
    {
        if (SingletonMonoBehaviour<SRMGameClient>.Singleton.m_clientState == SRMGameClient.ClientState.DISCONNECT)
        {
            this.ShowNoInternet();
            yield break;
        }

        // Sends the run time in seconds, the nickname, the rider id plus one, the current motor,
        // the rank list id and the ghost file names.
        yield return this.StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.uploadGrade(
            m_raceDataRef.m_gameTime,
            SingletonClass<PlayerData2>.Singleton.NickName,
            SingletonClass<PlayerData2>.Singleton.CurCharData.RiderID + 1,
            SingletonClass<PlayerData2>.Singleton.CurMotor,
            SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent().m_RankListID,
            m_ghostSysRef.GhostFileName,
            m_ghostSysRef.GhostHeaderFileName));


        if (!SingletonMonoBehaviour<SRMGameClient>.Singleton.RequestSuccess)
        {
            this.ShowNoInternet();
        }
    }

    /// <summary>
    /// Handles the server's reply to a grade upload. A 'black' field ends the race at once; a reply
    /// without rival_data shows the no-internet prompt. Otherwise the run's motor, time, character
    /// and, if present, server time are stored on CurRaceRecord before the rank is examined.
    /// </summary>
    void UploadingFininsh(JSONObject cmd_data)
    {
        if (cmd_data.HasField("black"))
        {
            Debug.Log("You are Black player");
            ModeState = State.Exit;
            return;
        }

        if (!cmd_data.HasField("rival_data") || cmd_data == null || cmd_data.ToString() == "null")
        {
            Debuger.LogError("Return Data format error!!!  >> " + cmd_data.str);
            this.ShowNoInternet();
            return;
        }

        Debuger.Log("Rank >> " + cmd_data.str);
        SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_bestMotorType = SingletonClass<PlayerData2>.Singleton.CurMotor;
        SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_grade = m_raceDataRef.m_gameTime;
        SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_useChar = SingletonClass<PlayerData2>.Singleton.CurChar;
        if (cmd_data.HasField("server_time"))
        {
            Debuger.Log("Upload Server Time >> " + (float)cmd_data.GetField("server_time").n);
            SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_lastServerTime = (float)cmd_data.GetField("server_time").n;
        }

        //------  Get Data From Server Data.
        int RivalRank = (int)cmd_data.GetField("rival_data").GetField("rank").n;
        // Times are converted to whole milliseconds for display: 65.5 s gives 65500, and a rival
        // grade of 64.25 gives 64250.
        int grade = (int)(m_raceDataRef.m_gameTime * 1000f);

        // The rival is shown one place below the returned rank: a returned rank of 5 shows the
        // player at 5 and the rival at 6.
        int RivalRanking = (int)(cmd_data.GetField("rival_data").GetField("rank").n + 1);

        // Award eligibility is tested against the returned rank, not the stored best rank.
        bool isMatchingGlobalRaceAward = this.CheckIsMatchingGlobalRaceAward(RivalRank);

        // With NoRival, the returned rank is stored directly and the method returns early, so the
        // race contents are not saved on this path.
        if (cmd_data.GetField("rival_data").HasField("NoRival"))
        {
            Debuger.Log("No rival data !!! ");
            SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank = (int)cmd_data.GetField("rival_data").GetField("rank").n;
            // A phone prompt is needed only when the rank qualifies for a season award with real
            // gifts and no phone number is stored. EnterPhone has no per-frame work, so
            // ConfirmYourPhone is what leaves it. Otherwise the stored number is sent and the race
            // exits.
            if (isMatchingGlobalRaceAward && SingletonClass<PlayerData2>.Singleton.PhoneNumber == string.Empty)
            {
                // Invoke looks the method up by its name string, so renaming ShowEnterYourPhone
                // breaks this call without a compile error.
                this.Invoke("ShowEnterYourPhone", 0);
                ModeState = State.EnterPhone;
            }
            else
            {
                this.StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.sendPlayerPhoneNumber(SingletonClass<PlayerData2>.Singleton.PhoneNumber));
                ModeState = State.Exit;
            }

            return;
        }
        int RivalGrade = (int)(cmd_data.GetField("rival_data").GetField("grade").n * 1000);
        // A stored rank of 0 counts as no rank yet; otherwise only a numerically smaller returned
        // rank replaces it and shows the rank-up panel. Example: stored 8 and returned 5 updates
        // the rank to 5; returned 9 keeps 8 and goes to the else branch.
        if (SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank == 0 || SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank > RivalRank)
        {
            SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank = RivalRank;

            Debuger.Log(cmd_data.GetField("rival_data").print() + " >> " + cmd_data.GetField("rival_data").str);
            if (cmd_data.HasField("rival_data") && cmd_data.GetField("rival_data").print() != "null")
            {
                // Deal With Rival Nickname
                string label = cmd_data.GetField("rival_data").GetField("nick_name").str;
                string labelRival = string.Empty;
                Common.UnicodeToString2(ref labelRival, label);
                // If decoding yields nothing, the raw nickname string from the reply is shown
                // instead.
                if (labelRival == string.Empty)
                {
                    labelRival = label;
                }

                UIProxy.Inst.Results_SetSelfRankUpData(SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank, SingletonClass<PlayerData2>.Singleton.NickName
                      , grade);
                UIProxy.Inst.Results_SetRivalRankUpData(RivalRanking, labelRival, RivalGrade);

                // Show Retry Button
                UIProxy.Inst.Results_ShowTAResult(false, string.Empty, string.Empty, string.Empty, string.Empty);
                UIProxy.Inst.Results_ShowNewRecord(false);
                UIProxy.Inst.Results_SetTAReward(-1, (int)SItemModel.ItemType.Coin, 0);
                UIProxy.Inst.Results_CloseTAScore();
                // The rank-up panel replaces the time-attack results; ClickExitResume and
                // ClickExitRetry hide it again.
                UIProxy.Inst.Results_ShowRankUp(true);
                //if ( player's first played           and      global race need submit phone number)
                if (isMatchingGlobalRaceAward && SingletonClass<PlayerData2>.Singleton.PhoneNumber == string.Empty)
                {
                    // Here the phone prompt is delayed 4.5 seconds, while the other paths show it
                    // at once.
                    this.Invoke("ShowEnterYourPhone", 4.5f);
                    ModeState = State.EnterPhone;
                }
                else
                {
                    ModeState = State.WaitClick;
                    this.StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.sendPlayerPhoneNumber(SingletonClass<PlayerData2>.Singleton.PhoneNumber));
                }
            }
            else
            {
                // the rank list i have beat all of them , not have rival data
                UIProxy.Inst.Results_ShowTAResult(false, string.Empty, string.Empty, string.Empty, string.Empty);
                // Reached when rival_data is a JSON null. No rank-up panel is shown, and the
                // method returns before the race contents are saved.
                UIProxy.Inst.Results_ShowNewRecord(false);
                Debuger.LogError("Rival_data not exist!!!");
                if (isMatchingGlobalRaceAward && SingletonClass<PlayerData2>.Singleton.PhoneNumber == string.Empty)
                {
                    this.Invoke("ShowEnterYourPhone", 0);
                    ModeState = State.EnterPhone;
                }
                else
                {
                    ModeState = State.Exit;
                    this.StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.sendPlayerPhoneNumber(SingletonClass<PlayerData2>.Singleton.PhoneNumber));
                }
                return;
            }
        }
        else
        {
            // No improvement over the stored rank: no rank-up panel, only the phone prompt or
            // exit. This branch and the rank-up branch are the only ones that reach the save of
            // the race contents at the end.
            if (isMatchingGlobalRaceAward && SingletonClass<PlayerData2>.Singleton.PhoneNumber == string.Empty)
            {
                this.Invoke("ShowEnterYourPhone", 0);
                ModeState = State.EnterPhone;
            }
            else
            {
                ModeState = State.Exit;
                this.StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.sendPlayerPhoneNumber(SingletonClass<PlayerData2>.Singleton.PhoneNumber));
            }
        }

        // Save
        SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.Save();
    }
    /// <summary>
    /// True when any season reward has inclusive rank bounds containing CurRank and at least one
    /// real gift; an empty reward list gives false. Example: bounds 1 to 10 with one real gift
    /// match ranks 1 through 10.
    /// </summary>
    private bool CheckIsMatchingGlobalRaceAward(int CurRank)
    {
        RaceContent content_ = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent();

        for (int i = 0; i < content_.m_seasonGameRewards.Count; ++i)
        {
            if ((CurRank >= content_.m_seasonGameRewards[i].m_Condition.m_Threshold_LowBound && CurRank <= content_.m_seasonGameRewards[i].m_Condition.m_Threshold_UpperBound)
                && content_.m_seasonGameRewards[i].m_RealGifts.Count > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The confirm callback is set after the message is shown; ConfirmYourPhone receives the button
    /// result.
    /// </summary>
    private void ShowEnterYourPhone()
    {
        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_ENTER_YOUR_PHONE, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        UILogicPromptMsg.OnConfirm = this.ConfirmYourPhone;
    }

    /// <summary>
    /// On confirm, an empty phone input re-shows the prompt. A non-empty input is sent, stored,
    /// marked as sent and saved, and then the race exits. Cancelling exits without sending.
    /// </summary>
    private void ConfirmYourPhone(bool isConfirm)
    {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (isConfirm)
        {
            isConfirm = false;

            string phoneNumCheckOk = UIProxy.Inst.Msg_GetPhoneInput();
            if (phoneNumCheckOk != string.Empty)
            {
                isConfirm = true;
            }

            if (isConfirm)
            {
                //set use ok number
                this.StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.sendPlayerPhoneNumber(phoneNumCheckOk));
                SingletonClass<PlayerData2>.Singleton.IsAlreadySendPhone = true;
                SingletonClass<PlayerData2>.Singleton.PhoneNumber = phoneNumCheckOk;
                SingletonClass<PlayerData2>.Singleton.Save();
                ModeState = State.Exit;
            }
            else
            {
                //Quest again.
                this.ShowEnterYourPhone();
            }
        }
        else
        {
            this.ModeState = State.Exit;
            
        }
    }
    /// <summary>
    /// Callback for the upload-confirmation prompt shown when the nickname prompt is cancelled.
    /// Confirming returns to the nickname prompt if no name is set, or starts the upload; declining
    /// exits without uploading.
    /// </summary>
    private void ConfirmUploadGrade(bool isConfirm)
    {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (isConfirm)
        {
            //判斷未有玩家進行初次設定名稱
            if (SingletonClass<PlayerData2>.Singleton.NickName == string.Empty)
            {
                UILogicPromptMsg.OnConfirm = this.ConfirmEnterNickName;
                UILogicPromptMsg.OnConfirmInt = this.RandomNickName;
                UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_INPUT_PLAYER_NICK_NAME, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                //先輸入玩家名稱
                Debuger.Log("First Input Player NickName");
            }
            else
            {
                UIProxy.Inst.Msg_ShowUploadingIcon();
                this.StartCoroutine(StartUploadGrade());
            }
        }
        else
        {
            ModeState = State.Exit;
        }
    }


    /// <summary>
    /// Bound to the name prompt's integer callback, whose argument is ignored. Random.Range with
    /// int arguments excludes the upper bound, so each index is valid for a non-empty array. The
    /// last and first names are joined with no separator.
    /// </summary>
    private void RandomNickName(int unused)
    {
        int t_lastIdx = UnityEngine.Random.Range(0, SingletonClass<GameConfig>.Singleton.RandomNickname.m_lastNames.Length);
        int t_firstIdx = UnityEngine.Random.Range(0, SingletonClass<GameConfig>.Singleton.RandomNickname.m_firstNames.Length);
        string t_lastName = SingletonClass<GameConfig>.Singleton.RandomNickname.m_lastNames[t_lastIdx];
        string t_firstName = SingletonClass<GameConfig>.Singleton.RandomNickname.m_firstNames[t_firstIdx];
        Debuger.Log("隨機性名: " + t_lastName + t_firstName);
        UIProxy.Inst.Msg_SetNameInput(t_lastName + t_firstName);
        UIProxy.Inst.Msg_ShowGrayRandomButton(true);
    }

    /// <summary>
    /// On confirm, a name that is empty or flagged by the sensitive-word filter clears the input
    /// and re-opens the same prompt with the same callbacks. Otherwise double quotes, single quotes
    /// and colons are removed, the result is cut to the UI character limit and saved as the
    /// nickname, and the upload starts. Cancelling asks through ConfirmUploadGrade whether to
    /// upload instead.
    /// </summary>
    private void ConfirmEnterNickName(bool isConfirm)
    {
        if (isConfirm)
        {
            UILogicPromptMsg.OnConfirm = null;
            UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

            //檢查名稱是否為敏感詞 
            if (SingletonClass<SensitiveWordsFilter>.GetSingleton().IsSenitiveWord(UIProxy.Inst.Msg_GetNameInput())
                || UIProxy.Inst.Msg_GetNameInput() == string.Empty)
            {
                Debuger.Log("Player enter name is sensitive word");
                UIProxy.Inst.Msg_SetNameInput();
                UILogicPromptMsg.OnConfirm = this.ConfirmEnterNickName;
                UILogicPromptMsg.OnConfirmInt = this.RandomNickName;
                UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_INPUT_PLAYER_NICK_NAME, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                return;
            }
            else
            {
                string nickNameTemp = UIProxy.Inst.Msg_GetNameInput();
                nickNameTemp = nickNameTemp.Replace("\"", string.Empty)
                                         .Replace("'", string.Empty)
                                         .Replace(":", string.Empty);
                // The limit applies after stripping. With a limit of 8, the input Ab:cdefghij
                // loses the colon to become Abcdefghij, ten characters, and is cut to Abcdefgh.
                int limitLength = UIProxy.Inst.Msg_GetCharacterLimit();
                if (nickNameTemp.Length > limitLength)
                {
                    nickNameTemp = nickNameTemp.Substring(0, limitLength);
                }
                SingletonClass<PlayerData2>.Singleton.NickName = nickNameTemp;
                SingletonClass<PlayerData2>.Singleton.Save();

                UIProxy.Inst.Msg_ShowUploadingIcon();
                this.StartCoroutine(StartUploadGrade());
            }
        }
        else
        {
            UILogicPromptMsg.OnConfirm = this.ConfirmUploadGrade;
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_BEST_GRADE_UPLOAD,
                string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Time-out prompt callback: closes the message, clears the callback and exits, whichever
    /// button was pressed.
    /// </summary>
    private void OnConfirmRaceTimeOut(bool isSuccess)
    {
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        UILogicPromptMsg.OnConfirm = null;
        ModeState = State.Exit;
    }

    #region ----------------------- @ Ghost Data Process ----------------------

    /// <summary>
    /// Initialises the ghost race with the same arguments as the debug path in Awake, then loads
    /// the ghost path.
    /// </summary>
    private void settingGhost()
    {
        m_ghostSysRef.raceInitial(0, 1);

        m_ghostSysRef.raceLoadPath();
    }
    #endregion

    /// <summary>
    /// Forces a winning result. The client's time value becomes both the recorded grade and the run
    /// time, and the result is marked as a new local record that beat the higher ghost. ModeState
    /// is not changed here.
    /// </summary>
    public void ImediateWin()
    {
        SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_bestMotorType = SingletonClass<PlayerData2>.Singleton.CurMotor;
        SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_grade = SingletonMonoBehaviour<SRMGameClient>.Singleton.time;
        m_raceDataRef.m_gameTime = SingletonMonoBehaviour<SRMGameClient>.Singleton.time;
        m_raceDataRef.m_result = RaceData.RaceResult.NewRecordLocal;
        m_raceDataRef.m_winHigherGhost = true;
    }

    /// <summary>
    /// Forces a finished, non-record result; ModeState is not changed here.
    /// </summary>
    public void ImediateLose()
    {
        m_raceDataRef.m_result = RaceData.RaceResult.Finish;
    }
}
