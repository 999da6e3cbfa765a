/*
 * Exercises the game client's online jobs end to end: each test boots the game with GameHost
 * against a test server, drives the client's coroutines and checks player data, Messenger
 * broadcasts and prompts. The server is the shared one from TestWorld.Server, a separate one from
 * GameHost.StartServer with options or a data folder, or a local port nobody listens on. Boot
 * holds the URL override only across the boot itself. Run and Then let a test wait for a
 * coroutine's end; Heard also catches what it broadcast. Some tests set private ArkClient fields
 * by reflection to forge the key or redirect requests.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The game's server jobs, each started where the game starts it, against the server stand-in.
public class OnlineTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this reset and server start run before each
    /// test, not once for the class.
    /// </summary>
    public OnlineTests()
    {
        TestWorld.Fresh();
        TestWorld.Server();
    }

    /// <summary>
    /// Read anew on each access instead of cached, so after a second boot (as in the rival test) it
    /// returns whatever singleton that boot left.
    /// </summary>
    static SRMGameClient Client { get { return SRMGameClient.Singleton; } }

    // Boots the game against the server at url (the test run's own by default) until the client
    // has logged in or given up; beforeLogin runs once the game is loaded, before the login.
    static void Boot(string url = null, Action beforeLogin = null)
    {
        // The variable is in force only during GameHost.Boot; afterwards it goes back to the
        // shared server, so boots that set nothing themselves do not inherit a dead or one-off
        // server.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", url ?? TestWorld.Server());
        GameHost.Boot();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", TestWorld.Server());
        // Until GameMgr leaves State.Non the game is not loaded, so beforeLogin could not yet
        // change PlayerData2 (such as the account) ahead of the login.
        Assert.True(TestWorld.RunUntil(() => SingletonClass<GameMgr>.Singleton.GameState != GameMgr.State.Non));
        if (beforeLogin != null)
            beforeLogin();
        // Either state ends the wait; a refused login is left for the test to assert, as the
        // dead-server test does.
        Assert.True(TestWorld.RunUntil(() => Client.m_clientState == SRMGameClient.ClientState.CONNECT || Client.m_clientState == SRMGameClient.ClientState.DISCONNECT));
    }

    // Runs one of the client's coroutines to its end.
    static void Run(IEnumerator job)
    {
        bool done = false;
        // The flag is set only by Then, after the job has ended, so RunUntil steps frames until
        // the whole coroutine is through, not just its first yield.
        Client.StartCoroutine(Then(job, () => done = true));
        Assert.True(TestWorld.RunUntil(() => done));
    }

    static IEnumerator Then(IEnumerator job, Action after)
    {
        // Yielding the nested Coroutine suspends Then until job finishes, and only then runs
        // after.
        yield return Client.StartCoroutine(job);
        after();
    }

    // The last message the client broadcast under name.
    static JSONObject Heard(string name, IEnumerator job)
    {
        JSONObject heard = null;
        Callback<JSONObject> listener = jo => heard = jo;
        Messenger.AddListener<JSONObject>(name, listener);
        Run(job);
        // The broadcast can arrive after the job ends, so up to 100 more frames are allowed; this
        // wait is not asserted, and null comes back when nothing was heard, which the wrong-key
        // test relies on.
        TestWorld.RunUntil(() => heard != null, 100);
        // Removed so a later Heard on the same name does not also feed this test's variable.
        Messenger.RemoveListener<JSONObject>(name, listener);
        return heard;
    }

    // A server of its own whose data folder holds only the given file.
    static string ServerWith(string file, string text)
    {
        // A GUID in "N" format gives each call its own folder, so servers started this way never
        // share data files.
        string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        File.WriteAllText(Path.Combine(data, file), text);
        return GameHost.StartServer("--data", data);
    }

    static string DeadUrl()
    {
        // Port 0 lets the system choose a free port; the listener is stopped right after reading
        // it, so connections to the returned URL are refused.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return "http://127.0.0.1:" + port;
    }

    static int Logs(ArkOffLogStorage.Collection collection)
    {
        // Zero means the collection's offline records have been delivered and removed; above zero
        // means they are still kept.
        return LogService.Singleton.LogStorage.loadLog(collection).Count;
    }

    [Fact]
    public void Boot_registers_logs_in_authenticates_and_delivers_the_offline_logs()
    {
        // Analytics recorded before the login go up with the first pass, then leave the recorder.
        Boot(null, () => GamePlayRecorder.Singleton.RecordGameEvent(7, 1, 2));

        // A non-empty ArkId shows registration succeeded, and the same id must have been copied
        // into the player's data.
        Assert.NotEqual(string.Empty, Client.ArkId);
        Assert.Equal(Client.ArkId, PlayerData2.Singleton.ArkId);
        // Delivery happens after the login, so this waits until both the session logs and the
        // recorded event are gone.
        Assert.True(TestWorld.RunUntil(() => Logs(ArkOffLogStorage.Collection.UserSessionOff) == 0 && GamePlayRecorder.Singleton.GetArrayOfGameEvents().Count == 0));
    }

    [Fact]
    public void Without_the_server_the_client_disconnects_keeps_its_logs_and_refuses_a_gift_code()
    {
        Boot(DeadUrl());

        Assert.Equal(SRMGameClient.ClientState.DISCONNECT, Client.m_clientState);
        Assert.True(Logs(ArkOffLogStorage.Collection.UserSessionOff) > 0);
        // Cleared first, so a non-null value afterwards proves sendGiftCode raised its own prompt
        // without a server.
        UILogicPromptMsg.OnConfirm = null;
        Client.sendGiftCode("WELCOME");
        Assert.NotNull(UILogicPromptMsg.OnConfirm);
        Assert.Equal(0, PlayerData2.Singleton.Item.StartAccelerationNum);
    }

    [Theory]
    [InlineData("WELCOME", 2)]
    [InlineData("NO-SUCH-CODE", 0)]
    public void A_gift_code_is_redeemed_once(string code, int items)
    {
        Boot();
        // The second pass asks the same code again: a prompt still appears, but the counts stay at
        // 2 for WELCOME (and 0 for an unknown code), so nothing is granted twice.
        for (int i = 0; i < 2; i++)
        {
            UILogicPromptMsg.OnConfirm = null;
            Client.sendGiftCode(code);
            Assert.True(TestWorld.RunUntil(() => UILogicPromptMsg.OnConfirm != null));
            Assert.Equal(items, PlayerData2.Singleton.Item.StartAccelerationNum);
            Assert.Equal(items, PlayerData2.Singleton.Item.IncreaseBoostCountNum);
        }
    }

    [Fact]
    public void A_command_signed_with_a_wrong_key_is_refused()
    {
        Boot();
        // Replaces the client's private signing key; the server then rejects the signature, so no
        // GetRaceDataList broadcast is heard and RequestSuccess stays false.
        typeof(ArkClient).GetField("ark_key", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Client.Client, "forged");

        Assert.Null(Heard("GetRaceDataList", Client.getRaceData()));
        Assert.False(Client.RequestSuccess);
    }

    [Fact]
    public void An_expired_token_is_refreshed_and_the_command_resent()
    {
        Boot(GameHost.StartServer("--token-ttl", "1"));
        // The real-time sleep lets the login token outlive the server's short ttl, so RECIEVED can
        // be reached only if the client refreshes the token and resends.
        Thread.Sleep(1100);

        StartRaceFetch();
        Assert.True(TestWorld.RunUntil(() => GlobalRaceReciever.Singleton.m_RecieveRaceState == DataRecieveState.RECIEVED));
    }

    // A gift upload cut off by the network: the record that was not sent is saved to go again.
    [Fact]
    public void A_failed_gift_upload_saves_the_unsent_record_for_the_next_pass()
    {
        Boot();
        // One gift popup record is made, then requests are redirected to a closed port, so the
        // upload that follows fails.
        GamePlayRecorder.Singleton.RecorGiftPopupTimes(0, 1);
        typeof(ArkClient).GetField("gameURL", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(Client.Client, DeadUrl());
        BackendUploader uploader = SRMobile.Singleton.AttachObject.AddComponent<BackendUploader>();
        uploader.Upload_Gift();

        // The uploader's private flag turns true once it has rewritten the gift data after the
        // failure.
        Assert.True(TestWorld.RunUntil(() => TestWorld.Field<bool>(uploader, "m_IsFinshedResavingGiftData")));
        // The file is today's gift log: log root, gift prefix, date as yyyyMMdd, then ".gbin"; a
        // timestamp later than the last upload stamp marks the record as unsent.
        GiftData saved = GamePlayRecorder.Singleton.LoadGiftData(GamePlayRecorder.Singleton.GetLogDataRootFolder() + GamePlayRecorder.Singleton.m_GiftPrefixFileName + DateTime.Now.ToString("yyyyMMdd") + ".gbin")[0];
        Assert.True(saved.m_Timestamp > saved.m_LastUploadStamp);
    }

    static void StartRaceFetch()
    {
        // Started on the receiver itself rather than through Run, so callers poll
        // m_RecieveRaceState for the outcome.
        GlobalRaceReciever.Singleton.StartCoroutine(GlobalRaceReciever.Singleton.GetRaceData());
    }

    [Fact]
    public void The_online_race_list_is_fetched_and_a_finished_season_rewarded_once()
    {
        Boot();
        StartRaceFetch();
        Assert.True(TestWorld.RunUntil(() => GlobalRaceReciever.Singleton.m_RecieveRaceState == DataRecieveState.RECIEVED));
        RaceContent race = GlobalRaceReciever.Singleton.m_ServerRaceContents.GetCurRaceContent();
        Assert.Equal("Dam Sprint", race.m_Title);
        Assert.Equal("greatdam_ta", race.m_RankListID);

        // A season no longer listed: the result uploaded, its rank and reward checked, the reward taken.
        string table = "last_season";
        // The only grade in last_season, so the rank checked below is 1.
        Assert.NotNull(Heard("RankUploadSucess", Client.uploadGrade(61.5f, "me", 0, 1, table, "none", "none")));
        JSONObject check = null;
        // Each checkEventRank call overwrites check with its cmd_data.result, so the later call
        // shows the reward's new state.
        ArkClient.DataHandler handler = (type, status, data, serial, error) => check = data.GetField("cmd_data").GetField("result");
        Run(Client.checkEventRank(table, handler));
        Assert.Equal(1, (int)check.GetField("rank").n);
        Assert.False(check.GetField("reward").b);
        Run(Client.updateReward(table));
        Run(Client.checkEventRank(table, handler));
        Assert.True(check.GetField("reward").b);
    }

    [Fact]
    public void A_blacklisted_player_gets_no_race_list()
    {
        // The account is set in beforeLogin, before the login, so the blacklisted name is the one
        // the server sees.
        Boot(ServerWith("blacklist.txt", "cheater\n"), () => PlayerData2.Singleton.Account = "cheater");

        StartRaceFetch();
        Assert.True(TestWorld.RunUntil(() => GlobalRaceReciever.Singleton.m_RecieveRaceState == DataRecieveState.DATA_ERROR));
    }

    [Fact]
    public void A_grade_is_ranked_and_a_rival_brings_its_ghost()
    {
        string table = "taipei_ta";
        // The rival plays on another device, on the same server.
        string url = TestWorld.Server();
        Boot(null, () => PlayerData2.Singleton.Account = "rival");
        string rivalId = Client.ArkId;
        Directory.CreateDirectory(Common.GhostDownloadDataPath);
        // Marker bytes in the files uploadGrade is given by name; the downloaded ghost is compared
        // with them at the end.
        File.WriteAllBytes(Common.GhostDownloadDataPath + "g.dat", new byte[] { 1, 2, 3 });
        File.WriteAllBytes(Common.GhostDownloadDataPath + "g_header.dat", new byte[] { 4, 5 });
        Assert.Equal(1, (int)Heard("RankUploadSucess", Client.uploadGrade(50f, "rival", 1, 2, table, "g.dat", "g_header.dat")).GetField("rival_data").GetField("rank").n);

        TestWorld.Fresh();
        Boot(url);
        // 60 is slower than the rival's 50, so the player ranks 2.
        JSONObject rank = Heard("RankUploadSucess", Client.uploadGrade(60f, "me", 0, 1, table, "none", "none"));
        Assert.Equal(2, (int)rank.GetField("rival_data").GetField("rank").n);
        JSONObject list = Heard("GetRankList", Client.getRankList(10, table, true, 1));
        Assert.Equal(2, (int)list.GetField("rank_list")[0][0].n);
        Assert.Equal(rivalId, list.GetField("rank_list")[1][5].str);

        Run(Client.GetRivalInfo(2, table, 3));
        Assert.Equal(rivalId, PlayerRunTimeData.Singleton.RivalsData[0].ark_id);
        StartRaceFetch();
        Assert.True(TestWorld.RunUntil(() => GlobalRaceReciever.Singleton.m_RecieveRaceState == DataRecieveState.RECIEVED));
        Run(Client.GetRivalDataUrl(PlayerRunTimeData.Singleton.RivalsData, table));
        // The server answers the ghost URL with base64 text, decoded here and compared with the
        // rival's upload.
        WWW ghost = new WWW(PlayerRunTimeData.Singleton.ghostDataURLs[0]);
        Assert.True(TestWorld.RunUntil(() => ghost.isDone));
        Assert.Equal(new byte[] { 1, 2, 3 }, Convert.FromBase64String(ghost.text));
    }

    [Fact]
    public void The_month_card_is_registered_checked_rewarded_daily_and_cancelled()
    {
        Boot();
        bool registered = false;
        Callback onReg = () => registered = true;
        Messenger.AddListener("RegMonthCard", onReg);
        Run(Client.regMonthCardReward());
        Messenger.RemoveListener("RegMonthCard", onReg);
        Assert.True(registered);

        // More than 29 days (29 × 86400 = 2,505,600 s) are left right after registration.
        Assert.True(Heard("CheckCanBuyMonthCard", Client.CheckCanBuyMonthCard()).GetField("remain_seconds").n > 29 * 86400);
        // The game takes the day's gift itself once the card is registered.
        Assert.True(Heard("GetMonthCardReward", Client.getMonthCardReward()).GetField("received").b);
        Run(Client.CancelMonthCard());
        // Zero remaining seconds after the cancel means the card can be bought again.
        Assert.Equal(0, (int)Heard("CheckCanBuyMonthCard", Client.CheckCanBuyMonthCard()).GetField("remain_seconds").n);
    }

    [Theory]
    [InlineData("9.99", true)]
    [InlineData("1.41", false)]
    public void The_version_check_asks_for_an_update_when_the_server_has_a_newer_one(string latest, bool update)
    {
        Boot(GameHost.StartServer("--latest-ver", latest));
        Run(Client.CheckUpdateVer());

        Assert.Equal(update, PlayerRunTimeData.Singleton.m_needUpdate);
        // The update URL ends with the download path exactly when an update is wanted.
        Assert.Equal(update, PlayerRunTimeData.Singleton.m_updateURL.EndsWith("/download/update.apk"));
    }

    [Fact]
    public void The_cloud_save_is_uploaded_and_downloaded_back()
    {
        Boot();
        // Behind protection the game writes no save: this one stands for an earlier run's.
        byte[] save = { 9, 8, 7, 6 };
        // The save file's name is the first 16 characters of the SHA-1 hash of "garage.bin", as
        // PlayerDataTests.SavePath builds it.
        File.WriteAllBytes(Application.persistentDataPath + "/" + Common.GetStringSha1Hash("garage.bin", 16), save);
        Run(SnycPlayerData.Singleton.Upload(false));

        Run(SnycPlayerData.Singleton.flow());
        Assert.NotEqual(string.Empty, SnycPlayerData.Singleton.LastDate);
        // The prompt callbacks are invoked directly, standing for the player's choices; the
        // downloaded save lands in "tmp".
        UILogicPromptMsg.OnConfirmInt(1);
        UILogicPromptMsg.OnConfirm(true);
        Assert.Equal(save, File.ReadAllBytes(Application.persistentDataPath + "/tmp"));
    }

    // A server that takes the request and never answers: the cloud upload gives up after its five
    // seconds, and when the late answer comes (here the dropped connection) the player is told.
    [Fact]
    public void A_cloud_upload_with_no_answer_times_out_and_the_late_reply_reports_the_failure()
    {
        Boot();
        File.WriteAllBytes(Application.persistentDataPath + "/" + Common.GetStringSha1Hash("garage.bin", 16), new byte[] { 1 });
        // This listener accepts nothing until later, so the upload's request is left unanswered.
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        typeof(ArkClient).GetField("gameURL", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(Client.Client, "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
        bool ended = false;
        UILogicPromptMsg.OnConfirm = null;
        Client.StartCoroutine(Then(SnycPlayerData.Singleton.Upload(true), () => ended = true));

        // Up to 20000 frames for the five-second timeout to end the coroutine.
        Assert.True(TestWorld.RunUntil(() => ended, 20000));
        Assert.Null(UILogicPromptMsg.OnConfirm);
        // Accepting and closing the pending connection drops it; the failure then reaches the
        // client late and must raise the prompt.
        silent.AcceptTcpClient().Close();
        silent.Stop();
        Assert.True(TestWorld.RunUntil(() => UILogicPromptMsg.OnConfirm != null, 2000));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void The_stage_data_pack_is_downloaded_unzipped_and_flagged(bool broken)
    {
        // In the broken case, a separate server serves a package that is not a zip; otherwise the
        // shared server's package is used.
        string url = broken ? ServerWith("downloadpackage.zip", "not a zip") : null;
        bool done = false;
        Callback onDone = () => done = true;
        // Added before Boot because the download starts during the boot.
        Messenger.AddListener("StageDataDownloadDone", onDone);
        // The boot downloads the pack; the menu unzips it.
        Boot(url);
        Assert.True(TestWorld.RunUntil(() => SRMobile.Singleton.m_needUnZip));
        // Loading the menu runs the unzip; a broken package sends no done message, sets no flag
        // and extracts no file.
        EngineHost.LoadScene("Menu");

        Assert.Equal(!broken, done);
        Assert.All(PlayerData2.Singleton.DownloadFlags, flag => Assert.Equal(!broken, flag));
        Assert.Equal(!broken, File.Exists(Application.persistentDataPath + "/Script/game/trigger/taipei_trigger.txt"));
    }
}
