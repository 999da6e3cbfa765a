using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RaceTests
{
    public RaceTests()
    {
        TestWorld.Fresh();
        TestWorld.Server();
    }

    // Frames enough for a wait that includes loading (files and the server answer in real time).
    internal const int Loading = 30000;

    internal static RaceCore Core { get { return SingletonMonoBehaviour<RaceCore>.Singleton; } }

    internal static StoryMode Story { get { return Core ? Core.GetComponent<StoryMode>() : null; } }

    internal static RaceData Data { get { return SingletonClass<RaceData>.Singleton; } }

    /// <summary>A widget of a screen, as the screen keeps it.</summary>
    internal static GameObject Widget(string screen, string field)
    {
        Object ui = UiMgr.Inst.GetUi(screen);
        return (GameObject)ui.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(ui);
    }

    [Fact]
    public void New_player_runs_the_novice_race_twice_to_its_results_and_goes_to_the_menu()
    {
        Player.ToRaceTutorial();
        for (int i = 0; i < Player.Scenes("UIlogicNovice_Ingame").Length; i++)
            Player.TapCutScene("UIlogicNovice_Ingame", i, 3000);
        // The tutorial ends the first race once the player finishes; it runs again on bike 1 with props.
        Assert.True(TestWorld.RunUntil(() => SingletonClass<PlayerRunTimeData>.Singleton.m_hasDoneFisrtRaceNovice && Story != null && Story.m_modeType == StoryMode.StoryMode_Type.NoviceGuide, Loading));
        Assert.Equal(1, SingletonClass<PlayerData2>.Singleton.CurMotor);
        Player.TapCutScene("UIlogicNovice_Ingame_2", 0);
        Assert.True(TestWorld.RunUntil(() => Story != null && Story.m_modeType == StoryMode.StoryMode_Type.Reward, Loading));
        Assert.Equal(RaceData.RaceResult.Win, Data.m_result);
        Assert.Equal(2, Data.m_curLap);

        // The results' exit button leaves the race for the menu; the novice is done.
        TestWorld.RunUntil(() => false, 100);
        UICamera.Click(Widget("UILogicResults", "exitResume"));
        Assert.True(TestWorld.RunUntil(() => SingletonClass<GameMgr>.Singleton.GameState == GameMgr.State.Menu, 100));
        Assert.True(SingletonClass<PlayerData2>.Singleton.HasDoneIngameNovice);
    }

    /// <summary>
    /// Boots a new player and, when GameMgr switches to the race (the novice one), chooses story stage
    /// 1 as a player who has done the novice before the race starts.
    /// </summary>
    static void StartStoryRace(int stage)
    {
        GameHost.Boot();
        // The menu's scene stands empty here: these tests follow the race up to leaving it.
        EngineHost.RegisterScene("Menu", delegate { });
        Assert.True(TestWorld.RunUntil(() => SingletonClass<GameMgr>.Singleton.GameState == GameMgr.State.Race, Loading));
        SingletonClass<PlayerData2>.Singleton.HasDoneIngameNovice = true;
        SingletonClass<PlayerRunTimeData>.Singleton.m_hasDoneFisrtRaceNovice = true;
        SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex = stage;
        SRConfig.getInstance().CurStage = stage;
        SingletonClass<GameConfig>.Singleton.Story.selectedStage = stage;
    }

    /// <summary>
    /// A story stage past its control style choice (a first race asks for it), with the teller's
    /// window up telling the stage's story; chosen, if given, makes the player's other choices
    /// before the race starts.
    /// </summary>
    static GameObject StoryTold(int stage, System.Action chosen = null)
    {
        StartStoryRace(stage);
        if (chosen != null) chosen();
        Assert.True(TestWorld.RunUntil(() => Core != null && Core.GetComponent<PauseMenu>().Status == PauseMenu.MenuType.Pause, Loading));
        UICamera.Click(Widget("UILogicResults", "SteerTurnOperation"));
        Assert.True(TestWorld.RunUntil(() => Story.m_modeType == StoryMode.StoryMode_Type.TellStory, 100));
        GameObject teller = UIGeneralUnit.Singleton.StoryTellerWindow;
        Assert.True(TestWorld.RunUntil(() => teller.activeSelf, 100));
        EngineHost.Step();
        return teller;
    }

    /// <summary>A story stage past its control style choice and its story, as the player answers them.</summary>
    internal static void StoryRaceUnderWay(int stage = 1, System.Action chosen = null)
    {
        // The player skips the story with the teller's close button.
        UICamera.Click(StoryTold(stage, chosen).transform.Find("m_eventSkip").gameObject);
    }

    [Fact]
    public void Story_race_runs_to_three_stars_and_the_menu_and_leaves_its_analytics_row()
    {
        // The teller says the stage's one sentence; a tap on next past it closes the window.
        GameObject teller = StoryTold(1);
        Assert.Equal("Stage 2. Finish first for three stars.", teller.transform.Find("m_Sentence").GetComponent<UILabel>().text);
        UICamera.Click(teller.transform.Find("m_eventNextSentence").gameObject);
        Assert.False(teller.activeSelf);
        Assert.True(TestWorld.RunUntil(() => Story.m_modeType == StoryMode.StoryMode_Type.Reward, 2500));
        // First of three on a Rank stage (3 stars for place 1).
        Assert.Equal(RaceData.RaceResult.Win, Data.m_result);
        Assert.Equal(3, Story.m_starCount);
        Assert.Equal(1, SingletonClass<PlayerData2>.Singleton.Storys[1].PlayNum);

        TestWorld.RunUntil(() => false, 100);
        UICamera.Click(Widget("UILogicResults", "exitResume"));
        Assert.True(TestWorld.RunUntil(() => SingletonClass<GameMgr>.Singleton.GameState == GameMgr.State.Menu, 100));
        // The race's row was appended to the analytics file and reads back.
        GamePlayRecorder recorder = SingletonClass<GamePlayRecorder>.Singleton;
        Assert.True(recorder.LoadGameEvent());
        InGameEvents row = recorder.GetArrayOfInGameEvents()[0];
        Assert.Equal(1, row.m_Stage);
        Assert.Equal(3, row.m_StarRank);
        Assert.Equal(0, row.m_Type);
    }

    /// <summary>
    /// Boots a new player and, when GameMgr switches to the race, makes it the online time attack
    /// of a one-lap event on the Great Dam, as the race menu leaves it (no ghost picked yet).
    /// </summary>
    static void StartTimeAttack()
    {
        GameHost.Boot();
        EngineHost.RegisterScene("Menu", delegate { });
        Assert.True(TestWorld.RunUntil(() => SingletonClass<GameMgr>.Singleton.GameState == GameMgr.State.Race, Loading));
        SingletonClass<PlayerData2>.Singleton.HasDoneIngameNovice = true;
        SingletonClass<PlayerRunTimeData>.Singleton.m_hasDoneFisrtRaceNovice = true;
        SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode = 1;
        SRConfig.getInstance().CurPlayMode = Common.PlayMode.Ta;
        SRConfig.getInstance().CurStage = 0;
        RaceContent race = new RaceContent();
        race.m_RankListID = "greatdam_ta";
        race.m_EndTime = System.DateTime.Now.AddDays(1);
        race.m_Race.m_Laps = 1;
        SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.m_RaceContents.Add(race);
        SingletonClass<PlayerRunTimeData>.Singleton.m_ServerTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        SingletonClass<PlayerRunTimeData>.Singleton.m_SystemTimeAtRaceMenu = System.DateTime.Now;
        SingletonClass<PlayerData2>.Singleton.NickName = "Rider";
        SingletonClass<StageData>.Singleton.m_realGhostNum = 0;
    }

    static BaseRaceMode TimeAttack { get { return Core ? Core.GetComponent<BaseRaceMode>() : null; } }

    static string ModeState { get { return typeof(BaseRaceMode).GetField("m_state", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(TimeAttack).ToString(); } }

    [Fact]
    public void Time_attack_records_a_ghost_that_the_next_race_replays()
    {
        StartTimeAttack();
        Assert.True(TestWorld.RunUntil(() => Core != null && Core.GetComponent<PauseMenu>().Status == PauseMenu.MenuType.Pause, Loading));
        UICamera.Click(Widget("UILogicResults", "SteerTurnOperation"));
        Assert.True(TestWorld.RunUntil(() => TimeAttack != null && ModeState == "Upload", 2500));
        // Behind the protection the race time reads 0, so the server refuses the grade: the
        // record stays unranked and the player is asked to retry; declining leaves the upload.
        Assert.True(TestWorld.RunUntil(() => UILogicPromptMsg.OnConfirm != null, 100));
        // The event's one lap (not the stage's two) makes a first run, a new local record; the
        // ghost of the run was saved.
        Assert.Equal(1, Data.m_totalLap);
        Assert.Equal(RaceData.RaceResult.NewRecordLocal, Data.m_result);
        string ghost = Common.GhostDownloadDataPath + GhostSys.getInstance().GhostFileName;
        Assert.StartsWith("SRGHOST", File.ReadAllText(ghost));
        Assert.Equal(0, SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank);
        UILogicPromptMsg.OnConfirm(false);
        TestWorld.RunUntil(() => false, 100);
        UICamera.Click(Widget("UILogicResults", "exitResume"));
        Assert.True(TestWorld.RunUntil(() => SingletonClass<GameMgr>.Singleton.GameState == GameMgr.State.Menu, 100));

        // The next race is against that ghost, picked as the loading picks a downloaded one.
        SingletonClass<PlayerRunTimeData>.Singleton.ghostDataURLs.Add("http://127.0.0.1/ghost/" + GhostSys.getInstance().GhostFileName);
        SingletonClass<PlayerRunTimeData>.Singleton.ghostHeaderDataURLs.Add("http://127.0.0.1/ghost/" + GhostSys.getInstance().GhostHeaderFileName);
        SingletonClass<StageData>.Singleton.m_realGhostNum = 1;
        SingletonClass<GameMgr>.Singleton.GameState = GameMgr.State.Race;
        Assert.True(TestWorld.RunUntil(() => TimeAttack != null && ModeState == "Run", Loading));
        Assert.True(GhostSys.getInstance().m_hasGhost);
        // The same bike on the same throttle: the ghost keeps abreast of the player.
        Assert.True(TestWorld.RunUntil(() => TriggerInterface.getCarTotalDis(0) > 600f, 1000));
        Assert.InRange(TriggerInterface.getCarTotalDis(1) - TriggerInterface.getCarTotalDis(0), -30f, 30f);
    }

    [Fact]
    public void Boost_button_spends_one_boost_and_the_boost_ends_through_its_freeze()
    {
        StoryRaceUnderWay();
        Assert.True(TestWorld.RunUntil(() => Core.CanBoost, 500));
        int boosts = SingletonClass<PlayerData2>.Singleton.Item.BoostCount;
        GameObject button = Widget("UILogicHUD", "boostBtn_R");

        UICamera.Click(button);
        TestWorld.RunUntil(() => false, 1);
        Assert.Equal(2, PhysicsInterface.getBoostUIState(0));
        // A press while boosting spends nothing.
        UICamera.Click(button);
        Assert.Equal(boosts - 1, SingletonClass<PlayerData2>.Singleton.Item.BoostCount);
        // The boost runs out, the bike is briefly frozen (3), then back to the speedometer.
        Assert.True(TestWorld.RunUntil(() => PhysicsInterface.getBoostUIState(0) == 3, 600));
        Assert.True(TestWorld.RunUntil(() => PhysicsInterface.getBoostUIState(0) == 0, 60));
    }

    [Theory]
    [InlineData((int)HitCondition.EC_ROLLOVER, 0)]
    [InlineData((int)HitCondition.EC_SLIP, 0)]
    [InlineData(0, 3)]
    public void While_boost_rams_only_a_rollover_or_a_slip_breaks_the_overtake_combo(int hit, int comboLeft)
    {
        TestWorld.RunUntil(() => false, 60);
        RaceData data = Data;
        data.m_result = RaceData.RaceResult.Racing;
        data.m_overtakeStreetCarCount = 3;
        data.m_enableCrash = true;
        data.collision(hit);
        Assert.Equal(comboLeft, data.m_overtakeStreetCarCount);
        Assert.Equal(1, data.m_collisionCount);
        // A second hit within a second is the same collision.
        data.collision(hit);
        Assert.Equal(1, data.m_collisionCount);
    }

    [Fact]
    public void Ghost_list_keeps_the_fifty_fastest_in_time_order()
    {
        Directory.CreateDirectory(Common.GhostDownloadDataPath);
        GhostDataBase list = new GhostDataBase("greatdam_ta");
        list.Load();
        // 51 rivals, each faster than the last, then one slower than all.
        for (int i = 0; i <= 50; i++)
            list.InsertGhostData("rival" + i, 150 - i, "http://127.0.0.1/g" + i + ".dat", "http://127.0.0.1/g" + i + "_header.dat", "Rival", 1);
        list.InsertGhostData("slowest", 200, "http://127.0.0.1/s.dat", "http://127.0.0.1/s_header.dat", "Rival", 1);

        Assert.Equal(50, list.GetDataNum());
        Assert.Equal("100", list.GetDataByRank(1)[0]);
        Assert.Equal("149", list.GetDataByRank(50)[0]);

        // rival10 (140, rank 11) betters to first place: its old entry goes, so none other is cut.
        list.InsertGhostData("rival10", 99, "http://127.0.0.1/g10.dat", "http://127.0.0.1/g10_header.dat", "Rival", 1);
        Assert.Equal("99", list.GetDataByRank(1)[0]);
        Assert.Equal("149", list.GetDataByRank(50)[0]);
    }

    [Fact]
    public void A_ghost_header_keeps_its_distance_on_a_comma_decimal_device()
    {
        Directory.CreateDirectory(Common.GhostDownloadDataPath);
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            GhostData saved = new GhostData();
            saved.Distance = 1234.5f;
            string header = null, path = null;
            Assert.True(GhostSys.getInstance().saveHeaderFile(0, "MyNet", saved, ref header, ref path));
            GhostData loaded = new GhostData();
            GhostSys.getInstance().loadHeaderFile(0, "MyNet", ref loaded, ref header, ref path);
            Assert.Equal(1234.5f, loaded.Distance);
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void Stage_csv_gives_laps_rivals_and_star_thresholds()
    {
        StageData stage = SingletonClass<StageData>.Singleton;
        stage.Load(Common.PlayMode.Story, 1);
        Assert.Equal(2, stage.m_totalLap);
        Assert.Equal(new float[] { 3, 2, 1 }, stage.m_starThreshold);
        Assert.Equal(new[] { "Player", "NPCMotor", "NPCMotor" }, stage.m_totalObj.ConvertAll(o => o.m_type));
        Assert.Equal("Mia", stage.m_totalObj[2].m_name);
        Assert.Equal(0.5f, stage.m_totalObj[2].m_getaway);
        Assert.True(stage.CurScene.m_isCircle);
    }

    [Fact]
    public void Pause_menu_freezes_the_race_resumes_it_and_quits_to_the_menu()
    {
        StoryRaceUnderWay();
        Assert.True(TestWorld.RunUntil(() => TriggerInterface.getCarTotalDis(0) > 100f, 500));
        PauseMenu pause = Core.GetComponent<PauseMenu>();

        UICamera.Click(Widget("UILogicHUD", "pauseBtn"));
        Assert.Equal(PauseMenu.MenuType.Pause, pause.Status);
        float dis = TriggerInterface.getCarTotalDis(0);
        TestWorld.RunUntil(() => false, 30);
        Assert.Equal(dis, TriggerInterface.getCarTotalDis(0));

        UICamera.Click(Widget("UILogicResults", "pauseResume"));
        Assert.Equal(PauseMenu.MenuType.Non, pause.Status);
        TestWorld.RunUntil(() => false, 30);
        Assert.True(TriggerInterface.getCarTotalDis(0) > dis);

        UICamera.Click(Widget("UILogicHUD", "pauseBtn"));
        UICamera.Click(Widget("UILogicResults", "pauseQuit"));
        Assert.True(TestWorld.RunUntil(() => SingletonClass<GameMgr>.Singleton.GameState == GameMgr.State.Menu, 100));
        Assert.False(SingletonClass<PlayerRunTimeData>.Singleton.Restart);
    }

    [Fact]
    public void Behind_the_protection_a_time_limit_never_ends_the_race()
    {
        // Stage 2 ends after 5 s of race time; the protected race time reads 0 on this host.
        StoryRaceUnderWay(2);
        Assert.True(TestWorld.RunUntil(() => Story.m_modeType == StoryMode.StoryMode_Type.Run, 500));
        Assert.Equal(StoryMode.EndCheckType.TimeLimit, Story.m_endCheckType);
        TestWorld.RunUntil(() => false, 300);
        Assert.Equal(RaceData.RaceResult.Racing, Data.m_result);
        Assert.Equal(0f, Data.m_gameTime);
        Assert.True(SingletonClass<PlayerData2>.Singleton.IsProtectHasError);
    }

    [Fact]
    public void A_tap_that_leaves_a_race_runs_its_handler_to_the_end_before_the_race_goes()
    {
        StoryRaceUnderWay();
        RaceCore race = Core;
        StringWriter log = new StringWriter();
        TextWriter stderr = System.Console.Error;
        System.Console.SetError(log);
        try
        {
            // Restart from the pause menu goes by the menu, which starts the race again: the race
            // stays until the frame ends, then the menu's scene loads.
            UICamera.Click(Widget("UILogicHUD", "pauseBtn"));
            UICamera.Click(Widget("UILogicResults", "pauseRestart"));
            Assert.True(race);
            Assert.True(TestWorld.RunUntil(() => Application.loadedLevelName == "Menu", 30));
        }
        finally
        {
            System.Console.SetError(stderr);
        }
        Assert.False(race);
        Assert.Equal(GameMgr.State.Menu, SingletonClass<GameMgr>.Singleton.GameState);
        Assert.True(SingletonClass<PlayerRunTimeData>.Singleton.Restart);
        Assert.DoesNotContain("[Exception]", log.ToString());
    }
}
