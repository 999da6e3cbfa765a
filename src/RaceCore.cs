/*
 * Runs one race session from setup to teardown through the State machine. Start enters Init, whose
 * coroutine initStart charges costs, loads stage data, creates every race object in turn, then
 * sets up physics, AI, triggers and sounds before switching to Load. Load starts the stage scene
 * and its pickup prefab and moves to Race, either at once or when the scene manager reports that
 * all scenes are loaded. Race adds the mode component and sets up the HUD; End saves and jumps to
 * Exit, which, like RestartRace, calls Release and hands control back to GameMgr. OnDestroy adds
 * race results to daily mission progress, records play events, expires rented motors and saves
 * player data.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Singleton MonoBehaviour that adds its per-race helpers (EventMgr, InputMgr, sound components,
/// the play mode component) to its own GameObject, so other scripts reach them through this object.
/// </summary>
public class RaceCore : SingletonMonoBehaviour<RaceCore>
{
    /// <summary>
    /// Race phases. Non is both the starting value and the value Release sets, so a later
    /// assignment of Init, Exit or RestartRace always counts as a change and runs its handler.
    /// </summary>
    public enum State
    {
        Init,
        Load,
        Race,
        End,
        Exit,
        RestartRace,
        Non
    }

    /// <summary>
    /// Setting the current value does nothing. A different value runs ChangeState while m_state
    /// still holds the old value, and only then stores the new one. Handlers that assign RaceState
    /// again therefore nest inside the outer change, and the outermost assignment is stored last.
    /// For example, End calls OnEnterEnd, which sets Exit, whose Release sets Non; Non is stored,
    /// then Exit, then End.
    /// </summary>
    public RaceCore.State RaceState
    {
        get
        {
            return this.m_state;
        }
        set
        {
            if (value != m_state)
            {
                ChangeState(m_state, value);
                m_state = value;
            }
        }
    }

    /// <summary>
    /// Added in initStart and initialised only after the sound components exist; it stays null
    /// before Init has run.
    /// </summary>
    private EventMgr m_eventMgr;
    /// <summary>
    /// Set near the end of initStart, so it is null while objects are still being created.
    /// </summary>
    private RaceSound m_raceSound;
    private MotorSound m_motorSound;
    /// <summary>
    /// Starts at Non so that Start's assignment of Init differs from it and runs ChangeState.
    /// </summary>
    private RaceCore.State m_state = RaceCore.State.Non;
    /// <summary>
    /// The play mode component (TA or StoryMode) added in OnEnterRace. Release destroys it and sets
    /// this back to null.
    /// </summary>
    private MonoBehaviour m_curMono = null;
    /// <summary>
    /// Found lazily by IsInRunState for non-story modes and kept after the first lookup.
    /// </summary>
    private BaseRaceMode m_baseRaceModeRef;

    /// <summary>
    /// InitPhysics resets this to false each time it sets up an object; other code changes it
    /// through CanBoost.
    /// </summary>
    private bool m_canBoost = false;
    public bool CanBoost
    {
        get
        {
            return this.m_canBoost;
        }
        set
        {
            this.m_canBoost = value;
        }
    }
    /// <summary>
    /// Defaults to true. UseMotor1WithAllProps sets the CanOverTurn flag on SRConfig, not this
    /// field.
    /// </summary>
    private bool m_canOverTurn = true;
    public bool CanOverTrun
    {
        get
        {
            return this.m_canOverTurn;
        }
        set
        {
            this.m_canOverTurn = value;
        }
    }
    private bool m_canBumpNPC = false;
    public bool CanBumpNPC
    {
        get
        {
            return this.m_canBumpNPC;
        }
        set
        {
            this.m_canBumpNPC = value;
        }
    }
    private bool m_canReduceVel = false;
    /// <summary>
    /// Null until initStart has added the EventMgr component.
    /// </summary>
    public EventMgr EventMgrHandle
    {
        get
        {
            return this.m_eventMgr;
        }
    }
    public RaceSound Sound
    {
        get
        {
            return this.m_raceSound;
        }
    }
    public MotorSound MotorSound
    {
        get
        {
            return this.m_motorSound;
        }
    }
    /// <summary>
    /// Calls base.Awake first, then prepares the HUD, adds the camera manager to this GameObject
    /// and turns multi-touch on; OnDestroy turns it off again. The manual boost flag is cleared so
    /// that no press from an earlier race carries over.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        this.m_curMono = null;
        UIProxy.Inst.HUD_Init();
        gameObject.AddComponent<UIInGameCameraManager>();
        UnityEngine.Input.multiTouchEnabled = true;
        SingletonClass<PlayerRunTimeData>.Singleton.m_IsPressBoostManual = false;
    }
    /// <summary>
    /// Entering Init here runs ChangeState, which starts initStart and sets the story cooldown.
    /// </summary>
    private void Start()
    {
        RaceState = RaceCore.State.Init;
    }

    /// <summary>
    /// Runs when the race object is destroyed. It updates missions, events, rented motors and saved
    /// data, in that order, before calling base.OnDestroy.
    /// </summary>
    protected override void OnDestroy()
    {
        // Daily mission slot 3 gains whole kilometres driven (m_dis / 1000, truncated) and is
        // capped at the configured maximum. It is skipped once the maximum is reached. Example:
        // progress 4, max 5, m_dis 2500 gives 4 + 2 = 6, capped to 5.
        if (SingletonClass<PlayerData2>.Singleton.DailyMissionProgress[3] < SingletonClass<GameConfig>.Singleton.DailyMission.m_dailyMission[3].m_maxValue)
        {
            SingletonClass<PlayerData2>.Singleton.DailyMissionProgress[3] += (int)(SingletonClass<RaceData>.Singleton.m_dis / 1000f);
            if (SingletonClass<PlayerData2>.Singleton.DailyMissionProgress[3] >= SingletonClass<GameConfig>.Singleton.DailyMission.m_dailyMission[3].m_maxValue)
            {
                SingletonClass<PlayerData2>.Singleton.DailyMissionProgress[3] = SingletonClass<GameConfig>.Singleton.DailyMission.m_dailyMission[3].m_maxValue;
            }
        }
        // Slot 4 works the same way, using the race's total bump count.
        if (SingletonClass<PlayerData2>.Singleton.DailyMissionProgress[4] < SingletonClass<GameConfig>.Singleton.DailyMission.m_dailyMission[4].m_maxValue)
        {
            SingletonClass<PlayerData2>.Singleton.DailyMissionProgress[4] += SingletonClass<RaceData>.Singleton.m_totalBump;
            if (SingletonClass<PlayerData2>.Singleton.DailyMissionProgress[4] >= SingletonClass<GameConfig>.Singleton.DailyMission.m_dailyMission[4].m_maxValue)
            {
                SingletonClass<PlayerData2>.Singleton.DailyMissionProgress[4] = SingletonClass<GameConfig>.Singleton.DailyMission.m_dailyMission[4].m_maxValue;
            }
        }

        // Both branches save this race's events. A rented bat car additionally gets its own event
        // row.
        if (SingletonClass<PlayerRunTimeData>.Singleton.m_IsRentForBatCar == true)
        {
            SingletonClass<GamePlayRecorder>.Singleton.SaveThisInGameEvents();
            SingletonClass<GamePlayRecorder>.Singleton.CreateAnInGameEventRowData_ForRentBatCar();
        }
        else
        {
            SingletonClass<GamePlayRecorder>.Singleton.SaveThisInGameEvents();
        }

        // Sent after the events are saved, so the upload can include them.
        Messenger.Broadcast("doUploadBackendData");

        // This block runs only when the current motor is rented and its deadline has passed. In
        // that case every rented motor whose deadline has passed is marked NeedBuy, not just the
        // current one.
        TimeSpan remainAllMotorTime = SingletonClass<PlayerData2>.Singleton.Motors[SingletonClass<PlayerData2>.Singleton.CurMotor].RentDeadLine - DateTime.Now;
        if (remainAllMotorTime.TotalSeconds < 0 && SingletonClass<PlayerData2>.Singleton.Motors[SingletonClass<PlayerData2>.Singleton.CurMotor].Status == PlayerMotor.State.InRenting)
        {
            // The loop bound comes from the number of configured vehicle regions, so Motors must
            // hold at least that many entries.
            int motorCount = SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.region.Length - 1;
            for (int i = motorCount; i >= 0; i--)
            {
                if (SingletonClass<PlayerData2>.Singleton.Motors[i].Status == PlayerMotor.State.InRenting)
                {
                    TimeSpan remain = SingletonClass<PlayerData2>.Singleton.Motors[i].RentDeadLine - DateTime.Now;
                    if (remain.TotalSeconds < 0)
                    {
                        SingletonClass<PlayerData2>.Singleton.Motors[i].Status = PlayerMotor.State.NeedBuy;
                    }
                }
            }

            // Picks a new current motor: it scans CanBeSelectedMotors from last to first and takes
            // the first one that is Enable or still InRenting. If none qualifies, CurMotor keeps
            // the expired motor.
            int canBeSelectedMotorCount = SingletonClass<PlayerRunTimeData>.Singleton.CanBeSelectedMotors.Count;
            for (int i = canBeSelectedMotorCount - 1; i >= 0; i--)
            {
                int itemIndex = SingletonClass<PlayerRunTimeData>.Singleton.CanBeSelectedMotors[i];
                if (SingletonClass<PlayerData2>.Singleton.Motors[itemIndex].Status == PlayerMotor.State.Enable || SingletonClass<PlayerData2>.Singleton.Motors[itemIndex].Status == PlayerMotor.State.InRenting)
                {
                    SingletonClass<PlayerData2>.Singleton.CurMotor = itemIndex;
                    break;
                }
            }
        }
        // A single save covers the mission, motor and CurMotor changes made above.
        SingletonClass<PlayerData2>.Singleton.Save();
        SRGSInterface.SRGS_release();
        UnityEngine.Input.multiTouchEnabled = false;
        base.OnDestroy();
    }

    /// <summary>
    /// Only toState selects the handler. Non has no case, so the reset in Release triggers no
    /// further work.
    /// </summary>
    private void ChangeState(RaceCore.State fromState, RaceCore.State toState)
    {
        switch (toState)
        {
            case RaceCore.State.Init:
                // StartCoroutine runs initStart at once up to its first yield, so resets, item
                // costs and stage loading happen before SetCDTime.
                StartCoroutine(initStart());
                SetCDTime();
                break;
            case RaceCore.State.Load:
                OnEnterLoad();
                break;
            case RaceCore.State.Race:
                OnEnterRace();
                break;
            case RaceCore.State.End:
                OnEnterEnd();
                break;
            case RaceCore.State.Exit:
                OnEnterExit();
                break;
            case RaceCore.State.RestartRace:
                OnEnterRestartRace();
                break;
        }
    }

    /// <summary>
    /// Game mode 1 (the mode that reads its settings from GlobalRaceReciever's race contents) has
    /// no story cooldown. Otherwise the current story stage's cooldown ends m_requiringCDSecondTime
    /// seconds from now; for example, 600 gives ten minutes from now.
    /// </summary>
    private void SetCDTime()
    {
        if (SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode == 1)
            return;
        PlayerStage stage = SingletonClass<PlayerData2>.Singleton.Storys[SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex];
        stage.m_tillTheEndOfCDTime = DateTime.Now.AddSeconds(stage.m_requiringCDSecondTime);
    }
    /// <summary>
    /// Finds the first StageScene entry whose stage name matches the current scene name. It loads
    /// that entry's scene and adds one pickup prefab: boost items for Bump stages, otherwise money
    /// items. Stage 1 in game mode 0 uses the shared m_sceneMoneyMoneyMoneyItems prefab instead. If
    /// no entry matches, nothing is loaded.
    /// </summary>
    private void OnEnterLoad()
    {
        for (int stageIndex = 0; stageIndex < SingletonClass<GameConfig>.Singleton.StageScene.m_info.Count; ++stageIndex)
        {
            if (SingletonClass<StageData>.Singleton.CurScene.m_name == SingletonClass<GameConfig>.Singleton.StageScene.m_info[stageIndex].m_stage_name)
            {
                SingletonClass<SceneManager>.Singleton.LoadScene(SingletonClass<GameConfig>.Singleton.StageScene.m_info[stageIndex].m_scene_name, "Scene", UnityEngine.ThreadPriority.High);

                if (SingletonClass<StageData>.Singleton.m_endCondition == StoryMode.EndCheckType.Bump)
                {
                    Instantiate(SingletonClass<GameConfig>.Singleton.StageScene.m_info[stageIndex].m_sceneBoostItems);
                }
                else
                {
                    if (SRConfig.getInstance().CurStage == 1 && SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode == 0)
                    {
                        Instantiate(SingletonClass<GameConfig>.Singleton.StageScene.m_sceneMoneyMoneyMoneyItems);
                    }
                    else
                    {
                        Instantiate(SingletonClass<GameConfig>.Singleton.StageScene.m_info[stageIndex].m_sceneMoneyItems);
                    }
                }
                break;
            }
        }

        // While the scene manager is still loading, Race is entered from the AllScenesLoaded
        // callback. Otherwise it is entered now, inside this Load change, so the outer assignment
        // then stores Load as described for RaceState.
        if (SingletonClass<SceneManager>.Singleton.IsLoading)
        {
            SingletonClass<SceneManager>.Singleton.AllScenesLoaded += OnLoadedAllScenes;
        }
        else
        {
            RaceState = RaceCore.State.Race;
            UC.SetAllLabelFontFromArialTo(UIProxy.Inst.HUD_GetRootTransform(), SingletonMonoBehaviour<UIGeneralUnit>.Singleton.labelFont);
        }
    }
    /// <summary>
    /// Unsubscribes first so this handler runs once per load. Only this deferred path calls
    /// RandomEnableNum for money triggers.
    /// </summary>
    private void OnLoadedAllScenes(object obj, EventArgs args)
    {
        SingletonClass<SceneManager>.Singleton.AllScenesLoaded -= OnLoadedAllScenes;
        RaceState = RaceCore.State.Race;
        SingletonMonoBehaviour<ColliderTriggerManager>.Singleton.RandomEnableNum(ColliderTriggerManager.Type.Money);
        UC.SetAllLabelFontFromArialTo(UIProxy.Inst.HUD_GetRootTransform(), SingletonMonoBehaviour<UIGeneralUnit>.Singleton.labelFont);
    }
    /// <summary>
    /// Entered once the scene is ready. It hides the loading screen, applies the rented max-enhance
    /// bonus, adds the mode component and sets up the HUD reward and cover widgets.
    /// </summary>
    private void OnEnterRace()
    {
        SingletonMonoBehaviour<UIGeneralUnit>.Singleton.ShowLoading(false);

        SingletonMonoBehaviour<UIInGameCameraManager>.Singleton.CheckShowing();

        // Reward total starts at zero for each race, including restarts.
        SingletonClass<PlayerRunTimeData>.Singleton.TotalInGameMoneyReward = 0;
        // The rented max-enhance bonus applies only in Story mode. The time limit grows by
        // rentBossMotorBonusTime, and for star condition 2 so do all three star thresholds. The
        // flag is cleared here, after initStart and InitPhysics have already read it to treat the
        // motor as level 1.
        if (SingletonClass<PlayerRunTimeData>.Singleton.UseMaxMotorEnhance == true)
        {
            if (SRConfig.getInstance().CurPlayMode == Common.PlayMode.Story)
            {
                SingletonClass<StageData>.Singleton.m_timeLimit += SingletonClass<GameConfig>.Singleton.Story.CurStage.rentBossMotorBonusTime;
                if (SingletonClass<StageData>.Singleton.m_starCondition == 2)
                {
                    for (int i = 0; i < 3; ++i)
                    {
                        SingletonClass<StageData>.Singleton.m_starThreshold[i] += SingletonClass<GameConfig>.Singleton.Story.CurStage.rentBossMotorBonusTime;
                    }
                }
            }
            SingletonClass<PlayerRunTimeData>.Singleton.UseMaxMotorEnhance = false;
        }
        // Play modes other than Ta and Story add no component, so m_curMono stays null and Release
        // has nothing to destroy.
        switch (SRConfig.getInstance().CurPlayMode)
        {
            case Common.PlayMode.Ta:
                m_curMono = gameObject.AddComponent<TA>();
                break;
            case Common.PlayMode.Story:
                m_curMono = gameObject.AddComponent<StoryMode>();
                break;
        }
        // Bump stages have no money pickups, so the cumulative reward tip is not shown.
        if (SingletonClass<StageData>.Singleton.m_endCondition != StoryMode.EndCheckType.Bump)
        {
            UIProxy.Inst.HUD_ShowCumulativeRewardTip();
        }

        {
            UIProxy.Inst.HUD_ShowHideProtectiveCoverButton(!SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover);	//不用保护罩  按键显示
            if (SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover)
            {
                // The cover is already switched on by initStart, so the bar starts empty.
                // Otherwise it shows the full duration, which ExtendProtectiveCover may have
                // replaced.
                UIProxy.Inst.HUD_UpdateProtectiveCoverTimeBar(0);
            }
            else
            {
                UIProxy.Inst.HUD_UpdateProtectiveCoverTimeBar(SingletonClass<RaceData>.Singleton.m_protectiveCoverDuration);
            }
        }
    }

    /// <summary>
    /// Release runs first; it destroys the mode component, restores the motor and nests a change to
    /// Non.
    /// </summary>
    private void OnEnterExit()
    {
        Release();
        SingletonClass<PlayerRunTimeData>.Singleton.ContinueTime = 0;

        // Once the first-race tutorial is done, the in-game tutorial flag is set and saved once,
        // and the game returns to the menu. On the very first exit the race restarts instead, with
        // motor 1 and all props; setting m_hasDoneFisrtRaceNovice here sends the next exit to the
        // menu.
        if (SingletonClass<PlayerRunTimeData>.Singleton.m_hasDoneFisrtRaceNovice == true)
        {
            if (SingletonClass<PlayerData2>.Singleton.HasDoneIngameNovice == false)
            {
                SingletonClass<PlayerData2>.Singleton.HasDoneIngameNovice = true;
                SingletonClass<PlayerData2>.Singleton.Save();
            }

            SingletonClass<GameMgr>.Singleton.GameState = GameMgr.State.Menu;
        }
        else
        {
            SingletonClass<GameMgr>.Singleton.GameState = GameMgr.State.RestartRace;
            UseMotor1WithAllProps();
            SingletonClass<PlayerRunTimeData>.Singleton.m_hasDoneFisrtRaceNovice = true;
        }

        SingletonMonoBehaviour<ColliderTriggerManager>.Singleton.Clear();
    }

    /// <summary>
    /// Same teardown as Exit, but ContinueTime counts up by one instead of being reset to 0.
    /// </summary>
    private void OnEnterRestartRace()
    {
        Release();
        SingletonClass<PlayerRunTimeData>.Singleton.ContinueTime = SingletonClass<PlayerRunTimeData>.Singleton.ContinueTime + 1;
        SingletonClass<GameMgr>.Singleton.GameState = GameMgr.State.RestartRace;
        SingletonMonoBehaviour<ColliderTriggerManager>.Singleton.Clear();
    }

    /// <summary>
    /// Shared teardown for Exit and RestartRace. It must run before GameMgr changes state, because
    /// it restores CurMotor and empties the object list that the next race refills.
    /// </summary>
    private void Release()
    {
        if (this.m_curMono != null)
        {
            Destroy(this.m_curMono);
            this.m_curMono = null;
        }
        // Undoes the motor swap CostItem makes for the max-enhance item. Without that item,
        // CurMotorTemp holds whatever value it was last given.
        SingletonClass<PlayerData2>.Singleton.CurMotor = SingletonClass<PlayerData2>.Singleton.CurMotorTemp;
        // Only the list is emptied. CreatObject appends in object id order, so it must be empty
        // before the next race for CurObjs[i] to stay object i.
        SingletonClass<RaceData>.GetSingleton().CurObjs.Clear();
        SingletonClass<SoundLoader>.Singleton.release();

        SingletonClass<PlayerRunTimeData>.Singleton.LastGameMode = SRConfig.getInstance().CurModeType;
        // Putting the state back to Non lets the next Init or Exit register as a change.
        RaceState = RaceCore.State.Non;
    }

    /// <summary>
    /// Saves before switching to Exit. Because Exit is set from inside this change, the End
    /// assignment is stored last.
    /// </summary>
    private void OnEnterEnd()
    {
        SingletonClass<PlayerData2>.Singleton.Save();
        SingletonMonoBehaviour<RaceCore>.Singleton.RaceState = RaceCore.State.Exit;
    }

    /// <summary>
    /// Setup coroutine for one race. It yields once per created object and finally switches to
    /// Load.
    /// </summary>
    private IEnumerator initStart()
    {
        SingletonClass<RaceData>.Singleton.reset();
        SingletonClass<PlayerRunTimeData>.Singleton.ResetInRace();

        // Must run before StageData.Load and InitPhysics. It can swap CurMotor, set
        // UseMaxMotorEnhance and consume items whose flags are read further down.
        CostItem();
        SingletonClass<StageData>.Singleton.Load(SRConfig.getInstance().CurPlayMode, SRConfig.getInstance().CurStage);

        // RectNum counts every object in the stage: players, NPCs and street cars.
        SRConfig.getInstance().RectNum = SingletonClass<StageData>.Singleton.m_playerNum + SingletonClass<StageData>.Singleton.m_npcNum + SingletonClass<StageData>.Singleton.m_streetNum;
        SRConfig.getInstance().CurScene = Common.getSceneIndexByName(SingletonClass<StageData>.Singleton.CurScene.m_name);

        GhostSys.getInstance().initial(SRConfig.getInstance().CurScene);

        // Added early so that EventMgrHandle is available, but initial() is called only after the
        // sound components exist.
        m_eventMgr = (EventMgr)gameObject.AddComponent(typeof(EventMgr));
        gameObject.AddComponent<LensFlareManager>();
        gameObject.AddComponent<ColliderTriggerManager>();

        // In game mode 1 a positive lap count from the race content overrides the stage's count. A
        // value of 0 or below falls back to the stage count.
        if (SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode == 1)
        {
            RaceContent rc = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent();
            if (rc.m_Race.m_Laps > 0)
            {
                SingletonClass<RaceData>.Singleton.m_totalLap = rc.m_Race.m_Laps;
            }
            else
            {
                SingletonClass<RaceData>.Singleton.m_totalLap = SingletonClass<StageData>.Singleton.m_totalLap;
            }
        }
        else
        {
            SingletonClass<RaceData>.Singleton.m_totalLap = SingletonClass<StageData>.Singleton.m_totalLap;
        }

        // Tracks that are not circular always run one lap, whatever was chosen above.
        if (SingletonClass<StageData>.Singleton.CurScene.m_isCircle == false)   //非环形赛道 跑一圈
        {
            SingletonClass<RaceData>.Singleton.m_totalLap = 1;
        }

        // m_raceNum counts players and NPCs only, leaving street cars out, in every play mode.
        if (SRConfig.getInstance().CurPlayMode == Common.PlayMode.Ta)
        {
            SingletonClass<RaceData>.Singleton.m_raceNum = SingletonClass<StageData>.Singleton.m_playerNum + SingletonClass<StageData>.Singleton.m_npcNum;
        }
        else
        {
            SingletonClass<RaceData>.Singleton.m_raceNum = SingletonClass<StageData>.Singleton.m_playerNum + SingletonClass<StageData>.Singleton.m_npcNum;
        }

        // Level 0 uses the vehicle's base magicSpeedScale. Level n uses item[n - 1] of the first
        // item region; for example, level 3 reads item[2], and a rented max-enhance motor reads
        // item[0].
        int LV = SingletonClass<PlayerData2>.Singleton.CurMotorData.LV;	//当前玩家赛车强化等级
        if (SingletonClass<PlayerRunTimeData>.Singleton.UseMaxMotorEnhance == true)
        {
            LV = 1;//如果是租最大强化的车 按一级强化效果算
        }
        if (LV == 0) SingletonClass<RaceData>.Singleton.m_magicSpeedScale = SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(SingletonClass<PlayerData2>.Singleton.CurMotor).magicSpeedScale;
        else SingletonClass<RaceData>.Singleton.m_magicSpeedScale = SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(SingletonClass<PlayerData2>.Singleton.CurMotor).itemRegion[0].item[LV - 1].magicSpeedScale;			//根据强化等级取得马力系数

        // AI, SRGS and triggers are set up before any object is created. SRGS_init receives the
        // full object count.
        AIInterface.initAI(SingletonClass<StageData>.Singleton.m_aiFile, SRConfig.getInstance().CurStage);
        SRGSInterface.SRGS_init(SingletonClass<StageData>.Singleton.m_totalObjNum, SRConfig.getInstance().CurScene, 1);
        TriggerInterface.initTrigger(SingletonClass<StageData>.Singleton.m_triggerFile, SingletonClass<RaceData>.Singleton.m_raceNum);

        // Objects are created one at a time, waiting for each to finish, because ModelGenerator
        // reports progress through a single isComplete flag.
        for (int i = 0; i < SingletonClass<StageData>.Singleton.m_totalObjNum; ++i)
        {
            yield return StartCoroutine(CreatObject(i, SingletonClass<StageData>.Singleton.m_totalObj[i]));
        }
        Common.LoadPrefab("Prefabs/Camera/Car1");
        gameObject.AddComponent<InputMgr>();

        // Physics setup waits until all objects exist, because SetDriftStuffs reads the
        // MotocyclePhysicsFlow of CurObjs[objID].
        for (int i = 0; i < SingletonClass<StageData>.Singleton.m_totalObjNum; ++i)
        {
            InitPhysics(i, SingletonClass<StageData>.Singleton.m_totalObj[i].m_type);
        }

        // The global velocity scale from DebugConfig is applied only when it differs from 1.
        if (SingletonMonoBehaviour<DebugConfig>.Singleton.m_globalVelocityScale != 1.0f)
        {
            PhysicsInterface.setGlobalVelocityScale(SingletonMonoBehaviour<DebugConfig>.Singleton.m_globalVelocityScale);
        }
        {
            // Suit abilities run after InitPhysics because they scale the values it wrote for
            // object 0, such as drift limits and boost velocity.
            if (SingletonMonoBehaviour<DebugConfig>.Singleton.m_disableSuitAbility == false)
            {
                InitSuitAbility();
            }
        }

        //氮气恢复
        PhysicsInterface.setBoostMPRecovery(50.0f, 0);

        // Gives object 0 a forced getaway for the configured duration, if the start acceleration
        // item survived CostItem.
        if (SingletonClass<PlayerData2>.Singleton.Item.StartAcceleration == true)	//启动加速....
        {
            PhysicsInterface.forceEnableGetaway(1.5f, 0);	//设置车动力
            PhysicsInterface.setGetawayTime(SingletonClass<GameConfig>.Singleton.PropsLevel.propsLevel[0].startAcceleration.duration, 0);	//设置车动力时间
        }

        // Boost count: game mode 1 uses a positive N2O value from the race content. Stage 0 after
        // the tutorial gets 3. Otherwise it is GetBoostCount() times the stage ratio. For example,
        // 2 × 2 gives 4, and the IncreaseBoostCount item below then makes it 7.
        if (SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode == 1)
        {
            RaceContent rc = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent();
            if (rc.m_Race.m_N2O > 0)
            {
                SingletonClass<PlayerData2>.Singleton.Item.BoostCount = rc.m_Race.m_N2O;
            }
            else
            {
                SingletonClass<PlayerData2>.Singleton.Item.BoostCount = SingletonClass<GameConfig>.Singleton.Plaza.GetBoostCount() * SingletonClass<StageData>.Singleton.m_boostCountRatio;
            }
        }
        else
        {
            if (SRConfig.getInstance().CurStage == 0 && SingletonClass<PlayerRunTimeData>.Singleton.m_hasDoneFisrtRaceNovice == true)
            {
                SingletonClass<PlayerData2>.Singleton.Item.BoostCount = 3;
            }
            else
            {
                SingletonClass<PlayerData2>.Singleton.Item.BoostCount = SingletonClass<GameConfig>.Singleton.Plaza.GetBoostCount() * SingletonClass<StageData>.Singleton.m_boostCountRatio;
            }
        }

        if (SingletonClass<PlayerData2>.Singleton.Item.IncreaseBoostCount)
        {
            SingletonClass<PlayerData2>.Singleton.Item.BoostCount += 3;
        }

        // The cover starts on or off according to the item flag, which CostItem may have just
        // cleared.
        if (SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover == true)
        {
            SingletonClass<RaceData>.Singleton.SwitchProtectiveCover(true);
        }
        else
        {
            SingletonClass<RaceData>.Singleton.SwitchProtectiveCover(false);
        }

        // Runs on its own, so the recorded value is the boost count at the later frame when the
        // recorder has an event.
        StartCoroutine(this.RecordGamePaidN2O());

        // Every object gets an AI vehicle with the same index; only Player objects pass true. AI
        // is then disabled until something else enables it.
        for (int i = 0; i < SingletonClass<StageData>.Singleton.m_totalObjNum; ++i)
        {
            if (SingletonClass<StageData>.Singleton.m_totalObj[i].m_type == "Player")
            {
                AIInterface.createAIVehicle(i, i, true);
            }
            else
            {
                AIInterface.createAIVehicle(i, i, false);
            }
        }

        AIInterface.initialAIVeh();
        AIInterface.enableAI(false);
        AIInterface.initialStreetCar();
        SingletonClass<SoundLoader>.Singleton.loadEngine(Common.GameDataPath + "Script/sound/race/engine_sound.txt");

        // The background sound key is the mode string, then "Stage", then the stage number; stage
        // 3 gives the mode string followed by "Stage3".
        SingletonClass<SoundLoader>.Singleton.loadBKSound(Common.GameDataPath + "Script/sound/race/background_sound.txt", StageData.ModeStr[(int)SRConfig.getInstance().CurPlayMode] + "Stage" + SRConfig.getInstance().CurStage.ToString());
        int riderID = SingletonClass<PlayerData2>.GetSingleton().CurChar;

        // The flow sound list is chosen by the current rider's gender.
        if (SingletonClass<GameConfig>.Singleton.Plaza.GetRider(riderID).isFemale)
        {
            SingletonClass<SoundLoader>.Singleton.loadFlowSound(Common.GameDataPath + "Script/sound/race/flow_sound_female.txt");
        }
        else
        {
            SingletonClass<SoundLoader>.Singleton.loadFlowSound(Common.GameDataPath + "Script/sound/race/flow_sound_male.txt");
        }

        m_motorSound = (MotorSound)gameObject.AddComponent(typeof(MotorSound));
        m_raceSound = (RaceSound)gameObject.AddComponent(typeof(RaceSound));
        m_eventMgr.initial();

        // Lap length comes from the trigger road. Total distance is lap length times laps; for
        // example, 2000 × 3 = 6000.
        SingletonClass<RaceData>.Singleton.m_oneLapDis = TriggerInterface.getTotalRoadDis();
        SingletonClass<RaceData>.Singleton.m_halfLapDis = SingletonClass<RaceData>.Singleton.m_oneLapDis * 0.5f;
        SingletonClass<RaceData>.Singleton.m_totalDis = SingletonClass<RaceData>.Singleton.m_oneLapDis * SingletonClass<RaceData>.Singleton.m_totalLap;

        // Switches to Load, which loads the stage scene. The HUD scene load and one SRGS update of
        // 0.01 follow.
        RaceState = RaceCore.State.Load;

        SingletonClass<SceneManager>.Singleton.LoadScene("InGameHUD", null, UnityEngine.ThreadPriority.High);
        SRGSInterface.SRGS_update(0.01f);
    }

    /// <summary>
    /// Polls once per frame until the recorder has a current event, records the boost count once,
    /// and then ends. It keeps polling for as long as no event appears.
    /// </summary>
    IEnumerator RecordGamePaidN2O()
    {
        while (true)
        {
            if (SingletonClass<GamePlayRecorder>.Singleton.GetCurInGameEvent() != null)
            {
                SingletonClass<GamePlayRecorder>.Singleton.RecordGamePaidN2O(SingletonClass<PlayerData2>.Singleton.Item.BoostCount);
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Builds one race object. Riders, ghosts and NPC motors get a generated model and physics
    /// components; any other type is loaded as a street car prefab.
    /// </summary>
    private IEnumerator CreatObject(int objID, ObjInitData objData)
    {
        if (objData.m_type == "Player" || objData.m_type == "Ghost" || objData.m_type == "NPCMotor")
        {
            GameObject obj = new GameObject("Object" + objID.ToString());
            // Every generated model uses the player's current rider id, not only object 0.
            int riderID = SingletonClass<PlayerData2>.GetSingleton().CurChar;
            StartCoroutine(Singleton<ModelGenerator>.Instance.GenerateModel(objID, riderID, obj, objData));
            while (!Singleton<ModelGenerator>.Instance.isComplete)
            {
                yield return null;
            }

            // Object 0 is treated as the player throughout. It gets two trigger children: a box on
            // the ColliderForSceneCollider layer and a sphere on the ColliderForStreetCar layer.
            // Each has a kinematic, gravity-free Rigidbody, because Unity reports trigger contacts
            // only when one side of the pair has a Rigidbody.
            if (objID == 0)
            {
                GameObject objBC = new GameObject("ColliderForSceneCollider");
                objBC.layer = LayerMask.NameToLayer("ColliderForSceneCollider");
                objBC.transform.position = Vector3.zero;
                objBC.transform.parent = obj.transform;
                BoxCollider bc = objBC.AddComponent<BoxCollider>();
                bc.transform.position = Vector3.zero;
                bc.isTrigger = true;
                bc.size = new Vector3(2.8f, 1.5f, 1.0f);
                bc.center = new Vector3(0, 0.8f, 0.0f);
                Rigidbody rd = objBC.AddComponent<Rigidbody>();
                rd.transform.position = Vector3.zero;
                rd.transform.rotation = Quaternion.identity;
                rd.isKinematic = true;
                rd.useGravity = false;

                objBC = new GameObject("ColliderForStreetCar");
                objBC.transform.position = Vector3.zero;
                objBC.transform.parent = obj.transform;
                objBC.layer = LayerMask.NameToLayer("ColliderForStreetCar");
                SphereCollider sc = objBC.AddComponent<SphereCollider>();
                sc.transform.position = Vector3.zero;
                sc.isTrigger = true;
                // The configured crash radius. ExpandBoostTrigger later finds this object by name
                // and scales the radius.
                sc.radius = SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.crashColliderRadius;
                sc.center = new Vector3(0, 0.8f, 0.0f);
                rd = objBC.AddComponent<Rigidbody>();
                rd.transform.position = Vector3.zero;
                rd.transform.rotation = Quaternion.identity;
                rd.isKinematic = true;
                rd.useGravity = false;
                rd.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
            }
            obj.AddComponent<AnimationCtrl>();
            // m_rectID ties the component to the same index used by the physics, AI and SRGS
            // calls.
            MotocyclePhysicsFlow motorPhy = (MotocyclePhysicsFlow)obj.AddComponent(typeof(MotocyclePhysicsFlow));
            motorPhy.m_rectID = objID;
            SingletonClass<RaceData>.Singleton.CurObjs.Add( obj );
        }
        else
        {
            // Street cars load the prefab "Prefabs/StreetCars/<name>_BASE", take the Object<id>
            // name, and finish without waiting a frame.
            string modelName = SingletonClass<StageData>.Singleton.m_totalObj[objID].m_name;
            GameObject go = Common.LoadPrefab("Prefabs/StreetCars/" + modelName + "_BASE");
            go.name = "Object" + objID.ToString();
            StreetCar car = go.GetComponent<StreetCar>();
            car.m_rectID = objID;
            car.m_type = objData.m_type;
            car.m_modelName = modelName;
            SingletonClass<RaceData>.Singleton.CurObjs.Add( go );
            yield break;
        }
    }

    /// <summary>
    /// Charges entry costs and consumes one use of each active item at race start.
    /// </summary>
    private void CostItem()
    {
        // Game mode 1 takes only the positive heart, coin and diamond costs from the race content.
        // Every other mode costs one heart.
        if (SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode == 1)
        {
            RaceContent rc = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent();
            if (rc.m_HeartCost > 0)
            {
                SingletonClass<PlayerData2>.Singleton.Heart -= rc.m_HeartCost;
            }
            if (rc.m_CoinCost > 0)
            {
                SingletonClass<PlayerData2>.Singleton.Coin -= rc.m_CoinCost;
            }
            if (rc.m_DiamondCost > 0)
            {
                SingletonClass<PlayerData2>.Singleton.Diamond -= rc.m_DiamondCost;
            }
        }
        else
        {
            SingletonClass<PlayerData2>.Singleton.Heart -= 1;
        }

        SingletonClass<PlayerRunTimeData>.Singleton.UseMaxMotorEnhanceWin = false;
        // The max-enhance item is consumed here. The current motor is saved in CurMotorTemp for
        // Release to restore, and the motor switches to the last entry of CanBeSelectedMotors,
        // stepping down by one when that entry is 14. The list must not be empty.
        if (SingletonClass<PlayerData2>.Singleton.Item.MaxMotorEnhance == true)
        {
            SingletonClass<PlayerData2>.Singleton.CurMotorTemp = SingletonClass<PlayerData2>.Singleton.CurMotor;
            SingletonClass<PlayerData2>.Singleton.Item.MaxMotorEnhance = false;
            SingletonClass<PlayerRunTimeData>.Singleton.UseMaxMotorEnhance = true;
            SingletonClass<PlayerRunTimeData>.Singleton.UseMaxMotorEnhanceWin = true;
            SingletonClass<PlayerRunTimeData>.Singleton.UseMaxMotorEnhanceForExit = true;
            SingletonClass<PlayerData2>.Singleton.CurMotor = SingletonClass<PlayerRunTimeData>.Singleton.CanBeSelectedMotors[SingletonClass<PlayerRunTimeData>.Singleton.CanBeSelectedMotors.Count - 1];
            if ((int)SingletonClass<PlayerData2>.Singleton.CurMotor == 14)
            {
                SingletonClass<PlayerData2>.Singleton.CurMotor = (int)SingletonClass<PlayerData2>.Singleton.CurMotor - 1;
            }
        }

        // Each of the four items follows the same rule. If its count is above 0, one use is taken
        // and the item stays active for this race; at 0 the flag is cleared, so it is not used.
        // For example, a count of 1 becomes 0 with the item active, and the next race turns it
        // off.
        if (SingletonClass<PlayerData2>.Singleton.Item.StartAcceleration == true)
        {
            if (SingletonClass<PlayerData2>.Singleton.Item.StartAccelerationNum > 0)
            {
                SingletonClass<PlayerData2>.Singleton.Item.StartAccelerationNum -= 1;
            }
            else
            {
                SingletonClass<PlayerData2>.Singleton.Item.StartAcceleration = false;
            }
        }

        if (SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhanced == true)
        {
            if (SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhancedNum > 0)
            {
                SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhancedNum -= 1;
            }
            else
            {
                SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhanced = false;
            }
        }

        if (SingletonClass<PlayerData2>.Singleton.Item.BoostEnhanced == true)
        {
            if (SingletonClass<PlayerData2>.Singleton.Item.BoostEnhancedNum > 0)
            {
                SingletonClass<PlayerData2>.Singleton.Item.BoostEnhancedNum -= 1;
            }
            else
            {
                SingletonClass<PlayerData2>.Singleton.Item.BoostEnhanced = false;
            }
        }

        if (SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover == true)
        {
            if (SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCoverNum > 0)
            {
                SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCoverNum -= 1;
            }
            else
            {
                SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover = false;
            }
        }
    }

    /// <summary>
    /// Sets up physics for one object. The player uses its motor's levels, NPC motors, trucks and
    /// ghosts use level 0 with optional getaway, and all other objects are set up as street
    /// vehicles.
    /// </summary>
    private void InitPhysics(int objID, string objType)
    {
        float[] up = { Vector3.up.x, Vector3.up.y, Vector3.up.z };
        ObjInitData curObj = SingletonClass<StageData>.Singleton.m_totalObj[objID];

        m_canBoost = false; ;
        if (objType == "Player")
        {
            PlazaConfig.VehicleRegion vehicle = SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(SingletonClass<PlayerData2>.Singleton.CurMotor);
            SingletonClass<RaceData>.Singleton.m_boostType = (int)vehicle.boostType;
            // Levels start from the motor's level; a rented max-enhance motor counts as level 1.
            // In game mode 1 they are replaced by the vehicle's maximum levels when the race
            // content's m_SpecificMotorType is 0.
            int engineLvl = 0, handleLvl = 0, driftLvl = 0;
            int lv = SingletonClass<PlayerData2>.Singleton.CurMotorData.LV;
            if (SingletonClass<PlayerRunTimeData>.Singleton.UseMaxMotorEnhance == true)
            {
                lv = 1;//如果是租最大强化的车 按一级强化效果算
            }

            SingletonClass<GameConfig>.Singleton.Plaza.GetVehicleLVDetail(SingletonClass<PlayerData2>.Singleton.CurMotor, lv, ref engineLvl, ref handleLvl, ref driftLvl);
            if (SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode == 1)
            {
                if (SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent().m_SpecificMotorType == 0)
                {
                    SingletonClass<GameConfig>.Singleton.Plaza.GetVehicleMaxLVDetail(SingletonClass<PlayerData2>.Singleton.CurMotor, ref engineLvl, ref handleLvl, ref driftLvl);
                }
            }

            // On stage 0 before the first-race tutorial is done, vehicle 0's level 0 details are
            // used and the four items are switched off for this race, after CostItem has already
            // taken their uses.
            if (SRConfig.getInstance().CurStage == 0 && SingletonClass<PlayerRunTimeData>.Singleton.m_hasDoneFisrtRaceNovice == false)
            {
                if (SingletonClass<PlayerRunTimeData>.Singleton.m_hasDoneFisrtRaceNovice == true)
                    SingletonClass<GameConfig>.Singleton.Plaza.GetVehicleMaxLVDetail(1, ref engineLvl, ref handleLvl, ref driftLvl);
                else
                    SingletonClass<GameConfig>.Singleton.Plaza.GetVehicleLVDetail(0, 0, ref engineLvl, ref handleLvl, ref driftLvl);

                SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover = false;
                SingletonClass<PlayerData2>.Singleton.Item.StartAcceleration = false;
                SingletonClass<PlayerData2>.Singleton.Item.BoostEnhanced = false;
                SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhanced = false;
            }

            // Each level is capped at the configured maximum level count.
            var maxLV = SingletonClass<GameConfig>.Singleton.Plaza.GetMaxLVNumber();
            engineLvl = engineLvl > maxLV ? maxLV : engineLvl;
            handleLvl = handleLvl > maxLV ? maxLV : handleLvl;
            driftLvl = driftLvl > maxLV ? maxLV : driftLvl;

            PhysicsInterface.initPhyPlayer((int)vehicle.vehicleType, engineLvl, handleLvl, driftLvl, handleLvl, objID);
            // The drift level is passed to SetDriftStuffs as its hdlLv argument.
            SetDriftStuffs(driftLvl, objID, (int)vehicle.vehicleType);

            // The configured value is in km/h; dividing by 3.6 gives m/s, so 36 km/h becomes 10.
            float enhancedVelocity = SingletonClass<GameConfig>.Singleton.PropsLevel.propsLevel[0].boostEnhanced.upgradeBoostMaxVelocity;  //  单位:km/h

            if (SingletonClass<PlayerData2>.Singleton.Item.BoostEnhanced == true)
            {
                PhysicsInterface.enhanceBoostVelMax(enhancedVelocity / 3.6f, objID);
            }

            PhysicsInterface.setInitPos(curObj.m_initPos, up, curObj.m_initDir, objID);
            // Manager type 2 is used for the player, 0 for NPCs and ghosts, and 1 for the other
            // objects.
            PhysicsInterface.setPhyMgrType(objID, 2);
            PhysicsInterface.setBrakeRatio(1, objID);
        }
        else if (objType == "NPCMotor" || objType == "NPCTruck" || objType == "Ghost")
        {
            PhysicsInterface.initPhyPlayer(curObj.m_vehicleType, 0, 0, 0, 0, objID);
            PhysicsInterface.setInitPos(curObj.m_initPos, up, curObj.m_initDir, objID);
            PhysicsInterface.setPhyMgrType(objID, 0);
            if (curObj.m_getaway > 0)
                PhysicsInterface.forceEnableGetaway(curObj.m_getaway, objID);
        }
        else
        {
            PhysicsInterface.setVehicleType(1, objID);
            PhysicsInterface.initPhyPlayer(curObj.m_vehicleType, 0, 0, 0, 0, objID);
            PhysicsInterface.setInitPos(curObj.m_initPos, up, curObj.m_initDir, objID);
            PhysicsInterface.setPhyMgrType(objID, 1);
        }
    }

    /// <summary>
    /// Looks up the drift table for this motorcycle type; if no entry matches, a new default
    /// DriftLvStuff is used. Each value keeps allLvMin as its minimum. Its maximum moves linearly
    /// from minLvMax at level 0 to maxLvMax at the maximum level. For example, 10 and 20 with level
    /// 3 of 6 give 15. Each Range field is max minus min.
    /// </summary>
    private void SetDriftStuffs(int hdlLv, int objID, int vehicleType)
    {
        MotocyclePhysicsFlow motor = SingletonClass<RaceData>.Singleton.CurObjs[objID].GetComponent<MotocyclePhysicsFlow>();

        PlazaConfig.HandleLVStuffs stuffs = SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.levelUpStuffs.handleLVStuffs;
        PlazaConfig.DriftLvStuff driftLvlStuffs = new PlazaConfig.DriftLvStuff();
        for (int i = 0; i < stuffs.driftLevelStuffs.Length; ++i)
        {
            if (vehicleType == (int)stuffs.driftLevelStuffs[i].motoType)
            {
                driftLvlStuffs = stuffs.driftLevelStuffs[i];
                break;
            }
        }

        int maxLv = SingletonClass<GameConfig>.Singleton.Plaza.GetMaxLVNumber();

        //漂移离心加速度
        motor.SlideConst.min = driftLvlStuffs.slideConst.allLvMin;
        motor.SlideConst.max = (driftLvlStuffs.slideConst.maxLvMax - driftLvlStuffs.slideConst.minLvMax) * hdlLv / maxLv + driftLvlStuffs.slideConst.minLvMax; ;
        motor.SlideConstRange = motor.SlideConst.max - motor.SlideConst.min;
        //滑行离心加速度
        motor.SpinConst.min = driftLvlStuffs.spinConst.allLvMin; ;
        motor.SpinConst.max = (driftLvlStuffs.spinConst.maxLvMax - driftLvlStuffs.spinConst.minLvMax) * hdlLv / maxLv + driftLvlStuffs.spinConst.minLvMax; ;
        motor.SpinConstRange = motor.SpinConst.max - motor.SpinConst.min;
        //漂移角
        motor.MaxDriftAngle.min = driftLvlStuffs.maxDriftAngle.allLvMin; ;
        motor.MaxDriftAngle.max = (driftLvlStuffs.maxDriftAngle.maxLvMax - driftLvlStuffs.maxDriftAngle.minLvMax) * hdlLv / maxLv + driftLvlStuffs.maxDriftAngle.minLvMax; ;
        motor.MaxDriftAngleRange = motor.MaxDriftAngle.max - motor.MaxDriftAngle.min;
        //减小半径
        motor.ReducedRadius.min = driftLvlStuffs.reducedRadius.allLvMin; ;
        motor.ReducedRadius.max = (driftLvlStuffs.reducedRadius.maxLvMax - driftLvlStuffs.reducedRadius.minLvMax) * hdlLv / maxLv + driftLvlStuffs.reducedRadius.minLvMax; ;
        motor.ReducedRadiusRange = motor.ReducedRadius.max - motor.ReducedRadius.min;
    }

    /// <summary>
    /// Applies the current suit's single ability to object 0 or to race data. Each ability reads
    /// its config table at the index SuitsLv[CurSuit].
    /// </summary>
    private void InitSuitAbility()
    {
        PlazaConfig.Suit suit = SingletonClass<GameConfig>.Singleton.Plaza.suits[SingletonClass<PlayerData2>.Singleton.CurSuit];
        switch (suit.suitAbility)
        {
            case SuitAbilityType.None:
                {
                    break;
                }
            case SuitAbilityType.AbsorbSceneObject:
                {
                    CreateAbsorbSceneCollider();
                    break;
                }
            case SuitAbilityType.DropCollisionReduceVelocity:
                {
                    DropCollisionReduceVelocity();
                    break;
                }
            case SuitAbilityType.ExpandBoostTrigger:
                {
                    ExpandBoostTrigger();
                    break;
                }
            case SuitAbilityType.IncreaseBumpComboTime:
                {
                    IncreaseBumpComboTime();
                    break;
                }
            case SuitAbilityType.EnhanceCentripetalForce:
                {
                    EnhanceCentripetalForce();
                    break;
                }
            case SuitAbilityType.UpgradeBoostMaxVelocity:
                {
                    UpgradeBoostMaxVelocity();
                    break;
                }
            case SuitAbilityType.UpgradeMaxVelocity:
                {
                    UpgradeMaxVelocity();
                    break;
                }
            case SuitAbilityType.IncreaseBoostTime:
                {
                    IncreaseBoostTime();
                    break;
                }
            case SuitAbilityType.UpgradeEngineTorque:
                {
                    UpgradeEngineTorque();
                    break;
                }
            case SuitAbilityType.ExtendProtectiveCover:
                {
                    ExtendProtectiveCover();
                    break;
                }
        }
    }
    /// <summary>
    /// Adds a trigger sphere under Object0 whose radius depends on the suit level, 0.8 above the
    /// origin, with a kinematic Rigidbody and an AbsorbObject component.
    /// </summary>
    private void CreateAbsorbSceneCollider()
    {
        GameObject player = GameObject.Find("Object0");
        GameObject obj = new GameObject("AbsorbSceneCollider");
        obj.transform.position = Vector3.zero;
        obj.transform.parent = player.transform;
        obj.layer = LayerMask.NameToLayer("AbsorbObject");
        SphereCollider sphereCollider = obj.AddComponent<SphereCollider>();
        sphereCollider.isTrigger = true;
        sphereCollider.radius = SingletonClass<GameConfig>.Singleton.SuitAbility.absorbSceneObject[SingletonClass<PlayerData2>.Singleton.SuitsLv[SingletonClass<PlayerData2>.Singleton.CurSuit]].radius;
        sphereCollider.center = new Vector3(0, 0.8f, 0);
        Rigidbody rd = obj.AddComponent<Rigidbody>();
        rd.isKinematic = true;
        rd.useGravity = false;
        AbsorbObject absorbObject = obj.AddComponent<AbsorbObject>();
    }
    private void DropCollisionReduceVelocity()
    {
        // Shrinks the gap between the collision ratio and 1 by dropRatio. For example, a ratio of
        // 0.6 with dropRatio 0.5 becomes 1 - 0.5 × 0.4 = 0.8.
        PhysicsInterface.setColReduceVelRatio(1 - SingletonClass<GameConfig>.Singleton.SuitAbility.dropCollisionReduceVelocity[SingletonClass<PlayerData2>.Singleton.SuitsLv[SingletonClass<PlayerData2>.Singleton.CurSuit]].dropRatio * (1.0f - PhysicsInterface.getColReduceVelRatio(0)), 0);
    }
    private void ExpandBoostTrigger()
    {
        // Depends on CreatObject having made the ColliderForStreetCar child of object 0; it is the
        // only object with that name.
        SphereCollider collider = GameObject.Find("ColliderForStreetCar").GetComponent<SphereCollider>();
        collider.radius *= SingletonClass<GameConfig>.Singleton.SuitAbility.expandBoostTrigger[SingletonClass<PlayerData2>.Singleton.SuitsLv[SingletonClass<PlayerData2>.Singleton.CurSuit]].ratio;
    }
    private void IncreaseBumpComboTime()
    {
        // Scales the stage's bump combo time by the suit ratio.
        SingletonClass<StageData>.Singleton.m_bumpComboTime *= SingletonClass<GameConfig>.Singleton.SuitAbility.increaseBumpComboTime[SingletonClass<PlayerData2>.Singleton.SuitsLv[SingletonClass<PlayerData2>.Singleton.CurSuit]].ratio;
    }
    /// <summary>
    /// Scales the minimum and maximum of the four drift values SetDriftStuffs wrote for object 0
    /// and recomputes each range. It also scales the camber and drift ratios in RaceData. It relies
    /// on InitPhysics having run first.
    /// </summary>
    private void EnhanceCentripetalForce()
    {
        MotocyclePhysicsFlow motor = SingletonClass<RaceData>.Singleton.CurObjs[0].GetComponent<MotocyclePhysicsFlow>();
        motor.SlideConst.min *= SingletonClass<GameConfig>.Singleton.SuitAbility.enhanceCentripetalForce[SingletonClass<PlayerData2>.Singleton.SuitsLv[SingletonClass<PlayerData2>.Singleton.CurSuit]].slideConstRatio;
        motor.SlideConst.max *= SingletonClass<GameConfig>.Singleton.SuitAbility.enhanceCentripetalForce[SingletonClass<PlayerData2>.Singleton.SuitsLv[SingletonClass<PlayerData2>.Singleton.CurSuit]].slideConstRatio;
        motor.SlideConstRange = motor.SlideConst.max - motor.SlideConst.min;
        motor.SpinConst.min *= SingletonClass<GameConfig>.Singleton.SuitAbility.enhanceCentripetalForce[SingletonClass<PlayerData2>.Singleton.SuitsLv[SingletonClass<PlayerData2>.Singleton.CurSuit]].spinConstRatio;
        motor.SpinConst.max *= SingletonClass<GameConfig>.Singleton.SuitAbility.enhanceCentripetalForce[SingletonClass<PlayerData2>.Singleton.SuitsLv[SingletonClass<PlayerData2>.Singleton.CurSuit]].spinConstRatio;
        motor.SpinConstRange = motor.SpinConst.max - motor.SpinConst.min;
        motor.MaxDriftAngle.min *= SingletonClass<GameConfig>.Singleton.SuitAbility.enhanceCentripetalForce[SingletonClass<PlayerData2>.Singleton.SuitsLv[SingletonClass<PlayerData2>.Singleton.CurSuit]].maxDriftAngleRatio;
        motor.MaxDriftAngle.max *= SingletonClass<GameConfig>.Singleton.SuitAbility.enhanceCentripetalForce[SingletonClass<PlayerData2>.Singleton.SuitsLv[SingletonClass<PlayerData2>.Singleton.CurSuit]].maxDriftAngleRatio;
        motor.MaxDriftAngleRange = motor.MaxDriftAngle.max - motor.MaxDriftAngle.min;
        motor.ReducedRadius.min *= SingletonClass<GameConfig>.Singleton.SuitAbility.enhanceCentripetalForce[SingletonClass<PlayerData2>.Singleton.SuitsLv[SingletonClass<PlayerData2>.Singleton.CurSuit]].reducedRadiusRatio;
        motor.ReducedRadius.max *= SingletonClass<GameConfig>.Singleton.SuitAbility.enhanceCentripetalForce[SingletonClass<PlayerData2>.Singleton.SuitsLv[SingletonClass<PlayerData2>.Singleton.CurSuit]].reducedRadiusRatio;
        motor.ReducedRadiusRange = motor.ReducedRadius.max - motor.ReducedRadius.min;

        SingletonClass<RaceData>.Singleton.m_ratioCamber *= SingletonClass<GameConfig>.Singleton.SuitAbility.enhanceCentripetalForce[SingletonClass<PlayerData2>.Singleton.SuitsLv[SingletonClass<PlayerData2>.Singleton.CurSuit]].ratioCamber;
        SingletonClass<RaceData>.Singleton.m_ratioDrift *= SingletonClass<GameConfig>.Singleton.SuitAbility.enhanceCentripetalForce[SingletonClass<PlayerData2>.Singleton.SuitsLv[SingletonClass<PlayerData2>.Singleton.CurSuit]].ratioDrift;
    }
    private void UpgradeBoostMaxVelocity()
    {
        // Suit values are in km/h and are converted to m/s before being applied to object 0.
        PhysicsInterface.enhanceBoostVelMax(SingletonClass<GameConfig>.Singleton.SuitAbility.upgradeBoostMaxVelocity[SingletonClass<PlayerData2>.Singleton.SuitsLv[SingletonClass<PlayerData2>.Singleton.CurSuit]].enhanceVelocity / 3.6f, 0);
    }
    private void UpgradeMaxVelocity()
    {
        PhysicsInterface.enhanceVelMax(SingletonClass<GameConfig>.Singleton.SuitAbility.upgradeMaxVelocity[SingletonClass<PlayerData2>.Singleton.SuitsLv[SingletonClass<PlayerData2>.Singleton.CurSuit]].enhanceVelocity / 3.6f, 0);
    }
    private void IncreaseBoostTime()
    {
        // Multiplies object 0's current boost MP expense by the suit ratio; for example, 10 × 0.8
        // gives 8.
        PhysicsInterface.setBoostMPExpense(SingletonClass<GameConfig>.Singleton.SuitAbility.increaseBoostTime[SingletonClass<PlayerData2>.Singleton.SuitsLv[SingletonClass<PlayerData2>.Singleton.CurSuit]].boostMPExpenseRatio * (PhysicsInterface.getBoostMPExpense(0)), 0);
    }
    private void UpgradeEngineTorque()
    {
        // Sets the torque ratio directly rather than multiplying the current value.
        PhysicsInterface.setEngineTorqueRatio(SingletonClass<GameConfig>.Singleton.SuitAbility.upgradeEngineTorque[SingletonClass<PlayerData2>.Singleton.SuitsLv[SingletonClass<PlayerData2>.Singleton.CurSuit]].ratio, 0);
    }
    private void ExtendProtectiveCover()
    {
        // Replaces the cover duration. OnEnterRace reads it for the HUD time bar.
        SingletonClass<RaceData>.Singleton.m_protectiveCoverDuration = SingletonClass<GameConfig>.Singleton.SuitAbility.extendProtectiveCover[SingletonClass<PlayerData2>.Singleton.SuitsLv[SingletonClass<PlayerData2>.Singleton.CurSuit]].duration;
    }

    /// <summary>
    /// Prepares the restart after the first exit. Each of the four items is switched on and its
    /// count raised by one, so CostItem in the restarted race takes that use and keeps the item
    /// active. The changes are saved at once.
    /// </summary>
    private void UseMotor1WithAllProps()
    {
        SingletonClass<PlayerData2>.Singleton.CurMotor = 1;

        SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhanced = true;
        SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhancedNum += 1;

        SingletonClass<PlayerData2>.Singleton.Item.BoostEnhanced = true;
        SingletonClass<PlayerData2>.Singleton.Item.BoostEnhancedNum += 1;

        SingletonClass<PlayerData2>.Singleton.Item.StartAcceleration = true;
        SingletonClass<PlayerData2>.Singleton.Item.StartAccelerationNum += 1;

        SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover = true;
        SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCoverNum += 1;

        SingletonClass<PlayerData2>.Singleton.Save();

        SRConfig.getInstance().CanOverTurn = false;
    }

    /// <summary>
    /// Story mode is running only when a StoryMode component exists and its type is Run. Other
    /// modes ask the first BaseRaceMode found in the scene, which is cached after the first lookup.
    /// </summary>
    public bool IsInRunState()
    {
        bool bIsInRun = true;
        if (SRConfig.getInstance().CurPlayMode == Common.PlayMode.Story)
        {
            StoryMode storyMode = gameObject.GetComponent<StoryMode>();
            if (storyMode == null || storyMode.m_modeType != StoryMode.StoryMode_Type.Run)
            {
                bIsInRun = false;
            }
        }
        else
        {
            if (m_baseRaceModeRef == null)
            {
                m_baseRaceModeRef = GameObject.FindObjectOfType<BaseRaceMode>();
            }
            if (!m_baseRaceModeRef.getIsInRunState())
            {
                bIsInRun = false;
            }
        }
        return bIsInRun;
    }
}
