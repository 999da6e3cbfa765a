/*
 * Runs the pre-race item menu. While the panel is enabled, it shows item prices and owned counts,
 * lets the player toggle four boost items through Messenger events, and, when the start button is
 * pressed, charges for selected items that are not owned plus any global race fee before moving to
 * a loading state. CostIt decides whether a start may go ahead. When coin, diamond or hearts fall
 * short, it opens a prompt or payment flow whose callback re-enters ClickPVP, so one start can
 * pass through several purchases. Prompt handlers share the single UILogicPromptMsg.OnConfirm
 * slot, setting it before a prompt and clearing it when handled. PropsMenuReadyIntoGame does the
 * deductions, records statistics, saves PlayerData2 and sets m_alreadyInGame, which blocks any
 * further start until the menu is enabled again.
 */
using UnityEngine;

using PayMenuConfig_GoodsType = PayMenuConfig.GoodsType;

/// <summary>
/// Each visit to the menu is bracketed by the enable/disable cycle: OnEnable resets per-visit state
/// and subscribes the handlers, and OnDisable unsubscribes the same delegates.
/// </summary>
public class PropsMenu : MonoBehaviour {
    private bool[] mIsItemEnable;
    /// <summary>
    /// Set once a race has been charged. ClickPVP returns at once while it is true, so repeated
    /// clicks or late purchase callbacks cannot charge twice. It is reset only in OnEnable.
    /// </summary>
    private bool m_alreadyInGame = false;
    /// <summary>
    /// True once a heart purchase succeeded during this visit. It is only read for the statistics
    /// record in PropsMenuReadyIntoGame.
    /// </summary>
    private bool m_IsBuyHeart = false;
    /// <summary>
    /// Becomes true when a payment callback confirms the global race fee or when CostIt charges
    /// that fee. While true, CostIt skips the balance checks and takes its second global race
    /// branch.
    /// </summary>
    private bool m_PassGlobalRaceCostCheck = false;
    /// <summary>
    /// Receives the coin total requested in CheckBuyCoin and is reset to zero in OnEnable.
    /// </summary>
    private int m_totalCoinCost = 0;
    /// <summary>
    /// Diamond counterpart of m_totalCoinCost, filled in CheckBuyDiamond.
    /// </summary>
    private int m_totalDiamondCost = 0;
    /// <summary>
    /// Heart price of a start, initially 1. OnEnable sets it to the race's heart cost in global
    /// race mode and to 1 in story mode; CostIt and ShowHeartReduce read it.
    /// </summary>
    private int costHeart = 1;
    
    
    private void Start () {
    }
	private void Update () {
	}
    
    /// <summary>
    /// Per-visit setup: resets charge state, fills the panel, picks the start button's price,
    /// subscribes the handlers and preselects owned items. The Click handlers depend on the
    /// listeners and on the costHeart value set here.
    /// </summary>
    private void OnEnable() {
        m_totalCoinCost = 0;
        m_totalDiamondCost = 0;
        m_IsBuyHeart = false;
        
        m_PassGlobalRaceCostCheck = false;
        
        mIsItemEnable = new bool[4] { false, false, false, false };
        
        SingletonMonoBehaviour<UIMenuUnit>.Singleton.PropsMenu.SetActive(true);
        UIProxy.Inst.Props_Init();
        SetData();
        
        // In a global race the button shows only the first positive fee, in the order coin, heart,
        // diamond. For example, coin 0, heart 2 and diamond 10 shows 2 hearts. If no fee is
        // positive, the button keeps the state Props_Init gave it.
        if (SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode == (int)PlayerRunTimeData.GAMEMODE.GM_GLOBAL_RACE) {
            RaceContent cur = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent();
            
            if (cur.m_CoinCost>0) {
                UIProxy.Inst.Props_SetPVPButton((int)PayMenuConfig_GoodsType.GoldCoin, cur.m_CoinCost);
            }
            else
            if (cur.m_HeartCost>0) {
                UIProxy.Inst.Props_SetPVPButton((int)PayMenuConfig_GoodsType.Heart, cur.m_HeartCost);
            }
            else
            if (cur.m_DiamondCost>0) {
                UIProxy.Inst.Props_SetPVPButton((int)PayMenuConfig_GoodsType.Diamond, cur.m_DiamondCost);
            }
            // Copied even when zero or negative. In that case the heart check in CostIt passes for
            // any heart balance of zero or more.
            costHeart = cur.m_HeartCost;
            
        } else
        if (SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode == (int)PlayerRunTimeData.GAMEMODE.GM_STORY) {
            // The button shows costHeart as it stands before the reset on the next line, meaning
            // the value left by the previous visit or the initial 1.
            UIProxy.Inst.Props_SetPVPButton((int)PayMenuConfig_GoodsType.Heart, costHeart);
            costHeart = 1;
        }
        
        // Each subscription here is paired with a RemoveListener in OnDisable using the same
        // method group. A handler added here without a matching removal there would stay
        // subscribed after the panel closes.
        Messenger.AddListener("ClickPropsPVP", ClickPVP);
        Messenger.AddListener<bool>("ClickPropsPVP_Parameter", ClickPVP_Parameter);
        Messenger.AddListener("ClickPropsItem1", ClickItem1);
        Messenger.AddListener("ClickPropsItem2", ClickItem2);
        Messenger.AddListener("ClickPropsItem4", ClickItem4);
        Messenger.AddListener("ClickPropsItem5", ClickItem5);
        Messenger.AddListener<bool>("AddHeartWhenBuy", AddHeartWhenBuy);
        Messenger.AddListener<bool>("AddSupperEnhancePackWhenBuy", AddSupperEnhancePackWhenBuy);
        
        // An item with an owned count above zero is forced to selected, so owned items are used by
        // default. An item with count zero keeps whatever selection PlayerData2 already holds.
        if (SingletonClass<PlayerData2>.Singleton.Item.StartAcceleration || SingletonClass<PlayerData2>.Singleton.Item.StartAccelerationNum>0) {
            SingletonClass<PlayerData2>.Singleton.Item.StartAcceleration = true;
            UIProxy.Inst.Props_SetItemSelected(PropsItemType.StartAcceleration, true);
        }
        UIProxy.Inst.Props_ShowLimitUse(PropsItemType.StartAcceleration, 1);
        
        if (SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhanced || SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhancedNum>0) {
            SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhanced = true;
            UIProxy.Inst.Props_SetItemSelected(PropsItemType.AccelerationEnhanced, true);
        }
        UIProxy.Inst.Props_ShowLimitUse(PropsItemType.AccelerationEnhanced, 2);
        
        if (SingletonClass<PlayerData2>.Singleton.Item.BoostEnhanced || SingletonClass<PlayerData2>.Singleton.Item.BoostEnhancedNum>0) {
            SingletonClass<PlayerData2>.Singleton.Item.BoostEnhanced = true;
            UIProxy.Inst.Props_SetItemSelected(PropsItemType.BoostEnhanced, true);
        }
        UIProxy.Inst.Props_ShowLimitUse(PropsItemType.BoostEnhanced, 3);
        
        if (SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover || SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCoverNum>0) {
            SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover = true;
            UIProxy.Inst.Props_SetItemSelected(PropsItemType.ProtectiveCover, true);
        }
        UIProxy.Inst.Props_ShowLimitUse(PropsItemType.ProtectiveCover, 4);
        
        // Cleared so that a start can charge again on this new visit.
        m_alreadyInGame = false;
        
        SingletonMonoBehaviour<UIMenuUnit>.Singleton.PropsTips.SetActive(true);
        // Random.Range with int arguments excludes the upper bound, giving an index from 0 to
        // Length-1 into gameTips.
        int i = Random.Range(0, SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.gameTips.Length);
        UIProxy.Inst.Props_SetInstruction(SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.gameTips[i].tip);
        UITimeLine timeLine = SingletonMonoBehaviour<UIMenuUnit>.Singleton.PropsTips.GetComponent<UITimeLine>();
        // Rewinding before Play restarts the tips animation from frame 0 on every enable.
        timeLine.GotoAndStop(0);
        timeLine.Play(0);
    }
    
    /// <summary>
    /// Pushes currency type, price and owned count for config entries 0 to 3 into the panel. It is
    /// called on enable and again after a pack purchase, so the new counts show.
    /// </summary>
    private void SetData() {
        UIProxy.Inst.Props_SetStartAccelerationNum(SingletonClass<GameConfig>.Singleton.Props.item[0].type, SingletonClass<GameConfig>.Singleton.Props.item[0].price, SingletonClass<PlayerData2>.Singleton.Item.StartAccelerationNum);
        UIProxy.Inst.Props_SetAccelerationEnhancedNum(SingletonClass<GameConfig>.Singleton.Props.item[1].type, SingletonClass<GameConfig>.Singleton.Props.item[1].price, SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhancedNum);
        UIProxy.Inst.Props_SetBoostEnhancedNum(SingletonClass<GameConfig>.Singleton.Props.item[2].type, SingletonClass<GameConfig>.Singleton.Props.item[2].price, SingletonClass<PlayerData2>.Singleton.Item.BoostEnhancedNum);
        UIProxy.Inst.Props_SetProtectiveCoverNum(SingletonClass<GameConfig>.Singleton.Props.item[3].type, SingletonClass<GameConfig>.Singleton.Props.item[3].price, SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCoverNum);
    }
    
    /// <summary>
    /// Undoes OnEnable: drops the item array and unsubscribes every handler, so clicks and purchase
    /// callbacks arriving while the panel is hidden are not handled here.
    /// </summary>
    private void OnDisable() {
        mIsItemEnable = null;
        
        Messenger.RemoveListener("ClickPropsPVP", ClickPVP);
        Messenger.RemoveListener<bool>("ClickPropsPVP_Parameter", ClickPVP_Parameter);
        Messenger.RemoveListener("ClickPropsItem1", ClickItem1);
        Messenger.RemoveListener("ClickPropsItem2", ClickItem2);
        Messenger.RemoveListener("ClickPropsItem4", ClickItem4);
        Messenger.RemoveListener("ClickPropsItem5", ClickItem5);
        Messenger.RemoveListener<bool>("AddHeartWhenBuy", AddHeartWhenBuy);
        Messenger.RemoveListener<bool>("AddSupperEnhancePackWhenBuy", AddSupperEnhancePackWhenBuy);

        // Hides the panel only when the UIMenuUnit singleton still exists.
        if (SingletonMonoBehaviour<UIMenuUnit>.Singleton != null)
            SingletonMonoBehaviour<UIMenuUnit>.Singleton.PropsMenu.SetActive(false);
    }
    
    private void OnDestroy() {
    }
    
    /// <summary>
    /// Callback for the coin and diamond payment checks started in CheckBuyCoin and
    /// CheckBuyDiamond. A false result does nothing, so the start stays stopped. A true result
    /// marks the race fee as cleared and retries the start.
    /// </summary>
    private void ClickPVP_Parameter(bool isPassGlobalRaceCostCheck) {
        if (isPassGlobalRaceCostCheck) {
            m_PassGlobalRaceCostCheck = isPassGlobalRaceCostCheck;
            ClickPVP();
        }
    }
    
    /// <summary>
    /// Handles the start button and is the retry point for every purchase callback. The steps run
    /// in a fixed order: guard, event record, timeout check, CostIt, state change. Because the
    /// timeout check comes before CostIt, nothing is charged for an expired race.
    /// </summary>
    private void ClickPVP()
    {
        if ( m_alreadyInGame ) { return; }
        
        // Cleared on every start attempt that passes the guard, before any cost check.
        SingletonClass<PlayerRunTimeData>.Singleton.m_IsRentForBatCar = false;
        // Record User's play in-game event.
        SingletonClass<GamePlayRecorder>.Singleton.CreateAnInGameEventRowData();
        SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
        
        // 全球联赛挑战超时判断
        if (SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode==(int)PlayerRunTimeData.GAMEMODE.GM_GLOBAL_RACE
            && SingletonClass<PlayerRunTimeData>.Singleton.isRaceTimeOut(SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent().m_EndTime)) {
            // Reached when isRaceTimeOut reports that the current race's end time has passed. The
            // prompt's confirm handler then leaves for the Race state.
            Debuger.Log("Global race time out !!!!!!");
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_RACE_TIMEOUT, string.Empty, string.Empty, string.Empty, string.Empty,string.Empty);
            // Set after the prompt is shown; OnConfirmRaceTimeOut clears it again.
            UILogicPromptMsg.OnConfirm = OnConfirmRaceTimeOut;
            return;
        }
        
        // A false result means a prompt or payment flow is now open. The start resumes only when
        // its callback calls ClickPVP again.
        if (CostIt()==false) {
            return ;
        }


        // The loading state follows the props menu the player came from: RacePropsMenu leads to
        // TALoading and StoryPropsMenu to StoryLoading, each after 1.5 seconds. Button events are
        // disabled first, so the panel takes no more input during the delay.
        if (SingletonMonoBehaviour<MenuCore>.Singleton.MenuState == MenuCore.State.RacePropsMenu 
            || SingletonMonoBehaviour<MenuCore>.Singleton.MenuState == MenuCore.State.StoryPropsMenu) {
            UIProxy.Inst.Props_SetButtonEventEnable(false);
            SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("GameStart");
            if (SingletonMonoBehaviour<MenuCore>.Singleton.MenuState==MenuCore.State.RacePropsMenu) {
                SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.TALoading, 1.5f);
            } else if (SingletonMonoBehaviour<MenuCore>.Singleton.MenuState==MenuCore.State.StoryPropsMenu) {
                SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.StoryLoading, 1.5f);
            }
            UIProxy.Inst.Props_PressedPVPButton();
        }
    }
    
    /// <summary>
    /// Ignores the confirm result: either answer hides the prompt, frees the OnConfirm slot and
    /// returns to the Race state after 0.1 seconds. The show argument is false, so the call hides
    /// the prompt; every handler here passes the same id for that.
    /// </summary>
    private void OnConfirmRaceTimeOut(bool b) {
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty,string.Empty);
        UILogicPromptMsg.OnConfirm = null;
        SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.Race, 0.1f);
    }
    
    /// <summary>
    /// Returns false whenever it has opened a prompt or payment check, after resetting the start
    /// button. Returns true once the start may go ahead. The checks run in a fixed order: item
    /// totals, item currency, hearts, then the global race fee, so an item shortfall is reported
    /// before a heart shortfall.
    /// </summary>
    private bool CostIt() {
        int totalDiamond = 0; //total diamond cost
        int totalCoin = 0; //total coin cost
        bool buyStartAcceleration = false; 
        bool buyAccelerationEnhanced = false; 
        bool buyBoostEnhanced = false; 
        bool buyProtectiveCover = false;
        
        // 计算钻石和金币总额
        if (SingletonClass<PlayerData2>.Singleton.Item.StartAcceleration && SingletonClass<PlayerData2>.Singleton.Item.StartAccelerationNum<=0) {
            // Only items that are selected and have no owned copy are bought. For example, a
            // selected item with count 2 costs nothing, while a selected item with count 0 adds
            // its price once.
            CheckIt(PropsItemType.StartAcceleration, ref totalDiamond, ref totalCoin);
            buyStartAcceleration = true;
        }
        
        if (SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhanced && SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhancedNum<=0) {
            CheckIt(PropsItemType.AccelerationEnhanced, ref totalDiamond, ref totalCoin);
            buyAccelerationEnhanced = true;
        }
        
        if (SingletonClass<PlayerData2>.Singleton.Item.BoostEnhanced && SingletonClass<PlayerData2>.Singleton.Item.BoostEnhancedNum<=0) {
            buyBoostEnhanced = true;
            CheckIt(PropsItemType.BoostEnhanced, ref totalDiamond, ref totalCoin);
        }
        
        if (SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover && SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCoverNum<=0) {
            buyProtectiveCover = true;
            CheckIt(PropsItemType.ProtectiveCover, ref totalDiamond, ref totalCoin);
        }

        // A shortfall in either currency offers the super enhance pack instead of the single
        // items, and the message says which currency is short. For example, coin 100 against
        // totalCoin 150, with diamond 20 against totalDiamond 10, shows the coin variant.
        if (SingletonClass<PlayerData2>.Singleton.Coin < totalCoin || SingletonClass<PlayerData2>.Singleton.Diamond < totalDiamond) {
            // Set before the message, so a confirm goes to CheckBuyItem.
            UILogicPromptMsg.OnConfirm = CheckBuyItem;
            
            if (SingletonClass<PlayerData2>.Singleton.Coin < totalCoin && SingletonClass<PlayerData2>.Singleton.Diamond < totalDiamond) {
                UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_GET_ENHANCE_ITEMS, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            } else if (SingletonClass<PlayerData2>.Singleton.Coin < totalCoin) {
                UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_GET_ENHANCE_ITEMS_COIN, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            } else {
                UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_GET_ENHANCE_ITEMS_DIAMOND, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            }
            UIProxy.Inst.Props_ResetPVPButton();
            return false;
        }
        
        // Hearts are checked against costHeart after the currencies. A shortfall offers a heart
        // purchase and switches the heart display to its timer view through SwitchShowHeartTimeTo.
        if (SingletonClass<PlayerData2>.Singleton.Heart < costHeart ) {
            UILogicPromptMsg.OnConfirm = CheckBuyHeart;
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_GET_HEART, "true", string.Empty, string.Empty,string.Empty,string.Empty);
            
            Messenger.Broadcast<bool>("SwitchShowHeartTimeTo", true);
            UIProxy.Inst.Props_ResetPVPButton();
            return false;
        }
        
        // First pass for a global race: tests the fee plus tool costs in each currency before
        // charging. Once a payment callback has set m_PassGlobalRaceCostCheck, this block is
        // skipped.
        if (SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode==(int)PlayerRunTimeData.GAMEMODE.GM_GLOBAL_RACE && m_PassGlobalRaceCostCheck==false) {
            RaceContent cur = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent();
            
            // Required coin is fee plus tool coin, with 1 added when the fee is negative. A fee of
            // 100 with tools at 50 needs 150; a fee of -1 gives -1+1+50 = 50, the tool cost alone.
            if (SingletonClass<PlayerData2>.Singleton.Coin < cur.m_CoinCost+(cur.m_CoinCost>=0?0:1)+totalCoin) {
                // Passes the full required amount to the payment check, whose callback
                // ClickPropsPVP_Parameter retries the start.
                CheckBuyCoin(true, cur.m_CoinCost+(cur.m_CoinCost>=0?0:1)+totalCoin);
                UIProxy.Inst.Props_ResetPVPButton();
                return false;
            }
            
            if (cur.m_CoinCost>0) {
                m_PassGlobalRaceCostCheck = true;
                PropsMenuReadyIntoGame(cur.m_CoinCost, 0, totalCoin, totalDiamond, buyStartAcceleration, buyAccelerationEnhanced, buyBoostEnhanced, buyProtectiveCover);
                // Coin already has totalCoin removed here, so Coin+totalCoin is the balance before
                // the tool purchase and Coin minus the fee is the balance shown after it. The code
                // shown does not subtract the fee from Coin itself.
                Messenger.Broadcast<int, int>("PlayerReducedCoin", SingletonClass<PlayerData2>.Singleton.Coin+totalCoin, SingletonClass<PlayerData2>.Singleton.Coin-cur.m_CoinCost);
                return true;
            }
            
            // The diamond fee is only tested when the coin fee is zero or negative, and it uses
            // the same +1 rule for a negative fee.
            if (SingletonClass<PlayerData2>.Singleton.Diamond < cur.m_DiamondCost+(cur.m_DiamondCost>=0?0:1)+totalDiamond) {
                CheckBuyDiamond(true, cur.m_DiamondCost+(cur.m_DiamondCost>=0?0:1)+totalDiamond);
                UIProxy.Inst.Props_ResetPVPButton();
                return false;
            }
            
            if (cur.m_DiamondCost>0) {
                m_PassGlobalRaceCostCheck = true;
                PropsMenuReadyIntoGame(0, cur.m_DiamondCost, totalCoin, totalDiamond, buyStartAcceleration, buyAccelerationEnhanced, buyBoostEnhanced, buyProtectiveCover);
                Messenger.Broadcast<int, int>("PlayerReducedDiamond", SingletonClass<PlayerData2>.Singleton.Diamond+totalDiamond, SingletonClass<PlayerData2>.Singleton.Diamond-cur.m_DiamondCost);
                return true;
            }
            
            // The heart fee applies only when neither the coin nor the diamond fee is positive.
            if (SingletonClass<PlayerData2>.Singleton.Heart < cur.m_HeartCost ) {
                UILogicPromptMsg.OnConfirm = CheckBuyHeart;
                UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_GET_HEART, "true", string.Empty, string.Empty,string.Empty,string.Empty);
                
                Messenger.Broadcast<bool>("SwitchShowHeartTimeTo", true);
                UIProxy.Inst.Props_ResetPVPButton();
                return false;
            }
             
            if (cur.m_HeartCost>0) {
                // Hearts are not deducted from PlayerData2 here; only the broadcast in
                // ShowHeartReduce reports the reduction.
                PropsMenuReadyIntoGame(0, 0, totalCoin, totalDiamond, buyStartAcceleration, buyAccelerationEnhanced, buyBoostEnhanced, buyProtectiveCover);
                return true;
            }
        
            // No coin, diamond or heart fee applies, so only the tool prices gathered above are
            // deducted before the race starts.
            PropsMenuReadyIntoGame(0, 0, totalCoin, totalDiamond, buyStartAcceleration, buyAccelerationEnhanced, buyBoostEnhanced, buyProtectiveCover);
            Debuger.Log("Global Race Free");
            return true;
        }
        
    
        // Reached only with m_PassGlobalRaceCostCheck already true, which happens after a
        // successful payment callback. Balances are not tested again, and the fee charged is the
        // first positive one of coin, then diamond.
        if (SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode==(int)PlayerRunTimeData.GAMEMODE.GM_GLOBAL_RACE) {
            RaceContent cur = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent();
            if (cur.m_CoinCost>0) {
                PropsMenuReadyIntoGame(cur.m_CoinCost, 0, totalCoin, totalDiamond, buyStartAcceleration, buyAccelerationEnhanced, buyBoostEnhanced, buyProtectiveCover);
                
            } else if (cur.m_DiamondCost>0) {
                PropsMenuReadyIntoGame(0, cur.m_DiamondCost, totalCoin, totalDiamond, buyStartAcceleration, buyAccelerationEnhanced, buyBoostEnhanced, buyProtectiveCover);
            }
            return true;
        }

        // Story and other modes charge only the tool prices.
        PropsMenuReadyIntoGame(0, 0, totalCoin, totalDiamond, buyStartAcceleration, buyAccelerationEnhanced, buyBoostEnhanced, buyProtectiveCover);
        
        return true;
    }
    
    /// <summary>
    /// Applies a confirmed start. Tool costs are subtracted from Coin and Diamond, while race fees
    /// only shape the numbers broadcast for display. For example, Coin 500 with costToolCoin 50 and
    /// costRaceCoin 100 leaves Coin at 450 and broadcasts PlayerReducedCoin(500, 350).
    /// </summary>
    private void PropsMenuReadyIntoGame(int costRaceCoin, int costRaceDiamond, int costToolCoin, int costToolDiamond, bool buyStartAcceleration, bool buyAccelerationEnhanced, 
        bool buyBoostEnhanced, bool buyProtectiveCover) {

        SingletonClass<PlayerData2>.Singleton.Coin = SingletonClass<PlayerData2>.Singleton.Coin-costToolCoin;
        // 记录付出的金币花销
        SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyCostFromBuyItem(costToolCoin);
        Messenger.Broadcast<int,int>("PlayerReducedCoin", SingletonClass<PlayerData2>.Singleton.Coin+costToolCoin, SingletonClass<PlayerData2>.Singleton.Coin-costRaceCoin);
        Debuger.Log(" Cost Coin    " + costToolCoin);
        
        SingletonClass<PlayerData2>.Singleton.Diamond = SingletonClass<PlayerData2>.Singleton.Diamond-costToolDiamond;
        // 记录使用钻石开销
        SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondCostFromBuyItem(costToolDiamond);
        // Same pattern as the coin broadcast: Diamond+costToolDiamond restores the balance before
        // the deduction, and the second value also subtracts the race diamond fee.
        Messenger.Broadcast<int,int>("PlayerReducedDiamond", SingletonClass<PlayerData2>.Singleton.Diamond+costToolDiamond, SingletonClass<PlayerData2>.Singleton.Diamond-costRaceDiamond);

        // Invoke looks the method up by its string name, so renaming ShowHeartReduce breaks the
        // delayed heart broadcast without a compile error.
        Invoke("ShowHeartReduce", 0.1f);
        // Each bought item adds one to its owned count, in line with the CostIt rule that items
        // with a positive count are not charged.
        if (buyStartAcceleration) {
            SingletonClass<PlayerData2>.Singleton.Item.StartAccelerationNum++;
            // 记录游戏中花钱购买得到的道具
            SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromUsingGameMoneyBuy(0, 1);
        }
        
        if (buyAccelerationEnhanced) {
            SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhancedNum++;
            SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromUsingGameMoneyBuy(1, 1);
        }
        
        if (buyBoostEnhanced) {
            SingletonClass<PlayerData2>.Singleton.Item.BoostEnhancedNum++;
            SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromUsingGameMoneyBuy(3, 1);
        }

        if (buyProtectiveCover) {
            SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCoverNum++;
            SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromUsingGameMoneyBuy(4, 1);
        }

        // Saved after all balance and count changes, so one save covers the whole charge.
        SingletonClass<PlayerData2>.Singleton.Save();
        
        // From here on, ClickPVP ignores further calls until the next OnEnable.
        m_alreadyInGame = true;
        UIProxy.Inst.TOP_ButtonsInactive();
        
        // 付出道具花费情况
        SingletonClass<GamePlayRecorder>.Singleton.RecordCostItems(0, SingletonClass<PlayerData2>.Singleton.Item.StartAcceleration);
        SingletonClass<GamePlayRecorder>.Singleton.RecordCostItems(1, SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhanced);
        SingletonClass<GamePlayRecorder>.Singleton.RecordCostItems(3, SingletonClass<PlayerData2>.Singleton.Item.BoostEnhanced);
        SingletonClass<GamePlayRecorder>.Singleton.RecordCostItems(4, SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover);
        
        // 记录是否购买体力游戏内行为记录
        SingletonClass<GamePlayRecorder>.Singleton.RecordBuyHeart(m_IsBuyHeart);
        
        // 记录是否付出体力游戏内行为记录
        SingletonClass<GamePlayRecorder>.Singleton.RecordCostHeart(true);
        
        // 付出爱车的情况
        if (SingletonClass<PlayerData2>.Singleton.Motors[SingletonClass<PlayerData2>.Singleton.CurMotor].Status==PlayerMotor.State.InRenting) {
            // A rented motor is recorded with level 0; an owned motor is recorded with its LV.
            SingletonClass<GamePlayRecorder>.Singleton.RecordIsUseRentMotor(true);
            SingletonClass<GamePlayRecorder>.Singleton.RecordUsedCarAndLv(SingletonClass<PlayerData2>.Singleton.CurMotor, 0);
        } else {
            SingletonClass<GamePlayRecorder>.Singleton.RecordIsUseRentMotor(false);
            SingletonClass<GamePlayRecorder>.Singleton.RecordUsedCarAndLv(SingletonClass<PlayerData2>.Singleton.CurMotor, SingletonClass<PlayerData2>.Singleton.Motors[SingletonClass<PlayerData2>.Singleton.CurMotor].LV);
        }
    }
    
    /// <summary>
    /// Runs 0.1 seconds after the charge through Invoke. It only broadcasts the old and new heart
    /// values and does not change Heart. In a global race, Mathf.Max clamps a negative heart cost
    /// to 0, so a cost of -2 shows no change.
    /// </summary>
    private void ShowHeartReduce() {
        
        if (SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode==(int)PlayerRunTimeData.GAMEMODE.GM_GLOBAL_RACE) {
            RaceContent _cur = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent();
            Messenger.Broadcast<int,int>("PlayerReducedHeart", SingletonClass<PlayerData2>.Singleton.Heart, SingletonClass<PlayerData2>.Singleton.Heart-Mathf.Max(_cur.m_HeartCost, 0));
        } else {
            Messenger.Broadcast<int,int>("PlayerReducedHeart", SingletonClass<PlayerData2>.Singleton.Heart, SingletonClass<PlayerData2>.Singleton.Heart-costHeart);
        }
    }

    #region BuyCurrency 
    /// <summary>
    /// Closes the shortfall prompt and, on confirm, opens a coin payment check for the full amount.
    /// The check reports back through the ClickPropsPVP_Parameter event. CostIt always passes true.
    /// </summary>
    private void CheckBuyCoin( bool isConfirm,int totalCoinCost) {
            UILogicPromptMsg.OnConfirm = null;
            UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            if (isConfirm) {
                    m_totalCoinCost = totalCoinCost;
                    SingletonMonoBehaviour<PayCheckManager>.Singleton.CheckPay("ClickPropsPVP_Parameter", PayMenuConfig_GoodsType.GoldCoin, totalCoinCost, false, false);
            }
    }

    /// <summary>
    /// Diamond counterpart of CheckBuyCoin, reporting through the same callback event.
    /// </summary>
    private void CheckBuyDiamond(bool isConfirm,int totalDiamondCost) {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (isConfirm) {
            m_totalDiamondCost = totalDiamondCost;
            SingletonMonoBehaviour<PayCheckManager>.Singleton.CheckPay("ClickPropsPVP_Parameter", PayMenuConfig_GoodsType.Diamond, totalDiamondCost, false, false);
        }
    }

    /// <summary>
    /// Confirm handler for the heart prompt. Any answer hides the prompt and switches the heart
    /// display back from its timer view; a confirmed purchase reports to AddHeartWhenBuy.
    /// </summary>
    private void CheckBuyHeart(bool isConfirm) {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        Messenger.Broadcast<bool>("SwitchShowHeartTimeTo", false);
        
        if (isConfirm) {
            SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
            SingletonMonoBehaviour<PayCheckManager>.Singleton.DirectlyBuy("AddHeartWhenBuy", "补充体力");
        }
        
        UIProxy.Inst.TOP_SetHeartInit(SingletonClass<PlayerData2>.Singleton.Heart, 5);
    }

    /// <summary>
    /// Purchase callback: on success it adds 5 hearts, saves and retries the start. For example,
    /// Heart 0 with costHeart 1 becomes 5, and the heart check then passes. A failed purchase
    /// leaves the start stopped.
    /// </summary>
    private void AddHeartWhenBuy( bool b ) {
        if ( b ) {
            SingletonClass<PlayerData2>.Singleton.Heart += 5;
            m_IsBuyHeart = true;
            SingletonClass<PlayerData2>.Singleton.Save();
            ClickPVP();	
        }
    }

    /// <summary>
    /// Confirm handler for the item-shortfall prompt. On confirm it starts a direct purchase of the
    /// super enhance pack, answered through AddSupperEnhancePackWhenBuy.
    /// </summary>
    private void CheckBuyItem(bool isConfirm) {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (isConfirm) {
            SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
            SingletonMonoBehaviour<PayCheckManager>.Singleton.DirectlyBuy("AddSupperEnhancePackWhenBuy", "超级强化包");
        }
    }

    /// <summary>
    /// After a successful pack purchase, adds the same number to all four item counts, saves,
    /// refreshes the panel and retries the start. Because the counts are now positive, the retried
    /// CostIt no longer charges for the selected items.
    /// </summary>
    private void AddSupperEnhancePackWhenBuy(bool isSuccessPay) {
        if ( isSuccessPay) {
            bool isFirstPay = false;
            int addNum = SingletonClass<GameConfig>.Singleton.SMSPay.m_items[6].m_addNum;
            // Only the first pack purchase is scaled. An addNum of 3 with ScaleForFirstPay 2 gives
            // 6 of each item, and the flag is cleared so later purchases give 3.
            if (SingletonClass<PlayerData2>.Singleton.IsFirstPayFor_SuperEnhancePackage) {
                addNum *= SingletonMonoBehaviour<PayCheckManager>.Singleton.ScaleForFirstPay;
                isFirstPay = true;
                SingletonClass<PlayerData2>.Singleton.IsFirstPayFor_SuperEnhancePackage = false;
            }
            
            SingletonClass<PlayerData2>.Singleton.Item.StartAccelerationNum += addNum;
            SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhancedNum += addNum;
            SingletonClass<PlayerData2>.Singleton.Item.BoostEnhancedNum += addNum;
            SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCoverNum += addNum;

            // 统计游戏内支付行为
            if (isFirstPay) {
                SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromFirstPay(0, addNum);
                SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromFirstPay(1, addNum);
                SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromFirstPay(3, addNum);
                SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromFirstPay(4, addNum);   
            }else {
                SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromPay(0, addNum);
                SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromPay(1, addNum);
                SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromPay(3, addNum);
                SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromPay(4, addNum);   
            }
            
            
            SingletonClass<PlayerData2>.Singleton.Purchased.DiamondItem[0]++;
            SingletonClass<PlayerData2>.Singleton.Save();
            SetData();
            // On the first purchase, the retry waits for the player to confirm the bonus message;
            // ConfirmFirstPayInfo then calls ClickPVP.
            if ( isFirstPay ) {
                UILogicPromptMsg.OnConfirm = ConfirmFirstPayInfo;
                UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_FIRST_DOUBLE_ITEM, addNum.ToString(), string.Empty, string.Empty,string.Empty,string.Empty);
            } else {
                ClickPVP();
            }
        }
    }
    
    /// <summary>
    /// Any answer to the bonus message hides it, frees the OnConfirm slot and retries the start.
    /// </summary>
    private void ConfirmFirstPayInfo(bool isConfirm) {
        SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        UILogicPromptMsg.OnConfirm = null;
        ClickPVP();
    }
    #endregion
    
    
    /// <summary>
    /// Adds the configured price of one item to the coin total when its currency type is GoldCoin,
    /// and to the diamond total for any other type. For example, a price of 200 in GoldCoin adds
    /// 200 to _coin and leaves _diamond unchanged.
    /// </summary>
    private void CheckIt(PropsItemType _type, ref int _diamond, ref int _coin) {
        if ((int)SingletonClass<GameConfig>.Singleton.Props.item[(int)_type].type==(int)PayMenuConfig_GoodsType.GoldCoin) {
            _coin = _coin + SingletonClass<GameConfig>.Singleton.Props.item[(int)_type].price;
        } else {
            _diamond = _diamond + SingletonClass<GameConfig>.Singleton.Props.item[(int)_type].price;
        }
    }
    
    /// <summary>
    /// Toggles the selection flag stored in PlayerData2.Item, which OnEnable and CostIt read. The
    /// flag is not saved here.
    /// </summary>
    private void ClickItem1() {
        SingletonClass<PlayerData2>.Singleton.Item.StartAcceleration = !SingletonClass<PlayerData2>.Singleton.Item.StartAcceleration;
        SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("PowerUp");
        UIProxy.Inst.Props_SetItemSelected(PropsItemType.StartAcceleration, SingletonClass<PlayerData2>.Singleton.Item.StartAcceleration);
        Debuger.Log("Item 1 Clicked");
    }
    
    /// <summary>
    /// Same toggle pattern as ClickItem1, applied to the AccelerationEnhanced flag.
    /// </summary>
    private void ClickItem2() {
        SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhanced = !SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhanced;
        SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("PowerUp");
        UIProxy.Inst.Props_SetItemSelected(PropsItemType.AccelerationEnhanced, SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhanced);
        Debuger.Log("Item 2 Clicked");
    }
    
    /// <summary>
    /// Same toggle pattern, applied to the BoostEnhanced flag.
    /// </summary>
    private void ClickItem4() {
        SingletonClass<PlayerData2>.Singleton.Item.BoostEnhanced = !SingletonClass<PlayerData2>.Singleton.Item.BoostEnhanced;
        SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("PowerUp");
        UIProxy.Inst.Props_SetItemSelected(PropsItemType.BoostEnhanced, SingletonClass<PlayerData2>.Singleton.Item.BoostEnhanced);
        Debuger.Log("Item 4 Clicked");
    }

    /// <summary>
    /// Same toggle pattern, applied to the ProtectiveCover flag.
    /// </summary>
    private void ClickItem5() {
        SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover = !SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover;
        SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("PowerUp");
        UIProxy.Inst.Props_SetItemSelected(PropsItemType.ProtectiveCover, SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover);
        Debuger.Log("Item 5 Clicked");
    }
}
