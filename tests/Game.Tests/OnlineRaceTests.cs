using System;
using System.IO;
using System.IO.Compression;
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

    // The server's data folder for a test: its events, with the first event's track changed to
    // track, and no stage data pack.
    static string ServerData(int track)
    {
        string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        File.WriteAllText(Path.Combine(data, "events.json"), File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServerData", "events.json")).Replace("\"Stage_track\": 0", "\"Stage_track\": " + track));
        return data;
    }

    [Fact]
    public void A_stage_pack_missing_at_the_start_is_downloaded_when_an_event_on_its_track_is_chosen()
    {
        // Taipei's event needs the pack, which the server lacks at the start.
        string data = ServerData(2);
        TestWorld.Server("--data", data);
        Player.ToMainMenu();
        Assert.False(PlayerData2.Singleton.DownloadFlags[0]);
        ZipFile.CreateFromDirectory(Path.Combine(AppContext.BaseDirectory, "GameServerData", "downloadpackage"), Path.Combine(data, "downloadpackage.zip"));

        UICamera.Click(RaceTests.Widget("UILogicMainMenu", "tl_Race"));
        Assert.True(TestWorld.RunUntil(() => UIMenuUnit.Singleton.RaceMenu.activeSelf, 3000));
        Messenger.Broadcast<int>("SelectRaceMenuStage", 0);
        Assert.Equal("CancelDownloadStageData", UILogicPromptMsg.OnConfirm.Method.Name);
        // Downloaded in the menu, the pack waits to be unzipped on the main menu.
        Assert.True(TestWorld.RunUntil(() => SRMobile.Singleton.m_needUnZip, 600));
        Assert.False(UIGeneralUnit.Singleton.MsgBase.activeInHierarchy);
    }

    [Fact]
    public void An_accepted_update_downloads_and_the_garage_still_loads_its_bike()
    {
        string data = ServerData(0);
        File.WriteAllText(Path.Combine(data, "update.apk"), "apk");
        TestWorld.Server("--data", data, "--latest-ver", "9.99");
        Player.ToMainMenu();

        // The race list asks the server for the version; the next visit offers the update.
        UICamera.Click(RaceTests.Widget("UILogicMainMenu", "tl_Race"));
        Assert.True(TestWorld.RunUntil(() => PlayerRunTimeData.Singleton.m_needUpdate && MenuCore.Singleton.m_canChangeState, 3000));
        BackToMainMenu();
        UICamera.Click(RaceTests.Widget("UILogicMainMenu", "tl_Race"));
        Assert.True(TestWorld.RunUntil(() => UILogicPromptMsg.OnConfirm != null && UILogicPromptMsg.OnConfirm.Method.Name == "CheckUpdateGame", 300));
        Player.TapPrompt(true);
        Assert.True(TestWorld.RunUntil(() => File.Exists(Application.persistentDataPath + "/update.apk") && !UIGeneralUnit.Singleton.MsgBase.activeInHierarchy, 600));

        // The garage's bike loads after the download.
        BackToMainMenu();
        UICamera.Click(RaceTests.Widget("UILogicMainMenu", "tl_Plaza"));
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.MenuState == MenuCore.State.PlazaCar && MenuCore.Singleton.m_canChangeState, 300));
    }

    // The top bar's back button to the main menu, which takes taps again once its pop-ups have had their turn.
    static void BackToMainMenu()
    {
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.m_canChangeState, 300));
        UICamera.Click(RaceTests.Widget("UILogicTop", "m_backBtn"));
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.MenuState == MenuCore.State.MainMenu && MenuCore.Singleton.GetComponent<MainMenu>().MainMenuPopOutState == MainMenuPopOutStates.END, 300));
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
