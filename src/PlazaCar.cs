/*
 * Runs the plaza's vehicle-selection screen. It builds the list of motors the player may browse
 * for the current menu state, swaps the displayed motor model, and sends level, paint, ability and
 * purchase-button state to the UI through UIProxy. Input comes from Messenger events registered in
 * OnEnable and from swipes and taps read in Update; next and back step through shownMotorIdx and
 * wrap around at either end. Assigning CurMotor starts the ChangeMotor coroutine, which holds
 * MenuCore.m_canChangeState false until the swap ends and then sets CurLv, MotorStatus and
 * CurColor, whose setters redraw abilities and buttons. Purchases charge PlayerData2 through
 * CostMoney; when the balance is short they pass PayCheckManager the name of a Messenger event
 * whose handler here completes the purchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PlazaCar : MonoBehaviour
{
    /// <summary>
    /// Row selector for the ability base table. Its Speed value, 0, is also used in SetMotorAbility
    /// as an itemRegion index, where it picks the same region as State.Lv.
    /// </summary>
    private enum AbilityType
    {
        Speed,
        Engine,
        Handle,
    }

    /// <summary>
    /// Picks which itemRegion of a vehicle's config the screen works on: Lv (0) for level upgrades
    /// and Color (1) for paints. The numeric values are used directly as itemRegion indexes, and
    /// Non means no page is shown.
    /// </summary>
    public enum State
    {
        Lv,
        Color,
        Non,
    }

    /// <summary>
    /// Minimum horizontal touch movement in one frame, in pixels before scaling by SRMobile's
    /// resolutionXScale_, that Update counts as a swipe.
    /// </summary>
    private const float TouchOffset = 15f;
    private const int AbilityMax = 12;

    //multi models
    private ModelGraphicsHandler m_modelGraphicsHandler;
    /// <summary>
    /// Idle animation controller on the player node. It stays null until GeneratePlayer finds it,
    /// and while it is null Update plays no idle animations.
    /// </summary>
    private AnimationCtrl m_animCtrl;
    private PlazaConfig m_plazaConfig;
    /// <summary>
    /// Player node taken from MenuCore in Initial. The model swap, the paint change and the
    /// max-level effect all act on it, so it must be set before the first CurMotor assignment.
    /// </summary>
    private GameObject m_player;


    private State m_curState = State.Non;
    /// <summary>
    /// Status last pushed through MotorStatus. SetMotorStatus and SetBuyLvColorBtn read this copy
    /// rather than PlayerData2.
    /// </summary>
    private PlayerMotor.State m_curMotorStatus;

	/// <summary>
	/// base ability
	/// each vehicle has a basic ability
	/// not like parcent calculation
	/// </summary>
	private int[,] m_abilityBase = new int[3, 4]
	{
		{3, 4, 2, 3},
		{2, 3, 2, 4},
		{4, 2, 5, 2},
	};

    //var
    private int m_curMotor = -1; 
    /// <summary>
    /// Both start at -1 and become valid only when ChangeMotor finishes. SetBuyLvColorBtn does
    /// nothing while either one is still negative.
    /// </summary>
    private int m_curColor = -1;
    private int m_curLv = -1;

    /// <summary>
    /// Whether this plaza visit can continue into a race. It is set from Initial's argument and
    /// decides whether the next-state button is shown for owned or rented motors.
    /// </summary>
    private bool m_enterGame = true;
    /// <summary>
    /// False until Initial finishes. While it is false, the click handlers ignore the
    /// m_canChangeState lock, so the assignments made during Initial are not blocked.
    /// </summary>
    private bool m_isInitial = false;
    /// <summary>
    /// Set when Initial picks a newly unlocked motor. SetMotorStatus plays the unlock effect once
    /// and then clears it.
    /// </summary>
    private bool m_playUnLockEffect;
    /// <summary>
    /// Read by the CurLv setter and passed to SetMotorAbility to animate the bars, then reset by
    /// that setter. It must therefore be set before the level is changed.
    /// </summary>
    private bool m_isLvUp = false;
    /// <summary>
    /// Idle-animation timer. When m_time passes m_targetTime, Update plays a random menu animation
    /// and draws a new target time.
    /// </summary>
    private float m_time = 0f;
    private float m_targetTime = 8f;
    private bool m_canShowUpgradeButton;

    /// <summary>
    /// Price and currency of the purchase in progress. CostMoney charges them, and the pay
    /// callbacks reuse them after a top-up.
    /// </summary>
    private int m_curCost = 0;
    private TypeOfPrice m_curCostType = TypeOfPrice.Gold;

    /// <summary>
    /// Pending cash-purchase reward that PayCashCheck credits; Initial resets all four fields.
    /// </summary>
    private bool m_inPayCash = false;
    private TypeOfPrice m_payCashType = TypeOfPrice.Gold;
    private int m_payCashGoods = 0;
    private int m_payCashIdx = 0;

    /// <summary>
    /// Multiplier applied to gold car prices. SetMotorStatus sets it to 0.8 for the discounted car
    /// and back to 1 for any other car that needs buying.
    /// </summary>
    private float m_discount = 1f;

    private string m_abilityLvLabel = string.Empty;
    /// <summary>
    /// Messenger event name handed to PayCheckManager when a balance is too low. An empty value
    /// means no purchase is waiting on the not-enough prompt.
    /// </summary>
    private string m_callbackFunctionName = string.Empty;

    private GiftManager giftMgr;
    /// <summary>
    /// Touch bookkeeping for Update. A value of 0 means no touch is in progress; a value of 0.3 or
    /// more stops the release from counting as a tap.
    /// </summary>
    private float touchTime = 0f;

    /// <summary>
    /// Motor indexes the player can browse, in display order. The page number is the list position
    /// plus one, and next/back wrap around the list. Initial stores this same list object, not a
    /// copy, in PlayerRunTimeData.CanBeSelectedMotors.
    /// </summary>
    private List<int> shownMotorIdx = new List<int>();
    private RaycastHit hit;
    private Ray ray;
    /// <summary>
    /// Goods type kept so OnConfirmDiamondOrMoneyNotEnough can pass it to PayCheckManager after the
    /// player confirms.
    /// </summary>
    private PayMenuConfig.GoodsType m_goodType = PayMenuConfig.GoodsType.None;
    /// <summary>
    /// Last touch position, kept so a tap can still be tested after the finger lifts.
    /// </summary>
    private Vector2 toucnPos = Vector2.zero;
    /// <summary>
    /// Motor reached through GoPlazaBuyCar in Initial. Only this motor can receive the 0.8 price
    /// multiplier.
    /// </summary>
    private int m_DiscountCarID = -1;
    /// <summary>
    /// legalTouch means the touch began inside the swipe region; legalAct means no swipe has fired
    /// yet during this touch.
    /// </summary>
    private bool legalTouch = false;
    private bool legalAct = false;

    private State CurState
    {
        get { return m_curState; }
        set
        {
            // Buttons are rebuilt only when the page actually changes, but the UI page is set on
            // every non-Non assignment, so assigning the same value re-syncs the page.
            if (m_curState != value)
            {
                m_curState = value;
                this.CanShowUpgradeButton = false;
                this.SetBuyLvColorBtn();
            }

            if (m_curState != State.Non)
            {
                UIProxy.Inst.PLAZA_SetCarPage(m_curState);
            }
        }
    }

    /// <summary>
    /// rendering curMotor
    /// </summary>
    private int CurMotor
    {
        // Hides the upgrade buttons and locks state changes before the swap. ChangeMotor runs up
        // to its first yield inside StartCoroutine, so the model is already hidden when this
        // setter returns, and the lock is released at the end of the coroutine.
        set
        {
            UIProxy.Inst.PLAZA_ShowUpgradeLastButton(false);
            CanShowUpgradeButton = false;
            UIProxy.Inst.PLAZA_ShowUpgradeMAX(false);
            m_curMotor = value;
            MenuCore.Singleton.m_canChangeState = false;
            StartCoroutine(ChangeMotor());

            // The assignment only triggers a refresh. The setter builds the text from the stored
            // level, so the new motor's level appears before its model finishes loading.
            this.AbilityLvLabel = SingletonClass<PlayerData2>.GetSingleton().Motors[CurMotor].LV.ToString();
        }
        get { return m_curMotor; }
    }

    private int CurColor
    {
        set
        {
            // The colour index must be valid for the motor's Color item list, because
            // SetMotorColor and SetBuyLvColorBtn index that list directly.
            m_curColor = value;
            SetMotorColor();
            this.SetBuyLvColorBtn();
            UIProxy.Inst.PLAZA_SetPaintngColorPress(this.CurColor);
        }
        get { return m_curColor; }
    }

    private int CurLv
    {
        set
        {
            m_curLv = value;
            // Passes m_isLvUp to SetMotorAbility and then clears it, so one level-up flag covers
            // exactly one assignment.
            this.SetMotorAbility(m_isLvUp, this.CurLv);
            this.SetBuyLvColorBtn();
            this.m_isLvUp = false;
        }
        get { return m_curLv; }
    }

    public PlayerMotor.State MotorStatus
    {
        set
        {
            // The value is stored first because both refresh calls read MotorStatus.
            m_curMotorStatus = value;
            this.SetBuyLvColorBtn();
            this.SetMotorStatus();
        }
        get { return m_curMotorStatus; }
    }

    private bool CanShowUpgradeButton
    {
        set
        {
            m_canShowUpgradeButton = value;
            // In race mode 1 with SpecificMotorType 0, the upgrade and max-level buttons stay
            // hidden whatever value is assigned.
            if (SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode == 1 && SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent().m_SpecificMotorType == 0)
            {
                UIProxy.Inst.PLAZA_ShowUpgradeButton(false);
                UIProxy.Inst.PLAZA_SetLvUpgradeToMaxBtn(false, 0);
            }
            else
            {
                UIProxy.Inst.PLAZA_ShowUpgradeButton(m_canShowUpgradeButton);
                // The one-click max price comes from the Lv item at the current level. For
                // example, with 10 Lv items, levels 0–9 show item[level].oneClickMaxLvDiamond, and
                // level 10 hides the button.
                if (CurMotor >= 0 && CurLv >= 0)
                {
                    PlazaConfig.ItemRegion itemRegion = m_plazaConfig.GetVehicle(CurMotor).itemRegion[(int)State.Lv];

                    if ((CurLv < itemRegion.item.Length))
                    {
                        UIProxy.Inst.PLAZA_SetLvUpgradeToMaxBtn(m_canShowUpgradeButton, itemRegion.item[CurLv].oneClickMaxLvDiamond);
                    }
                    else
                    {
                        UIProxy.Inst.PLAZA_SetLvUpgradeToMaxBtn(false, 0);
                    }
                }
                else
                {
                    UIProxy.Inst.PLAZA_SetLvUpgradeToMaxBtn(false, 0);
                }
            }
        }

        get { return m_canShowUpgradeButton; }
    }

    private string AbilityLvLabel
    {
        set
        {
            // Builds "(level/count)" from the PlayerData2 level and the number of Lv items, so LV
            // 3 with 10 items gives "(3/10)". The assigned value is not read.
            int maxAbi = m_plazaConfig.vehicleStuffs.region[CurMotor].itemRegion[(int)State.Lv].item.Length;
            int curAbi = SingletonClass<PlayerData2>.GetSingleton().Motors[CurMotor].LV;

            // In race mode 1 with SpecificMotorType 0, the label shows the full count, for example
            // "(10/10)", and the max-level effect is shown on the current motor.
            if (SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode == 1 && SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent().m_SpecificMotorType == 0)
            {
                curAbi = maxAbi;
                m_player.GetComponent<ModelGraphicsHandler>().showMaxLevelEffect(CurMotor);
            }
            m_abilityLvLabel = ("(" + curAbi + "/" + maxAbi + ")");
            UIProxy.Inst.PLAZA_SetCarUpgradeLevel(m_abilityLvLabel);
        }
        get { return m_abilityLvLabel; }
    }

    void ChangeRentBtnUIs()
    {
        // Re-reads the motor's saved status, for example after a rent change, and redraws the
        // rent, buy and lock controls.
        this.MotorStatus = (SingletonClass<PlayerData2>.GetSingleton().Motors[CurMotor].Status);
        SetMotorStatus();
    }

    void Awake()
    {
        // Every config lookup in this class goes through m_plazaConfig, so it must be set here
        // before Initial runs. A null value is only logged.
        m_isInitial = false;
        m_plazaConfig = SingletonClass<GameConfig>.Singleton.Plaza;
        if (m_plazaConfig == null)
        {
            Debuger.Log("m_plazaConfig = null");
        }

        // With multi-touch off, Update reads only GetTouch(0) for swipes and taps.
        UnityEngine.Input.multiTouchEnabled = false;
        // RentMotorManager stays enabled while this object exists; OnDestroy disables it again.
        SingletonMonoBehaviour<SRMobile>.Singleton.GetComponent<RentMotorManager>().enabled = true;

        //車棚的下一步要隱藏
        UIProxy.Inst.PLAZA_SetActiveNextStateButton(false);
    }

    void OnEnable()
    {
        // Each listener added here is removed in OnDisable, so these handlers are bound only while
        // the screen is enabled.
        Messenger.AddListener("ClickPlazaNext", OnClickNext);
        Messenger.AddListener("ClickPlazaBack", OnClickBack);
        Messenger.AddListener("ClickPlazaNextState", OnClickNextStep);
        Messenger.AddListener("ClickPlazaCarPage1", OnClickPage1);
        Messenger.AddListener("ClickPlazaCarPage2", OnClickPage2);
        Messenger.AddListener("ClickPlazaBuy", OnClickBuyCar);
        Messenger.AddListener("ClickPlazaCarUpgrade", OnClickBuyItem);
        Messenger.AddListener("ClickPlazaChangeToChar", OnClickChangeToChar);
        Messenger.AddListener<int>("ClickPlazaPaintngColor", OnClickTryColor);
        Messenger.AddListener("ClickMotorView", OnClickMotorViewMode);
        Messenger.AddListener("ChangeRentBtnUIs", ChangeRentBtnUIs);
        Messenger.AddListener("ClickPlazaNextGrayState", OnClickNextGrayStep);
        Messenger.AddListener<bool>("EnableCarWhenBuy", EnableCarWhenBuy);
        Messenger.AddListener<bool>("SetItemWhenBuy", SetItemWhenBuy);
        Messenger.AddListener("ClickPlazaBuyGiftPackage", OnClickPlazaBuyGiftPackage);
        Messenger.AddListener("ClickLvUpgradeToMax", OnClickBuyMaxItem);
        Messenger.AddListener("Novice_Menu_MotorLvUp", Novice_Menu_MotorLvUp);
        Messenger.AddListener("Novice_Menu_MotorLvUpToMax", Novice_Menu_MotorLvUpToMax);
        Messenger.AddListener("Novice_Menu_GotoMainMenu", Novice_Menu_GotoMainMenu);
        Messenger.AddListener<bool>("SetItemWhenBuyMax", SetItemWhenBuyMaxPaid);

        // Lets the menu guide advance once this screen is enabled.
        Messenger.Broadcast<bool>("Novice_Menu_SetCanShowNextScene", true);

        // The view-motor and swipe regions are active only when IsNeverNoviceGuide_Menu is false.
        // Update raycasts against these regions for taps and swipes.
        UIProxy.Inst.PLAZA_GetViewMotor().SetActive(!SingletonClass<PlayerData2>.Singleton.IsNeverNoviceGuide_Menu);
        UIProxy.Inst.PLAZA_GetTouchRegion().SetActive(!SingletonClass<PlayerData2>.Singleton.IsNeverNoviceGuide_Menu);
    }

    /// <summary>
    /// Guide step: forces the Lv page, buys one level at the normal price, and then lets the guide
    /// move to the next scene.
    /// </summary>
    private void Novice_Menu_MotorLvUp()
    {
        CurState = State.Lv;
        OnClickBuyItem();
        Messenger.Broadcast<bool>("Novice_Menu_SetCanShowNextScene", true);
    }

    /// <summary>
    /// Performs the same single-level purchase as Novice_Menu_MotorLvUp but does not re-enable the
    /// next scene.
    /// </summary>
    private void Novice_Menu_MotorLvUpToMax()
    {
        CurState = State.Lv;
        OnClickBuyItem();
    }

    void Novice_Menu_GotoMainMenu()
    {
        //新手強化完到checkpoint則回大廳
        MenuCore.Singleton.GoToState(MenuCore.State.MainMenu, 0.1f);
    }

    /// <summary>
    /// plazaCar Initialize 
    /// </summary>
    /// <param name="enterRace"> if unable, only can back to previous state</param>
    public void Initial(bool enterRace)
    {
        // Fallback motor used when arriving from a race or story step. In story and race plazas,
        // SearchWorkableMotor picks a shown motor that is owned or rented; in the general plaza it
        // is the saved current motor.
        int curHaveRentedMotor = 0;
        // Builds shownMotorIdx for the current menu state before anything reads it. The general
        // plaza also resets the game mode to 0, which turns off the race-mode special cases
        // elsewhere in this class.
        if (MenuCore.Singleton.MenuState == MenuCore.State.StoryPlazaCar)
        {
            ShowStoryLimitMotor();
            curHaveRentedMotor = this.SearchWorkableMotor(SingletonClass<PlayerData2>.GetSingleton().CurMotor);
        }
        else if (MenuCore.Singleton.MenuState == MenuCore.State.RacePlazaCar)
        {
            ShowRaceLimitMotor();
            curHaveRentedMotor = this.SearchWorkableMotor(SingletonClass<PlayerData2>.GetSingleton().CurMotor);
        }
        else
        {
            SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode = 0;
            ShowAllEnableMotor();
            curHaveRentedMotor = SingletonClass<PlayerData2>.GetSingleton().CurMotor;
        }

        // Locks state changes until the first ChangeMotor finishes. m_player is set here, before
        // any CurMotor assignment below, because the swap coroutine uses it.
        MenuCore.Singleton.m_canChangeState = false;
        m_player = MenuCore.GetSingleton().PlayerNode;
        m_player.SetActive(true);

        // Clears any purchase state left over from a previous visit.
        m_enterGame = enterRace;
        m_curCost = 0;
        m_curCostType = TypeOfPrice.Gold;
        
        m_inPayCash = false;
        m_payCashType = TypeOfPrice.Gold;
        m_payCashGoods = 0;

        UIMenuUnit.Singleton.Plaza.SetActive(true);

        if (!SingletonClass<PlayerData2>.GetSingleton().IsNeverNoviceGuide_Menu)
        {
            UIProxy.Inst.PLAZA_ShowSelectMotorArrow(true);
        }

        UIProxy.Inst.PLAZA_Init();
        UIProxy.Inst.PLAZA_InNextStateButton(m_enterGame);
        UIProxy.Inst.PLAZA_SetCarPage1Init();
        // The page count uses shownMotorIdx.Count, so the list must already be built at this
        // point.
        UIProxy.Inst.PLAZA_SetMaxPageNum(shownMotorIdx.Count);

        Debuger.Log("Initial : " + CurMotor);
        // Chooses the first motor in this priority order: a just-bought gift, a story-forced
        // motor, a story or plaza buy-car request (used only if that motor is shown), a newly
        // unlocked motor, and finally one based on the previous menu state. Each one-shot request
        // is reset to -1 once used.
        if (SingletonClass<PlayerData2>.GetSingleton().IsJustBuyGift)
        {
            m_playUnLockEffect = false;
            // After a gift purchase, every IsNew flag is cleared, so no unlock effect plays.
            for (int i = 0; i < SingletonClass<PlayerData2>.GetSingleton().Motors.Length; i++)
            {
                if (SingletonClass<PlayerData2>.GetSingleton().Motors[i].IsNew)
                {
                    SingletonClass<PlayerData2>.GetSingleton().Motors[i].IsNew = false;
                }
            }
            if (SingletonClass<PlayerRunTimeData>.Singleton.CurrentGiftPackageID > -1)
            {
                // Shows the first car that the bought gift package gives.
                CurMotor = SingletonClass<GameConfig>.Singleton.GiftPackage.m_Packages[SingletonClass<PlayerRunTimeData>.GetSingleton().CurrentGiftPackageID].m_GivenCarID[0];
            }
            else
            {
                CurMotor = SingletonClass<PlayerData2>.GetSingleton().CurMotor;
            }
            SingletonClass<PlayerData2>.GetSingleton().IsJustBuyGift = false;
        }
        else if (SingletonClass<PlayerRunTimeData>.GetSingleton().EnforceMotorTo >= 0 && SingletonClass<PlayerRunTimeData>.GetSingleton().CurStoryIndex == 1)
        {
            // EnforceMotorTo is honoured only at story index 1.
            CurMotor = SingletonClass<PlayerRunTimeData>.GetSingleton().EnforceMotorTo;
            SingletonClass<PlayerRunTimeData>.GetSingleton().EnforceMotorTo = -1;
        }
        else if (SingletonClass<PlayerRunTimeData>.GetSingleton().GoStoryBuyCar >= 0 && shownMotorIdx.Contains(SingletonClass<PlayerRunTimeData>.GetSingleton().GoStoryBuyCar))
        {
            CurMotor = SingletonClass<PlayerRunTimeData>.GetSingleton().GoStoryBuyCar;
            SingletonClass<PlayerRunTimeData>.GetSingleton().GoStoryBuyCar = -1;
        }
        else if (SingletonClass<PlayerRunTimeData>.GetSingleton().GoPlazaBuyCar >= 0 && shownMotorIdx.Contains(SingletonClass<PlayerRunTimeData>.GetSingleton().GoPlazaBuyCar))
        {
            CurMotor = SingletonClass<PlayerRunTimeData>.GetSingleton().GoPlazaBuyCar;
            // Remembering this car lets SetMotorStatus apply the discount to it alone.
            m_DiscountCarID = SingletonClass<PlayerRunTimeData>.GetSingleton().GoPlazaBuyCar;
            SingletonClass<PlayerRunTimeData>.GetSingleton().GoPlazaBuyCar = -1;
        }
        else
        {
            m_playUnLockEffect = false;
            // Picks the first new motor in display order, clears its flag and marks the unlock
            // effect to play.
            for (int i = 0; i < shownMotorIdx.Count; i++)
            {
                if (SingletonClass<PlayerData2>.GetSingleton().Motors[shownMotorIdx[i]].IsNew)
                {
                    m_playUnLockEffect = true;
                    SingletonClass<PlayerData2>.GetSingleton().Motors[shownMotorIdx[i]].IsNew = false;
                    CurMotor = shownMotorIdx[i];
                    break;
                }
            }

            if (!m_playUnLockEffect)
            {
                // Returning from MotorViewing restores the car that was being viewed.
                if (MenuCore.Singleton.RealLastMenuState == MenuCore.State.MotorViewing)
                {
                    CurMotor = SingletonClass<PlayerRunTimeData>.GetSingleton().LastSelectedCar;
                }
                else if (MenuCore.Singleton.RealLastMenuState == MenuCore.State.CashShopDiamond || MenuCore.Singleton.RealLastMenuState == MenuCore.State.CashShopGoldCoin || MenuCore.Singleton.RealLastMenuState == MenuCore.State.InfoMenu)
                {
                    // Returning from a shop or the info menu restores the last plaza selection,
                    // but only if it can still be browsed.
                    if (shownMotorIdx.Contains(SingletonClass<PlayerRunTimeData>.GetSingleton().PlazaSelectedCar))
                    {
                        CurMotor = SingletonClass<PlayerRunTimeData>.GetSingleton().PlazaSelectedCar;
                    }
                    else
                    {
                        CurMotor = SingletonClass<PlayerData2>.GetSingleton().CurMotor;
                    }
                }
                else if (MenuCore.Singleton.LastMenuState == MenuCore.State.StoryStage
                    || MenuCore.Singleton.LastMenuState == MenuCore.State.StoryNote
                    || MenuCore.Singleton.LastMenuState == MenuCore.State.RaceRanking
                      || MenuCore.Singleton.LastMenuState == MenuCore.State.StoryPlazaRider
                      || MenuCore.Singleton.LastMenuState == MenuCore.State.RacePropsMenu
                      || MenuCore.Singleton.LastMenuState == MenuCore.State.StoryPropsMenu)
                {
                    // Coming back from a race or story step uses the usable motor found at the
                    // start of this method.
                    CurMotor = curHaveRentedMotor;
                }
                else
                {
                    CurMotor = SingletonClass<PlayerRunTimeData>.GetSingleton().PlazaSelectedCar;
                }

                // The chosen motor becomes the saved plaza selection for the next visit.
                SingletonClass<PlayerRunTimeData>.GetSingleton().PlazaSelectedCar = CurMotor;
            }
        }
        Debuger.Log("Initial 2: " + CurMotor);

        // GeneratePlayer runs after the first CurMotor assignment, so the swap coroutine may still
        // be running when the suit and idle animation are applied.
        GeneratePlayer();

        if (!SingletonClass<PlayerData2>.GetSingleton().IsNeverNoviceGuide_Menu)
        {
            // The selection arrow is hidden when only one motor can be browsed.
            UIProxy.Inst.PLAZA_ShowSelectMotorArrow((shownMotorIdx.Count == 1) ? false : true);
        }

        // The Lv page is set last; the setter rebuilds the buttons only if the page changed.
        CurState = State.Lv;
        m_isInitial = true;
        this.giftMgr = UIMenuUnit.Singleton.GiftPackage.GetComponent<GiftManager>();
        SingletonClass<PlayerRunTimeData>.Singleton.CanBeSelectedMotors = shownMotorIdx;

        m_player.GetComponent<ModelGraphicsHandler>().showMaxLevelEffect(CurMotor);
    }

    void Update()
    {
        // After m_targetTime seconds a random menu animation plays, and the next wait becomes 10
        // to 19 seconds, because the integer Random.Range excludes 20. Otherwise, when nothing is
        // playing and the current clip is not an anim300 clip, menu animation 0 restarts.
        m_time += Time.deltaTime;
        if (m_animCtrl != null && m_time > m_targetTime)
        {
            m_animCtrl.playRandomAnimation(AnimationCtrl.AnimationType.AT_Menu);
            m_time = 0f;
            m_targetTime = UnityEngine.Random.Range(10, 20);
        }
        else if (m_animCtrl != null && !m_animCtrl.isPlaying())
        {
            if (!m_animCtrl.getCurrentAnimClip().name.Contains("anim300"))
            {
                m_animCtrl.playAnimation(AnimationCtrl.AnimationType.AT_Menu, 0);
            }
        }

        // Editor-only keyboard shortcuts for next motor, previous motor and the rider page.
        if (Application.isEditor)
        {
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                OnClickBack();
            }
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                OnClickNext();
            }
            if (Input.GetKeyDown(KeyCode.Space))
            {
                OnClickChangeToChar();
            }
        }

        // While a message box, gift popup or guide is open, touch input is ignored. Setting
        // touchTime to 1 keeps the coming release from being read as a tap.
        if (SingletonMonoBehaviour<UIGeneralUnit>.Singleton.MsgBase.activeSelf || this.giftMgr.IsGiftPopOut() || UIMenuUnit.Singleton.NoviceGuide.activeSelf)
        {
            this.touchTime = 1f;
            return;
        }

        //电脑点击测试机车观察
        if (Application.isEditor && Input.GetMouseButton(0))
        {
            // Editor only: holding the mouse over the view region opens MotorViewing with the
            // current car.
            this.ray = UIMenuUnit.Singleton.UICamera.ScreenPointToRay(Input.mousePosition);
            if (UC.GetBoxCollider(UIProxy.Inst.PLAZA_GetViewMotor().transform).Raycast(this.ray, out this.hit, 200f))
            {
                MenuSound.Singleton.playAudioSource("ButtonEnter");
                SingletonClass<PlayerRunTimeData>.Singleton.LastSelectedCar = CurMotor;
                MenuCore.Singleton.GoToState(MenuCore.State.MotorViewing, 0.1f);
            }
        }

        if (Input.touchCount != 0)
        {
            // Swipe threshold in screen pixels. For example, 15 × a resolutionXScale_ of 2 needs
            // 30 pixels of movement in one frame.
            float touchOffset = PlazaCar.TouchOffset * SingletonMonoBehaviour<SRMobile>.Singleton.resolutionXScale_;
            //不是实时的资料传出
            this.toucnPos = Input.GetTouch(0).position;
            // Only the first frame of a touch decides whether it started inside the swipe region.
            // Swiping is not armed when only one motor is shown.
            if (this.touchTime == 0f)
            {
                if (shownMotorIdx.Count > 1)
                {
                    //可能會點到車倉的提示 所以要限定車倉
                    this.legalAct = true;
                    this.ray = UIMenuUnit.Singleton.UICamera.ScreenPointToRay(this.toucnPos);
                    this.legalTouch = UC.GetBoxCollider(UIProxy.Inst.PLAZA_GetTouchRegion().transform).Raycast(this.ray, out this.hit, 200f);
                }
            }
            this.touchTime += Time.deltaTime;
            // A leftward swipe (negative x delta) goes to the next motor and a rightward one to
            // the previous. Adding 1 to touchTime rules out a tap, and clearing legalAct allows
            // only one swipe per touch.
            if (this.legalTouch && this.legalAct)
            {
                if (Input.GetTouch(0).deltaPosition.x < -touchOffset)
                {
                    OnClickNext();
                    this.touchTime += 1f;
                    this.legalAct = false;
                }
                else if (Input.GetTouch(0).deltaPosition.x > touchOffset)
                {
                    OnClickBack();
                    this.touchTime += 1f;
                    this.legalAct = false;
                }
            }
        }
        else
        {
            // A touch that lasted between 0 and 0.3 seconds without a swipe counts as a tap. If
            // the tap landed on the view region, the current car is stored and MotorViewing opens.
            // touchTime is then reset for the next touch.
            if (this.touchTime < 0.3f && this.touchTime != 0f)
            {
                this.ray = UIMenuUnit.Singleton.UICamera.ScreenPointToRay(this.toucnPos);
                if (UC.GetBoxCollider(UIProxy.Inst.PLAZA_GetViewMotor().transform).Raycast(this.ray, out this.hit, 200f))
                {
                    MenuSound.Singleton.playAudioSource("ButtonEnter");
                    SingletonClass<PlayerRunTimeData>.Singleton.LastSelectedCar = CurMotor;
                    MenuCore.Singleton.GoToState(MenuCore.State.MotorViewing, 0.1f);
                }
            }
            this.touchTime = 0f;
        }
    }

    void OnDisable()
    {
        // Clears the discount flag so the 0.8 price does not carry over, then saves the chosen
        // motor before the player node is hidden.
        SingletonClass<PlayerRunTimeData>.Singleton.UseMaxMotorEnhanceWin = false;
        SingletonClass<QuestMgr>.Singleton.CheckQuestEndPlaza();
        SingletonClass<PlayerData2>.GetSingleton().CurMotorTemp = SingletonClass<PlayerData2>.GetSingleton().CurMotor;

        SingletonClass<PlayerData2>.GetSingleton().Save();
        if (m_player != null)
        {
            m_player.SetActive(false);
        }

        Messenger.RemoveListener("ClickPlazaNext", OnClickNext);
        Messenger.RemoveListener("ClickPlazaBack", OnClickBack);
        Messenger.RemoveListener("ClickPlazaNextState", OnClickNextStep);
        Messenger.RemoveListener("ClickPlazaCarPage1", OnClickPage1);
        Messenger.RemoveListener("ClickPlazaCarPage2", OnClickPage2);
        Messenger.RemoveListener("ClickPlazaBuy", OnClickBuyCar);
        Messenger.RemoveListener("ClickPlazaCarUpgrade", OnClickBuyItem);
        Messenger.RemoveListener("ClickPlazaChangeToChar", OnClickChangeToChar);
        Messenger.RemoveListener<int>("ClickPlazaPaintngColor", OnClickTryColor);
        Messenger.RemoveListener("ClickMotorView", OnClickMotorViewMode);
        Messenger.RemoveListener("ChangeRentBtnUIs", ChangeRentBtnUIs);
        Messenger.RemoveListener("ClickPlazaNextGrayState", OnClickNextGrayStep);
        Messenger.RemoveListener<bool>("EnableCarWhenBuy", EnableCarWhenBuy);
        Messenger.RemoveListener<bool>("SetItemWhenBuy", SetItemWhenBuy);
        Messenger.RemoveListener("ClickPlazaBuyGiftPackage", OnClickPlazaBuyGiftPackage);
        Messenger.RemoveListener("ClickLvUpgradeToMax", OnClickBuyMaxItem);
        Messenger.RemoveListener<bool>("SetItemWhenBuyMax", SetItemWhenBuyMaxPaid);

        Messenger.RemoveListener("Novice_Menu_MotorLvUp", Novice_Menu_MotorLvUp);
        Messenger.RemoveListener("Novice_Menu_MotorLvUpToMax", Novice_Menu_MotorLvUpToMax);
        Messenger.RemoveListener("Novice_Menu_GotoMainMenu", Novice_Menu_GotoMainMenu);

        // Resets every plaza control this class may have shown, so none stays visible after the
        // screen closes.
        CanShowUpgradeButton = false;
        UIProxy.Inst.PLAZA_SetLock(false, string.Empty, 0, 0);
        UIProxy.Inst.PLAZA_SetActiveGiftCantBuyButton(false);
        UIProxy.Inst.PLAZA_SetActiveBuyButton(false, false, false, 0, 0, 0);
        UIProxy.Inst.PLAZA_SetActiveNextStateButton(false);
        UIProxy.Inst.PLAZA_SetPaintngColorPress(-1);
        UIProxy.Inst.PLAZA_ShowUpgradeMAX(false);

        if (UIMenuUnit.Singleton != null)
            UIMenuUnit.Singleton.Plaza.SetActive(false);
    }

    void OnDestroy()
    {
        if (SingletonMonoBehaviour<SRMobile>.Singleton != null)
        {
            SingletonMonoBehaviour<SRMobile>.Singleton.GetComponent<RentMotorManager>().enabled = false;
        }
        // Stops a ChangeMotor swap that is still running.
        this.StopAllCoroutines();
        Debuger.Log("Destroy");
    }

    private void GeneratePlayer()
    {
        // With no player node nothing is set up, m_animCtrl stays null, and Update then plays no
        // idle animations.
        if (m_player == null)
        {
            return;
        }

        m_modelGraphicsHandler = m_player.GetComponent<ModelGraphicsHandler>();
        // Applies the saved suit to the player node and starts a random menu animation, then has
        // the model handler play the gender-specific anim300 clip.
        ModelGenerator.Instance.ChangeCharacterSuit(m_player, 0, SingletonClass<PlayerData2>.GetSingleton().CurSuit);
        m_animCtrl = m_player.GetComponent<AnimationCtrl>();
        if (m_animCtrl != null)
        {
            m_animCtrl.playRandomAnimation(AnimationCtrl.AnimationType.AT_Menu);
        }

        if (m_modelGraphicsHandler.IsFemale)
        {
            m_modelGraphicsHandler.PlayAnimation("w_anim300");
        }
        else
        {
            m_modelGraphicsHandler.PlayAnimation("m_anim300");
        }
    }

    private IEnumerator ChangeMotor()
    {
        // The model is hidden for the swap and shown again at the end, but only when the player
        // node has a ModelGraphicsHandler.
        MenuCore.Singleton.m_canChangeState = false;
        ModelGraphicsHandler mgh = m_player.GetComponent<ModelGraphicsHandler>();
        if(mgh != null)
        {
            Common.ShowHideModel(m_player, false);
        }

        // Only an owned (Enable) motor becomes the saved current motor, so browsing locked or
        // rented motors leaves the saved choice unchanged.
        if (SingletonClass<PlayerData2>.GetSingleton().Motors[CurMotor].Status == PlayerMotor.State.Enable)
        {
            SingletonClass<PlayerRunTimeData>.Singleton.LastSelectedCar = CurMotor;
            SingletonClass<PlayerData2>.GetSingleton().CurMotor = CurMotor;
        }

        // motor changing
        yield return StartCoroutine(ModelGenerator.Instance.ChangeMotorCycle(m_player, CurMotor));
        
        // Name, grade, page number and paint swatches are set once the new model has loaded. The
        // page number is the motor's position in shownMotorIdx plus one.
        if (CurState != State.Non)
        {
            UIProxy.Inst.PLAZA_SetCarName(m_plazaConfig.vehicleStuffs.region[CurMotor].chineseName);
            UIProxy.Inst.PLAZA_SetCarLevel(m_plazaConfig.vehicleStuffs.region[CurMotor].carLevel);
            UIProxy.Inst.PLAZA_SetCurPageNum(shownMotorIdx.IndexOf(CurMotor) + 1);

            int totalColor = m_plazaConfig.vehicleStuffs.region[CurMotor].itemRegion[(int)State.Color].item.Length;
            UIProxy.Inst.PLAZA_SetPaintngNum(totalColor);
            for (int i = 0; i < totalColor; i++)
            {
                UIProxy.Inst.PLAZA_SetPaintngColor(i,
                        m_plazaConfig.vehicleStuffs.region[CurMotor].itemRegion[(int)State.Color].item[i].color);
            }
        }
        // Order matters here: CurLv and MotorStatus are set before CurColor. On the first load,
        // SetBuyLvColorBtn therefore does its full work only once the colour index is valid.
        this.CurLv = SingletonClass<PlayerData2>.GetSingleton().Motors[CurMotor].LV;
        this.MotorStatus = SingletonClass<PlayerData2>.GetSingleton().Motors[CurMotor].Status;
        this.CurColor = SingletonClass<PlayerData2>.GetSingleton().Motors[CurMotor].CarColor;

        if (mgh != null)
        {
            Common.ShowHideModel(m_player, true);

            // accessory[1] is treated as the head slot and accessory[2] as the back slot of the
            // current suit. A part name of "null" hides that slot, and a head name containing w2
            // or m2, chosen by gender, hides the face.
            string head = m_plazaConfig.suits[SingletonClass<PlayerData2>.GetSingleton().CurSuit].accessory[1].partName;
            string back = m_plazaConfig.suits[SingletonClass<PlayerData2>.GetSingleton().CurSuit].accessory[2].partName;
            if (head == "null")
            {
                Common.ShowHideModel(mgh.HeadPart, false);
            }
            if (back == "null")
            {
                Common.ShowHideModel(mgh.AttachPart, false);
            }
            if (head.Contains(mgh.IsFemale ? "w2" : "m2"))
            {
                Common.ShowHideModel(mgh.FacePart, false);
            }
        }
        // Unlocks next, back and the other click handlers only after everything has been
        // refreshed.
        MenuCore.Singleton.m_canChangeState = true;
    }

    private void OnClickMotorViewMode()
    {
    }

    private void OnClickChangeToChar()
    {
        // The selection is saved before the lock check, so it is kept even when the click is
        // ignored.
        SingletonClass<PlayerRunTimeData>.GetSingleton().PlazaSelectedCar = CurMotor;
        if (!MenuCore.Singleton.m_canChangeState && m_isInitial)
        {
            return;
        }

        MenuSound.Singleton.playAudioSource("ButtonEnter");
        // Goes to the rider page that matches the current plaza state.
        if (MenuCore.Singleton.MenuState == MenuCore.State.StoryPlazaCar)
        {
            MenuCore.Singleton.GoToState(MenuCore.State.StoryPlazaRider, 0f);
        }
        if (MenuCore.Singleton.MenuState == MenuCore.State.RacePlazaCar)
        {
            MenuCore.Singleton.GoToState(MenuCore.State.RacePlazaRider, 0f);
        }
        if (MenuCore.Singleton.MenuState == MenuCore.State.PlazaCar)
        {
            MenuCore.Singleton.GoToState(MenuCore.State.PlazaRider, 0f);
        }
        UIProxy.Inst.PLAZA_ShowSelectMotorArrow(true);
    }

    private void OnClickNext()
    {
        // Ignored while a swap is running after Initial. The lock is taken at once, so a second
        // click arriving before the swap ends is dropped.
        if (!MenuCore.Singleton.m_canChangeState && m_isInitial)
        {
            return;
        }

		MenuCore.Singleton.m_canChangeState = false;
        SingletonClass<PlayerRunTimeData>.Singleton.LastSelectedCar = CurMotor;
        CurMotor = SearchNextMotor(CurMotor);
        SingletonClass<PlayerRunTimeData>.GetSingleton().PlazaSelectedCar = CurMotor;
        MenuSound.Singleton.playAudioSource("ButtonMove");
        UIProxy.Inst.PLAZA_SetCarPage(CurState);
        UIProxy.Inst.PLAZA_CarNameEnter();
    }

    /// <summary>
    /// Steps by position in shownMotorIdx from CurMotor, not from the argument, and wraps at the
    /// end. With {0,2,5} and CurMotor 5, position 2+1=3 wraps to 0, so motor 0 is returned. A
    /// CurMotor missing from the list gives position 0.
    /// </summary>
    private int SearchNextMotor(int idx)
    {
        idx = (shownMotorIdx.IndexOf(CurMotor) + 1);
        idx = ((idx >= shownMotorIdx.Count) ? 0 : idx);
        return shownMotorIdx[idx];
    }

    /// <summary>
    /// Mirror of SearchNextMotor. With {0,2,5} and CurMotor 0, position -1 wraps to 2, so motor 5
    /// is returned.
    /// </summary>
    private int SearchBackMotor(int idx)
    {
        idx = (shownMotorIdx.IndexOf(CurMotor) - 1);
        idx = ((idx < 0) ? (shownMotorIdx.Count - 1) : idx);
        return shownMotorIdx[idx];
    }

    private void OnClickBack()
    {
        if (!MenuCore.Singleton.m_canChangeState && m_isInitial)
        {
            return;
        }

		MenuCore.Singleton.m_canChangeState = false;
        SingletonClass<PlayerRunTimeData>.Singleton.LastSelectedCar = CurMotor;
        CurMotor = SearchBackMotor(CurMotor);
        SingletonClass<PlayerRunTimeData>.GetSingleton().PlazaSelectedCar = CurMotor;
        MenuSound.Singleton.playAudioSource("ButtonMove");
        UIProxy.Inst.PLAZA_SetCarPage(CurState);
        UIProxy.Inst.PLAZA_CarNameEnter();
    }

    /// <summary>
    /// Moves to the props menu from a story or race plaza; in other states there is only the
    /// pressed-button feedback. The previous PlayerData2 motor is kept in m_prevOwnMotor before the
    /// browsed motor is saved as current.
    /// </summary>
    private void OnClickNextStep()
    {
        if (!MenuCore.Singleton.m_canChangeState && m_isInitial)
        {
            return;
        }

        MenuSound.Singleton.playAudioSource("ButtonEnter");
        if (MenuCore.Singleton.MenuState == MenuCore.State.StoryPlazaCar)
        {
                SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.StoryPropsMenu, 0.1f);
        }
        if (MenuCore.Singleton.MenuState == MenuCore.State.RacePlazaCar)
        {
            SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.RacePropsMenu, 0.1f);
        }

        UIProxy.Inst.PLAZA_PressedNextButton();
        SingletonClass<PlayerRunTimeData>.GetSingleton().m_prevOwnMotor = SingletonClass<PlayerData2>.GetSingleton().CurMotor;
        SingletonClass<PlayerData2>.GetSingleton().CurMotor = CurMotor;
    }

    /// <summary>
    /// Switching to the Lv page clears the paint highlight; OnClickPage2 instead highlights the
    /// chosen colour.
    /// </summary>
    private void OnClickPage1()
    {
        if (!MenuCore.Singleton.m_canChangeState && m_isInitial)
        {
            return;
        }

        MenuSound.Singleton.playAudioSource("ButtonMove");
        CurState = State.Lv;
        UIProxy.Inst.PLAZA_SetPaintngColorPress(-1);
    }

    private void OnClickPage2()
    {
        if (!MenuCore.Singleton.m_canChangeState && m_isInitial)
        {
            return;
        }

        MenuSound.Singleton.playAudioSource("ButtonMove");
        CurState = State.Color;
        UIProxy.Inst.PLAZA_SetPaintngColorPress(CurColor);
    }

    /// <summary>
    /// Previews a colour on the model without buying it. OnClickBuyItem on the Color page charges
    /// for it and saves it.
    /// </summary>
    private void OnClickTryColor(int idx)
    {
        if (!MenuCore.Singleton.m_canChangeState && m_isInitial)
        {
            return;
        }

        MenuSound.Singleton.playAudioSource("ButtonEnter");
        CurColor = idx;
    }

    private void OnClickNextGrayStep()
    {
    }

    /// <summary>
    /// Prices the current car, then either charges it at once or starts the top-up flow.
    /// </summary>
    private void OnClickBuyCar()
    {
        if (!MenuCore.Singleton.m_canChangeState && m_isInitial)
        {
            return;
        }

        MenuSound.Singleton.playAudioSource("Upgrade_Buy");
        // Diamond cars cost price_new with no discount. Gold cars cost price × m_discount,
        // truncated, so 999 × 0.8 = 799.2 becomes 799.
        m_curCostType = m_plazaConfig.GetVehicle(CurMotor).priceType;

        if (m_curCostType == TypeOfPrice.Diamond)
        {
            m_curCost = m_plazaConfig.GetVehicle(CurMotor).price_new;
        }
        else
        {
            m_curCost = (int)(m_plazaConfig.GetVehicle(CurMotor).price * m_discount);
        }

        string bikeName = m_plazaConfig.GetVehicle(CurMotor).chineseName;
        // On success the car is owned, made current and saved immediately. MotorStatus then
        // redraws the buttons, and the ability bars refresh without the level-up animation.
        if (CostMoney())
        {
            SingletonClass<PlayerRunTimeData>.Singleton.LastSelectedCar = CurMotor;
            SingletonClass<PlayerData2>.GetSingleton().CurMotor = CurMotor;
            SingletonClass<PlayerData2>.GetSingleton().Motors[CurMotor].Status = PlayerMotor.State.Enable;

            SingletonClass<GamePlayRecorder>.Singleton.RecordCarStatusAt(CurMotor, 0
                            , SingletonClass<PlayerData2>.GetSingleton().TotalStar);

            SingletonClass<PlayerData2>.GetSingleton().Save();

            MotorStatus = PlayerMotor.State.Enable;
            if (m_curCostType == TypeOfPrice.Gold)
            {
                SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyCostFromBuyCar(m_curCost);
            }
            else if (m_curCostType == TypeOfPrice.Diamond)
            {
                SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondCostFromBuyCar(m_curCost);
            }
            this.SetMotorAbility(false, CurLv);
            this.AbilityLvLabel = CurLv.ToString();
        }
        else
        {
            // When the balance is short, diamond purchases ask for confirmation first, while gold
            // goes straight to PayCheckManager. Both use EnableCarWhenBuy, a Messenger event this
            // class handles to finish the purchase.
            PayMenuConfig.GoodsType good=PayMenuConfig.GoodsType.None;
            m_callbackFunctionName = "EnableCarWhenBuy";
            if (m_curCostType == TypeOfPrice.Diamond)
            {
                good=PayMenuConfig.GoodsType.Diamond;
                m_goodType = good;
                UILogicPromptMsg.OnConfirm = OnConfirmDiamondOrMoneyNotEnough;
                
                UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_DIAMOND);
            }
            else if (m_curCostType == TypeOfPrice.Gold)
            {
                good = PayMenuConfig.GoodsType.GoldCoin;
                SingletonMonoBehaviour<PayCheckManager>.Singleton.CheckPay(m_callbackFunctionName, good, m_curCost);
            }
        }
    }
    /// <summary>
    /// Shared by the car, level and max-level purchases. An empty callback name means nothing is
    /// pending, so the method stops. Otherwise a confirm sends the saved goods type and cost to
    /// PayCheckManager, and the name is cleared either way.
    /// </summary>
    private void OnConfirmDiamondOrMoneyNotEnough(bool isConfirm)
    {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH);
        if (m_callbackFunctionName == string.Empty)
        {
            //已登入商城則不用再processCostMoneyReult了
            return;
        }
        if (isConfirm)
        {
            SingletonMonoBehaviour<PayCheckManager>.Singleton.CheckPay(m_callbackFunctionName, m_goodType, m_curCost);
        }
        m_callbackFunctionName = string.Empty;
    }

    /// <summary>
    /// Handles EnableCarWhenBuy after a top-up. The cost stored when the purchase began is
    /// subtracted directly from the matching balance, without CostMoney's check, and the purchase
    /// is recorded as made with insufficient funds. A failed payment changes nothing.
    /// </summary>
    private void EnableCarWhenBuy(bool isSuccessPay)
    {
        if (isSuccessPay)
        {
            SingletonClass<PlayerRunTimeData>.Singleton.LastSelectedCar = CurMotor;
            SingletonClass<PlayerData2>.GetSingleton().CurMotor = CurMotor;
            SingletonClass<PlayerData2>.GetSingleton().Motors[CurMotor].Status = PlayerMotor.State.Enable;

            if (m_curCostType == TypeOfPrice.Diamond)
            {
                SingletonClass<PlayerData2>.GetSingleton().Diamond -= m_curCost;
                SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondCostFromBuyCar(m_curCost);
            }
            else if (m_curCostType == TypeOfPrice.Gold)
            {
                SingletonClass<PlayerData2>.GetSingleton().Coin -= m_curCost;
                SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyCostFromBuyCar(m_curCost);
            }
            SingletonClass<GamePlayRecorder>.Singleton.RecordIsUnsufficientWhenBuyCar(CurMotor, true);
            SingletonClass<GamePlayRecorder>.Singleton.RecordCarStatusAt(CurMotor, 0
                        , SingletonClass<PlayerData2>.GetSingleton().TotalStar);

            SingletonClass<PlayerData2>.GetSingleton().Save();

            MotorStatus = PlayerMotor.State.Enable;
            this.SetMotorAbility(false, CurLv);
            this.AbilityLvLabel = CurLv.ToString();
        }
        else
        {
        }
    }

    /// <summary>
    /// Buys one level or the previewed paint for the current motor, depending on the page.
    /// </summary>
    private void OnClickBuyItem()
    {
        if (!MenuCore.Singleton.m_canChangeState && m_isInitial)
        {
            return;
        }

        MenuSound.Singleton.playAudioSource("Upgrade_Buy");
        PlazaConfig.VehicleRegion carData = m_plazaConfig.GetVehicle(CurMotor);
        string itemName = string.Empty;

        // Lv item i holds the price of going from level i to i+1. A level equal to the item count
        // is the maximum, so nothing is bought.
        if (CurState == State.Lv)
        {
            if (CurLv >= carData.itemRegion[(int)State.Lv].item.Length)
            {
                // no more lv up
                return;
            }

            m_curCostType = carData.itemRegion[(int)State.Lv].item[CurLv].priceType;
            m_curCost = carData.itemRegion[(int)State.Lv].item[CurLv].price;
            itemName = carData.itemRegion[(int)State.Lv].item[CurLv].name;
        }
        // Color item i holds the price of paint i, so this page pays for the colour currently
        // previewed.
        if (CurState == State.Color)
        {
            if (CurColor >= carData.itemRegion[(int)State.Color].item.Length)
            {
                // no more
                return;
            }

            m_curCostType = carData.itemRegion[(int)State.Color].item[CurColor].priceType;
            m_curCost = carData.itemRegion[(int)State.Color].item[CurColor].price;
            itemName = carData.itemRegion[(int)State.Color].item[CurColor].name;
        }

        if (CostMoney())
        {
            if (CurState == State.Lv)
            {
                // m_isLvUp must be set before the increment so the CurLv setter animates the bars;
                // CurLv++ goes through that setter.
                m_isLvUp = true;
                CurLv++;
                SingletonClass<PlayerData2>.GetSingleton().Motors[CurMotor].LV = CurLv;

                SingletonClass<GamePlayRecorder>.Singleton.RecordCarStatusAt(CurMotor, CurLv
                        , SingletonClass<PlayerData2>.GetSingleton().TotalStar);

                if (m_curCostType == TypeOfPrice.Gold)
                {
                    SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyCostFromEnhanceCar(m_curCost);
                }
                else if (m_curCostType == TypeOfPrice.Diamond)
                {
                    SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondCostFromEnhanceCar(m_curCost);
                }
                
                PlazaConfig.VehicleRegion plazaConfig = m_plazaConfig.GetVehicle(CurMotor);
                // With 10 Lv items: reaching level 9 shows the last-upgrade button plus the normal
                // effect, reaching levels 1–8 plays the normal effect, and reaching level 10 plays
                // the max-level effects.
                if (CurLv == plazaConfig.itemRegion[(int)State.Lv].item.Length - 1)
                {
                    UIProxy.Inst.PLAZA_ShowUpgradeLastButton(true);
                    m_modelGraphicsHandler.playLevelUpEffect();
                    MenuSound.Singleton.playAudioSource("Upgrade_Eng");
                }
                else if (CurLv < plazaConfig.itemRegion[(int)State.Lv].item.Length - 1)
                {
                    m_modelGraphicsHandler.playLevelUpEffect();
                    MenuSound.Singleton.playAudioSource("Upgrade_Eng");
                }
                else
                {
                    MenuSound.Singleton.playAudioSource("Upgrade_Max");
                    m_modelGraphicsHandler.playLevelUpMaxEffect();
                    m_modelGraphicsHandler.showMaxLevelEffect(CurMotor);
                }
                this.AbilityLvLabel = CurLv.ToString();
            }
            if (CurState == State.Color)
            {
                // Only at this point is the previewed colour saved as the motor's colour.
                SingletonClass<PlayerData2>.GetSingleton().Motors[CurMotor].CarColor = CurColor;
                this.SetBuyLvColorBtn();
            }
            SingletonClass<PlayerData2>.GetSingleton().Save();
        }
        else
        {
            // Same short-balance flow as buying a car, but SetItemWhenBuy finishes the purchase.
            PayMenuConfig.GoodsType good=PayMenuConfig.GoodsType.None;
            m_callbackFunctionName = "SetItemWhenBuy";
            if (m_curCostType == TypeOfPrice.Diamond)
            {
                good = PayMenuConfig.GoodsType.Diamond;
                m_goodType = good;
                UILogicPromptMsg.OnConfirm = OnConfirmDiamondOrMoneyNotEnough;
                UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_DIAMOND);
            }
            else if (m_curCostType == TypeOfPrice.Gold)
            {
                good = PayMenuConfig.GoodsType.GoldCoin;
                SingletonMonoBehaviour<PayCheckManager>.Singleton.CheckPay(m_callbackFunctionName, good, m_curCost);
            }
        }
    }

    /// <summary>
    /// Always priced in diamonds, at item[CurLv].oneClickMaxLvDiamond, so the price depends on the
    /// starting level. Only the Lv page sells this.
    /// </summary>
    private void OnClickBuyMaxItem()
    {
        if (!MenuCore.Singleton.m_canChangeState && m_isInitial)
        {
            return;
        }

        MenuSound.Singleton.playAudioSource("Upgrade_Buy");
        PlazaConfig.VehicleRegion carData = m_plazaConfig.GetVehicle(CurMotor);
        string itemName = string.Empty;

        if (CurState == State.Lv)
        {
            if (CurLv >= carData.itemRegion[(int)State.Lv].item.Length)
            {
                // no more lv up
                return;
            }

            m_curCostType = TypeOfPrice.Diamond;
            m_curCost = carData.itemRegion[(int)State.Lv].item[CurLv].oneClickMaxLvDiamond;
            itemName = carData.itemRegion[(int)State.Lv].item[CurLv].name;
        }
        else
        {
            return;
        }

        if (CostMoney())
        {
            SetItemWhenBuyMax(true);
        }
        else
        {
            PayMenuConfig.GoodsType good = PayMenuConfig.GoodsType.None;
            // The SetItemWhenBuyMax event is handled by SetItemWhenBuyMaxPaid, which charges after
            // the top-up. Only the diamond branch prompts, which matches the cost type set above.
            m_callbackFunctionName = "SetItemWhenBuyMax";
            if (m_curCostType == TypeOfPrice.Diamond)
            {
                good = PayMenuConfig.GoodsType.Diamond;
                m_goodType = good;
                UILogicPromptMsg.OnConfirm = OnConfirmDiamondOrMoneyNotEnough;
                UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_DIAMOND);
            }
        }
    }

    // Pay callback: the top-up only filled the balance, so the cost is taken here.
    private void SetItemWhenBuyMaxPaid(bool isSuccessPay)
    {
        // CostMoney runs only if the payment succeeded. A failed charge still calls
        // SetItemWhenBuyMax with false, which then only saves.
        SetItemWhenBuyMax(isSuccessPay && CostMoney());
    }

    /// <summary>
    /// Sets the level straight to the Lv item count, for example from 3 to 10 with 10 items, and
    /// plays the max-level effects. Data is saved in every case.
    /// </summary>
    private void SetItemWhenBuyMax(bool isSuccessPay)
    {
        if (isSuccessPay && CurState == State.Lv)
        {
            m_isLvUp = true;
            PlazaConfig.VehicleRegion carData = m_plazaConfig.GetVehicle(CurMotor);
            int maxUpgradeLv = carData.itemRegion[(int)State.Lv].item.Length;
            CurLv = maxUpgradeLv;
            SingletonClass<PlayerData2>.GetSingleton().Motors[CurMotor].LV = CurLv;

            SingletonClass<GamePlayRecorder>.Singleton.RecordCarStatusAt(CurMotor, CurLv
                    , SingletonClass<PlayerData2>.GetSingleton().TotalStar);
            if (m_curCostType == TypeOfPrice.Gold)
            {
                SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyCostFromEnhanceCar(m_curCost);
            }
            else if (m_curCostType == TypeOfPrice.Diamond)
            {
                SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondCostFromEnhanceCar(m_curCost);
            }
            PlazaConfig.VehicleRegion plazaConfig = m_plazaConfig.GetVehicle(CurMotor);

            MenuSound.Singleton.playAudioSource("Upgrade_Max");
            m_modelGraphicsHandler.playLevelUpMaxEffect();
            m_modelGraphicsHandler.showMaxLevelEffect(CurMotor);
            this.AbilityLvLabel = CurLv.ToString();
        }
        SingletonClass<PlayerData2>.GetSingleton().Save();
    }

    /// <summary>
    /// Handles the SetItemWhenBuy event. A level purchase subtracts the stored cost directly and
    /// raises the level by one, with the same effects as OnClickBuyItem. A paint purchase is
    /// charged through CostMoney. Data is saved in every case.
    /// </summary>
    private void SetItemWhenBuy(bool isSuccessPay)
    {
        if (isSuccessPay)
        {
            PlazaConfig.VehicleRegion carData = m_plazaConfig.GetVehicle(CurMotor);
            if (CurState == State.Lv)
            {
                m_isLvUp = true;
                CurLv++;
                SingletonClass<PlayerData2>.GetSingleton().Motors[CurMotor].LV = CurLv;
                if (m_curCostType == TypeOfPrice.Diamond)
                {
                    SingletonClass<PlayerData2>.GetSingleton().Diamond -= m_curCost;
                    SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondCostFromEnhanceCar(m_curCost);
                }
                else if (m_curCostType == TypeOfPrice.Gold)
                {
                    SingletonClass<PlayerData2>.GetSingleton().Coin -= m_curCost;
                    SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyCostFromEnhanceCar(m_curCost);
                }
                SingletonClass<GamePlayRecorder>.Singleton.RecordCarStatusAt(CurMotor, CurLv
                        , SingletonClass<PlayerData2>.GetSingleton().TotalStar);
                PlazaConfig.VehicleRegion plazaConfig = m_plazaConfig.GetVehicle(CurMotor);
                if (CurLv == plazaConfig.itemRegion[(int)State.Lv].item.Length - 1)
                {
                    UIProxy.Inst.PLAZA_ShowUpgradeLastButton(true);
                    m_modelGraphicsHandler.playLevelUpEffect();
                    MenuSound.Singleton.playAudioSource("Upgrade_Eng");
                }
                else if (CurLv < plazaConfig.itemRegion[(int)State.Lv].item.Length)
                {
                    MenuSound.Singleton.playAudioSource("Upgrade_Eng");
                    m_modelGraphicsHandler.playLevelUpEffect();
                }
                else
                {
                    MenuSound.Singleton.playAudioSource("Upgrade_Max");
                    m_modelGraphicsHandler.playLevelUpMaxEffect();
                    m_modelGraphicsHandler.showMaxLevelEffect(CurMotor);
                }
                this.AbilityLvLabel = CurLv.ToString();
            }
            else
            {
            }
        }
        // A paid paint is taken from the balance the top-up filled, then saved.
        if (isSuccessPay && CurState == State.Color && CostMoney())
        {
            SingletonClass<PlayerData2>.GetSingleton().Motors[CurMotor].CarColor = CurColor;
            this.SetBuyLvColorBtn();
        }
        SingletonClass<PlayerData2>.GetSingleton().Save();
    }

    /// <summary>
    /// set motor ability
    /// </summary>
    private void SetMotorAbility(bool isLvUp, int curLv)
    {
        // In race mode 1 with SpecificMotorType 0, the stats are shown at the max level without
        // animation; otherwise the current CurLv is used.
        PlazaConfig.VehicleRegion motorConfigData = m_plazaConfig.GetVehicle(CurMotor);
        if (SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode == 1 && SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent().m_SpecificMotorType == 0)
        {
            int maxLv = motorConfigData.itemRegion[(int)State.Lv].item.Length;
            this.SetMotorAbility(false, maxLv, motorConfigData);
        }
        else
        {
            this.SetMotorAbility(isLvUp, CurLv, motorConfigData);
        }
    }

    private void SetMotorAbility(bool isLvUp, int curLv, PlazaConfig.VehicleRegion motorData)
    {
        //init
        bool isMotorEnable = true;
        int curHdl = 0;
        int curAcc = 0;
        int curSpd = 0;
        // GetVehicleLVDetail fills the speed, acceleration and handling levels for curLv. These
        // values are also written into PlayerData2 below.
        m_plazaConfig.GetVehicleLVDetail(CurMotor, curLv, ref curSpd, ref curAcc, ref curHdl);

        //base
        int curBaseSpedLv = motorData.baseSpdLV;
        int curBaseAccLv = motorData.baseAccLV;
        int curBaseHdlLv = motorData.baseHdlLV;

        // Adds the add*LV values of Lv item curLv to the config base levels, but only when curLv
        // is below the item count. At the max level the base levels stay as configured.
        if (curLv + 1 <= motorData.itemRegion[(int)AbilityType.Speed].item.Length)
        {
            curBaseSpedLv += motorData.itemRegion[(int)AbilityType.Speed].item[curLv].addSpdLV;
            curBaseAccLv += motorData.itemRegion[(int)AbilityType.Speed].item[curLv].addAccLV;
            curBaseHdlLv += motorData.itemRegion[(int)AbilityType.Speed].item[curLv].addHdlLV;
        }

        // add to singleton items
        SingletonClass<PlayerData2>.GetSingleton().Motors[CurMotor].AccelerationLV = curAcc;
        SingletonClass<PlayerData2>.GetSingleton().Motors[CurMotor].HandleLV = curHdl;
        SingletonClass<PlayerData2>.GetSingleton().Motors[CurMotor].SpeedLV = curSpd;

        //class = vehicle type + vehicle level
        int vIdx = (int)(motorData.vehicleType);
        int baseSpdSrc = m_abilityBase[(int)AbilityType.Speed, vIdx];
        int baseEngSrc = m_abilityBase[(int)AbilityType.Engine, vIdx];
        int baseHdlSrc = m_abilityBase[(int)AbilityType.Handle, vIdx];

        int totalSpdLvSrc = (curSpd + baseSpdSrc);
        int totalEngLvSrc = (curAcc + baseEngSrc);
        int totalHdlLvSrc = (curHdl + baseHdlSrc);

        int baseTotalSpdLvSrc = (curBaseSpedLv + baseSpdSrc);
        int baseTotalEngLvSrc = (curBaseAccLv + baseEngSrc);
        int baseTotalHdlLvSrc = (curBaseHdlLv + baseHdlSrc);

        // to view ability level
        int maxSpd = 0;
        int maxEng = 0;
        int maxHdl = 0;
        // The bar maximum shown to the player is the config's max level plus the same shift.
        m_plazaConfig.GetVehicleMaxLVDetail(CurMotor, ref maxSpd, ref maxEng, ref maxHdl);
        maxSpd += baseSpdSrc;
        maxEng += baseEngSrc;
        maxHdl += baseHdlSrc;

        // to calculate total ability value
        PlazaConfig.MotorAbilityMap abilityByLv = m_plazaConfig.motorAbilityMap; 

        // total mapping value
        int totalSpd = abilityByLv.baseSpd;
        int totalEng = abilityByLv.baseAcc;
        int totalHdl = abilityByLv.baseHdl;

        // base mapping value
        int baseSpd = 0;
        int baseEng = 0;
        int baseHdl = 0;

        CalcuateAbility(totalSpdLvSrc, ref totalSpd, baseTotalSpdLvSrc, ref baseSpd, abilityByLv.addSpd);
        CalcuateAbility(totalEngLvSrc, ref totalEng, baseTotalEngLvSrc, ref baseEng, abilityByLv.addAcc);
        CalcuateAbility(totalHdlLvSrc, ref totalHdl, baseTotalHdlLvSrc, ref baseHdl, abilityByLv.addHdl);

        int motorAbility = totalSpd + totalEng + totalHdl;
        // A motor the player does not own shows no increments, so its addition equals
        // motorAbility.
        if (SingletonClass<PlayerData2>.GetSingleton().Motors[CurMotor].Status != PlayerMotor.State.Enable)
        {
            isMotorEnable = false;
            baseSpd = 0;
            baseEng = 0;
            baseHdl = 0;
        }

        // motorAbilityAddition is motorAbility plus the three increments; both values go to
        // PLAZA_設定戰鬥力顯示值.
        int motorAbilityAddition = motorAbility + baseSpd + baseEng + baseHdl;

        UIProxy.Inst.PLAZA_SetMotorMaxSpeedAbility(isMotorEnable, isLvUp, maxSpd, totalSpdLvSrc, baseTotalSpdLvSrc, totalSpd, baseSpd);
        UIProxy.Inst.PLAZA_SetMotorAcceleratedAbility(isMotorEnable, isLvUp, maxEng, totalEngLvSrc, baseTotalEngLvSrc, totalEng, baseEng);
        UIProxy.Inst.PLAZA_SetMotorHandlingAbility(isMotorEnable, isLvUp, maxHdl, totalHdlLvSrc, baseTotalHdlLvSrc, totalHdl, baseHdl);

        UIProxy.Inst.PLAZA_設定戰鬥力顯示值(motorAbility, motorAbilityAddition);
    }

    /// <summary>
    /// Adds src[0..totalNum] to total and the entries after that, up to addNum, to add. For
    /// example, src {5,5,10,10,20} with totalNum 1 and addNum 3 gives total += 10 and add += 20. If
    /// addNum ≤ totalNum, add is unchanged; a null table leaves both values alone.
    /// </summary>
    private void CalcuateAbility(int totalNum, ref int total, int addNum, ref int add, int[] src)
    {
        if (src == null)
        {
            return;
        }
        for (int i = 0; i < src.Length; i++)
        {
            if (i <= totalNum)
            {
                total += src[i];
            }
            else if (i <= addNum)
            {
                add += src[i];
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Applies config colour CurColor to both the _Color and _Emission properties of the motor. The
    /// index must be valid for the motor's Color items.
    /// </summary>
    private void SetMotorColor()
    {
        Color color=m_plazaConfig.vehicleStuffs.region[CurMotor].itemRegion[(int)State.Color].item[CurColor].color;
        Color colorEmi = m_plazaConfig.vehicleStuffs.region[CurMotor].itemRegion[(int)State.Color].item[CurColor].colorEmi;
        Debuger.Log("COLOR : " + color);
        if (m_player != null)
        {
            ModelGraphicsHandler mgh = m_player.GetComponent<ModelGraphicsHandler>();
            if ((bool)mgh)
            {
                mgh.ChangeMotorColor(color, "_Color");
                mgh.ChangeMotorColor(colorEmi, "_Emission");
            }
        }
    }

    /// <summary>
    /// Chooses which lock, buy, rent, upgrade and next-step controls are shown for the current
    /// MotorStatus.
    /// </summary>
    private void SetMotorStatus()
    {
        // Race mode 1 with SpecificMotorType 0 hides buying, locking and upgrading whatever the
        // motor's status, and keeps the next-step button only when m_enterGame is set.
        if (SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode == 1 && SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent().m_SpecificMotorType == 0)
        {
            UIProxy.Inst.PLAZA_SetLock(false, string.Empty, 0, 0);
            UIProxy.Inst.PLAZA_SetActiveGiftCantBuyButton(false);
            UIProxy.Inst.PLAZA_SetActiveBuyButton(false, false, false, 0, 0, 0);
            CanShowUpgradeButton = false;
            UIProxy.Inst.PLAZA_SetRentBtnOn(false, false, CurMotor);
            if (CurLv == m_plazaConfig.GetVehicle(CurMotor).itemRegion[(int)State.Lv].item.Length - 1)
            {
                UIProxy.Inst.PLAZA_ShowUpgradeLastButton(false);
            }
            if (!m_enterGame)
            {
                UIProxy.Inst.PLAZA_SetActiveNextStateButton(false);
            }
            else
            {
                UIProxy.Inst.PLAZA_SetActiveNextStateButton(true);
            }
        }
        else
        {
            switch (this.MotorStatus)
            {
                // Owned motor: the upgrade button appears only on the Lv page, abilities are
                // refreshed, and the last-upgrade button is shown at level count − 1.
                case PlayerMotor.State.Enable:
                    UIProxy.Inst.PLAZA_SetLock(false, string.Empty, 0, 0);
                    UIProxy.Inst.PLAZA_SetActiveGiftCantBuyButton(false);
                    UIProxy.Inst.PLAZA_SetActiveBuyButton(false, false, false, 0, 0, 0);
                    if (CurState == State.Lv)
                    {
                        CanShowUpgradeButton = true;
                    }
                    UIProxy.Inst.PLAZA_SetRentBtnOn(false, false, CurMotor);
                    this.SetMotorAbility(false, CurLv);
                    if (CurLv == m_plazaConfig.GetVehicle(CurMotor).itemRegion[(int)State.Lv].item.Length - 1)
                    {
                        UIProxy.Inst.PLAZA_ShowUpgradeLastButton(true);
                    }
                    if (!m_enterGame)
                    {
                        UIProxy.Inst.PLAZA_SetActiveNextStateButton(false);
                    }
                    else
                    {
                        UIProxy.Inst.PLAZA_SetActiveNextStateButton(true);
                    }
                    break;
                case PlayerMotor.State.Disable:
                    // Locked motor: shows the star requirement against TotalStar, and nothing can
                    // be bought.
                    UIProxy.Inst.PLAZA_SetLock(true, "获得星星可解锁车辆", SingletonClass<PlayerData2>.GetSingleton().TotalStar, m_plazaConfig.GetVehicle(CurMotor).starCondition);
                    UIProxy.Inst.PLAZA_SetActiveBuyButton(false, false, false, 0, 0, 0);
                    UIProxy.Inst.PLAZA_SetActiveNextStateButton(false);
                    CanShowUpgradeButton = false;
                    break;
                case PlayerMotor.State.NeedBuy:
                    UIProxy.Inst.PLAZA_SetLock(false, string.Empty, 0, 0);
                    // Renting is offered only when the ticket cost is above 0.
                    if (SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(CurMotor).RentCarTicket.costOfTicket > 0)
                        UIProxy.Inst.PLAZA_SetRentBtnOn(true, false, CurMotor);
                    else
                        UIProxy.Inst.PLAZA_SetRentBtnOn(false, false, CurMotor);
                    // m_discount resets for each motor that needs buying. The 0.8 multiplier
                    // applies only to the GoPlazaBuyCar motor while UseMaxMotorEnhanceWin is set,
                    // so a 1000-gold car shows 1000 and 800. Diamond cars show price and price_new
                    // instead.
                    this.m_discount = 1f;
                    if (SingletonClass<PlayerRunTimeData>.Singleton.UseMaxMotorEnhanceWin && CurMotor == m_DiscountCarID)
                    {
                        this.m_discount = 0.8f;
                        PlazaConfig.VehicleRegion motor = m_plazaConfig.GetVehicle(CurMotor);
                        if (motor.priceType == TypeOfPrice.Diamond)
                        {
                            //original, discount
                            UIProxy.Inst.PLAZA_SetActiveBuyButton(false, true, true, motor.priceType, motor.price, motor.price_new);
                        }
                        else
                        {
                            UIProxy.Inst.PLAZA_SetActiveBuyButton(false, true, true, motor.priceType, motor.price, (int)(motor.price * m_discount));
                        }
                        UIProxy.Inst.PLAZA_SetActiveGiftCantBuyButton(false);
                    }
                    else if (this.IsGiftPackageMotor())
                    {
                        // IsGiftPackageMotor has just stored the matching package index, which
                        // these calls read to show the package price.
                        UIProxy.Inst.PLAZA_SetActiveBuyButton(true, false, true, SingletonClass<GameConfig>.Singleton.GiftPackage.m_Packages[SingletonClass<PlayerRunTimeData>.GetSingleton().CurrentGiftPackageID].m_PriceType,
                            SingletonClass<GameConfig>.Singleton.GiftPackage.m_Packages[SingletonClass<PlayerRunTimeData>.GetSingleton().CurrentGiftPackageID].m_OnSaleCost, 0);
                        UIProxy.Inst.PLAZA_SetActiveGiftCantBuyButton(false);
                    }
                    else if (m_plazaConfig.GetVehicle(CurMotor).isGift)
                    {
                        // Gift-only and GP-only cars show a can't-buy button instead of a price.
                        UIProxy.Inst.PLAZA_SetActiveGiftCantBuyButton(true);
                        UIProxy.Inst.PLAZA_SetActiveBuyButton(false, false, false, 0, 0, 0);
                    }
                    else if (m_plazaConfig.GetVehicle(CurMotor).isGP)
                    {
                        UIProxy.Inst.PLAZA_SetActiveGPCantBuyButton(true);
                        UIProxy.Inst.PLAZA_SetActiveBuyButton(false, false, false, 0, 0, 0);
                    }
                    else
                    {
                        UIProxy.Inst.PLAZA_SetActiveGiftCantBuyButton(false);
                        UIProxy.Inst.PLAZA_SetActiveBuyButton(false, false, true, m_plazaConfig.GetVehicle(CurMotor).priceType, m_plazaConfig.GetVehicle(CurMotor).price,
                            m_plazaConfig.GetVehicle(CurMotor).price_new);
                    }

                    UIProxy.Inst.PLAZA_SetActiveNextStateButton(false);
                    CanShowUpgradeButton = false;
                    break;
                // Rented motor: it can be raced and bought but not upgraded.
                case PlayerMotor.State.InRenting:
                    UIProxy.Inst.PLAZA_SetRentBtnOn(false, true, CurMotor);
                    CanShowUpgradeButton = false;
                    if (this.IsGiftPackageMotor())
                    {
                        UIProxy.Inst.PLAZA_SetActiveBuyButton(true, false, true, SingletonClass<GameConfig>.Singleton.GiftPackage.m_Packages[SingletonClass<PlayerRunTimeData>.GetSingleton().CurrentGiftPackageID].m_PriceType,
                            SingletonClass<GameConfig>.Singleton.GiftPackage.m_Packages[SingletonClass<PlayerRunTimeData>.GetSingleton().CurrentGiftPackageID].m_OnSaleCost, 0);
                        UIProxy.Inst.PLAZA_SetActiveGiftCantBuyButton(false);
                    }
                    else if (m_plazaConfig.GetVehicle(CurMotor).isGift)
                    {
                        UIProxy.Inst.PLAZA_SetActiveGiftCantBuyButton(true);
                        UIProxy.Inst.PLAZA_SetActiveBuyButton(false, false, false, 0, 0, 0);
                    }
                    else if (m_plazaConfig.GetVehicle(CurMotor).isGP)
                    {
                        UIProxy.Inst.PLAZA_SetActiveGPCantBuyButton(true);
                        UIProxy.Inst.PLAZA_SetActiveBuyButton(false, false, false, 0, 0, 0);
                    }
                    else
                    {
                        UIProxy.Inst.PLAZA_SetActiveGiftCantBuyButton(false);
                        UIProxy.Inst.PLAZA_SetActiveBuyButton(false, false, true, m_plazaConfig.GetVehicle(CurMotor).priceType, m_plazaConfig.GetVehicle(CurMotor).price,
                            m_plazaConfig.GetVehicle(CurMotor).price_new);
                    }
                    if (!m_enterGame)
                    {
                        UIProxy.Inst.PLAZA_SetActiveNextStateButton(false);
                    }
                    else
                    {
                        UIProxy.Inst.PLAZA_SetActiveNextStateButton(true);
                    }
                    break;
            }
        }

        // The unlock effect plays on the first status refresh after Initial picked a new motor,
        // and is then cleared.
        if (m_playUnLockEffect)
        {
            UIProxy.Inst.PLAZA_PlayUnLockEffect("获得星星可解锁车辆", SingletonClass<PlayerData2>.GetSingleton().TotalStar, m_plazaConfig.GetVehicle(CurMotor).starCondition);
            m_playUnLockEffect = false;
        }
    }

    /// <summary>
    /// Finds the first package, skipping FRESHMAN, that lists CurMotor, and stores its index in
    /// PlayerRunTimeData as a side effect. When no package matches, the stored index is left
    /// unchanged.
    /// </summary>
    private bool IsGiftPackageMotor()
    {
        GiftPackageConfig.PackageConfig[] packages = SingletonClass<GameConfig>.Singleton.GiftPackage.m_Packages;
        for (int i = 0; i < packages.Length; i++)
        {
            if (packages[i].m_giftName == GiftName.FRESHMAN)
            {
                //新手包沒有車只有裝備
                continue;
            }
            for (int j = 0; j < packages[i].m_GivenCarID.Length; j++)
            {
                if (CurMotor == packages[i].m_GivenCarID[j])
                {
                    SingletonClass<PlayerRunTimeData>.Singleton.CurrentGiftPackageID = i;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Does nothing until both CurLv and CurColor are non-negative, which happens once ChangeMotor
    /// has set them.
    /// </summary>
    private void SetBuyLvColorBtn()
    {
        if (CurLv >= 0 && CurColor >= 0)
        {
            PlazaConfig.VehicleRegion carData = m_plazaConfig.GetVehicle(CurMotor);
            switch (CurState)
            {
                case State.Lv:
                    // Below the max level, an owned motor gets the upgrade button priced from Lv
                    // item CurLv. At the item count, the MAX badge replaces it.
                    if (CurLv < carData.itemRegion[(int)State.Lv].item.Length)
                    {
                        if (MotorStatus == PlayerMotor.State.Enable)
                        {
                            CanShowUpgradeButton = true;
                            if (CurLv == m_plazaConfig.GetVehicle(CurMotor).itemRegion[(int)State.Lv].item.Length - 1)
                            {
                                UIProxy.Inst.PLAZA_ShowUpgradeLastButton(true);
                            }
                        }
                        else
                        {
                            CanShowUpgradeButton = false;
                        }

                        UIProxy.Inst.PLAZA_ShowChangeColorBtn(false);
                        UIProxy.Inst.PLAZA_ShowUpgradeMAX(false);
                        UIProxy.Inst.PLAZA_SetUpgradeButtonPrice("强化升级",
                            carData.itemRegion[(int)State.Lv].item[CurLv].priceType, carData.itemRegion[(int)State.Lv].item[CurLv].price);
                    }
                    else
                    {
                        CanShowUpgradeButton = false;
                        UIProxy.Inst.PLAZA_ShowChangeColorBtn(false);
                        UIProxy.Inst.PLAZA_ShowUpgradeMAX(true);
                    }
                    break;
                case State.Color:
                    // The change-colour button appears only for an owned motor whose previewed
                    // colour differs from the saved one. The price shown comes from Color item
                    // CurColor.
                    if (CurColor == SingletonClass<PlayerData2>.GetSingleton().Motors[CurMotor].CarColor || MotorStatus != PlayerMotor.State.Enable)
                    {
                        UIProxy.Inst.PLAZA_ShowChangeColorBtn(false);
                    }
                    else
                    {
                        UIProxy.Inst.PLAZA_ShowChangeColorBtn(true);
                    }
                    CanShowUpgradeButton = false;
                    UIProxy.Inst.PLAZA_ShowUpgradeLastButton(false);
                    UIProxy.Inst.PLAZA_ShowUpgradeMAX(false);
                    UIProxy.Inst.PLAZA_SetUpgradeButtonPrice("更换喷漆",
                        carData.itemRegion[(int)State.Color].item[CurColor].priceType, carData.itemRegion[(int)State.Color].item[CurColor].price);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Credits a pending cash purchase. On the first payment the goods are tripled, so 100 becomes
    /// 300, and a notice shows the amount. The purchase counter at m_payCashIdx is then
    /// incremented, the pending fields are reset and data is saved.
    /// </summary>
    private void PayCashCheck()
    {
        if (m_inPayCash)
        {
            //get double reward
            bool isFirstPay = false;
            if (SingletonClass<PlayerData2>.GetSingleton().Purchased.IsFirstPay)
            {
                m_payCashGoods *= 3;
                isFirstPay = true;
            }

            switch (m_payCashType)
            {
                case TypeOfPrice.Gold:
                    SingletonClass<PlayerData2>.GetSingleton().Coin += m_payCashGoods;
                    SingletonClass<PlayerData2>.GetSingleton().Purchased.CoinItem[m_payCashIdx]++;
                    if (isFirstPay)
                    {
                        SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyGainFromFirstPay(m_payCashGoods);
                        UILogicPromptMsg.OnConfirm = ConfirmFirstPayInfo;
                        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_FIRST_DOUBLE_COIN, m_payCashGoods.ToString());
                    }
                    else
                    {
                        SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyGainFromPay(m_payCashGoods);
                    }
                    break;
                case TypeOfPrice.Diamond:
                    SingletonClass<PlayerData2>.GetSingleton().Diamond += m_payCashGoods;
                    SingletonClass<PlayerData2>.GetSingleton().Purchased.DiamondItem[m_payCashIdx]++;
                    if (isFirstPay)
                    {
                        SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondGainFromFirstPay(m_payCashGoods);
                        UILogicPromptMsg.OnConfirm = ConfirmFirstPayInfo;
                        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_FIRST_DOUBLE_DIAMOND, m_payCashGoods.ToString());
                    }
                    else
                    {
                        SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondGainFromPay(m_payCashGoods);
                    }
                    break;
                default:
                    break;
            }
            m_payCashIdx = 0;
            m_inPayCash = false;
            m_payCashGoods = 0;
            m_payCashType = TypeOfPrice.None;
            SingletonClass<PlayerData2>.GetSingleton().Save();
        }
    }
    /// <summary>
    /// Closes the first-payment notice and unbinds itself from UILogicPromptMsg.OnConfirm.
    /// </summary>
    void ConfirmFirstPayInfo(bool isConfirm)
    {
        MenuSound.Singleton.playAudioSource("ButtonEnter");
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH);
        UILogicPromptMsg.OnConfirm = null;
    }

    /// <summary>
    /// Charges m_curCost from the balance of m_curCostType only if that balance covers it. With 500
    /// coins and a cost of 300, 200 remain and it returns true; a cost of 600 returns false and
    /// changes nothing. Cash and other types always return false.
    /// </summary>
    private bool CostMoney()
    {
        switch (m_curCostType)
        {
            case TypeOfPrice.Cash:
                return false;
            case TypeOfPrice.Diamond:
                if (SingletonClass<PlayerData2>.GetSingleton().Diamond >= m_curCost)
                {
                    SingletonClass<PlayerData2>.GetSingleton().Diamond -= m_curCost;
                    return true;
                }
                else
                {
                    return false;
                }
            case TypeOfPrice.Gold:
                if (SingletonClass<PlayerData2>.GetSingleton().Coin >= m_curCost)
                {
                    SingletonClass<PlayerData2>.GetSingleton().Coin -= m_curCost;
                    return true;
                }
                else
                {
                    return false;
                }
            default:
                return false;
        }
    }

    /// <summary>
    /// Keeps motorIdx if it is shown and owned or rented. Otherwise it scans shownMotorIdx
    /// backwards for the last owned or rented motor, and failing that returns the first shown
    /// motor. The list must not be empty.
    /// </summary>
    private int SearchWorkableMotor(int motorIdx)
    {
        //去挑選車輛
        if (shownMotorIdx.Contains(motorIdx))
        {
            if ((SingletonClass<PlayerData2>.GetSingleton().Motors[motorIdx].Status == PlayerMotor.State.Enable)
                    || (SingletonClass<PlayerData2>.GetSingleton().Motors[motorIdx].Status == PlayerMotor.State.InRenting))
            {
                return motorIdx;
            }
        }
        //去找代租車
        int idx = 0;
        for (int i = (shownMotorIdx.Count - 1); i >= 0; i--)
        {
            idx = shownMotorIdx[i];
            if ((SingletonClass<PlayerData2>.GetSingleton().Motors[idx].Status == PlayerMotor.State.Enable)
                    || (SingletonClass<PlayerData2>.GetSingleton().Motors[idx].Status == PlayerMotor.State.InRenting))
            {
                return idx;
            }
        }
        //去找依舊不能玩的車，游標跳在第一台
        return shownMotorIdx[0];
    }

    /// <summary>
    /// Lists, in index order, every motor whose config entry is enabled or that the player owns.
    /// </summary>
    private void ShowAllEnableMotor()
    {
        shownMotorIdx.Clear();
        for (int n = 0; n < SingletonClass<GameConfig>.Singleton.MotorMax; n++)
        {
            if (SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.region[n].enable ||
                    SingletonClass<PlayerData2>.GetSingleton().Motors[n].Status == PlayerMotor.State.Enable)
            {
                shownMotorIdx.Add(n);
            }
        }
    }

    /// <summary>
    /// A race with specific motors shows a sorted copy of that list. If the race has none, the
    /// existing list is kept and rebuilt through ShowAllEnableMotor only when it is empty.
    /// </summary>
    private void ShowRaceLimitMotor()
    {
        RaceContent raceDetail = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent();
        if (raceDetail.m_SpecificMotors.Count > 0)
        {
            shownMotorIdx.Clear();
            shownMotorIdx = new List<int>(raceDetail.m_SpecificMotors);
            shownMotorIdx.Sort();
        }
        if (shownMotorIdx.Count <= 0)
        {
            ShowAllEnableMotor();
        }
    }

    /// <summary>
    /// Story limits: MotorAppointed uses motorIndex, which is 1-based; LevelAppointed takes motors
    /// of exactly that grade; LevelBelow takes motors at or under it. An empty result falls back to
    /// ShowAllEnableMotor and logs an error.
    /// </summary>
    private void ShowStoryLimitMotor()
    {
        shownMotorIdx.Clear();
        ChallengeConfig.Stage story = SingletonClass<GameConfig>.Singleton.Story.stage[SingletonClass<PlayerRunTimeData>.GetSingleton().CurStoryIndex];
        MotorLimitType type = story.motorLimit.type;
        CarLevelType lv = story.motorLimit.level;
        if (type == MotorLimitType.MotorAppointed)
        {
            shownMotorIdx.Add(story.motorLimit.motorIndex - 1);
        }
        else if (type == MotorLimitType.LevelAppointed)
        {
            for (int n = 0; n < SingletonClass<GameConfig>.Singleton.MotorMax; n++)
            {
                if (SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.region[n].carLevel == lv)
                {
                    shownMotorIdx.Add(n);
                }
            }
        }
        else if (type == MotorLimitType.LevelBelow)
        {
            for (int n = 0; n < SingletonClass<GameConfig>.Singleton.MotorMax; n++)
            {
                if (IsLevelBelow(lv, SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.region[n].carLevel))
                {
                    shownMotorIdx.Add(n);
                }
            }
        }

        if (shownMotorIdx.Count <= 0)
        {
            ShowAllEnableMotor();
            Debug.LogError("the count must not be <= 0");
        }
    }

    //return true, if tag is under orig
    private bool IsLevelBelow(CarLevelType orig, CarLevelType tag)
    {
        // Grades rank S > A > B > C > D > E, and the first grade met while walking down decides
        // the result. With orig B and tag C, B is met as orig first, so true. With orig B and tag
        // A, A is met as tag first, so false. Equal grades give true; if neither value is one of
        // the six, the result is false.
        if (orig == CarLevelType.S)
        {
            return true;
        }
        else if (tag == CarLevelType.S)
        {
            return false;
        }

        if (orig == CarLevelType.A)
        {
            return true;
        }
        else if (tag == CarLevelType.A)
        {
            return false;
        }

        if (orig == CarLevelType.B)
        {
            return true;
        }
        else if (tag == CarLevelType.B)
        {
            return false;
        }

        if (orig == CarLevelType.C)
        {
            return true;
        }
        else if (tag == CarLevelType.C)
        {
            return false;
        }

        if (orig == CarLevelType.D)
        {
            return true;
        }
        else if (tag == CarLevelType.D)
        {
            return false;
        }

        if (orig == CarLevelType.E)
        {
            return true;
        }
        else if (tag == CarLevelType.E)
        {
            return false;
        }
        return false;
    }

    /// <summary>
    /// Opens the gift popup for the package that IsGiftPackageMotor found. The stored package index
    /// is cast straight to GiftName.
    /// </summary>
    private void OnClickPlazaBuyGiftPackage()
    {
        GiftManager gifMgr = UIMenuUnit.Singleton.GiftPackage.GetComponent<GiftManager>();
        gifMgr.CurPopOut = (GiftName)SingletonClass<PlayerRunTimeData>.GetSingleton().CurrentGiftPackageID;
        gifMgr.ShowGiftPopOut(true);
    }
}
