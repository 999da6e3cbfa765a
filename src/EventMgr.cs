/*
 * Central race event hub. Each frame, Update polls physics and trigger data for the local rider
 * (index 0) and checks place changes for every racer. Public go* callbacks react to jumps, boosts,
 * collisions, laps and finishes by driving sounds, HUD calls, input status and rider animations.
 * initial() must fill the per-racer lists, which are indexed by racer ID, before goLoadEnd() sets
 * m_enable and lets the per-frame race logic run. The finish methods set m_endMusic so Update can
 * queue end music once the result music stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventMgr : SingletonMonoBehaviour<EventMgr>
{
    /// <summary>
    /// Counted in frames, not seconds; Update adds one per frame, and passing this value triggers
    /// goWrongWayStart or goWrongWayEnd.
    /// </summary>
    private const int wrongWayCountNum = 100;
    /// <summary>
    /// Speed and distance arguments handed to PhysicsInterface.resetCar when goWrongWayStart resets
    /// car 0.
    /// </summary>
    private const float resetVel = 100f;
    private const float resetDist = 40f;

    /// <summary>
    /// Player count plus NPC count from StageData; it sizes the per-racer lists and bounds the
    /// place loop in Update.
    /// </summary>
    private int m_modelNum;
    private bool m_release;
    /// <summary>
    /// Gates Update's race logic: Start sets it false and goLoadEnd sets it true.
    /// </summary>
    private bool m_enable;
    /// <summary>
    /// Set once race distance comes within 1000 of the current lap's end, so goNearLap fires once
    /// per lap; goOneLap, goFinalLap and goStartGo clear it.
    /// </summary>
    private bool m_isNearLap;
    /// <summary>
    /// While true, Update leaves rider 0's run/idle base clips alone so the overturn animation
    /// keeps playing.
    /// </summary>
    private bool m_isOverturn;
    /// <summary>
    /// Zero means idle; otherwise the number of frames since car 0 was first seen heading the wrong
    /// way.
    /// </summary>
    int wrongWayCount;
    /// <summary>
    /// Seconds since rider 0's last idle special animation, compared against m_targetTime.
    /// </summary>
    float m_time;
    /// <summary>
    /// True when rider 0 is on base clip 0 and false when on clip 2, so Update switches clips only
    /// when the state changes.
    /// </summary>
    bool m_isRunning = true;
    float m_targetTime = 40;

    /// <summary>
    /// Set and cleared only for racer 0, by goJumpStart and goJumpEnd.
    /// </summary>
    public bool IsJump { get; internal set; }

    /// <summary>
    /// Set to 1 only when pauseTime paused a Jump sound that was playing.
    /// </summary>
    int m_ispause;
    private RaceSound m_raceSoundRef;
    private MotorSound m_motorSoundRef;
    private RaceData m_raceDataRef;
    private StageData m_stageDataRef;

    /// <summary>
    /// Update casts the result of TriggerInterface.getUITrigger straight to this enum; Max also
    /// marks "no tip shown" in m_lastTriggerUI.
    /// </summary>
    public enum TriggerUI
    {
        Warnning= 0,
        Left ,
        Right,
        LeftL,  
        RightL,
        LeftU,
        RightU,
        LeftS,
        RightS,
        Max,
    };
	GameObject m_loadingRoot;

    protected override void Awake()
    {
        base.Awake();
    }
    /// <summary>
    /// The same trigger index on consecutive frames matches this value, so the tip and the Curve
    /// sound are not restarted.
    /// </summary>
    TriggerUI m_lastTriggerUI = TriggerUI.Max;
    /// <summary>
    /// -1 means no tip timer is running; a new tip sets it to 0.01 so Update's "&gt; 0" test starts
    /// adding frame time.
    /// </summary>
    float m_triggerUITime = -1;


    /// <summary>
    /// Each goJumpRotation lowers it by 0.007, and goJumpEnd for racer 0 restores it to 0.2.
    /// </summary>
    float m_timeslice = 0.2f;
    /// <summary>
    /// Parallel per-racer lists filled by initial(): the GameObject, its AnimationCtrl, its child
    /// ModelGraphicsHandler and the last race place seen.
    /// </summary>
    ArrayList m_playerList = new ArrayList();
    ArrayList m_animationList = new ArrayList();
    /// <summary>
    /// Each racer starts at place 0, so the first comparison in Update counts no overtake for any
    /// non-negative place.
    /// </summary>
    ArrayList m_carPlaceList = new ArrayList();
    List<ModelGraphicsHandler> m_motoAnimeList = new List<ModelGraphicsHandler>();


    void Start()
    {
		m_enable = false;
        m_lastTriggerUI = TriggerUI.Max;

        m_loadingRoot = GameObject.Find("Loader");
    }

    /// <summary>
    /// Returns the live list itself, so callers see whatever initial() has added.
    /// </summary>
    public List<ModelGraphicsHandler> getModelGraphicsHandlerList()
    {
        return m_motoAnimeList;
    }


    /// <summary>
    /// Caches the sound components and the race and stage singletons, then reads the first
    /// playerNum + npcNum entries of RaceData.CurObjs, which must hold at least that many. The
    /// lists are appended to without being cleared.
    /// </summary>
    public void initial()
    {
        m_raceSoundRef = GetComponent<RaceSound>();
        m_motorSoundRef = GetComponent<MotorSound>();

        m_raceDataRef = SingletonClass<RaceData>.Singleton;
        m_stageDataRef = SingletonClass<StageData>.Singleton;
        
        m_raceSoundRef.closeSceneSound();

        m_modelNum =  m_stageDataRef.m_playerNum + m_stageDataRef.m_npcNum;
        for (int i = 0; i < m_modelNum; ++i)
        {
            GameObject go = SingletonClass<RaceData>.Singleton.CurObjs[i];
            m_playerList.Add(go);
            m_animationList.Add(go.GetComponent<AnimationCtrl>());
            m_motoAnimeList.Add(go.GetComponentInChildren<ModelGraphicsHandler>());
            m_carPlaceList.Add(0);
        }
        m_isNearLap = false;

        wrongWayCount = 0;
        m_cplineShow = false;
        m_fnlineShow = false;

        m_triggerUITime = -1.0f;

        m_isRunning = true;
        m_isOverturn = false;
        m_time = 0;
    }

    /// <summary>
    /// Order within a frame: end-music check, then (once enabled) idle animation, run/idle switch,
    /// overtake check, Racing-only HUD, lap and wrong-way logic, and finally the add/reduce time
    /// countdowns.
    /// </summary>
    void Update ()
    {
        // Sits before the m_enable gate so EndMusic can still follow the result music after the
        // race ends, and it plays once because m_endMusic is cleared.
        if (m_endMusic == 1 && !m_raceSoundRef.isMusicPlay())
        {
            m_raceSoundRef.playEndMusic("EndMusic");
            m_endMusic = 0;
        }
        if (!m_enable)
            return;

        m_time += Time.deltaTime;

        // The first special animation plays after 40 s; Random.Range with int bounds then picks
        // the next wait from 20 to 34 s.
        if (m_time > m_targetTime)
        {
            (m_animationList[0] as AnimationCtrl).playSpecialAnimation();
            m_time = 0;
            m_targetTime = UnityEngine.Random.Range(20, 35);
        }

        if (!m_isOverturn)
        {
            // Below 0.5 speed rider 0 switches to base clip 2, and above it back to clip 0, each
            // only on the transition.
            if (PhysicsInterface.getVel(0) < 0.5f)
            {
                if (m_isRunning)
                {
                    (m_animationList[0] as AnimationCtrl).playAnimation(AnimationCtrl.AnimationType.AT_Base, 2);
                    m_isRunning = false;
                }
            }
            else
            {
                if (!m_isRunning)
                {
                    (m_animationList[0] as AnimationCtrl).playAnimation(AnimationCtrl.AnimationType.AT_Base, 0);
                    m_isRunning = true;
                }
            }
        }
      
        // A smaller place number than last frame counts as an overtake; for example, moving from
        // place 3 to place 2 calls goOvertake for that racer.
        for (int i = 0; i < m_modelNum; ++i)
        {
            
			int carplace = TriggerInterface.getCarPlace(i); 
            if(carplace < (int)m_carPlaceList[i])
            {
                goOvertake(i);
            }
            m_carPlaceList[i] = carplace;
        }
        if (m_raceDataRef.m_result == RaceData.RaceResult.Racing)
        {
            // The timer only advances after a tip has started, so -1 stays fixed.
            if (m_triggerUITime > 0)
                m_triggerUITime += Time.deltaTime;

            int uiIdx = TriggerInterface.getUITrigger(0);
            // -1 means car 0 is on no trigger; the tip is hidden only after more than 1.5 s, so
            // short gaps between zones don't make it flicker.
            if (uiIdx == -1)
            {
                if (m_triggerUITime > 1.5f
                    && m_lastTriggerUI != TriggerUI.Max)
                {
                    goUITriggerEnd();
                    m_lastTriggerUI = TriggerUI.Max;
                    m_triggerUITime = -1.0f;
                }
            }
            else
            {
                // Only a change of trigger restarts the tip and its timer.
                if (m_lastTriggerUI != (TriggerUI)uiIdx)
                {
                    goUITriggerStart((TriggerUI)uiIdx);
                    m_lastTriggerUI = (TriggerUI)uiIdx;
                    m_triggerUITime = 0.01f;
                }

            }

            // Example: with m_oneLapDis 5000 and m_curLap 1, the threshold is 5000 * 2 - 1000 =
            // 9000.
            if (m_raceDataRef.m_dis > (m_raceDataRef.m_oneLapDis * (m_raceDataRef.m_curLap + 1) - 1000f) && !m_isNearLap)
            {
                goNearLap();
                m_isNearLap = true;
            }

            // A car direction of 0 is handled as wrong way: the tip shows at frame 10, and past
            // 100 frames goWrongWayStart resets the car.
            if (TriggerInterface.getCarDir(0) == 0)
            {
                wrongWayCount++;
                if (wrongWayCount > wrongWayCountNum)
                {
                    goWrongWayStart();
                }
                else if (wrongWayCount == 10)
                {
                    UIProxy.Inst.HUD_ShowWrongWayTip(true);
                }
            }
            else
            {
                // After turning back, the counter keeps rising from its old value; for example, 30
                // wrong-way frames followed by 71 correct ones reach 101 and end the warning.
                if (wrongWayCount != 0)
                {
                    wrongWayCount++;
                    if (wrongWayCount > wrongWayCountNum)
                    {
                        goWrongWayEnd();
                    }
                }
            }
        }
        else
        {
            // Outside the Racing result, the tips and the wrong-way state are cleared every frame.
            goUITriggerEnd();
            goWrongWayEnd();
        }

		// Counts down the 2.5 s set by showReduceTime and showAddTime, then sets the HUD value to
		// 0.
		if (m_showReduceTime > 0f) {
			m_showReduceTime -= Time.deltaTime;
			if (m_showReduceTime <= 0f) {
                UIProxy.Inst.HUD_SetReduceTime(0);
			}
		}
		if (m_showAddTime > 0f) {
			m_showAddTime -= Time.deltaTime;
			if (m_showAddTime <= 0f) {
                UIProxy.Inst.HUD_SetAddTime(0);
			}
		}
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        release();
    }

	void OnApplicationQuit()
	{
		release ();
	}

	/// <summary>
	/// Called from both OnDestroy and OnApplicationQuit; it only clears m_release, so a second call
	/// changes nothing.
	/// </summary>
	void release()
	{
		if (m_release)
		{
			m_release = false;
		}
	}

	/// <summary>
	/// Rotates racer 0's physics object, lowers m_timeslice by 0.007 on each call and records in
	/// RaceData that rotation was used.
	/// </summary>
	public void goJumpRotation(MotocyclePhysicsFlow.RotateType type, float addVel)
	{
        SingletonClass<RaceData>.Singleton.CurObjs[0].GetComponent<MotocyclePhysicsFlow>().goRotate(type, addVel);
		m_timeslice -= 0.007f;
		m_raceDataRef.m_useRotation = true;
	}

	/// <summary>
	/// Remembers the pause so replayTime resumes only a Jump sound it paused itself.
	/// </summary>
	public void pauseTime()
	{
		if (m_raceSoundRef.isplay ("Jump")) {
			m_raceSoundRef.pause("Jump");
			m_ispause = 1;
		}
	}

	public void replayTime()
	{
		if (1 == m_ispause) {
			m_raceSoundRef.play ("Jump");	
			m_ispause = 0;
		}
	}

    /// <summary>
    /// Sound-only events like this react for racer 0 alone; other IDs are ignored.
    /// </summary>
    public void goSkidStart(int playerID)
	{
        if (0 == playerID)
        {
            m_motorSoundRef.playTrack(EngineSound.EngineType.Skid, true);
        }
	}

    public void goSkidEnd(int playerID)
	{
        if (0 == playerID)
        {
            m_motorSoundRef.playTrack(EngineSound.EngineType.Skid, false);
        }
	}

    /// <summary>
    /// Every racer plays the special animation and loses its fake shadow, which is skipped if the
    /// root has no ModelGraphicsHandler; racer 0 also sets IsJump, plays Jump and switches input to
    /// Jump status.
    /// </summary>
    public void goJumpStart(int playerID)
	{
        (m_animationList[playerID] as AnimationCtrl).playSpecialAnimation();
        if (0 == playerID)
        {
            IsJump = true;
            m_raceSoundRef.play("Jump");
			GetComponent<InputMgr>().changeStatus (InputMgr.InputMgrStatus.Jump);
        }

        ModelGraphicsHandler obj = SingletonClass<RaceData>.Singleton.CurObjs[playerID].GetComponent<ModelGraphicsHandler>();

        if (obj) obj.VisibleFakeShadow(false);
	}

    /// <summary>
    /// Mirrors goJumpStart: racer 0 goes back to Normal input, plays Collision and resets
    /// m_timeslice; every racer gets its shadow back.
    /// </summary>
    public void goJumpEnd(int playerID)
	{
        if (0 == playerID)
        {
            IsJump = false;
            m_raceSoundRef.play("Collision");
            GetComponent<InputMgr>().changeStatus(InputMgr.InputMgrStatus.Normal);
            m_timeslice = 0.2f;
        }

        ModelGraphicsHandler obj = SingletonClass<RaceData>.Singleton.CurObjs[playerID].GetComponent<ModelGraphicsHandler>();

        if (obj) obj.VisibleFakeShadow(true);
	}

	/// <summary>
	/// Passes BoostTime to the HUD together with the boost count from PlayerData2.
	/// </summary>
	public void goBoostStart(int playerID, float BoostTime)
	{
        if (0 == playerID)
        {
            UIProxy.Inst.HUD_ShowBoost(SingletonClass<PlayerData2>.Singleton.Item.BoostCount, true, BoostTime);
            UIProxy.Inst.HUD_ShowSpeedLine(true);

            m_motorSoundRef.playTrack(EngineSound.EngineType.Boost, true);
        }
	}

	/// <summary>
	/// Hides the boost display with a duration argument of 1, turns the speed lines off and
	/// refreshes the boost count shown.
	/// </summary>
	public void goBoostEnd(int playerID)
	{
        if (0 == playerID)
        {
            UIProxy.Inst.HUD_ShowBoost(SingletonClass<PlayerData2>.Singleton.Item.BoostCount, false, 1);

            UIProxy.Inst.HUD_ShowSpeedLine(false);
            UIProxy.Inst.HUD_SetBoostNum(SingletonClass<PlayerData2>.Singleton.Item.BoostCount);

            m_motorSoundRef.playTrack(EngineSound.EngineType.Boost, false);
        }
	}

    public void goBoostOut(int playerID)
	{
        if (0 == playerID)
        {
            m_raceSoundRef.play("BoostOut");
        }
	}

    public void goRiseUp(int playerID)
	{
        (m_animationList[playerID] as AnimationCtrl).playAnimation(AnimationCtrl.AnimationType.AT_Base, 5);
	}

    /// <summary>
    /// Sets m_isRunning, so clip 1 keeps playing while moving until Update sees speed drop below
    /// 0.5 and switches to clip 2.
    /// </summary>
    public void goRiseDown(int playerID)
	{
        (m_animationList[playerID] as AnimationCtrl).playAnimation(AnimationCtrl.AnimationType.AT_Base, 1);
        m_isRunning = true;
    }

    public void goCollisionStart(int playerID)
	{
        if (0 == playerID)
        {
            // Random.Range(0, 2) returns 0 or 1, so Hit1 and Hit2 are equally likely.
            if (UnityEngine.Random.Range(0, 2) > 0) m_raceSoundRef.play("Hit2");
            else m_raceSoundRef.play("Hit1");
            m_raceSoundRef.play("CollisionWall");
        }
	}

    public void goCollisionEnd(int playerID)
	{
        if (0 == playerID)
        {
            m_raceSoundRef.stop("CollisionWall");
        }
	}

	/// <summary>
	/// IDs past the end of the handler list are ignored, and airborne racers never show the effect.
	/// Racer 0 compares the absolute angle with its current motor's driftAngle, and others compare
	/// it with 35; for example, an angle of -40 exceeds 35.
	/// </summary>
	public void goDritfEffect(int playerID, float dirftangle)
	{
		if(playerID > m_motoAnimeList.Count-1)
			return ;
		if(PhysicsInterface.getJumpState(playerID))
		{
			m_motoAnimeList[playerID].ShowDriftEffect (false);
		}
		else
		{
			if (playerID == 0)
			{
				if (Mathf.Abs(dirftangle) > SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(SingletonClass<PlayerData2>.Singleton.CurMotor).driftAngle)
				{
					m_motoAnimeList[playerID].ShowDriftEffect (true);
				}
				else
				{
					m_motoAnimeList[playerID].ShowDriftEffect (false);
				}
			}
			else
			{
				if (Mathf.Abs(dirftangle) > 35)
				{
					m_motoAnimeList[playerID].ShowDriftEffect (true);
				}
				else
				{
					m_motoAnimeList[playerID].ShowDriftEffect (false);
				}
			}
		}
	
	}

	/// <summary>
	/// Motorbikes play the special animation, with Wind added for racer 0; trucks play Trumpet;
	/// other kinds do nothing.
	/// </summary>
	void goOvertake(int playerID)
	{
		if (SingletonClass<StageData>.Singleton.isMotor(playerID))
		{
			(m_animationList[playerID] as AnimationCtrl).playSpecialAnimation();
            if (playerID == 0)
            {
                m_raceSoundRef.play("Wind");
            }
		}
		else if (SingletonClass<StageData>.Singleton.isTruck(playerID))
		{
			m_raceSoundRef.play ("Trumpet");
		}
	}

    /// <summary>
    /// Setting m_enable here starts Update's race logic, so initial() must already have run.
    /// </summary>
    public void goLoadEnd()
    {
        m_raceSoundRef.playBackgroundAudio();
        m_motorSoundRef.setEnable(true);
        m_enable = true;

        if (m_loadingRoot)
        {
        }
    }

    /// <summary>
    /// Reads racer 0's position, up and side vectors from physics and builds a rotation facing
    /// along the side vector.
    /// </summary>
    public void loadEnd()
    {
        float[] pos = new float[3];
        PhysicsInterface.getPos(0, pos);
        float[] up = new float[3];
        float[] side = new float[3];
        PhysicsInterface.getUp(0, up);
        PhysicsInterface.getSide(0, side);

        Vector3 npUp = new Vector3(up[0], up[1], up[2]);
        Vector3 npForward = new Vector3(side[0], side[1], side[2]);
        Quaternion q = Quaternion.LookRotation(npForward, npUp);
    }

    public void resumeGame()
    {
        m_raceSoundRef.playBackgroundAudio();
        m_raceSoundRef.openSceneSound();
        m_motorSoundRef.setEnable(true);
    }

    /// <summary>
    /// goStart3 also marks rider 0 as running for Update's animation switch.
    /// </summary>
    public void goStart3()
    {
        m_raceSoundRef.play("Start_3");
        m_isRunning = true;
    }

    public void goStart2()
    {
        m_raceSoundRef.play("Start_2");
    }

    public void goStart1()
    {
        m_raceSoundRef.play("Start_1");
    }


    /// <summary>
    /// Restores Normal input and clears the near-lap flag for the first lap.
    /// </summary>
    public void goStartGo()
    {
        m_raceSoundRef.play("Start_Go");
        GetComponent<InputMgr>().changeStatus(InputMgr.InputMgrStatus.Normal);

        m_isNearLap = false;
    }

    public void showPosition()
    {
    }

    public void hidePosition()
    {

    }

    public void goHurryUp()
    {
        UIProxy.Inst.HUD_ShowHurryUpTip();
        m_raceSoundRef.play("Hurry_Up");
    }

    /// <summary>
    /// The last lap is m_totalLap - 1; on that lap it sets m_fnlineShow and shows hurry-up, and on
    /// any other lap it sets m_cplineShow.
    /// </summary>
    public void goNearLap()
    {
        if (m_raceDataRef.m_curLap != m_raceDataRef.m_totalLap - 1)
        {
            m_cplineShow = true;
        }
        else
        {
            m_cplineShow = false;
            m_fnlineShow = true;

            goHurryUp();
        }

    }

    /// <summary>
    /// Resets car 0, zeroes the counter and hides the tip so counting starts fresh.
    /// </summary>
    public void goWrongWayStart()
    {
        PhysicsInterface.resetCar(0, resetVel, resetDist);
        wrongWayCount = 0;

        UIProxy.Inst.HUD_ShowWrongWayTip(false);
    }

    public void goWrongWayEnd()
    {
        wrongWayCount = 0;
        UIProxy.Inst.HUD_ShowWrongWayTip(false);
    }

    /// <summary>
    /// Clearing the flag lets goNearLap fire again on the next lap.
    /// </summary>
    public void goOneLap()
    {
        (m_animationList[0] as AnimationCtrl).playSpecialAnimation();
        m_isNearLap = false;
    }

    public void goFinalLap()
    {
        m_raceSoundRef.play("FinalLap");
        UIProxy.Inst.HUD_ShowFinalLapTip();
        (m_animationList[0] as AnimationCtrl).playSpecialAnimation();
        m_isNearLap = false;
    }

	/// <summary>
	/// Sets input to End, plays the finish sound and result music, mutes the engine, ends SRGS, and
	/// sets m_endMusic = 1 so Update plays EndMusic when the result music stops.
	/// </summary>
	public void goTAFinish()
    {
		GetComponent<InputMgr>().changeStatus(InputMgr.InputMgrStatus.End);
        m_raceSoundRef.play("Finish");
        (m_animationList[0] as AnimationCtrl).playSpecialAnimation();

        m_raceSoundRef.playResultMusic("WinStage");
        m_motorSoundRef.pauseEginVolume();
        m_raceSoundRef.closeFlow();
        m_raceSoundRef.closeSceneSound();
        m_endMusic = 1;
        m_motorSoundRef.setEnable(false);
        SRGSInterface.SRGS_end(Time.fixedDeltaTime);
		Debuger.Log ("Flag TA finish");
	}

    public void goStoryWin()
    {
		GetComponent<InputMgr>().changeStatus(InputMgr.InputMgrStatus.End);
        m_raceSoundRef.play("Win");

        m_raceSoundRef.playResultMusic("WinStage");
        m_raceSoundRef.closeSceneSound();
        m_motorSoundRef.pauseEginVolume();
        m_raceSoundRef.closeFlow();
        (m_animationList[0] as AnimationCtrl).playSpecialAnimation();
        m_endMusic = 1;
        m_motorSoundRef.setEnable(false);
        SRGSInterface.SRGS_end(Time.fixedDeltaTime);
    }

    /// <summary>
    /// Unlike goStoryWin, it plays no special animation and leaves m_endMusic unset, so no EndMusic
    /// follows.
    /// </summary>
    public void goStoryLose()
    {
		GetComponent<InputMgr>().changeStatus(InputMgr.InputMgrStatus.End);
        m_raceSoundRef.play("Lose");

        m_raceSoundRef.playResultMusic("LoseStage");
        m_raceSoundRef.closeSceneSound();
        m_motorSoundRef.pauseEginVolume();
        m_raceSoundRef.closeFlow();
        m_motorSoundRef.setEnable(false);
        SRGSInterface.SRGS_end(Time.fixedDeltaTime);
    }

    /// <summary>
    /// m_isOverturn is one flag for all racers, but it only holds back rider 0's run/idle switching
    /// in Update.
    /// </summary>
    public void goOverturn(int playerID)
    {
        ModelGraphicsHandler modelHandler = SingletonClass<RaceData>.Singleton.CurObjs[playerID].GetComponent<ModelGraphicsHandler>();

        AnimationCtrl animeCtrl = modelHandler.GetComponent<AnimationCtrl>();
        if (animeCtrl)
        {
            animeCtrl.playOverturn();
        }

        modelHandler.beenChar(true);
        m_isOverturn = true;
        m_raceSoundRef.play("Roll");

        modelHandler.VisibleFakeShadow(false);
    }

    /// <summary>
    /// Ends physics rollover, shows the pause button on any stage other than 0, shows the boost
    /// button, returns to base clip 0 and restores the shadow.
    /// </summary>
    public void goOverturnEnd(int playerID)
    {
        PhysicsInterface.endRolloverState(playerID);

        ModelGraphicsHandler modelHandler = SingletonClass<RaceData>.Singleton.CurObjs[playerID].GetComponent<ModelGraphicsHandler>();
        modelHandler.beenChar(false);

        m_isOverturn = false;

        if (SRConfig.getInstance().CurStage != 0)
        {
            UIProxy.Inst.HUD_SetPauseButtonActive(true);
        }
        UIProxy.Inst.HUD_SetBoostButtonActive(true);

        AnimationCtrl animeCtrl = modelHandler.GetComponent<AnimationCtrl>();
        if (animeCtrl)
        {
            animeCtrl.playAnimation(AnimationCtrl.AnimationType.AT_Base, 0);
        }

        modelHandler.VisibleFakeShadow(true);
    }

    /// <summary>
    /// Indexes at Max or above are ignored; Left and LeftL share one tip, as do Right and RightL.
    /// </summary>
    private void goUITriggerStart(TriggerUI idx)
    {
        if (idx >= TriggerUI.Max)
            return;
        m_raceSoundRef.play("Curve");
        switch (idx)
        {
            case TriggerUI.Left:
            case TriggerUI.LeftL:

                UIProxy.Inst.HUD_ShowDirectTip(UILogicHUD.DirTipType.Left, true);
                break;
            case TriggerUI.LeftS:

                UIProxy.Inst.HUD_ShowDirectTip(UILogicHUD.DirTipType.Left_N, true);
                break;
            case TriggerUI.Right:
            case TriggerUI.RightL:

                UIProxy.Inst.HUD_ShowDirectTip(UILogicHUD.DirTipType.Rignt, true);
                break;
            case TriggerUI.RightS:

                UIProxy.Inst.HUD_ShowDirectTip(UILogicHUD.DirTipType.Right_N, true);
                break;
            case TriggerUI.LeftU:

                UIProxy.Inst.HUD_ShowDirectTip(UILogicHUD.DirTipType.Left_U, true);
                break;
            case TriggerUI.RightU:

                UIProxy.Inst.HUD_ShowDirectTip(UILogicHUD.DirTipType.Right_U, true);
                break;
            case TriggerUI.Warnning:

                UIProxy.Inst.HUD_ShowExclamationMark(true);
                break;
        }
    }
    private void goUITriggerEnd()
    {
        UIProxy.Inst.HUD_ShowDirectTip(UILogicHUD.DirTipType.Left, false);
        UIProxy.Inst.HUD_ShowExclamationMark(false);
    }


    int m_endMusic;
	float m_showReduceTime;
	float m_showAddTime;

    /// <summary>
    /// The HUD shows the value cast to int, so 3.9 becomes 3; Update clears it 2.5 s later.
    /// </summary>
    public void showReduceTime(float time)
    {
        UIProxy.Inst.HUD_SetReduceTime((int)time);
        m_showReduceTime = 2.5f;
    }

    public void showAddTime(float time)
    {
        UIProxy.Inst.HUD_SetAddTime((int)time);
        m_showAddTime = 2.5f;
    }
	
	public bool m_show;
    public bool m_cplineShow;
    public bool m_fnlineShow;
}
