/*
 * Runs the main menu as a state machine in which each State has its own screen component, added to
 * this GameObject, and at most one is held in m_curMono at a time. GoToState only records a target
 * and starts a timer. Update applies the change through ChangeState once the timer fires, and
 * BackToLastState picks its target from a parent map, a folding-menu record or the remembered
 * history. Start builds the player model, the camera rig and the sounds, then enters a first state
 * chosen from the last game mode, either at once or after every scene has loaded. MotorViewing
 * shows the player with a trackball camera, and Novice_Menu steps through tutorial cutscenes
 * driven by Messenger events.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Reached by other components as MenuCore.Singleton. The state fields below are shared by
/// GoToState, Update, BackToLastState and ChangeState.
/// </summary>
public class MenuCore : SingletonMonoBehaviour<MenuCore>
{
    /// <summary>
    /// ChangeState handles every value except Non. Exit adds no screen component, and Non marks an
    /// empty current or pending state.
    /// </summary>
    public enum State
    {
        MainMenu,
        StoryArea,
        StoryStage,
        StoryNote,
        PlazaCar,
        PlazaRider,
        RacePlazaCar,
        StoryPlazaCar,
        RacePlazaRider,
        StoryPlazaRider,
        Race,
        RaceRanking,
        MotorViewing,
        TALoading,
        GameTipLoading,
        StoryLoading,
        CashShopGoldCoin,
        CashShopDiamond,
        RacePropsMenu,
        StoryPropsMenu,
        QuestMenu,
        InfoMenu,
        SettingPage,
        DailyMission,
        Exit,
        Non
    }

    /// <summary>
    /// While false, GoToState ignores every target except Exit, and BackToLastState does nothing.
    /// ChangeMotor clears it for the duration of a motor swap.
    /// </summary>
    public bool m_canChangeState = true; // for debugger. Can't change state
    public State MenuState { get { return m_curState; } }
    /// <summary>
    /// Excludes the states in m_excepState, so a pop-up page such as a cash shop never becomes the
    /// remembered previous state.
    /// </summary>
    public State LastMenuState { get { return m_lastState; } } // for special moving
    /// <summary>
    /// The state immediately before the current one, pop-up pages included.
    /// </summary>
    public State RealLastMenuState { get { return m_realLastState; } }
    /// <summary>
    /// When not Non, BackToLastState returns here instead of using the parent map. GoToState resets
    /// it to Non unless isCallByFoldingMenu is true.
    /// </summary>
    public State m_lastStateByFoldingMenu = State.Non;

    //privates
    private State m_curState = State.Non;
    /// <summary>
    /// Pending target. It is set by GoToState and put back to Non by ChangeState once applied.
    /// </summary>
    private State m_toState = State.Non;
    private State m_lastState = State.Non;
    private State m_realLastState = State.Non;
    /// <summary>
    /// Screen component of the current state. ChangeState destroys it before adding the next one.
    /// </summary>
    private MonoBehaviour m_curMono = null;
    private GameObject m_player = null;
    private MenuSound m_menuSoundRef = null;
    /// <summary>
    /// Delay timer started by GoToState and polled each frame in Update.
    /// </summary>
    private TimeSwitch m_changeTime = new TimeSwitch();
    /// <summary>
    /// Maps a state to its parent for back navigation and is filled in Awake. States without an
    /// entry go back to m_lastState.
    /// </summary>
    private Hashtable m_lastStateMapping = new Hashtable();
    /// <summary>
    /// States that are never written into m_lastState when left.
    /// </summary>
    private List<State> m_excepState = new List<State>();
    private CameraMovement m_camMove = null;
    /// <summary>
    /// Field initializers run when the component instance is created, before Awake, so
    /// SoundLoader.Singleton is read at that moment.
    /// </summary>
    private SoundLoader m_soundLoaderRef = SoundLoader.Singleton;

    /// <summary>
    /// True from a GoToState call until Update applies it. While set, further GoToState and
    /// BackToLastState calls are dropped, so the first request wins.
    /// </summary>
    private bool onDelay = false;

    public GameObject PlayerNode { get { return m_player; } }
    public MonoBehaviour CurMonoState { get { return m_curMono; } }

    protected override void Awake()
    {
        base.Awake();

        // append other comps
        m_camMove = gameObject.AddComponent<CameraMovement>();

        // Add last state mapping pair
       
        // 主頁面
        m_lastStateMapping.Add(State.MainMenu,  State.MainMenu); 
        
        // 故事模式
        m_lastStateMapping.Add(State.StoryArea, State.MainMenu);
        // Story chain: StoryStage goes back to StoryArea, which goes back to MainMenu. From
        // StoryPlazaRider, two Back presses reach StoryPlazaCar and then StoryStage.
        m_lastStateMapping.Add(State.StoryStage, State.StoryArea);      
        m_lastStateMapping.Add(State.StoryNote,  State.StoryStage);      
        m_lastStateMapping.Add(State.StoryPlazaCar, State.StoryStage);
        m_lastStateMapping.Add(State.StoryPlazaRider, State.StoryPlazaCar);  
        m_lastStateMapping.Add(State.StoryPropsMenu, State.StoryPlazaCar);         

        // 廣場
        m_lastStateMapping.Add(State.PlazaCar, State.MainMenu);    
        m_lastStateMapping.Add(State.PlazaRider, State.PlazaCar);    

        // 競速模式
        m_lastStateMapping.Add(State.Race, State.MainMenu);
        m_lastStateMapping.Add(State.RaceRanking, State.Race);
        // In race mode the car plaza goes back to the ranking page, not to the race list.
        m_lastStateMapping.Add(State.RacePlazaCar, State.RaceRanking);
        m_lastStateMapping.Add(State.RacePlazaRider, State.RacePlazaCar);
        m_lastStateMapping.Add(State.RacePropsMenu, State.RacePlazaCar);
        
        // 每日任務
        m_lastStateMapping.Add(State.QuestMenu, State.MainMenu); 

        // 設定檔
        m_lastStateMapping.Add(State.SettingPage, State.MainMenu);

        // 跳轉頁面不紀錄
        m_excepState.Add(State.CashShopDiamond);
        // Example: MainMenu → PlazaCar → CashShopDiamond, then Back. The shop has no map entry, so
        // the target is m_lastState = PlazaCar. Leaving the shop keeps m_lastState at PlazaCar,
        // while m_realLastState becomes CashShopDiamond.
        m_excepState.Add(State.CashShopGoldCoin);
        m_excepState.Add(State.InfoMenu);
        m_excepState.Add(State.MotorViewing);
        m_excepState.Add(State.SettingPage);
        m_excepState.Add(State.QuestMenu);
    }

	// Use this for initialization
    IEnumerator Start()
    {
        // The scene load is only requested here. Whether it has finished is checked further down
        // through IsLoading.
        SceneManager.Singleton.LoadScene("MainMenuUI", "MainMenuUI", ThreadPriority.High);

        // set player
       
        m_player = GameObject.Find("Player");

        // Current character id, passed to the model generator as the rider to build.
        int riderId = SingletonClass<PlayerData2>.GetSingleton().CurChar;


        #region menu change
        ObjInitData objData = new ObjInitData();
        objData.m_type = "Player";

        // Waits for the generator coroutine to finish building the model under m_player before
        // animating it.
        yield return StartCoroutine( Singleton<ModelGenerator>.Instance.GenerateModel(0, riderId, m_player, objData));

        // Adds the animation controller that MotorViewing later fetches, and starts the first menu
        // animation.
        m_player.AddComponent<AnimationCtrl>().playAnimation(AnimationCtrl.AnimationType.AT_Menu, 0);

        #endregion

        // reset camera node
        GameObject camNode = new GameObject("CamNode");
        // camNode sits at the player's origin with identity rotation. MotorViewing later offsets
        // it and resets it.
        camNode.transform.parent = m_player.transform;
        camNode.transform.localPosition = Vector3.zero;
        camNode.transform.localRotation = Quaternion.identity;
        // The camera is placed under the player at zero, and RIDER_TO_MOTOR is played with zero
        // timings to pose it. Assigning transform.parent keeps the world pose, so reparenting to
        // camNode holds that pose before the movement is stopped.
        Camera.main.transform.parent = m_player.transform;
        Camera.main.transform.localPosition = Vector3.zero;
        m_camMove.Play(CameraMovement.CamMoveWay.RIDER_TO_MOTOR, 0f, 0f);
        Camera.main.transform.parent = camNode.transform;
        m_camMove.Stop();

        // control sound mode
        m_soundLoaderRef.loadFlowSound(Common.GameDataPath + "Script/sound/menu/menu_sound.txt");
        m_soundLoaderRef.loadBKSound(Common.GameDataPath + "Script/sound/menu/background_sound.txt", "MainMenu");
        // Other code reaches this component as MenuSound.Singleton.
        m_menuSoundRef = gameObject.AddComponent<MenuSound>(); // move AutoSound to here

        m_soundLoaderRef.changeMode(true);
        m_menuSoundRef.resetAll();
        m_menuSoundRef.playBackgroundAudio();

        // common ui init
        if (SceneManager.Singleton.IsLoading)
            SceneManager.Singleton.AllScenesLoaded += new EventHandler(OnLoadedAllScenes);
        else
        {
            // Scenes are already loaded, so the same setup as OnLoadedAllScenes runs at once.
            // Otherwise that handler runs it later.
            gameObject.AddComponent<TopMenu>();
            UIGeneralUnit.Singleton.ShowHeading(false);
            UIGeneralUnit.Singleton.ShowLoading(false);

            GoToInitState();

            UC.SetAllLabelFontFromArialTo(UIMenuUnit.Singleton.transform, UIGeneralUnit.Singleton.labelFont);
        }
        // The player stays hidden in the menu until MotorViewing activates it.
        m_player.SetActive(false);
    }


    /// <summary>
    /// Extracts a pending stage data package into persistentDataPath. If extraction fails,
    /// m_needUnZip stays true and the next enable tries again. On success it flags every download,
    /// requests the reward and broadcasts StageDataDownloadDone.
    /// </summary>
    void OnEnable()
    {
        if (SRMobile.Singleton.m_needUnZip)
        {
            // Backslashes become forward slashes. The name is appended straight to
            // persistentDataPath, with no separator inserted.
            string stageDataPackageName = SRMGameClient.Singleton.m_stageDataPackageName.Replace("\\", "/");
            string packagePath = Application.persistentDataPath + stageDataPackageName;

            if (System.IO.File.Exists(packagePath))
            {
                Debuger.Log("Unzip!!");
                if (!CompressFile.UnZipFile(packagePath, Application.persistentDataPath, string.Empty)) return;
                SRMobile.Singleton.m_needUnZip = false;

                // Sets every index of DownloadFlags to true.
                for (int i = 0; i < SingletonClass<PlayerData2>.Singleton.DownloadFlags.Length; ++i)
                {
                    SingletonClass<PlayerData2>.Singleton.SetDownloadFlag(i, true);
                }

                SRMGameClient.Singleton.GetDownloadReward();
                Messenger.Broadcast("StageDataDownloadDone");
            }
        }
    }




    void OnLoadedAllScenes(System.Object obj, EventArgs args)
    {
        // Delegates compare by target and method, so this new delegate removes the one added in
        // Start and the handler runs only once.
        SceneManager.Singleton.AllScenesLoaded -= new EventHandler(OnLoadedAllScenes);

        gameObject.AddComponent<TopMenu>();
        UIGeneralUnit.Singleton.ShowHeading(false);
        UIGeneralUnit.Singleton.ShowLoading(false);

        GoToInitState();

        UC.SetAllLabelFontFromArialTo(UIMenuUnit.Singleton.transform, UIGeneralUnit.Singleton.labelFont);
    }

    #region Story & Delegate
    /// <summary>
    /// Picks the first menu state from the mode the player came back from. For any LastGameMode
    /// other than Menu, TA or Story, no state is requested and m_curState stays Non.
    /// </summary>
    void GoToInitState()
    {
        switch (SingletonClass<PlayerRunTimeData>.Singleton.LastGameMode)
        {
            case Common.GameModeType.Menu:
                GoToState(State.MainMenu, 0f, false);
                break;
            case Common.GameModeType.TA:
                // A TA restart goes to the props menu. Otherwise a timed-out current race opens
                // the race list, and a race still running opens its ranking.
                if (SingletonClass<PlayerRunTimeData>.Singleton.Restart)
                {
                    GoToState(State.RacePropsMenu, 0f, false);
                }
                else
                {
                    if (SingletonClass<PlayerRunTimeData>.Singleton.isRaceTimeOut(GlobalRaceReciever.Singleton.m_ServerRaceContents.GetCurRaceContent().m_EndTime))
                    {
                        GoToState(State.Race, 0f, false);
                    }
                    else
                    {
                        GoToState(State.RaceRanking, 0f, false);
                    }
                }
                break;
            case Common.GameModeType.Story:
                if (SingletonClass<PlayerRunTimeData>.Singleton.Restart)
                {
                    GoToState(State.StoryPropsMenu, 0f, false);
                }
                else
                {
                    // Tutorial case: CurGameMode 0, which StoryArea sets, with story index 1. The
                    // three pending redirects are reset to -1 so later returns do not follow them.
                    if (SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode == 0 && SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex == 1) // 教學
                    {
                        GoToState(State.StoryStage, 0f, false);

                        SingletonClass<PlayerRunTimeData>.Singleton.GoStoryBuyCar = -1;
                        SingletonClass<PlayerRunTimeData>.Singleton.GoPlazaBuyCar = -1;
                        SingletonClass<PlayerRunTimeData>.Singleton.NextStoryStage = -1;

                    }
                    else
                    {
                        // With CurStage 0 the player goes straight back to the main menu.
                        if (SRConfig.getInstance().CurStage == 0)
                        {
                            GoToState(State.MainMenu, 0f, false);
                        }
                        else
                        {
                            // uam2 buy car problem
                            if (SingletonClass<PlayerRunTimeData>.Singleton.GoStoryBuyCar >= 0)
                            {
                                // Pending redirects are checked in a fixed order: GoStoryBuyCar,
                                // then GoPlazaBuyCar, then the story note. A value of 0 or more
                                // counts as pending.
                                GoToState(State.StoryPlazaCar, 0f, false);
                            }
                            else
                            {
                                if (SingletonClass<PlayerRunTimeData>.Singleton.GoPlazaBuyCar >= 0)
                                {
                                    GoToState(State.PlazaCar, 0f, false);
                                }
                                else
                                {
                                    if (SingletonClass<PlayerRunTimeData>.Singleton.NextStoryStage >= 0)
                                    {
                                        // When a next stage is pending, its area becomes the
                                        // current area before StoryNote starts.
                                        SingletonClass<PlayerRunTimeData>.Singleton.CurStoryArea = SingletonClass<PlayerRunTimeData>.Singleton.NextStoryArea;
                                    }
                                    GoToState(State.StoryNote, 0f, false);
                                }
                            }
                        }
                    }
                }
                break;
        }
    }

#endregion

    // Update is called once per frame
    void Update()
    {
        // delay change
        if (m_toState != State.Non && m_changeTime.IsArrived())
        { 
            // Clearing onDelay here reopens GoToState and BackToLastState. fromState is passed but
            // ChangeState reads the fields.
            onDelay = false;
            ChangeState(m_curState, m_toState);
        }
    }

    // Go To State by changeing mode
    // Call by side menu item( motor view ) and race Ranking 
    public void GoToState(State toState, float delayTime, bool isCallByFoldingMenu = false)
    {
        if(!isCallByFoldingMenu)
        {
            // Any ordinary navigation forgets the folding-menu return target.
            m_lastStateByFoldingMenu = State.Non;
        }
        
        // Exit passes the lock but not a pending delay. Two calls within the same delay window
        // keep only the first target.
        if ((!m_canChangeState && toState != State.Exit) || onDelay)
        {
            return;
        }
        onDelay = true;
        // The delay is measured from this call, and Update applies the change once the timer
        // reports arrival.
        m_changeTime.StartOnce(delayTime);
        m_toState = toState;
    }

    // Back to lastState but not back to loading state & call by side menu item
    public void BackToLastState(float delayTime)
    {
        if (!m_canChangeState || onDelay)
        {
            return;
        }

        // Default target, used when the current state has no map entry and no folding-menu record
        // is set.
        State toState = m_lastState;

        // Exit from main menu
        if (m_curState == State.MainMenu)
        {
            // Back on the main menu asks whether to quit instead of navigating, and CheckExit
            // receives the answer.
            UILogicPromptMsg.OnConfirm = CheckExit;
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_QUIT_GAME);
        }
        else
        {
            // back to last state by menu mapping
            bool haveLastState = m_lastStateMapping.ContainsKey(m_curState);
            // A folding-menu record overrides the map, even when the current state has an entry.
            bool isByMapping = (m_lastStateByFoldingMenu == State.Non);
            if (haveLastState && isByMapping)
            {
                toState = (State)m_lastStateMapping[m_curState];
            }

            // back to brand page or role view page
            if (!isByMapping)
            {
                toState = m_lastStateByFoldingMenu;
            }

            // Equal targets request nothing, so the pending state and onDelay stay untouched.
            if (m_curState != toState)
            {
                GoToState(toState, delayTime, false);
            }
        }

    }

    private void CheckExit(bool isCheck)
    {
        // Quits only on confirmation. In both cases the callback is cleared and the prompt is
        // hidden.
        if (isCheck)
            StartCoroutine(QuitApp());

        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH);
    }

    IEnumerator QuitApp()
    {
        // Both cameras are disabled first, so nothing else renders during the 0.3 s wait for the
        // sound.
        UICamera.currentCamera.enabled = false;
        if (Camera.main != null)
        {
            Camera.main.enabled = false;
        }

        MenuSound.Singleton.playAudioSource("GameStart");
        yield return new WaitForSeconds(0.3f);// wait 0.3 second for playing sound
        Destroy(m_camMove);
        Application.Quit();
    }

    // Change State on/off mono
    private void ChangeState(State fromState, State toState)
    {
        if (m_curMono != null)
        {
            // DestroyImmediate runs the old screen's OnDisable, for example MotorViewing's camera
            // reset, before the new screen's Awake and OnEnable run inside AddComponent below.
            DestroyImmediate(m_curMono);
            m_curMono = null;
        }

        // remember the last state
 
        if(!m_excepState.Contains(m_curState))
        {
             // History is recorded before m_curState is overwritten, and pop-up states are
             // skipped.
             m_lastState = m_curState;
        }
        m_realLastState = m_curState;
        m_curState = toState;
        // Clears the pending target so Update stops firing until the next GoToState.
        m_toState = State.Non;

        // Hide kart gameobject if not in plaza
        if (toState != State.PlazaCar && toState != State.StoryPlazaCar && toState != State.RacePlazaCar)
        {
            // The Plaza object stays active only for the three car plaza states.
            UIMenuUnit.Singleton.Plaza.SetActive(false);
        }

        switch (toState)
        {
            case State.MainMenu:
                m_curMono = gameObject.AddComponent<MainMenu>();
                SRMGameClient.Singleton.ToMainMenu();
                break;

            // Plazas
            case State.PlazaCar:
                {
                    // Arriving from MainMenu or MotorViewing stops the camera and plays
                    // MOTOR_TO_RIDER with zero timings. Arriving from any other state plays
                    // RIDER_TO_MOTOR.
                    if (RealLastMenuState == State.MainMenu || RealLastMenuState == State.MotorViewing)
                    {
                        m_camMove.Stop();
                        m_camMove.Play(CameraMovement.CamMoveWay.MOTOR_TO_RIDER, 0f, 0f);
                    }
                    else
                    {
                        m_camMove.Play(CameraMovement.CamMoveWay.RIDER_TO_MOTOR, 0f, 1f);
                    }

                    m_curMono = gameObject.AddComponent<PlazaCar>();
                    PlazaCar plazaScript = m_curMono as PlazaCar;
                    // The free plaza and the race/story plazas share this class, and
                    // Initial(false) versus Initial(true) tells them apart.
                    plazaScript.Initial(false);
                    break;
                }
            case State.PlazaRider:
                {
                    m_camMove.Play(CameraMovement.CamMoveWay.MOTOR_TO_RIDER, 0f, 1f);
                    m_curMono = gameObject.AddComponent<PlazaRider>();
                    PlazaRider plazaScript = m_curMono as PlazaRider;
                    plazaScript.Initial(false);
                    break;
                }

            case State.RacePlazaCar:
            case State.StoryPlazaCar:
                {
                    // MotorViewing is checked through RealLastMenuState because it is in
                    // m_excepState and never appears in LastMenuState.
                    if (LastMenuState == State.Race || LastMenuState == State.StoryStage || LastMenuState == State.StoryNote || RealLastMenuState == State.MotorViewing)
                    {
                        m_camMove.Stop();
                        m_camMove.Play(CameraMovement.CamMoveWay.MOTOR_TO_RIDER, 0f, 0f);
                    }
                    else
                    {
                        m_camMove.Play(CameraMovement.CamMoveWay.RIDER_TO_MOTOR, 0f, 1f);
                    }

                    m_curMono = gameObject.AddComponent<PlazaCar>();
                    PlazaCar plazaScript = m_curMono as PlazaCar;
                    plazaScript.Initial(true);
                    break;
                }
            case State.RacePlazaRider:
            case State.StoryPlazaRider:
                {
                    m_camMove.Play(CameraMovement.CamMoveWay.MOTOR_TO_RIDER, 0f, 1f);
                    m_curMono = gameObject.AddComponent<PlazaRider>();
                    PlazaRider plazaScript = m_curMono as PlazaRider;
                    plazaScript.Initial(true);
                    break;
                }

            // Motor 
            case State.MotorViewing:
                m_curMono = gameObject.AddComponent<MotorViewing>();
                break;

            // Race mode
            case State.Race:
                m_curMono = gameObject.AddComponent<RaceMenu>();
                // Race sets CurGameMode to 1 and StoryArea sets it to 0. GoToInitState's tutorial
                // check reads this value.
                SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode = 1;
                break;
            case State.RaceRanking:
                m_curMono = gameObject.AddComponent<RaceRank>();
                break;

            // Story mode    
            case State.StoryArea:
                m_curMono = gameObject.AddComponent<StoryMenuArea>();
                SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode = 0;
                break;

            case State.StoryStage:
                m_curMono = gameObject.AddComponent<StoryMenuStage>();
                break;
            case State.StoryNote:
                m_curMono = gameObject.AddComponent<StoryNote>();
                break;

            // fold Menu
            case State.RacePropsMenu:
            case State.StoryPropsMenu:
                m_curMono = gameObject.AddComponent<PropsMenu>();
                break;
            case State.QuestMenu:
                m_curMono = gameObject.AddComponent<QuestMenu>();
                break;
            case State.InfoMenu:
                {
                    m_camMove.Play(CameraMovement.CamMoveWay.TO_INFO, 0f, 1f);
                    m_curMono = gameObject.AddComponent<InfoMenu>();
                }
                break;
            case State.SettingPage:
                m_curMono = gameObject.AddComponent<SettingPage>();
                // Opening settings clears IsFirstShowTVExplanation.
                SingletonClass<PlayerRunTimeData>.Singleton.IsFirstShowTVExplanation = false;
                break;
            // loading
            case State.TALoading:
                // The three loading states share GameLoading and differ only in the LoadingType
                // passed to Initialize.
                m_curMono = gameObject.AddComponent<GameLoading>();
                GameLoading taLoading = m_curMono as GameLoading;
                taLoading.Initialize(GameLoading.LoadingType.TA);
                break;
            case State.GameTipLoading:
                m_curMono = gameObject.AddComponent<GameLoading>();
                GameLoading TAGameTipLoading = m_curMono as GameLoading;
                TAGameTipLoading.Initialize(GameLoading.LoadingType.GameTip);
                break;
            case State.StoryLoading:
                m_curMono = gameObject.AddComponent<GameLoading>();
                GameLoading storyLoading = m_curMono as GameLoading;
                storyLoading.Initialize(GameLoading.LoadingType.Story);
                break;

            // Cash shop
            case State.CashShopDiamond:
                // The page index is set before AddComponent, because the new component's Awake and
                // OnEnable run inside that call.
                SingletonClass<PlayerRunTimeData>.Singleton.m_PayMenuPageIdx = 1;
                m_curMono = gameObject.AddComponent<PayMenu>();
                break;
            case State.CashShopGoldCoin:
                SingletonClass<PlayerRunTimeData>.Singleton.m_PayMenuPageIdx = 0;
                m_curMono = gameObject.AddComponent<PayMenu>();
                break;

            case State.DailyMission:
                m_curMono = gameObject.AddComponent<DailyMission>();
                break;

            // Exit
            case State.Exit:

                // Exit adds no component, so m_curMono stays null. Control passes to GameMgr by
                // setting its state to Race.
                SingletonClass<GameMgr>.Singleton.GameState = GameMgr.State.Race;

                break;
        }
          
    }

    public void ChangeMotor(int curMotor)
    {
        // Returns only when the generator is busy and state changes are already locked. In every
        // other case a new swap starts and locks state changes.
        if (!Singleton<ModelGenerator>.Instance.isComplete) 
        { 
            if (!m_canChangeState)
            {
                return;
            }
        }
        m_canChangeState = false;
        StartCoroutine(WaitChangeMotor(curMotor));
    }

    private IEnumerator WaitChangeMotor(int curMotor)
    {
        // Waits for ChangeMotorCycle, then polls isComplete each frame before unlocking state
        // changes.
        yield return StartCoroutine(Singleton<ModelGenerator>.Instance.ChangeMotorCycle(m_player, curMotor));
        while (!Singleton<ModelGenerator>.Instance.isComplete)
        {
           yield return null;
        }
        m_canChangeState = true;
    }
}
//=====================================================================================//
public class MotorViewing : MonoBehaviour
{
    /// <summary>
    /// Player node taken from MenuCore.PlayerNode when the view is enabled.
    /// </summary>
    private GameObject m_player;
    private GameObject mainCam;
    /// <summary>
    /// The first random idle animation comes after 8 s. Later intervals are redrawn by
    /// Random.Range(10, 20), an integer from 10 to 19.
    /// </summary>
    private float m_targetTime = 8;
    private float m_time = 0;
    private AnimationCtrl m_animCtrl;
    void Update()
    {
        // Accumulates elapsed time. Once it passes the target, a random menu animation plays and
        // the timer restarts.
        m_time += Time.deltaTime;

        if (m_animCtrl != null && m_time > m_targetTime)
        {
            m_animCtrl.playRandomAnimation(AnimationCtrl.AnimationType.AT_Menu);
            m_time = 0;
            m_targetTime = UnityEngine.Random.Range(10, 20);
        }
        else
        {
            // When the current clip has stopped and its name does not contain "anim300", menu
            // animation 0 is restarted.
            if (!(m_animCtrl.isPlaying()) && !(m_animCtrl.getCurrentAnimClip().name.Contains("anim300")))
            {
                m_animCtrl.playAnimation(AnimationCtrl.AnimationType.AT_Menu, 0);
            }
        }
    }

    void OnEnable()
    {
        // Enabled when ChangeState adds this component for MotorViewing. It shows the player,
        // re-centres the camera pivot and attaches a trackball.
        m_player = MenuCore.Singleton.PlayerNode;
        m_animCtrl = m_player.GetComponent<AnimationCtrl>();
        UIProxy.Inst.PLAZA_ResetMotorViewBtn();

		if (m_player == null) { Debuger.LogError("Player is null"); }
		m_player.SetActive(true);

        ModelGraphicsHandler gh = m_player.GetComponent<ModelGraphicsHandler>();
        // control main camera
        mainCam = Camera.main.gameObject;
        // camNode, the camera's parent, moves by (0.23, 0.6, 0) and the camera moves back by the
        // same amount. Since Start left camNode with identity rotation, the camera stays in place
        // while the pivot shifts.
        mainCam.transform.parent.localPosition = new Vector3(0.23f, 0.6f, 0); // LookAt中心點校正
        mainCam.transform.localPosition = new Vector3(mainCam.transform.localPosition.x - 0.23f, mainCam.transform.localPosition.y - 0.6f, mainCam.transform.localPosition.z); // camera 再偏移補正(便於player中心旋轉)
        MouseTrackBall mtb = mainCam.AddComponent<MouseTrackBall>();
        mtb.target = m_player.transform.FindChild("root/viewNode");
        // Stores the camera's offset from viewNode in camera-local space, which the trackball uses
        // as its starting distance.
        mtb.shift = mainCam.transform.InverseTransformDirection(mainCam.transform.position - mtb.target.position);

        // Paired with RemoveListener in OnDisable. The click leads back through
        // OnClickMotorViewMode.
        Messenger.AddListener("ClickMotorView", OnClickMotorViewMode);
        UIProxy.Inst.TOP_SetBackBtnBright(true);
        
        setUI();
    }

    void OnDisable()
    {
        // Runs when ChangeState destroys this component. It undoes the camNode offset, restores
        // the rider and shadow, and hides the player.
        mainCam.transform.parent.localPosition = Vector3.zero;
        mainCam.transform.parent.localRotation = Quaternion.identity;

        ModelGraphicsHandler gh = m_player.GetComponent<ModelGraphicsHandler>();
        UIProxy.Inst.TOP_SetBackBtnBright(false);

        gh.RidderNode.SetActive(true);
        gh.VisibleFakeShadow(true);
        m_player.SetActive(false);

        MouseTrackBall mtb = mainCam.GetComponent<MouseTrackBall>();
        // Destroyed immediately so the next screen's camera setup does not find the trackball
        // still attached.
        if (mtb) DestroyImmediate(mtb);

        resetUI();
        Messenger.RemoveListener("ClickMotorView", OnClickMotorViewMode);
    }

    void setUI()
    {
        UILogicRemodelFactory uiParent = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
        // Shows the remodel UI with every child hidden except UI_Left.
        uiParent.gameObject.SetActive(true);
        foreach (Transform t in uiParent.transform)
        {
            t.gameObject.SetActive(false);
        }
        uiParent.transform.FindChild("UI_Left").gameObject.SetActive(true);


        // Sets the rent button for the motor being viewed, with both flags false.
        UIProxy.Inst.PLAZA_SetRentBtnOn(false,false,SingletonClass<PlayerRunTimeData>.Singleton.m_currViewingMotor);

    }

    void resetUI()
    {
        // Reverses setUI: every child is reactivated and the parent is hidden.
        UILogicRemodelFactory uiParent = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;

        foreach (Transform t in uiParent.transform)
        {
            t.gameObject.SetActive(true);
        }
        uiParent.gameObject.SetActive(false);
    }

    void OnClickMotorViewMode()
    {
        MenuSound.Singleton.playAudioSource("ButtonEnter");
        // MotorViewing has no map entry, so this returns to m_lastState unless a folding-menu
        // record is set.
        MenuCore.Singleton.BackToLastState(0.1f);
    }
}

public class Novice_Menu : MonoBehaviour
{
    /// <summary>
    /// Index of the cutscene being shown, advanced by GoToNextScene.
    /// </summary>
    private int             m_SceneIdx = 0;
    /// <summary>
    /// Set through the SetCanShowNextScene message and consumed by WaitingForShowingNextScene.
    /// </summary>
    private bool            m_canShowNextScene = false;

    void OnEnable()
    {
        // Each subscription here is removed in OnDisable, which also runs when the component
        // destroys itself.
        Messenger.AddListener<bool>("Novice_Menu_SetCanShowNextScene",   SetCanShowNextScene);
        Messenger.AddListener("Novice_Menu_GoToNextScene",               GoToNextScene);
        Messenger.AddListener("Novice_Menu_Exit",                        Exit);

        UIProxy.Inst.NOVICE_MENU_AttachCallBackFunctions();
        UIProxy.Inst.NOVICE_MENU_Initilize();
    }

    void OnDisable()
    {
        Messenger.RemoveListener<bool>("Novice_Menu_SetCanShowNextScene", SetCanShowNextScene);
        Messenger.RemoveListener("Novice_Menu_GoToNextScene",             GoToNextScene);
        Messenger.RemoveListener("Novice_Menu_Exit", Exit);

        UIProxy.Inst.NOVICE_MENU_UnattachCallBackFunctions();
    }

    void OnApplicationQuit()
    {
        // Quitting mid-tutorial clears IsNeverNoviceGuide_Menu and saves, the same as finishing or
        // a confirmed exit.
        SingletonClass<PlayerData2>.Singleton.IsNeverNoviceGuide_Menu = false;
        SingletonClass<PlayerData2>.Singleton.Save();
    }

    void SetCanShowNextScene(bool can)
    {
        m_canShowNextScene = can;
    }

    void GoToNextScene()
    {
        // Check cutscene have broadcast msg
        string msg = UIProxy.Inst.NOVICE_MENU_GetCutSceneCurBroadcastMsg(m_SceneIdx);
        // A cutscene may carry a message, which is broadcast before moving on.
        if (msg != string.Empty)
        {
            Messenger.Broadcast(msg);
        }

        // Check window have more dialogs.
        if (UIProxy.Inst.NOVICE_MENU_GotoNextDialog(m_SceneIdx) == true)
        {
            // IGNORE!
        }
        else
        {
            // Close all scenes, and show next scene
            UIProxy.Inst.NOVICE_MENU_ShowCutScene(m_SceneIdx, false);  // Close window
            // Example: with 3 cutscenes and the index at 2, 2 + 1 < 3 is false, so the tutorial
            // finishes.
            if (m_SceneIdx + 1 < UIProxy.Inst.NOVICE_MENU_GetCutSceneNum()) // show next scene
            {
                m_SceneIdx += 1;

                // The next scene appears only once the SetCanShowNextScene message sets the flag.
                StartCoroutine(WaitingForShowingNextScene());
            }
            // All cut scene is being played 
            else
            {
                // Finishing re-enables colliders through DisableAllCollider, clears the flag,
                // saves, and destroys this component, which removes its listeners.
                Messenger.Broadcast<bool>("DisableAllCollider", true);
                // End, remove self Component
                SingletonClass<PlayerData2>.Singleton.IsNeverNoviceGuide_Menu = false;
                SingletonClass<PlayerData2>.Singleton.Save();

                Destroy(this);
            }
        }
        
    }

    void Update()
    {
        if (m_canShowNextScene)
        {
            Debuger.Log(m_canShowNextScene);
        }
    }



    IEnumerator WaitingForShowingNextScene()
    {
        while (true)
        {
            if (m_canShowNextScene)
            {
                // Shows the scene and resets the flag, so each later scene waits for a fresh
                // signal.
                UIProxy.Inst.NOVICE_MENU_ShowCutScene(m_SceneIdx, true);
                m_canShowNextScene = false;
                break;
            }
            else // Waiting for testing condition, until can show next scene
            {
                yield return null;
            }
        }
    }



    void Exit()
    {
        // msg to confirm
        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_LEAVING_TEACHING);
        // The callback is set after the prompt is shown, and OnExit receives the answer.
        UILogicPromptMsg.OnConfirm = OnExit;
    }

    void OnExit(bool isConfirm)
    {
        // Always clears the callback and hides the prompt.
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH);

        if (isConfirm)
        {
            // On confirmation it records a game event, then runs the same finishing steps as the
            // last cutscene.
            SingletonClass<GamePlayRecorder>.Singleton.RecordGameEvent(3, 1, 3);
            SingletonClass<PlayerData2>.Singleton.IsNeverNoviceGuide_Menu = false;
            SingletonClass<PlayerData2>.Singleton.Save();

            Destroy(this);
            Debuger.Log("Remove me!");
            Messenger.Broadcast<bool>("DisableAllCollider", true);
        }
    }
}
