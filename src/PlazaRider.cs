/*
 * Runs the rider shop screen in the plaza menu, where the player previews, buys and upgrades rider
 * suits shown on the player model. Initial builds the suit list from the plaza config and the
 * player's saved ownership and levels, then selects the saved suit, loads the saved motorcycle
 * with its colour and starts the menu idle animation. Button clicks arrive as Messenger events
 * subscribed in OnEnable, and each click routes through CurSelected, which updates the old and new
 * list entries and changes the suit on the model. Purchases spend coins or diamonds at once when
 * the balance covers the cost; otherwise they go through PayCheckManager and finish in the
 * EnableSuitWhenBuy or UpgradeSuitWhenBuy callbacks. Those callbacks rely on CurSelected,
 * m_curCost and m_curCostType still holding the values set when the purchase started.
 */
using UnityEngine;
using System;
using System.Collections;

public class PlazaRider : MonoBehaviour
{
    private const float TouchOffset = 50.0f;
    private static int ItemMaxNum = 21;

    private enum Page
    {
        Body,
        Head,
        Back,
        Non,
    }
    
    private enum ItemState
    {
        None,
        Try,
        Has,
        Use,
        Upgrade,
        Max,
    }

    private enum UpgradeStatus
    {
        None,
        Upgrade,
        Max,
    }

    private ModelGraphicsHandler    m_modelGraphicsHandler;
    private AnimationCtrl           m_animCtrl;
    private PlazaConfig             m_plazaConfig;
    private GameObject              m_player;
    /// <summary>
    /// Seconds since the last random idle animation; Update compares it with m_targetTime, which
    /// starts at 8 and is then re-rolled after every random animation.
    /// </summary>
    private float                   m_time = 0.0f;
    private float                   m_targetTime = 8.0f;
    /// <summary>
    /// Price and currency of the purchase in progress. OnClickBuyItem sets them before BuySuit or
    /// UpgradeSuit runs, and CostMoney and the pay callbacks read these fields rather than their
    /// own arguments.
    /// </summary>
    private int                     m_curCost;
    private TypeOfPrice             m_curCostType;
    private int                     curSelectedItemIdx = -1;
    private bool                    m_canCtrl = true;
    private bool                    m_inPayCash;
    private TypeOfPrice             m_payCashType;
    private int                     m_payCashGoods;
    private int                     m_payCashIdx;
    /// <summary>
    /// False while Initial is running. OnClickChangeToCar uses it so the car button still works
    /// during setup, even when MenuCore reports that the state cannot change.
    /// </summary>
    private bool                    m_isInitial = false;
    private int                     m_curMotor = 0;
    private PayMenuConfig.GoodsType m_goodType = PayMenuConfig.GoodsType.None;

    /// <summary>
    /// The motorcycle index shown under the rider. Every assignment also pushes the index to the
    /// rent button in the UI, so assign through this property rather than the field.
    /// </summary>
    private int CurMotor
    {
        get { return m_curMotor; }
        set 
        {
            m_curMotor = value; 
            UIProxy.Inst.PLAZA_SetRentBtnOn(false, false, m_curMotor);
        }
    }

    /// <summary>
    /// Name of the Messenger event the pending external payment should answer: "EnableSuitWhenBuy"
    /// for a purchase, "UpgradeSuitWhenBuy" for an upgrade. An empty string means nothing is
    /// pending.
    /// </summary>
    string m_callbackFunctionName = string.Empty;

    /// <summary>
    /// Zero-based index of the selected suit; the UI list uses the index plus one. The setter only
    /// acts when the value changes. It restores the old entry's list state first, then swaps the
    /// suit on the model, then marks the new entry. -1 is safe to store and to leave, because both
    /// UI helpers skip negative indices.
    /// </summary>
    private int CurSelected
    {
        get { return curSelectedItemIdx; }
        set
        {
            if (curSelectedItemIdx != value)
            {
                UpdateItemUIUnseledted(curSelectedItemIdx); 
                curSelectedItemIdx = value;
                ChangeRider();
                UpdateItemUISeledted(curSelectedItemIdx); 
            }
        }
    }

    /// <summary>
    /// Ownership test that treats a negative index, such as the initial -1 selection, as not owned,
    /// so PlayerData2.Suits is never indexed below zero from here.
    /// </summary>
    private bool HasSomeItem(int idx)
    {
        if (idx < 0)
	        return false;

        return SingletonClass<PlayerData2>.Singleton.Suits[idx];
    }

    /// <summary>
    /// Resets an entry that is losing selection to its resting state: Upgrade, Max or Has when
    /// owned, None when not. A negative index falls through to the early return, so the first
    /// selection change from -1 touches no UI.
    /// </summary>
    private void UpdateItemUIUnseledted(int idx)
    {
        if (HasSomeItem(idx))
        {
            UpgradeStatus us = GetUpgradeStatus(idx);
            if (us == UpgradeStatus.Upgrade)
            {
                SetItemStatus(idx, ItemState.Upgrade);
            }
            else if (us == UpgradeStatus.Max)
            {
                SetItemStatus(idx, ItemState.Max);
            }
            else
            {
                SetItemStatus(idx, ItemState.Has);
            }
        }
        else
        {
            if (idx < 0)
                return;

            SetItemStatus(idx, ItemState.None);
        }
    }

    /// <summary>
    /// Marks the entry that gains selection. An owned suit is also equipped: the UI shows it as
    /// equipped and selected, and PlayerData2.CurSuit is set and saved. An unowned suit only gets
    /// the Try preview state and CurSuit is left unchanged.
    /// </summary>
    private void UpdateItemUISeledted(int idx)
    {
        if (HasSomeItem(idx))
        {
            UpgradeStatus us = GetUpgradeStatus(idx);
            if (us == UpgradeStatus.Upgrade)
            {
                SetItemStatus(idx, ItemState.Upgrade);
            }
            else if (us == UpgradeStatus.Max)
            {
                SetItemStatus(idx, ItemState.Max);
            }
            else
            {
                SetItemStatus(idx, ItemState.Use);
            }
            // These two calls come after SetItemStatus because the Upgrade and Max cases there
            // clear the selected flag.
            UIProxy.Inst.PLAZA_SetEquipped(idx + 1, true);
            UIProxy.Inst.PLAZA_SetItemSelected(idx + 1, true);
            SingletonClass<PlayerData2>.Singleton.CurSuit = idx;
            SingletonClass<PlayerData2>.Singleton.Save();
        }
        else
        {
            SetItemStatus(idx, ItemState.Try);
        }
    }

	/// <summary>
	/// Caches the plaza section of GameConfig. A missing section is only logged, so later accesses
	/// to m_plazaConfig would fail. Multi-touch is turned off for this screen.
	/// </summary>
	private void Awake()
    {
        m_plazaConfig = SingletonClass<GameConfig>.Singleton.Plaza;
        if (m_plazaConfig == null)  
        {
            Debuger.Log("m_plazaConfig = null");
        }

        Input.multiTouchEnabled = false;
    }

    /// <summary>
    /// Each listener added here has a matching RemoveListener in OnDisable with the same event name
    /// and handler; keep the two lists in step when adding events.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener("ClickPlazaNextState", OnClickNextStep);
        Messenger.AddListener<string>("ClickPlazaBuyItem", OnClickBuyItem);
        Messenger.AddListener<string>("ClickPlazaTryItem", OnClickTryItem);
        Messenger.AddListener("ClickPlazaChangeToCar", OnClickChangeToCar);
        Messenger.AddListener<bool>("EnableSuitWhenBuy", EnableSuitWhenBuy);
        Messenger.AddListener<bool>("UpgradeSuitWhenBuy", UpgradeSuitWhenBuy);
    }

    /// <summary>
    /// Sets up the screen each time it is entered; enterRace is not read. SetPage runs before the
    /// suit is selected so every list entry already has its state when the selection is applied.
    /// </summary>
    public void Initial(bool enterRace)
    {
        m_isInitial = false;

        m_player = SingletonMonoBehaviour<MenuCore>.GetSingleton().PlayerNode;
        m_player.SetActive(true);
        m_curCost = 0;
        m_curCostType = TypeOfPrice.Gold;
        SingletonMonoBehaviour<UIMenuUnit>.Singleton.Plaza.SetActive(true);
        UIProxy.Inst.PLAZA_Init();
        UIProxy.Inst.PLAZA_InNextStateButton(false);
        // The plaza page index passed to the UI is one-based.
        UIProxy.Inst.PLAZA_ChangePlazaPageTo(1);
        UIProxy.Inst.PLAZA_SetMaxPageNum(SingletonClass<GameConfig>.Singleton.CharMax);

        UIProxy.Inst.PLAZA_ShowUpgradeButton(false);
        UIProxy.Inst.PLAZA_ShowUpgradeMAX(false);
        UIProxy.Inst.PLAZA_SetLvUpgradeToMaxBtn(false, 0);

        CurMotor = SingletonClass<PlayerRunTimeData>.Singleton.PlazaSelectedCar;
        SetPage();
        // UpdateItemUISeledted is called again after the assignment because the setter does
        // nothing when the saved suit equals the current selection, which happens when the screen
        // is entered a second time.
        CurSelected = SingletonClass<PlayerData2>.Singleton.CurSuit;
        UpdateItemUISeledted(CurSelected);
        
        // Runs as a coroutine because ChangeMotorCycle is itself a coroutine, and the colours can
        // only be applied once it has finished.
        StartCoroutine(GenerateMotor());

        InitialAnimation();

        m_isInitial = true;
    }

	/// <summary>
	/// Drives the idle animation. When the timer passes m_targetTime, a random menu animation plays
	/// and a new wait is drawn. Otherwise, once nothing is playing, the default menu clip (index 0)
	/// restarts, unless the current clip's name contains "anim300", which is left as it is.
	/// </summary>
	private void Update()
    {
        m_time += Time.deltaTime;
        if (m_animCtrl != null && m_time > m_targetTime)
        {
            //  Play random animation
            m_animCtrl.playRandomAnimation(AnimationCtrl.AnimationType.AT_Menu);
            m_time = 0;

            //  Random new 'm_targetTime'
            m_targetTime = UnityEngine.Random.Range(10, 20);
        }
        else if (m_animCtrl != null && !m_animCtrl.isPlaying() && !m_animCtrl.getCurrentAnimClip().name.Contains("anim300"))
        {
            //  Reset to default animation
            m_animCtrl.playAnimation(AnimationCtrl.AnimationType.AT_Menu, 0);
        }
    }

    /// <summary>
    /// Saves player data and hides the player model and the plaza UI before unsubscribing, so
    /// nothing set during the visit is lost when the screen closes.
    /// </summary>
    void OnDisable()
    {
        SingletonClass<PlayerData2>.Singleton.Save();
        if(m_player!=null)
            m_player.SetActive(false);
        SingletonMonoBehaviour<UIMenuUnit>.Singleton.Plaza.SetActive(false);
        Messenger.RemoveListener("ClickPlazaNextState", OnClickNextStep);
        Messenger.RemoveListener<string>("ClickPlazaBuyItem", OnClickBuyItem);
        Messenger.RemoveListener<string>("ClickPlazaTryItem", OnClickTryItem);
        Messenger.RemoveListener("ClickPlazaChangeToCar", OnClickChangeToCar);
        Messenger.RemoveListener<bool>("EnableSuitWhenBuy", EnableSuitWhenBuy);
        Messenger.RemoveListener<bool>("UpgradeSuitWhenBuy", UpgradeSuitWhenBuy);
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// Waits for the model generator to fit motorcycle CurMotor onto the player, then recolours it.
    /// Both the main and the emission colour come from item region 1 of that motorcycle's config,
    /// at the index stored as the motor's CarColor.
    /// </summary>
    private IEnumerator GenerateMotor()
    {
        if (m_player == null)
            yield break;
        yield return StartCoroutine(ModelGenerator.Instance.ChangeMotorCycle(m_player, CurMotor));
		
        Color color = m_plazaConfig.vehicleStuffs.region[CurMotor].itemRegion[1].item[SingletonClass<PlayerData2>.Singleton.Motors[CurMotor].CarColor].color;
		Color emi_color = m_plazaConfig.vehicleStuffs.region[CurMotor].itemRegion[1].item[SingletonClass<PlayerData2>.Singleton.Motors[CurMotor].CarColor].colorEmi;
		Debuger.Log("COLOR : " + color.ToString());
		
        // m_player is checked again because it may have changed during the yield above.
        if (m_player != null)
        {
            ModelGraphicsHandler mgh = m_player.GetComponent<ModelGraphicsHandler>();
			if (mgh)
			{
				mgh.ChangeMotorColor(color, "_Color");
				mgh.ChangeMotorColor(emi_color, "_Emission");
			}
        }
    }

    /// <summary>
    /// Caches the player's graphics and animation components for Update. It starts a random menu
    /// animation, then has the graphics handler play "w_anim300" or "m_anim300" depending on
    /// IsFemale.
    /// </summary>
    private void InitialAnimation()
    {
        if (m_player == null)
        {
            return;
        }
        m_modelGraphicsHandler = m_player.GetComponent<ModelGraphicsHandler>();
        m_animCtrl = m_player.GetComponent<AnimationCtrl>();
        
        if (m_animCtrl != null)
        {
            m_animCtrl.playRandomAnimation(AnimationCtrl.AnimationType.AT_Menu);
        }
        
        if(m_modelGraphicsHandler.IsFemale)
        {
            m_modelGraphicsHandler.PlayAnimation("w_anim300");
        }
        else
        {
            m_modelGraphicsHandler.PlayAnimation("m_anim300");
        }
    }

    /// <summary>
    /// m_canCtrl is cleared around the suit swap so click handlers that check it return early
    /// meanwhile.
    /// </summary>
    private void ChangeRider()
    {
        m_canCtrl = false;
        ModelGenerator.Instance.ChangeCharacterSuit(m_player, 0, CurSelected);
        // The max-level effect shows when the suit level is at least MaxLv - 1 and MaxLv is
        // positive, the same case GetUpgradeStatus reports as Max. For example, MaxLv 5 shows it
        // from stored level 4.
        ModelGenerator.Instance.CG.ShowRiderMaxLvEffect(SingletonClass<PlayerData2>.Singleton.SuitsLv[CurSelected] >= m_plazaConfig.suits[CurSelected].MaxLv -1 && m_plazaConfig.suits[CurSelected].MaxLv>0);
        m_canCtrl = true;
    }

    #region Click Event
    /// <summary>
    /// Leaves the rider shop for the props menu of the current mode, story or race, after a 0.1
    /// second delay. The UI is told the button was pressed even when the menu state matches neither
    /// mode.
    /// </summary>
    private void OnClickNextStep()
    {
        if (!m_canCtrl)
            return;

		SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");

        if (SingletonMonoBehaviour<MenuCore>.Singleton.MenuState == MenuCore.State.StoryPlazaRider && m_canCtrl)
        {
            SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.StoryPropsMenu, 0.1f);
        }
        if (SingletonMonoBehaviour<MenuCore>.Singleton.MenuState == MenuCore.State.RacePlazaRider && m_canCtrl)
        {
            SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.RacePropsMenu, 0.1f);
        }
        UIProxy.Inst.PLAZA_PressedNextButton();
    }

    /// <summary>
    /// Turns a button name into a suit index by parsing the whole name as a one-based number and
    /// subtracting one: "3" gives 2. A name that does not parse leaves the value at 0, so the
    /// result is -1.
    /// </summary>
    private int GetIntFromSubstring(string buttonName)
    {
        int ret;
        int.TryParse(buttonName.Substring(0), out ret);
        ret -= 1;
        return ret;
    }

    /// <summary>
    /// Trying a suit only changes the selection. An unowned suit is previewed on the model, and an
    /// owned one becomes the equipped suit through UpdateItemUISeledted.
    /// </summary>
    private void OnClickTryItem(string buttonName)
    {
        if(!m_canCtrl)
            return;
        int tmp = GetIntFromSubstring(buttonName);
        SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
        CurSelected = tmp;
    }

    /// <summary>
    /// Selects the clicked suit first, so the model and list reflect it, then buys it if it is not
    /// owned or upgrades it if it is. The cost comes from the plaza config for a purchase and from
    /// the suit-ability config for an upgrade.
    /// </summary>
    private void OnClickBuyItem(string buttonName)
    {
        if(!m_canCtrl)
            return;
        int tmp = GetIntFromSubstring(buttonName);

        /* sound */
        SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("Upgrade_Buy");

        CurSelected = tmp;
        
        if (!SingletonClass<PlayerData2>.Singleton.Suits[CurSelected])
        {
            m_curCostType = m_plazaConfig.suits[CurSelected].priceType;
            m_curCost = m_plazaConfig.suits[CurSelected].price;
            BuySuit(m_curCostType, m_curCost);
        }
        else
        {
            UpgradeStatus us = GetUpgradeStatus(CurSelected);
            // No charge is made for a suit with no upgrade levels (MaxLv 0) or one already at the
            // top level.
            if (us == UpgradeStatus.None || us == UpgradeStatus.Max)
                return;

            SuitAbilityConfig.Cost cost = SingletonClass<GameConfig>.Singleton.SuitAbility.GetSuitAbilityCost(m_plazaConfig.suits[CurSelected].suitAbility, CurSelected);
            m_curCostType = cost.costType;
            m_curCost = cost.value;
            UpgradeSuit(m_curCostType, m_curCost);
        }
    }

    /// <summary>
    /// Upgrades the selected suit with m_curCostType and m_curCost; the type and price arguments
    /// are not read. If CostMoney deducts the amount, the level goes up by one and is saved at
    /// once. Otherwise a diamond cost shows the no-diamond prompt and waits for the player's
    /// answer, and a gold cost goes straight to PayCheckManager. A Cash cost stores the callback
    /// name and does nothing else.
    /// </summary>
    private void UpgradeSuit(TypeOfPrice type, int price)
    {
        if (CostMoney())
        {
            // The length of the ownership array Suits is used as the bound for the level array
            // SuitsLv as well.
            if (SingletonClass<PlayerData2>.Singleton.Suits.Length <= CurSelected)
            {
                Debuger.LogError("out of array size");
            }
            else
            {
                SingletonClass<PlayerData2>.Singleton.SuitsLv[CurSelected]++;
                ModelGenerator.Instance.CG.ShowRiderMaxLvEffect(SingletonClass<PlayerData2>.Singleton.SuitsLv[CurSelected] >= m_plazaConfig.suits[CurSelected].MaxLv - 1 && m_plazaConfig.suits[CurSelected].MaxLv > 0);

            }
            SingletonClass<PlayerData2>.Singleton.Save();
            UpgradeStatus us = GetUpgradeStatus(CurSelected);
            // Maps the new upgrade status to the rider button: Max, Upgrade, or None for a suit
            // with no levels.
            if (us == UpgradeStatus.Max)
            {
                UIProxy.Inst.PLAZA_SetRiderBtn(CurSelected + 1, UILogicFormData.ItemListBtnState.Max);
            }
            else if (us == UpgradeStatus.Upgrade)
            {
                UIProxy.Inst.PLAZA_SetRiderBtn(CurSelected + 1, UILogicFormData.ItemListBtnState.Upgrade);
            }
            else
            {
                UIProxy.Inst.PLAZA_SetRiderBtn(CurSelected + 1, UILogicFormData.ItemListBtnState.None);
            }
            UpdateItemUISeledted(CurSelected);
        }
        else
        {
            PayMenuConfig.GoodsType goodType = PayMenuConfig.GoodsType.None;
            // The callback name matches the Messenger event this class handles in
            // UpgradeSuitWhenBuy.
            m_callbackFunctionName = "UpgradeSuitWhenBuy";
            if (m_curCostType == TypeOfPrice.Diamond)
            {
                goodType = PayMenuConfig.GoodsType.Diamond;
                m_goodType = goodType;
                // The prompt's confirm handler reads m_goodType, which only this diamond branch
                // sets.
                UILogicPromptMsg.OnConfirm = OnConfirmDiamondOrMoneyNotEnough;
                UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_DIAMOND, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            }
            else if (m_curCostType == TypeOfPrice.Gold)
            {
                goodType = PayMenuConfig.GoodsType.GoldCoin;
                SingletonMonoBehaviour<PayCheckManager>.Singleton.CheckPay(m_callbackFunctionName, goodType, m_curCost, false, false);
            }
        }
    }

    /// <summary>
    /// Handles the answer to the not-enough prompt. It clears the handler and hides the prompt,
    /// then, if a payment is still pending and the player confirmed, sends it to PayCheckManager
    /// with the stored event name, goods type and cost. The pending name is cleared whichever
    /// answer was given, so a second answer does nothing.
    /// </summary>
    private void OnConfirmDiamondOrMoneyNotEnough(bool isConfirm)
    {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (m_callbackFunctionName == string.Empty)
        {
            return;
        }
        if (isConfirm)
        {
            SingletonMonoBehaviour<PayCheckManager>.Singleton.CheckPay(m_callbackFunctionName, m_goodType, m_curCost, false, false);
        }
        m_callbackFunctionName = string.Empty;
    }

    /// <summary>
    /// Finishes an upgrade that went through PayCheckManager. On success it raises the level,
    /// updates the level display, deducts m_curCost from coins or diamonds itself, saves, and
    /// refreshes the button and entry. A failed payment changes nothing.
    /// </summary>
    private void UpgradeSuitWhenBuy(bool isSuccessPay)
    {
        if(isSuccessPay)
        {
            if (SingletonClass<PlayerData2>.Singleton.Suits.Length <= CurSelected)
            {
                Debuger.LogError("out of array size");
            }
            else
            {
                SingletonClass<PlayerData2>.Singleton.SuitsLv[CurSelected]++;
                ModelGenerator.Instance.CG.ShowRiderMaxLvEffect(SingletonClass<PlayerData2>.Singleton.SuitsLv[CurSelected] >= m_plazaConfig.suits[CurSelected].MaxLv - 1 && m_plazaConfig.suits[CurSelected].MaxLv > 0);
                // The displayed level is the stored level plus one, so a freshly bought suit at
                // stored level 0 shows level 1.
                UIProxy.Inst.PLAZA_SetItemLv(CurSelected + 1, SingletonClass<PlayerData2>.Singleton.SuitsLv[CurSelected] + 1, m_plazaConfig.suits[CurSelected].MaxLv);

                if(m_curCostType == TypeOfPrice.Gold)
                {
                    SingletonClass<PlayerData2>.Singleton.Coin -= m_curCost;
                }
                else if(m_curCostType == TypeOfPrice.Diamond)
                {
                    SingletonClass<PlayerData2>.Singleton.Diamond -= m_curCost;
                }
            }

            SingletonClass<PlayerData2>.Singleton.Save();
            UpgradeStatus us = GetUpgradeStatus(CurSelected);
            if (us == UpgradeStatus.Max)
            {
                UIProxy.Inst.PLAZA_SetRiderBtn(CurSelected + 1, UILogicFormData.ItemListBtnState.Max);
            }
            else if (us == UpgradeStatus.Upgrade)
            {
                UIProxy.Inst.PLAZA_SetRiderBtn(CurSelected + 1, UILogicFormData.ItemListBtnState.Upgrade);
            }
            else
            {
                UIProxy.Inst.PLAZA_SetRiderBtn(CurSelected + 1, UILogicFormData.ItemListBtnState.None);
            }
            UpdateItemUISeledted(CurSelected);
        }
        else
        {

        }
    }

    /// <summary>
    /// Buys the selected suit with m_curCostType and m_curCost; the arguments are not read. When
    /// CostMoney deducts the amount, the suit is marked owned at level 0, the purchase and the
    /// spending are recorded, and the data is saved. When it does not, the flow matches UpgradeSuit
    /// but pends the "EnableSuitWhenBuy" event.
    /// </summary>
    private void BuySuit(TypeOfPrice type, int price)
    {
        if (CostMoney())
        {
            if (SingletonClass<PlayerData2>.Singleton.Suits.Length <= CurSelected)
            {
                Debuger.LogError("out of array size");
            }
            else
            {
                SingletonClass<PlayerData2>.Singleton.Suits[CurSelected] = true;

                SingletonClass<PlayerData2>.Singleton.SuitsLv[CurSelected] = 0;
                // Suit index 4 is handled specially in several places: buying it refreshes the
                // top-menu tip, its list button reads Get instead of Buy (UI index 5), and SetPage
                // centres the list on it while it is not owned.
                if(CurSelected == 4)
                    UIProxy.Inst.TOP_RefreshTopMenuRedTip();
                SingletonClass<GamePlayRecorder>.Singleton.RecordSuitStatus(CurSelected, 1);
            }
            // The spending is recorded even when the ownership arrays were too short and the suit
            // was not granted.
            if (m_curCostType == TypeOfPrice.Gold)
            {
                SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyCostFromBuySuit(m_curCost);
            }
            else if (m_curCostType == TypeOfPrice.Diamond)
            {
                SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondCostFromBuySuit(m_curCost);
            }
            SingletonClass<PlayerData2>.Singleton.Save();
            UpgradeStatus us = GetUpgradeStatus(CurSelected);
            if (us == UpgradeStatus.Max)
            {
                UIProxy.Inst.PLAZA_SetRiderBtn(CurSelected + 1, UILogicFormData.ItemListBtnState.Max);
            }
            else if (us == UpgradeStatus.Upgrade)
            {
                UIProxy.Inst.PLAZA_SetRiderBtn(CurSelected + 1, UILogicFormData.ItemListBtnState.Upgrade);
            }
            else
            {
                UIProxy.Inst.PLAZA_SetRiderBtn(CurSelected + 1, UILogicFormData.ItemListBtnState.None);
            }

            UpdateItemUISeledted(CurSelected);
        }
        else
        {
            PayMenuConfig.GoodsType goodType = PayMenuConfig.GoodsType.None;
            m_callbackFunctionName = "EnableSuitWhenBuy";
            if (m_curCostType == TypeOfPrice.Diamond)
            {
                goodType = PayMenuConfig.GoodsType.Diamond;
                m_goodType = goodType;
                UILogicPromptMsg.OnConfirm = OnConfirmDiamondOrMoneyNotEnough;
                UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_DIAMOND, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            }
            else if (m_curCostType == TypeOfPrice.Gold)
            {
                goodType = PayMenuConfig.GoodsType.GoldCoin;
                SingletonMonoBehaviour<PayCheckManager>.Singleton.CheckPay(m_callbackFunctionName, goodType, m_curCost, false, false);
            }
        }
    }

    /// <summary>
    /// Finishes a purchase that went through PayCheckManager. On success it grants the suit at
    /// level 0, deducts m_curCost from the matching balance, records the spending, saves, and
    /// refreshes the list. A failed payment leaves everything unchanged.
    /// </summary>
    private void EnableSuitWhenBuy(bool isSuccessPay)
    {
        if(isSuccessPay)
        {
            if (SingletonClass<PlayerData2>.Singleton.Suits.Length <= CurSelected)
            {
                Debuger.LogError("out of array size");
            }
            else
            {
                SingletonClass<PlayerData2>.Singleton.Suits[CurSelected] = true;

                SingletonClass<PlayerData2>.Singleton.SuitsLv[CurSelected] = 0;
                if(CurSelected == 4)
                    UIProxy.Inst.TOP_RefreshTopMenuRedTip();
                SingletonClass<GamePlayRecorder>.Singleton.RecordSuitStatus(CurSelected, 1);
                if(m_curCostType == TypeOfPrice.Gold)
                {
                    SingletonClass<PlayerData2>.Singleton.Coin -= m_curCost;
                    SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyCostFromBuySuit(m_curCost);
                }
                else if(m_curCostType == TypeOfPrice.Diamond)
                {
                    SingletonClass<PlayerData2>.Singleton.Diamond -= m_curCost;
                    SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondCostFromBuySuit(m_curCost);
                }
            }
            SingletonClass<PlayerData2>.Singleton.Save();

            UpgradeStatus us = GetUpgradeStatus(CurSelected);
            if (us == UpgradeStatus.Max)
            {
                UIProxy.Inst.PLAZA_SetRiderBtn(CurSelected + 1, UILogicFormData.ItemListBtnState.Max);
            }
            else if (us == UpgradeStatus.Upgrade)
            {
                UIProxy.Inst.PLAZA_SetRiderBtn(CurSelected + 1, UILogicFormData.ItemListBtnState.Upgrade);
            }
            else
            {
                UIProxy.Inst.PLAZA_SetRiderBtn(CurSelected + 1, UILogicFormData.ItemListBtnState.None);
            }

            UpdateItemUISeledted(CurSelected);
        }
        else
        {

        }
    }
    #endregion

    #region Utility
    /// <summary>
    /// Derives a suit's upgrade state from its zero-based stored level and the config MaxLv. MaxLv
    /// 0 means the suit has no upgrades (None). A level below MaxLv - 1 can still go up (Upgrade);
    /// anything else is Max. With MaxLv 5, stored levels 0 to 3 give Upgrade and 4 gives Max.
    /// </summary>
    private UpgradeStatus GetUpgradeStatus(int idx)
    {
        if (SingletonClass<GameConfig>.Singleton.Plaza.suits[idx].MaxLv == 0)
            return UpgradeStatus.None;
        if (SingletonClass<PlayerData2>.Singleton.SuitsLv[idx] < SingletonClass<GameConfig>.Singleton.Plaza.suits[idx].MaxLv - 1)
            return UpgradeStatus.Upgrade;
        return UpgradeStatus.Max;
    }

    /// <summary>
    /// Builds the suit list: one UI entry per configured suit, filled with name, price, currency
    /// and ability text, then a state for each from ownership and upgrade status. A single Item
    /// instance is refilled for every entry.
    /// </summary>
    private void SetPage()
    {
        Item newItem = new Item();

        int itemNum = 0;
        itemNum = m_plazaConfig.suits.Length;
        // Creates the UI entries before they are filled, so their count comes from the config
        // rather than from ItemMaxNum.
        UIProxy.Inst.PLAZA_DuplicateRiderItem(itemNum);

        for (int i = 0; i < itemNum; ++i)
        {
            newItem.name = m_plazaConfig.suits[i].suitName;
            newItem.price = m_plazaConfig.suits[i].price;
            newItem.priceType = m_plazaConfig.suits[i].priceType;
            newItem.explanation = SingletonClass<GameConfig>.Singleton.SuitAbility.GetSuitAbilityExplanation(m_plazaConfig.suits[i].suitAbility, i);
            UIProxy.Inst.PLAZA_SetItem(i + 1, newItem, true);
        }

        for (int idItem = 0; idItem < itemNum; idItem++)
        {
            if (HasSomeItem(idItem))
            {
                UpgradeStatus us = GetUpgradeStatus(idItem);
                // An owned suit with no upgrade levels shows as Has; the other two statuses map to
                // their matching item states.
                if (us == UpgradeStatus.None)
                {
                    SetItemStatus(idItem, ItemState.Has);
                }
                else if (us == UpgradeStatus.Upgrade)
                {
                    SetItemStatus(idItem, ItemState.Upgrade);
                }
                else if (us == UpgradeStatus.Max)
                {
                    SetItemStatus(idItem, ItemState.Max);
                }
            }
            else
            {
                SetItemStatus(idItem, ItemState.None);
            }
        }

        //setup the default view of the suit list.
        int defcardpos = 4;
        if (!SingletonClass<PlayerData2>.Singleton.Suits[defcardpos])
        {
            // While suit 4 is not owned, the scroll view is centred on it before the item plane is
            // reset.
            UIProxy.Inst.PLAZA_SetScrollViewCenterTo(defcardpos, 0 - 0.5f);
        }
        UIProxy.Inst.PLAZA_ReSetItemPlane();
    }

    /// <summary>
    /// Refreshes one list entry; itemIdx is zero-based and the UI entry is itemIdx + 1, and
    /// negative indices are ignored. The shown price is the purchase price for an unowned suit and
    /// the next upgrade cost for an owned one. The level text is the stored level plus one out of
    /// MaxLv. The state then picks the buttons and the selected flag.
    /// </summary>
    private void SetItemStatus(int itemIdx, ItemState state)
    {
        if (itemIdx < 0)
            return;
        int itemUIidx = itemIdx + 1;

        TypeOfPrice type = TypeOfPrice.Diamond;
        int showValue = 0;
        if (!SingletonClass<PlayerData2>.Singleton.Suits[itemIdx])
        {
            type = m_plazaConfig.suits[itemIdx].priceType;
            showValue = m_plazaConfig.suits[itemIdx].price;
        }
        else
        {
            SuitAbilityConfig.Cost cost = SingletonClass<GameConfig>.Singleton.SuitAbility.GetSuitAbilityCost(m_plazaConfig.suits[itemIdx].suitAbility, itemIdx);
            type = cost.costType;
            showValue = cost.value;
        }
        UIProxy.Inst.PLAZA_ShowPrice(itemUIidx, type, showValue);
        UIProxy.Inst.PLAZA_SetItemLv(itemUIidx, SingletonClass<PlayerData2>.Singleton.SuitsLv[itemIdx] + 1, SingletonClass<GameConfig>.Singleton.Plaza.suits[itemIdx].MaxLv);

        switch (state)
        {
            // None and Try show the same Buy or Get button and differ only in whether the entry is
            // marked selected, which is how an unowned suit being previewed is shown.
            case ItemState.None:
                if (itemUIidx == 5)
                {
                    UIProxy.Inst.PLAZA_ShowBuyBtn(itemUIidx, UILogicFormData.ItemListBtnState.Get);
                }
                else
                {
                    UIProxy.Inst.PLAZA_ShowBuyBtn(itemUIidx, UILogicFormData.ItemListBtnState.Buy);
                }
                UIProxy.Inst.PLAZA_SetItemSelected(itemUIidx, false);
                break;
            case ItemState.Has:
                UIProxy.Inst.PLAZA_ShowBuyBtn(itemUIidx, UILogicFormData.ItemListBtnState.None);
                UIProxy.Inst.PLAZA_SetItemSelected(itemUIidx, false);
                break;
            case ItemState.Try:
                if (itemUIidx == 5)
                {
                    UIProxy.Inst.PLAZA_ShowBuyBtn(itemUIidx, UILogicFormData.ItemListBtnState.Get);
                }
                else
                {
                    UIProxy.Inst.PLAZA_ShowBuyBtn(itemUIidx, UILogicFormData.ItemListBtnState.Buy);
                }
                UIProxy.Inst.PLAZA_SetItemSelected(itemUIidx, true);
                break;
            case ItemState.Upgrade:
                // Owned suits that can be upgraded or are maxed also refresh their ability text,
                // which may depend on the level.
                UIProxy.Inst.PLAZA_SetItemExplanation(itemUIidx, SingletonClass<GameConfig>.Singleton.SuitAbility.GetSuitAbilityExplanation(m_plazaConfig.suits[itemIdx].suitAbility, itemIdx));
                UIProxy.Inst.PLAZA_SetRiderBtn(itemUIidx, UILogicFormData.ItemListBtnState.Upgrade);
                UIProxy.Inst.PLAZA_SetItemSelected(itemUIidx, false);
                break;
            case ItemState.Max:
                UIProxy.Inst.PLAZA_SetItemExplanation(itemUIidx, SingletonClass<GameConfig>.Singleton.SuitAbility.GetSuitAbilityExplanation(m_plazaConfig.suits[itemIdx].suitAbility, itemIdx));
                UIProxy.Inst.PLAZA_SetRiderBtn(itemUIidx, UILogicFormData.ItemListBtnState.Max);
                UIProxy.Inst.PLAZA_SetItemSelected(itemUIidx, false);
                break;
        }
    }

    /// <summary>
    /// Deducts m_curCost from the balance that m_curCostType names and reports whether it could.
    /// For example, with 500 coins a gold cost of 300 leaves 200 and returns true, while a cost of
    /// 600 returns false and leaves the balance alone. Cash costs, and any other type, always
    /// return false, which sends callers down the payment path.
    /// </summary>
    private bool CostMoney()
    {
        switch (m_curCostType)
        {
            case TypeOfPrice.Cash:
                {
                    return false;
                }
            case TypeOfPrice.Diamond:
                {
                    if (SingletonClass<PlayerData2>.Singleton.Diamond >= m_curCost)
                    {
                        SingletonClass<PlayerData2>.Singleton.Diamond -= m_curCost;
                        return true;
                    }
                    return false;
                }
            case TypeOfPrice.Gold:
                {
                    if (SingletonClass<PlayerData2>.Singleton.Coin >= m_curCost)
                    {
                        SingletonClass<PlayerData2>.Singleton.Coin -= m_curCost;
                        return true;
                    }
                    return false;
                }
        }
        return false;
    }

    #region part changing
    /// <summary>
    /// Switches from the rider shop to the car shop of the same mode (story, race or plain plaza)
    /// with no delay. The click is ignored only when setup has finished and MenuCore reports that
    /// the state cannot change.
    /// </summary>
    private void OnClickChangeToCar()
    {
        if (!SingletonMonoBehaviour<MenuCore>.Singleton.m_canChangeState && m_isInitial)
        {
            return;
        }
        SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
        
        if (SingletonMonoBehaviour<MenuCore>.Singleton.MenuState == MenuCore.State.StoryPlazaRider)
        {
            SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.StoryPlazaCar, 0);
        }
        if (SingletonMonoBehaviour<MenuCore>.Singleton.MenuState == MenuCore.State.RacePlazaRider)
        {
            SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.RacePlazaCar, 0);
        }
        if (SingletonMonoBehaviour<MenuCore>.Singleton.MenuState == MenuCore.State.PlazaRider)
        {
            SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.PlazaCar, 0);
        }
    }
    #endregion

    #endregion
}
