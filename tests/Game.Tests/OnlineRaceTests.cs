using System.Reflection;
using UnityEngine;
using Xunit;

// The online time-attack race from the main menu's Race button to the results and back.
public class OnlineRaceTests
{
    public OnlineRaceTests()
    {
        TestWorld.Fresh();
    }

    /// <summary>
    /// A new player from the start to the main menu: opens the race list with the Race button,
    /// picks the first event (at the coin fee given, none by default), and taps on through its
    /// ranking and the bike choice (on the owned bike) to its pre-race items page.
    /// </summary>
    static void ToEventItemsPage(int coinCost = 0)
    {
        Player.ToMainMenu();

        UICamera.Click(RaceTests.Widget("UILogicMainMenu", "tl_Race"));
        // The list shows once the server's events have come and been cached.
        Assert.True(TestWorld.RunUntil(() => UIMenuUnit.Singleton.RaceMenu.activeSelf, 3000));
        Assert.Equal("Dam Sprint", TestWorld.Field<UILogicRaceMenu.RaceUI[]>(UiMgr.Inst.GetUi("UILogicRaceMenu"), "m_raceUI")[0].m_title.text);
        // A tap on the first slot (the list hit-tests the touch, which this engine stand-in cannot: the test sends the list's message) opens its ranking.
        Messenger.Broadcast<int>("SelectRaceMenuStage", 0);
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.MenuState == MenuCore.State.RaceRanking, 60));
        if (coinCost > 0) GlobalRaceReciever.Singleton.m_ServerRaceContents.GetCurRaceContent().m_CoinCost = coinCost;
        // The ranking holds the menu until the server's rank list has come.
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.m_canChangeState, 600));
        UICamera.Click(RaceTests.Widget("UILogicRanking", "m_nextBtn"));
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.MenuState == MenuCore.State.RacePlazaCar && MenuCore.Singleton.m_canChangeState, 60));
        if (PlayerData2.Singleton.Motors[PlayerData2.Singleton.CurMotor].Status != PlayerMotor.State.Enable || TestWorld.Field<UILabel>(UiMgr.Inst.GetUi("UILogicRemodelFactory"), "m_carName").text != "Scooter")
        {
            UICamera.Click(RaceTests.Widget("UILogicRemodelFactory", "mBtnBack"));
            Assert.True(TestWorld.RunUntil(() => TestWorld.Field<UILabel>(UiMgr.Inst.GetUi("UILogicRemodelFactory"), "m_carName").text == "Scooter" && MenuCore.Singleton.m_canChangeState, 60));
        }
        UICamera.Click(RaceTests.Widget("UILogicRemodelFactory", "mBtnNextState"));
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.MenuState == MenuCore.State.RacePropsMenu && MenuCore.Singleton.m_canChangeState, 60));
        Player.TakeOffItems();
    }

    [Fact]
    public void Race_button_lists_the_events_and_a_free_event_runs_through_the_loading_to_its_results_and_back()
    {
        ToEventItemsPage();

        // The event costs nothing: the start goes to the loading although hearts read 0 here.
        UICamera.Click(RaceTests.Widget("UILogicPropsMenu", "mBtnPVP"));
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.MenuState == MenuCore.State.TALoading, 200));
        // The first race asks for the control style.
        Assert.True(TestWorld.RunUntil(() => RaceTests.Core != null && RaceTests.Core.GetComponent<PauseMenu>().Status == PauseMenu.MenuType.Pause, 30000));
        UICamera.Click(RaceTests.Widget("UILogicResults", "SteerTurnOperation"));
        Assert.True(TestWorld.RunUntil(() => RaceTests.Core.GetComponent<TA>() != null && typeof(BaseRaceMode).GetField("m_state", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RaceTests.Core.GetComponent<TA>()).ToString() == "Upload", 5000));
        // The event's two laps, a first run: a new local record; the protected race time makes the
        // server refuse the grade, and the retry is declined.
        Assert.Equal(2, SingletonClass<RaceData>.Singleton.m_totalLap);
        Assert.Equal(RaceData.RaceResult.NewRecordLocal, SingletonClass<RaceData>.Singleton.m_result);
        Player.TapPrompt(false);
        TestWorld.RunUntil(() => false, 100);

        // The results' exit: back in the menu on the running event's ranking.
        UICamera.Click(RaceTests.Widget("UILogicResults", "exitResume"));
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton != null && MenuCore.Singleton.MenuState == MenuCore.State.RaceRanking, 3000));
        Assert.Equal(GameMgr.State.Menu, GameMgr.Singleton.GameState);
    }

    [Fact]
    public void An_event_with_a_coin_fee_offers_the_coin_shop_instead_of_starting()
    {
        ToEventItemsPage(100);

        // Coins read 0 here (protected).
        UICamera.Click(RaceTests.Widget("UILogicPropsMenu", "mBtnPVP"));
        Assert.Equal("OnConfirmShop", UILogicPromptMsg.OnConfirm.Method.Name);
        Player.TapPrompt(true);
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.MenuState == MenuCore.State.CashShopGoldCoin, 60));
        Assert.Equal(GameMgr.State.Menu, GameMgr.Singleton.GameState);
    }
}
