/*
 * Runs a single-player time-attack race as a state machine advanced from Update. Loading moves to
 * CheckOperating and then to Ready. Ready plays a 3-2-1-Go countdown, Start begins ghost playback,
 * and Run tracks laps, rank, speed and records. Reward shows results and pays coins, and Exit
 * saves a new ghost and ends the race core. Entry actions live in OnChangeModeState, which zeroes
 * timer afterwards, so each state's timings count from its own entry. A saved "My" ghost is loaded
 * in Awake and set up again in release.
 */
using UnityEngine;

public class TAMode : MonoBehaviour {
    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    public  bool m_pause;
    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    private StageData       mgrStageData;
    private RaceData        mgrRaceData;
    private EventMgr        mgrEventMgr;
    private GhostSys        mgrGhostSys;
    private HttpRequestMgr	mgrHttpRequestMgr;

    /// <summary>
    /// Seconds since the current state was entered; it does not advance while m_pause is set.
    /// </summary>
    private float           timer;

    /// <summary>
    /// Set in Start and cleared on the first release, so the ghost system is reset once per
    /// component.
    /// </summary>
    private bool            fromOtherScene;

    /// <summary>
    /// Countdown step from 0 to 3; each step fires once when timer passes its threshold.
    /// </summary>
    private int             state321go;

    private SRConfig		m_SRConfig;
	//-------------------------------------------------------
	//-
	//-------------------------------------------------------
	private	float	m_AllowBulletTimeSec = 180.0f;
	private	float	m_lastCorrect	= -1.0f;
    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    private enum State {

       Loading,
       CheckOperating,
       Ready,
       Start,
       Run,
       Reward,
       Exit,
       Non
    }
    /// <summary>
    /// Starts at Non, so setting Loading in Start counts as a change.
    /// </summary>
    private State m_state = State.Non;

    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    private State state
    {
        get { return m_state; }
        set
        {
            // Assigning the current state again does nothing, so entry actions and the timer reset
            // happen once per entry.
            if (m_state != value)
            {
                // The handler runs before m_state is written, so inside it the property still
                // returns the previous state.
                OnChangeModeState(m_state, value);
                m_state = value;
            }
        }
    }

    private void OnChangeModeState(State prev, State next)
    {
        switch (next)
        {
            case State.Ready:

                /* 靜止車輛 */
                PhysicsInterface.standingStart(0);

                /* Setting Event */
                mgrEventMgr.loadEnd();
                break;
            
            case State.CheckOperating:
                break;
            
            case State.Start:

                /* Save */
                SingletonClass<PlayerData2>.Instance.Save();

                break;

            case State.Reward:

                bool is_quest_end = SingletonClass<QuestMgr>.Instance.CheckQuestEndRace();

                /* Reward Event */
                mgrEventMgr.goTAFinish();

                /* 停止update RaceCore */
                SingletonMonoBehaviour<RaceCore>.Instance.m_updateEnabled = false;

                // Stays 0 with no record and no ghost; on a new local record it holds this race's
                // time, otherwise the ghost's total time.
                float prevBestTime = 0f;

                if (mgrRaceData.m_raceResult == RaceData.RaceResult.NewRecordLocal)
                {

                    UIProxy.Instance.Results_ShowNewRecord(true);
                    prevBestTime = mgrRaceData.m_raceTime;

                }
                else if (mgrGhostSys.m_hasGhost)
                {

                    prevBestTime = mgrGhostSys.getGhostData().getTotalTime();

                }


                /* Earn Coin */
                int iEarnCoin = 100 + (SingletonClass<PlayerData2>.Instance.TotalStar * 10);

                UIProxy.Instance.Results_ShowTAResult( true,
                                                       Common.getTimeStr(mgrRaceData.m_raceTime),
                                                       Common.getTimeStr( prevBestTime ),
													   iEarnCoin.ToString(),
                                                       SingletonClass<GameConfig>.Instance.m_stageset.m_stageData[SRConfig.getInstance().m_StageMapId].m_stage_name_CS);
								
				
                SingletonClass<PlayerData2>.Instance.Coin += iEarnCoin;
								
				// The coin gain is saved at once, before Exit is reached.
				SingletonClass<PlayerData2>.Instance.Save();
                
                break;
        }

        // Runs after every entry action, so each state measures its own time from zero.
        timer = 0.0f;
    }
    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    void Awake()
    {
        m_SRConfig = SRConfig.getInstance();

        mgrStageData = SingletonClass<StageData>.Instance;
        mgrRaceData = SingletonClass<RaceData>.Instance;
        mgrEventMgr = GetComponent<EventMgr>();

        // Runs in Awake so mgrGhostSys is set before Start and Update read it.
        settingGhost();

        PhysicsInterface.setPhyMgrType(1, 1);
        PhysicsInterface.setRolloverState(12, 1);

        UIProxy.Instance.HUD_ShowSteerControlArrows(false);

    }    
    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    void Start()
    {
        fromOtherScene = true;
        
        state321go = 0;

        // Loading has no entry case in OnChangeModeState, so only the timer reset happens here.
        state = State.Loading;
         
        UIProxy.Instance.HUD_SetStarsNum(0);
        UIProxy.Instance.HUD_SetSpeed(0);
        UIProxy.Instance.HUD_SetBoostNum( SingletonClass<PlayerData2>.Instance.Item.boost );
        UIProxy.Instance.HUD_SetChallengeType(ChallengeType.TimeAttact);
        UIProxy.Instance.HUD_SetTitleRank(true);
        UIProxy.Instance.HUD_SetSelfValue(ChallengeType.TimeAttact, 0);
        // The HUD counts two racers when a ghost exists and one when racing alone.
        if (GhostSys.getInstance().m_hasGhost) 
        {
            UIProxy.Instance.HUD_SetTotalRank(2);
        }
        else
        {
            UIProxy.Instance.HUD_SetTotalRank(1);
        }
        UIProxy.Instance.HUD_SetCurRank(1);

        UIProxy.Instance.HUD_SetPauseButtonActive( false );
		UIProxy.Instance.HUD_ShowHideTurnArrow( ( SingletonClass<PlayerData2>.Instance.Ctrl == PlayerData2.CtrlType.TouchScreen ) ? true : false );
		UIManagerTV.Instance.SetCursorPosTo( UIProxy.Instance.HUD_GetBoostButtonScreenPosition() );
	}
    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    void Update()
    {
        // While paused, timer stalls, so the countdown and reward waits stall too.
        if (m_pause)
        {
            return;
        }
        timer += Time.deltaTime;

        switch (state)
        {
            case State.Loading:
                taLoading(Time.deltaTime);
                break;
            case State.CheckOperating:
                taCheckOperating();
                break;
            case State.Ready:
                ta321Go(Time.deltaTime);
                break;
            case State.Start:
                taStart(Time.deltaTime);
                break;
            case State.Run:
                taRun(Time.deltaTime);
                break;
            case State.Reward:
                taReward(Time.deltaTime);
                break;
            case State.Exit:
			
                // Hides the results on the Exit frame; taExit then switches to Non, so this runs
                // once.
                UIProxy.Instance.Results_ShowTAResult(false, string.Empty, string.Empty, string.Empty, string.Empty);
                taExit(Time.deltaTime);
                break;
            default:
                break;
        }

    }
    //------------------------------------------------------
    //-
    //------------------------------------------------------
    void settingGhost()
    {
        mgrGhostSys = GhostSys.getInstance();

        SRConfig srcfg = SRConfig.getInstance();
        mgrGhostSys.raceInitial(0, 1);

        mgrGhostSys.loadAndSetGhostHeaderFile("My");

        // The ghost kart at index 1 stays hidden until taStart shows it, and only when a ghost
        // exists.
        SingletonClass<RaceData>.Instance.m_pGhostKart[1].SetActive(false);
        // For the "My" prefix, the stored best time follows the ghost file: 0 when no path loads,
        // otherwise the ghost's total time.
        if (!mgrGhostSys.raceLoadPath()) {
            Common.sysPrint("*** Race Load Path ***");
            if (mgrGhostSys.getPrefix() == "My")
                SingletonClass<PlayerData2>.Instance.TAs[m_SRConfig.m_Course].m_bestTime = 0f;
        }
        else 
        {
            if (mgrGhostSys.getPrefix() == "My")
                SingletonClass<PlayerData2>.Instance.TAs[m_SRConfig.m_Course].m_bestTime = mgrGhostSys.getGhostData().getTotalTime();
        }
    }

	//-------------------------------------------------------
	//-
	//-------------------------------------------------------
	void taLoading(float deltaTime)
	{
		// isLoadComplete is always true, so Loading lasts exactly one frame.
		bool isLoadComplete = true;
		if (isLoadComplete)
		{
			state = State.CheckOperating;
			mgrEventMgr.goLoadEnd();
		}
		if (mgrGhostSys.m_hasGhost)
		{
            // The goal is given in milliseconds: a 62.5 s ghost becomes 62500, and with no ghost
            // the goal is 0.
            UIProxy.Instance.HUD_SetGoalValue(ChallengeType.TimeAttact, (int)(mgrGhostSys.getGhostData().getTotalTime() * 1000f));
		}
		else
		{
            UIProxy.Instance.HUD_SetGoalValue(ChallengeType.TimeAttact, 0);
		}
	}
    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    void taCheckOperating()
    {
        // CheckOperating moves straight to Ready on its first update.
        state = State.Ready;
    }
    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    void ta321Go(float deltaTime)
    {
        // Each step needs the step before it and a later threshold, so at most one cue fires per
        // frame: the first at 1 s, then at 2 s and 3 s, and Go at 4 s after Ready was entered.
        if (state321go == 0 && timer > 1f)
        {
            UIProxy.Instance.HUD_ShowReadyGO();

            SRGSInterface.SRGS_update(0.01f);

			TriggerInterface.setStartPoint();

            state321go++;

            mgrEventMgr.goStart3();

        }

        if (state321go == 1 && timer > 2f)
        {

            state321go ++;

            mgrEventMgr.goStart2();
        }

        if (state321go == 2 && timer > 3f)
        {
			state321go++;

			mgrEventMgr.goStart1();
        }


        // The counter is not advanced here; leaving Ready is what stops this branch from firing
        // again.
        if (state321go == 3 && timer > 4f)
        {
			mgrEventMgr.goStartGo();

            state = State.Start;
            // RaceCore starts updating only when Go fires, and Reward turns it off again.
            SingletonMonoBehaviour<RaceCore>.Instance.m_updateEnabled = true;

            UIProxy.Instance.HUD_SetPauseButtonActive( true );
        }

    }
    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    void taStart(float deltaTime)
    {
        // Start lasts one frame: ghost playback begins, the result is set to Racing, and the state
        // moves on to Run.
        mgrGhostSys.raceStart();

        mgrRaceData.m_raceResult = RaceData.RaceResult.Racing;
        state = State.Run;

        if (mgrGhostSys.m_hasGhost)
        {
            SingletonClass<RaceData>.Instance.m_pGhostKart[1].SetActive(true);

            UIProxy.Instance.HUD_SetNumIconGhost(1);

        }

    }
    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    void taRun(float deltaTime)
    {
        int current_round = TriggerInterface.getCarRound(0);

        // Time spent since the last lap boundary; it is reset to 0 when a boundary is crossed.
        mgrRaceData.m_raceReachLaps += deltaTime;

        mgrRaceData.m_playerDistance = TriggerInterface.getCarTotalDis(0);

        if(mgrGhostSys.m_hasGhost)
        {
            mgrRaceData.m_ghostDistance = TriggerInterface.getCarTotalDis(1);

            // Rank comes from total distance: the ghost ahead makes the player 2nd, while a tie or
            // a lead makes the player 1st.
            if (mgrRaceData.m_ghostDistance > mgrRaceData.m_playerDistance)
            {
                mgrRaceData.m_nCurrentRank = 2;
            }
            else
            {
                mgrRaceData.m_nCurrentRank = 1;
            }

            ModelGraphicsHandler _MGH = SingletonClass<RaceData>.Instance.m_pGhostKart[1].GetComponent<ModelGraphicsHandler>();

            float ghostdis = Vector3.Distance(
                SingletonClass<RaceData>.Instance.m_pGhostKart[1].transform.position,
				SingletonClass<RaceData>.Instance.m_pGhostKart[0].transform.position);

            // The ghost icon is shown only while the two karts are under 300 world units apart;
            // otherwise it is hidden.
            if (ghostdis < 300)
            {
                UIProxy.Instance.HUD_SetIconGhostPos(Camera.mainCamera.WorldToViewportPoint(_MGH.m_mainBody.transform.position), 1);
                UIProxy.Instance.HUD_SetIconGhostDis(TriggerInterface.getCarDisBetween(1, 0), 1);
            }
            else
            {
                UIProxy.Instance.HUD_HideIconGhost(1);
                
            }
        }
        else
        {
            // Without a ghost, the rank is the trigger system's place for car 0.
            mgrRaceData.m_nCurrentRank = TriggerInterface.getCarPlace(0);
        }

        // Multiplies the physics velocity by 3600, by 0.001 and by m_pixelToKM; a velocity of 10
        // with a factor of 1 gives 36.
        float speed = PhysicsInterface.getVel(0) * 60 * 60 * 1e-3f * mgrRaceData.m_pixelToKM;
		
        UIProxy.Instance.HUD_SetSpeed((int)speed);

		
        // The HUD takes the race time in milliseconds, so 12.345 s is shown from 12345.
        UIProxy.Instance.HUD_SetSelfValue(ChallengeType.TimeAttact, (int)(mgrRaceData.m_raceTime*1000.0f));

		
        UIProxy.Instance.HUD_SetCurRank(mgrRaceData.m_nCurrentRank);

        // A lap boundary is detected when the trigger round differs from the last stored round.
        if (current_round != mgrRaceData.m_curTAround)
        {

            {
                mgrRaceData.m_pPoints.Add(mgrRaceData.m_raceReachLaps);
            }
			
			// Stores the player's running race time under index current_round - 1; entering round
			// 1 stores it under 0.
			mgrGhostSys.setPlayerLapTime(current_round - 1, mgrRaceData.m_raceTime);

            if(current_round == mgrRaceData.m_totalLaps)
            {
                mgrRaceData.m_raceResult = RaceData.RaceResult.Finish;

                // A new record needs a time under 180 s and, with a ghost, a time strictly below
                // the ghost's total; a tie does not count.
                if (mgrRaceData.m_raceTime < m_AllowBulletTimeSec)
                {
					if( !mgrGhostSys.m_hasGhost || 
						( mgrGhostSys.m_hasGhost && mgrRaceData.m_raceTime < mgrGhostSys.getGhostTotalTime() ) )
					{
						SingletonClass<PlayerData2>.Instance.TAs[m_SRConfig.m_Course].m_bestMotor = SingletonClass<PlayerData2>.Instance.CurMotor;
						SingletonClass<PlayerData2>.Instance.TAs[m_SRConfig.m_Course].m_bestTime  = mgrRaceData.m_raceTime;
						mgrRaceData.m_raceResult = RaceData.RaceResult.NewRecordLocal;
					}
                }

                // Distance is added to the player total only once, when the last lap completes.
                SingletonClass<PlayerData2>.Instance.TotalDistance += mgrRaceData.m_playerDistance;
            }
            else
            {
                // Entering the second-to-last round index fires the final-lap event; every other
                // round fires the normal lap event.
                if (current_round == mgrRaceData.m_totalLaps - 1)
                {
                    mgrEventMgr.goFinalLap();
                }
                else
                {
                    mgrEventMgr.goOneLap();
                }

                float lap_time = 0f;
                if (mgrGhostSys.m_hasGhost)
                {
                    // With a ghost, the split is the race time minus the ghost's lap time for the
                    // same index; without a ghost, it is the time spent on this lap.
                    lap_time = mgrRaceData.m_raceTime - mgrGhostSys.getGhostLapTime(current_round - 1);
                }
                else
                {
                    lap_time = mgrRaceData.m_raceReachLaps;
                }
                UIProxy.Instance.HUD_ShowCheckPointTime(Common.getTimeStr(lap_time), true);

                // On the final lap this is not updated, because the state moves to Reward in this
                // same frame.
                mgrRaceData.m_curTAround = current_round;
            }
			
            mgrRaceData.m_raceReachLaps = 0.0f;

        }

        // Run ends as soon as the result is anything other than Racing, which is a finish or a new
        // record.
        if (mgrRaceData.m_raceResult != RaceData.RaceResult.Racing)
        {
            state = State.Reward;
        }

        // Added after the lap checks, so times stored on a lap-crossing frame leave out this
        // frame's delta.
        mgrRaceData.m_raceTime += deltaTime;
    }
    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    void taReward(float deltaTime)
    {
        UIProxy.Instance.HUD_SetPauseButtonActive( false );

        // Leaves after 20 s, or once any key is pressed after the first 5 s.
        if (timer > 20f || (UIManagerTV.Instance.GetAnyKeyDown() && timer > 5.0f ))
        {
            state = State.Exit;
        }

    }
    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    void taExit(float deltaTime)
    {
        
        Common.sysPrint("*** TA Exit ***");

        // The ghost is saved only for a new local record.
        if (mgrRaceData.m_raceResult == RaceData.RaceResult.NewRecordLocal)
        {
            Common.sysPrint("**** 0.0 ****");
            mgrGhostSys.raceSaveLocal();
        }

        // Non has no Update case, so nothing more runs after the race core is set to End.
        state = State.Non;

        SingletonMonoBehaviour<RaceCore>.Instance.m_state = RaceCore.State.End;

    }
    //------------------------------------------------------
    //-
    //------------------------------------------------------
    void OnDestroy()
    {
        Common.sysPrint("taMode OnDestroy");
        release();
    }
    //------------------------------------------------------
    //-
    //------------------------------------------------------
    void release()
    {
        // The ghost system is released and set up again once; a later call does nothing.
        if (fromOtherScene)
        {
            fromOtherScene = false;
            mgrGhostSys.raceRelease();
            SRConfig srcfg = SRConfig.getInstance();
            mgrGhostSys.initial(srcfg.m_Course);
            mgrGhostSys.loadAndSetGhostHeaderFile("My");
        }
    }
    void FixedUpdate()
    {
        // Physics steps only during Run and Reward; during the countdown, the only step is the
        // single 0.01 call in ta321Go.
        if( state == State.Run || state == State.Reward)
        {
            SRGSInterface.SRGS_update(Time.fixedDeltaTime);
        }
    }
    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
}
