using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop, payments, gift packs and month card, from the main menu of a booted game (Boot scene
/// with its services, the server stand-in, the Menu and MainMenuUI scenes). Protected values
/// (coins, diamonds) read 0 here, and the billing answers unpaid: no SIM, so PayService picks no
/// carrier. A prompt is answered by a tap on its confirm or close button.
/// </summary>
public class ShopTests
{
    UIMenuUnit m_Unit;
    int m_BalanceChanges;

    public ShopTests()
    {
        TestWorld.Fresh();
        TestWorld.Server();
    }

    // Boots; once the new player's novice race is loading, goes to the main menu as the game does
    // after it. A player past the menu's novice guide unless novice, whose last gift pack was lastGift.
    void MainMenu(bool novice = false, GiftName lastGift = GiftName.TOOLGIFT)
    {
        GameHost.Boot();
        Assert.True(TestWorld.RunUntil(() => GameMgr.Singleton.GameState == GameMgr.State.Race));
        PlayerData2.Singleton.IsNeverNoviceGuide_Menu = novice;
        PlayerData2.Singleton.LastGiftName = lastGift;
        GameMgr.Singleton.GameState = GameMgr.State.Menu;
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton != null && MenuCore.Singleton.MenuState == MenuCore.State.MainMenu));
        m_Unit = UIMenuUnit.Singleton;
    }

    // A new player from the start taps the top bar's diamond button: the cash shop on its diamond
    // page (MenuCore adds PayMenu, which opens the shop).
    void OpenShop()
    {
        Player.ToMainMenu();
        m_Unit = UIMenuUnit.Singleton;
        UICamera.Click(RaceTests.Widget("UILogicTop", "m_addDiamondBtn"));
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.MenuState == MenuCore.State.CashShopDiamond && m_Unit.PayMenu.activeSelf, 60));
    }

    GameObject Find(string path)
    {
        return m_Unit.PayMenu.transform.Find(path).gameObject;
    }

    // Counts the changes the game makes to coins and diamonds from now on: the protected values
    // read 0, but each change is announced.
    void WatchBalances()
    {
        foreach (string change in new[] { "PlayerAddDiamond", "PlayerReducedDiamond", "PlayerAddCoin", "PlayerReducedCoin" })
            Messenger.AddListener<int, int>(change, (from, to) => m_BalanceChanges++);
    }

    static string Prompt()
    {
        return UILogicPromptMsg.OnConfirm == null ? null : UILogicPromptMsg.OnConfirm.Method.Name;
    }

    [Fact]
    public void Shop_opens_on_the_page_of_the_menu_state_and_its_tags_switch_pages()
    {
        OpenShop();

        Assert.True(Find("Pages/Content_SMS").activeSelf);
        Assert.False(Find("Pages/Money").activeSelf);
        Assert.False(Find("Pages/Gift").activeSelf);
        Assert.Equal("Tag_On", Find("Tags/Diamond/Tag/Sprite").GetComponent<UISprite>().spriteName);
        // The diamond page shows the month card as not bought and the two-for-one badges.
        Assert.True(Find("Pages/Content_SMS/MonthCard/1/Button/content_Unbought").activeSelf);
        Assert.True(Find("Pages/Content_SMS/Diamond/Grid/1/Button/twoForOneOffer").activeSelf);

        UICamera.Click(Find("Tags/Money/Tag"));
        Assert.Equal(0, PlayerRunTimeData.Singleton.m_PayMenuPageIdx);
        Assert.True(Find("Pages/Money").activeSelf);
        Assert.False(Find("Pages/Content_SMS").activeSelf);
        Assert.Equal("Tag_Off", Find("Tags/Diamond/Tag/Sprite").GetComponent<UISprite>().spriteName);

        UICamera.Click(Find("Tags/Gift/Tag"));
        Assert.True(Find("Pages/Gift").activeSelf);
        Assert.False(Find("Pages/Money").activeSelf);
        // GiftManager lists the packs on offer, the banner's first (priority 0 in its name).
        Transform gifts = Find("Pages/Gift/Grid").transform;
        Assert.Equal("0", gifts.GetChild((int)GiftName.TOOLGIFT).name);
        Assert.True(gifts.GetChild((int)GiftName.PANDAMAN).gameObject.activeSelf);
        Assert.False(gifts.GetChild((int)GiftName.FRESHMAN).gameObject.activeSelf);
    }

    [Fact]
    public void Coin_pack_bought_with_diamonds_that_read_0_offers_a_top_up_that_is_refused_unpaid()
    {
        OpenShop();
        UICamera.Click(Find("Tags/Money/Tag"));
        WatchBalances();
        bool? added = null;
        Messenger.AddListener<bool>("AddMoney", b => added = b);

        UICamera.Click(Find("Pages/Money/Grid/1/Button"));
        // Diamonds read 0 here, so the pack's 10 diamonds are short: MSG_NO_DIAMOND.
        Assert.Equal("OnConfirmDiamondNotEnough", Prompt());
        Player.TapPrompt(true);
        // PayCheckManager.CheckPay finds them short too and offers diamonds for money.
        Assert.Equal("OnConfirmShop", Prompt());
        Player.TapPrompt(true);
        // The top-up goes to PayService, which finds no SIM and waits for the player's answer.
        Assert.Equal(PayService.PayResult.WAIT, PayService.Singleton.CurPayResult);
        Assert.Equal("OnConfirmCantPay", Prompt());
        Player.TapPrompt(true);

        Assert.True(TestWorld.RunUntil(() => added != null, 10));
        Assert.False(added.Value);
        Assert.Equal(PayService.PayResult.FAILURE, PayService.Singleton.CurPayResult);
        Assert.Equal(0, m_BalanceChanges);
    }

    [Fact]
    public void Diamond_pack_is_refused_unpaid_and_an_SDK_answer_to_no_order_grants_nothing()
    {
        OpenShop();
        bool? paid = null;
        Messenger.AddListener<bool>("RefreshFirstPayUI", b => paid = b);
        WatchBalances();

        UICamera.Click(Find("Pages/Content_SMS/Diamond/Grid/1/Button"));
        Assert.Equal(PayService.PayType.None, PayService.Singleton.CurPayType);
        Assert.Equal(PayService.PayResult.WAIT, PayService.Singleton.CurPayResult);
        Assert.Equal("OnConfirmCantPay", Prompt());
        // The carrier SDK's success callback, as its plug-in sends it to its manager: with no
        // carrier no order was placed with ArkIAPService, so nothing takes it.
        GameObject.Find("ChinaSMSManager").SendMessage("purchaseSuccessful", "{\"ThirdParty\":\"ChinaUnicom\",\"Code\":0}");
        EngineHost.Run(5);
        Assert.Equal(PayService.PayResult.WAIT, PayService.Singleton.CurPayResult);
        Assert.Null(paid);
        Player.TapPrompt(true);

        Assert.True(TestWorld.RunUntil(() => paid != null, 10));
        Assert.False(paid.Value);
        Assert.Equal(0, m_BalanceChanges);
        Assert.True(PlayerData2.Singleton.IsFirstPayFor_6_Diamond);
        Assert.True(Find("Pages/Content_SMS/Diamond/Grid/1/Button/twoForOneOffer").activeSelf);
        Assert.Equal(100f, PlayerData2.Singleton.PayMoney.RemainQuota);
    }

    // The cap is 100 a day; 6 are asked. Left from today it refuses at once (MSG_OVER_PAY); left
    // from an earlier day the quota is restored and the purchase goes on to the carrier.
    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void Daily_spending_cap_refuses_what_exceeds_today_and_resets_by_day(int daysAgo, bool passes)
    {
        MainMenu();
        DailyPay quota = PlayerData2.Singleton.PayMoney;
        quota.LastPayDate = DateTime.Now.Date.AddDays(-daysAgo);
        quota.RemainQuota = 5f;
        bool? paid = null;
        Messenger.AddListener<bool>("BuyTest", b => paid = b);

        PayCheckManager.Singleton.DirectlyBuy("BuyTest", "6钻石");
        EngineHost.Step();

        Assert.Equal(passes ? 100f : 5f, quota.RemainQuota);
        Assert.Equal(DateTime.Now.Date, quota.LastPayDate);
        Assert.Equal(passes ? "OnConfirmCantPay" : "ConfirmOverPay", Prompt());
        Assert.Equal(passes ? PayService.PayResult.WAIT : PayService.PayResult.FAILURE, PayService.Singleton.CurPayResult);
        Assert.Equal(passes ? (bool?)null : false, paid);
    }

    // At the main menu, GiftManager shows the banner of the player's last gift pack.
    GiftManager MainMenuGifts(GiftName gift)
    {
        MainMenu(false, gift);
        GiftManager gifts = m_Unit.GiftPackage.GetComponent<GiftManager>();
        Assert.Equal(gift, gifts.CurBanner);
        Assert.True(TestWorld.RunUntil(() => gifts.transform.Find("Banner/" + gift).gameObject.activeSelf));
        return gifts;
    }

    [Fact]
    public void Gift_pack_priced_in_diamonds_shows_as_banner_and_popup_and_buying_it_offers_the_shop()
    {
        GiftManager gifts = MainMenuGifts(GiftName.PANDAMAN);
        Transform banner = gifts.transform.Find("Banner/PANDAMAN");
        WatchBalances();

        UICamera.Click(banner.Find("event_TriggerGiftMenu").gameObject);
        Transform popup = gifts.transform.Find("PopOut/PANDAMAN");
        Assert.True(popup.gameObject.activeSelf);
        Assert.True(gifts.IsGiftPopOut());
        Assert.Equal("3", popup.Find("m_NowPrice/Digit1").GetComponent<UISprite>().spriteName);

        UICamera.Click(popup.Find("event_Buy").gameObject);
        // Diamonds read 0, short of the pack's 30: MSG_NO_DIAMOND, then the top-up offer.
        Assert.Equal("OnConfirmDiamondNotEnough", Prompt());
        Player.TapPrompt(true);
        Assert.Equal("OnConfirmShop", Prompt());
        Assert.NotEqual(PlayerGift.PackageState.Bought, PlayerData2.Singleton.PlayerDataGiftPackageState[(int)GiftName.PANDAMAN].State);
        Assert.Equal(0, m_BalanceChanges);
    }

    [Fact]
    public void Gift_pack_priced_in_money_is_refused_unpaid()
    {
        GiftManager gifts = MainMenuGifts(GiftName.TOOLGIFT);
        int items = PlayerData2.Singleton.Item.StartAccelerationNum;
        bool? paid = null;
        Messenger.AddListener<bool>("AddSupperEnhancePack", b => paid = b);
        WatchBalances();

        UICamera.Click(gifts.transform.Find("Banner/TOOLGIFT/event_TriggerGiftMenu").gameObject);
        // The item pack is offered by a prompt (MSG_GET_ENHANCE_ITEMS) rather than a popup.
        Assert.Equal("OnConfirmBuySEP", Prompt());
        Player.TapPrompt(true);
        Assert.Equal("OnConfirmCantPay", Prompt());
        Player.TapPrompt(true);

        Assert.True(TestWorld.RunUntil(() => paid != null, 10));
        Assert.False(paid.Value);
        Assert.Equal(items, PlayerData2.Singleton.Item.StartAccelerationNum);
        Assert.True(PlayerData2.Singleton.IsFirstPayFor_SuperEnhancePackage);
        Assert.Equal(0, m_BalanceChanges);
    }

    [Fact]
    public void Month_card_with_none_running_on_the_server_is_bought_with_money_and_refused_unpaid()
    {
        OpenShop();
        bool? paid = null;
        Messenger.AddListener<bool>("SuccessBuyMonthCard", b => paid = b);
        WatchBalances();

        UICamera.Click(Find("Pages/Content_SMS/MonthCard/1/Button"));
        // SRMGameClient asks the server (r_month_card_check); MonthCardFlow buys the card.
        Assert.True(TestWorld.RunUntil(() => Prompt() == "OnConfirmCantPay"));
        Player.TapPrompt(true);

        Assert.True(TestWorld.RunUntil(() => paid != null, 10));
        Assert.False(paid.Value);
        Assert.True(Find("Pages/Content_SMS/MonthCard/1/Button/content_Unbought").activeSelf);
        Assert.Equal(0, m_BalanceChanges);
    }

    [Fact]
    public void Month_card_running_on_the_server_gives_its_daily_diamonds_once_a_day_is_not_sold_again_and_ends_when_cancelled()
    {
        OpenShop();
        int granted = 0, answers = 0;
        Messenger.AddListener<int, int>("PlayerAddDiamond", (from, to) => granted += to - from);
        Messenger.AddListener<JSONObject>("GetMonthCardReward", jo => answers++);

        // The card is registered on the server, as the game does after a paid card; MonthCardFlow
        // then asks for the day's reward (r_get_month_gift).
        SRMGameClient.Singleton.StartCoroutine(SRMGameClient.Singleton.regMonthCardReward());
        Assert.True(TestWorld.RunUntil(() => Prompt() == "OnConfirmGetMonthCardReward"));
        Player.TapPrompt(true);
        Assert.Equal(10, granted);
        Assert.InRange((PlayerData2.Singleton.MonthCardExpireTime - DateTime.Now).TotalDays, 29.9, 30);
        Assert.Equal("29", Find("Pages/Content_SMS/MonthCard/1/Button/content_Bought/Num_numOfDay").GetComponent<UILabel>().text);
        answers = 0;

        // Asked again the same day (as the main menu does), the server says received: nothing more.
        SRMGameClient.Singleton.StartCoroutine(SRMGameClient.Singleton.getMonthCardReward());
        Assert.True(TestWorld.RunUntil(() => answers == 1));
        Assert.Null(Prompt());
        Assert.Equal(10, granted);

        // With more than 3 days left the card is not sold again.
        UICamera.Click(Find("Pages/Content_SMS/MonthCard/1/Button"));
        Assert.True(TestWorld.RunUntil(() => Prompt() == "OnConfirmMsgBox"));

        // Cancelled on the server (r_reset_month_date), the card is gone and the shop sells it again.
        bool cancelled = false;
        Messenger.AddListener("CancelMonthCard", () => cancelled = true);
        SRMGameClient.Singleton.StartCoroutine(SRMGameClient.Singleton.CancelMonthCard());
        Assert.True(TestWorld.RunUntil(() => cancelled));
        Assert.Equal(DateTime.MinValue, PlayerData2.Singleton.MonthCardExpireTime);
        Assert.True(Find("Pages/Content_SMS/MonthCard/1/Button/content_Unbought").activeSelf);
    }
}
