/*
 * Controls the top menu bar. OnEnable subscribes to Messenger for the bar's button clicks and for
 * player resource changes, then pushes current coin, diamond, star, ticket and character values
 * into the UI. OnDisable removes the same listeners. Escape acts as back, but it first closes any
 * open announcement or gift popup, and it is ignored during guides, loading and exit. Buying
 * hearts runs in steps: a prompt, then a confirm callback, then PayCheckManager.DirectlyBuy, then
 * a bool message handled here that adds five hearts and saves.
 */
using UnityEngine;

public class TopMenu : MonoBehaviour
{
    private bool ShowHeartTime = false;

    void Start()
    {

    }

    private void Update()
    {
        // GetKeyUp fires once per release, so one press causes at most one action per frame.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // In these cases Escape is swallowed entirely, so a back navigation cannot interrupt a
            // guide, the storyteller window, a loading state or exit.
            if (SingletonMonoBehaviour<UIMenuUnit>.Singleton.NoviceGuide.activeSelf
                || SingletonMonoBehaviour<UIGeneralUnit>.Singleton.StoryTellerWindow.activeSelf
                || SingletonMonoBehaviour<MenuCore>.Singleton.MenuState == MenuCore.State.GameTipLoading
                || SingletonMonoBehaviour<MenuCore>.Singleton.MenuState == MenuCore.State.StoryLoading
                || SingletonMonoBehaviour<MenuCore>.Singleton.MenuState == MenuCore.State.TALoading
                || SingletonMonoBehaviour<MenuCore>.Singleton.MenuState == MenuCore.State.Exit)
            {
                return;
            }
            else if (SingletonMonoBehaviour<UIMenuUnit>.Singleton.Announcement.activeSelf)
            {
                SingletonMonoBehaviour<UIMenuUnit>.Singleton.CloseAnnouncement();
            }
            else if (SingletonMonoBehaviour<UIMenuUnit>.Singleton.GiftPackage.GetComponent<GiftManager>().IsGiftPopOut())
            {
                SingletonMonoBehaviour<UIMenuUnit>.Singleton.CloseGiftPackagePopOut();
            }
            else
            {
                ClickTopBack();
            }

        }
    }

    /// <summary>
    /// Shared by the Escape key and the "ClickTopBack" message, so both play the same sound and go
    /// back the same way.
    /// </summary>
    void ClickTopBack()
    {
        SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
        SingletonMonoBehaviour<MenuCore>.Singleton.BackToLastState(0.1f);
    }

    void ClickTopAddMoney()
    {
        // Outside both cash-shop states, the menu enters the gold-coin shop. Inside either state,
        // it only switches the pay page to 0 and does not change menu state.
        if (SingletonMonoBehaviour<MenuCore>.Singleton.MenuState != MenuCore.State.CashShopGoldCoin &&
            SingletonMonoBehaviour<MenuCore>.Singleton.MenuState != MenuCore.State.CashShopDiamond)
        {
            SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
            SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.CashShopGoldCoin, 0.1f, false);
        }
        else
        {
            SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
            UIProxy.Inst.Pay_ChangePage(0);
        }

    }
	
    /// <summary>
    /// Mirrors ClickTopAddMoney, but targets the diamond shop state and pay page 1.
    /// </summary>
    private void ClickTopAddDiamond()
    {
        if (SingletonMonoBehaviour<MenuCore>.Singleton.MenuState != MenuCore.State.CashShopGoldCoin &&
            SingletonMonoBehaviour<MenuCore>.Singleton.MenuState != MenuCore.State.CashShopDiamond)
        {
            SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
            SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.CashShopDiamond, 0.1f, false);
        }
        else
        {
            SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
            UIProxy.Inst.Pay_ChangePage(1);
        }
    }
    /// <summary>
    /// Only shows an information prompt. No purchase or state change happens here.
    /// </summary>
    private void ClickTopAddTicket()
    {
        // 這個是租賽道票, 顯示取得方式的訊息給玩家
        UILogicPromptMsg.OnConfirm = AddTicketOnConfirm;
        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_HOW_TO_GET_RENT_TICKET, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
    }

    /// <summary>
    /// Handling is the same whether or not the player confirmed. The callback is cleared so later
    /// prompts do not call it, and Msg_ShowMsg is called with false.
    /// </summary>
    private void AddTicketOnConfirm(bool isConfirm) {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
    }
	
    /// <summary>
    /// Starts the heart purchase. The confirm callback is set before the prompt is shown, and the
    /// heart timer display is switched on until OnConfirmAddHeart switches it off.
    /// </summary>
    private void ClickTopAddHeart()
    {
        SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
        UILogicPromptMsg.OnConfirm = OnConfirmAddHeart;
        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_GET_HEART, "true", string.Empty, string.Empty, string.Empty, string.Empty);
        Messenger.Broadcast<bool>("SwitchShowHeartTimeTo", true);
    }

    /// <summary>
    /// Clicking the portrait while already in InfoMenu does nothing, so the state is not entered
    /// twice.
    /// </summary>
    private void ClickCharPhoto()
    {
        if (SingletonMonoBehaviour<MenuCore>.Singleton.MenuState != MenuCore.State.InfoMenu)
        {
            SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
            SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.InfoMenu, 0.1f, false);
        }
    }
    
	
	/// <summary>
	/// The callback is cleared first and the heart timer display is switched off whatever the
	/// answer. A purchase starts only when isSuccess is true. The name passed to DirectlyBuy
	/// matches the message this component registers in OnEnable.
	/// </summary>
	private void OnConfirmAddHeart(bool isSuccess) {  // 體力購買確認
		UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        Messenger.Broadcast<bool>("SwitchShowHeartTimeTo", false);

        if (isSuccess)
        {
			SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
			SingletonMonoBehaviour<PayCheckManager>.Singleton.DirectlyBuy("AddHeartWhenBuyAtTopMenu", "补充体力");
        }

	}
	
    /// <summary>
    /// Runs only while this component is enabled, because its listener is removed in OnDisable. On
    /// success Heart rises by 5 (for example 2 becomes 7) and is saved at once, with no cap applied
    /// here. A failed payment changes nothing.
    /// </summary>
    private void AddHeartWhenBuyAtTopMenu(bool isSuccessPay)  // 付款確認成功後直接增加5點
    {
        if (isSuccessPay)
        {
            Debuger.Log("Heart +5");
            SingletonClass<PlayerData2>.Singleton.Heart += 5;
            SingletonClass<PlayerData2>.Singleton.Save();
        }
        else
        {
            // nothing happens because payment is failed
        }
    }

    /// <summary>
    /// Each AddListener here has a matching RemoveListener in OnDisable with the same message name,
    /// signature and handler.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener("ClickTopBack", ClickTopBack);
        Messenger.AddListener("ClickTopAddHeart", ClickTopAddHeart);
        Messenger.AddListener("ClickTopAddMoney", ClickTopAddMoney);
        Messenger.AddListener("ClickTopAddDiamond", ClickTopAddDiamond);
        Messenger.AddListener("ClickTopAddTicket", ClickTopAddTicket);
        Messenger.AddListener("ClickTopCharPhoto", ClickCharPhoto);

        Messenger.AddListener<int, int>("PlayerAddDiamond", OnAddDiamond);
        Messenger.AddListener<int, int>("PlayerReducedDiamond", OnReduceDiamond);

        Messenger.AddListener<int, int>("PlayerAddCoin", OnAddCoin);
        Messenger.AddListener<int, int>("PlayerReducedCoin", OnReduceCoin);

        Messenger.AddListener<int, int>("PlayerAddTicket", OnAddRentMotorTicket);
        Messenger.AddListener<int, int>("PlayerReducedTicket", OnReduceRentMotorTicket);

        Messenger.AddListener<int, int>("PlayerAddHeart", OnAddHeart);
        Messenger.AddListener<int, int>("PlayerAddStar", OnAddStar);
        Messenger.AddListener<int>("PlayerChangeChar", OnChangeChar);
        Messenger.AddListener<bool>("AddHeartWhenBuyAtTopMenu", AddHeartWhenBuyAtTopMenu);

        // TOP_Init runs before the setters. The initial values pass -1 as the second argument,
        // while the change handlers pass the new amount there.
        UIProxy.Inst.TOP_Init();
        UIProxy.Inst.TOP_SetMoney(SingletonClass<PlayerData2>.Singleton.Coin, -1);
        UIProxy.Inst.TOP_SetDiamond(SingletonClass<PlayerData2>.Singleton.Diamond, -1);
        UIProxy.Inst.TOP_SetStar(SingletonClass<PlayerData2>.Singleton.TotalStar);
        UIProxy.Inst.TOP_SetRentMotorTicket(SingletonClass<PlayerData2>.Singleton.RentMotorTicket, -1);
        UIProxy.Inst.TOP_SetCharPhoto(SingletonClass<PlayerData2>.Singleton.CurChar);

        // refreash heart count down
        Messenger.Broadcast<int, int>("PlayerAddHeart", SingletonClass<PlayerData2>.Singleton.Heart, SingletonClass<PlayerData2>.Singleton.Heart);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("ClickTopBack", ClickTopBack);
        Messenger.RemoveListener("ClickTopAddHeart", ClickTopAddHeart);
        Messenger.RemoveListener("ClickTopAddMoney", ClickTopAddMoney);
        Messenger.RemoveListener("ClickTopAddDiamond", ClickTopAddDiamond);
        Messenger.RemoveListener("ClickTopAddTicket", ClickTopAddTicket);
        Messenger.RemoveListener("ClickTopCharPhoto", ClickCharPhoto);

        Messenger.RemoveListener<int, int>("PlayerAddDiamond", OnAddDiamond);
        Messenger.RemoveListener<int, int>("PlayerReducedDiamond", OnReduceDiamond);

        Messenger.RemoveListener<int, int>("PlayerAddCoin", OnAddCoin);
        Messenger.RemoveListener<int, int>("PlayerReducedCoin", OnReduceCoin);

        Messenger.RemoveListener<int, int>("PlayerAddTicket", OnAddRentMotorTicket);
        Messenger.RemoveListener<int, int>("PlayerReducedTicket", OnReduceRentMotorTicket);

        Messenger.RemoveListener<int, int>("PlayerAddHeart", OnAddHeart);
        Messenger.RemoveListener<int, int>("PlayerAddStar", OnAddStar);
        Messenger.RemoveListener<int>("PlayerChangeChar", OnChangeChar);
        Messenger.RemoveListener<bool>("AddHeartWhenBuyAtTopMenu", AddHeartWhenBuyAtTopMenu);
    }

    /// <summary>
    /// The add and reduce handlers for each resource are identical. The UI receives both the old
    /// and new counts either way.
    /// </summary>
    private void OnAddDiamond(int oldNum, int newNum)
    {
        UIProxy.Inst.TOP_SetDiamond(oldNum, newNum);
    }

    private void OnReduceDiamond(int oldNum, int newNum)
    {
        UIProxy.Inst.TOP_SetDiamond(oldNum, newNum);
    }

    private void OnAddCoin(int oldNum, int newNum)
    {
        UIProxy.Inst.TOP_SetMoney(oldNum, newNum);
    }

    private void OnReduceCoin(int oldNum, int newNum)
    {
        UIProxy.Inst.TOP_SetMoney(oldNum, newNum);
    }

    private void OnAddRentMotorTicket(int oldNum, int newNum)
    {
        UIProxy.Inst.TOP_SetRentMotorTicket(oldNum, newNum);
    }
    private void OnReduceRentMotorTicket(int oldNum, int newNum)
    {
        UIProxy.Inst.TOP_SetRentMotorTicket(oldNum, newNum);
    }

    /// <summary>
    /// Only the new count is used. The value 5 is passed unchanged on every call.
    /// </summary>
    private void OnAddHeart(int oldNum, int newNum)
    {
        UIProxy.Inst.TOP_SetHeartInit(newNum, 5);
    }

    /// <summary>
    /// The star display shows only the new total. The old value is ignored.
    /// </summary>
    private void OnAddStar(int oldNum, int newNum)
    {
        UIProxy.Inst.TOP_SetStar(newNum);
    }

    private void OnChangeChar(int charIdx)
    {
        UIProxy.Inst.TOP_SetCharPhoto(charIdx);
    }


}
