using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs a player meets every day, from where the game starts them: the managers GameMgr.Initial
/// puts on SRMobile at boot, and the menu's screen states as MenuCore adds them to the menu object,
/// with the messages their screens send. Protected values (coins, diamonds, hearts) read 0 on this
/// host, so a grant shows as the setter's broadcast (0 to the granted amount).
/// </summary>
public class DailyTests
{
    readonly List<string> m_broadcasts = new List<string>();

    public DailyTests()
    {
        TestWorld.Fresh();
        TestWorld.Server();
        PlayerDataTests.Boot();
        // The save's heart stamp (seconds in the month) is now; the managers start on the next frame.
        DateTime t = DateTime.Now;
        PlayerData2.Singleton.HeartTime = t.Day * 24 * 60 * 60 + t.Hour * 60 * 60 + t.Minute * 60 + t.Second;
        EngineHost.Step(0f);
        foreach (string name in new[] { "PlayerAddCoin", "PlayerAddHeart" })
            Messenger.AddListener<int, int>(name, (from, to) => m_broadcasts.Add(name + " " + from + ">" + to));
    }

    /// <summary>Loads (additively) a scene holding one object with these components, blanks filled in.</summary>
    static GameObject InScene(string name, params Type[] components)
    {
        GameObject go = null;
        EngineHost.RegisterScene(name, () => go = GameHost.Create(name, components));
        Application.LoadLevelAdditive(name);
        EngineHost.Step(0f);
        return go;
    }

    /// <summary>The menu scene's menu object, with the screen holder and the menu sounds.</summary>
    static GameObject Menu()
    {
        return InScene("MenuCore", typeof(UIMenuUnit), typeof(MenuSound));
    }

    static int Today(int daysAgo = 0)
    {
        DateTime day = DateTime.Now.AddDays(-daysAgo);
        return day.Year * 1000 + day.DayOfYear;
    }

    [Fact]
    public void Daily_login_reward_grants_the_first_days_reward()
    {
        Menu();
        Assert.True(DailyReward.Singleton.CheckNewReward());

        Messenger.Broadcast("ClickLoginReward");

        // Day 1 of group 0: 500 coins and 100 more as its second part.
        Assert.Equal(new[] { "PlayerAddCoin 0>500", "PlayerAddCoin 0>100" }, m_broadcasts);
        Assert.Equal(0, PlayerData2.Singleton.DailyRewardIdx);
        Assert.Equal(Today(), PlayerData2.Singleton.DailyRewardTime);
        Assert.True(DailyReward.Singleton.CanGetRentTicket);
        EngineHost.Step(2f);
        Assert.False(UIMenuUnit.Singleton.DailyReward.activeSelf);
    }

    [Theory]
    [InlineData(0, false, 2)]
    [InlineData(1, true, 3)]
    [InlineData(3, true, 0)]
    public void Daily_reward_follows_the_day_change(int daysSinceClaim, bool due, int idx)
    {
        Menu();
        PlayerData2 player = PlayerData2.Singleton;
        player.DailyRewardIdx = 2;
        player.DailyRewardTime = Today(daysSinceClaim);

        Assert.Equal(due, DailyReward.Singleton.CheckNewReward());
        Messenger.Broadcast("ClickLoginReward");

        // Next day: day 4 (2 acceleration items); a missed day restarts at day 1 (coins).
        Assert.Equal(idx, player.DailyRewardIdx);
        Assert.Equal(idx == 3 ? 2 : 0, player.Item.AccelerationEnhancedNum);
        Assert.Equal(due ? Today() : Today(daysSinceClaim), player.DailyRewardTime);
    }

    [Fact]
    public void Hearts_refill_one_every_ten_minutes()
    {
        m_broadcasts.Clear();

        EngineHost.Step(597f);
        Assert.Empty(m_broadcasts);
        EngineHost.Step(5f);
        Assert.Equal(new[] { "PlayerAddHeart 0>1" }, m_broadcasts);
    }

    [Theory]
    [InlineData(25, 2, 1)]
    [InlineData(120, 5, 0)]
    public void Hearts_refill_on_resume_up_to_the_cap(int minutesPaused, int hearts, int heartsTenMinutesLater)
    {
        HeartCounter counter = SRMobile.Singleton.AttachObject.GetComponent<HeartCounter>();
        m_broadcasts.Clear();

        EngineHost.Pause(true);
        // The wall clock moved on while the game was paused.
        typeof(HeartCounter).GetField("CurrentTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(counter, DateTime.Now.AddMinutes(-minutesPaused));
        EngineHost.Pause(false);

        Assert.Equal(new[] { "PlayerAddHeart 0>" + hearts }, m_broadcasts);
        // At the cap the refill timer stops.
        m_broadcasts.Clear();
        EngineHost.Step(601f);
        Assert.Equal(heartsTenMinutesLater, m_broadcasts.Count);
    }

    [Fact]
    public void A_resume_before_any_pause_refills_no_heart()
    {
        m_broadcasts.Clear();

        EngineHost.Pause(false);

        Assert.Empty(m_broadcasts);
    }

    [Fact]
    public void Pausing_schedules_the_reminders()
    {
        EtceteraAndroid.Scheduled.Clear();

        EngineHost.Pause(true);

        // The new player has a quest done ("own 1 bike"), hearts not full (they read 0) and no
        // daily reward claimed: the quest reminder 12 h after it was done, and Sunday 12:00.
        DateTime now = DateTime.Now;
        DateTime sunday = now.Date.AddDays((7 - (int)now.DayOfWeek) % 7).AddHours(12);
        if (sunday <= now)
            sunday = sunday.AddDays(7);
        Assert.Equal(new[] { "Quest", "Weekend race" }, EtceteraAndroid.Scheduled.ConvertAll(n => n.title));
        Assert.InRange(EtceteraAndroid.Scheduled[0].secondsFromNow, 12 * 3600 - 5, 12 * 3600);
        Assert.InRange(EtceteraAndroid.Scheduled[1].secondsFromNow, (long)(sunday - now).TotalSeconds - 2, (long)(sunday - now).TotalSeconds + 2);

        // A second pause schedules them again in place of the first ones.
        EngineHost.Pause(false);
        EngineHost.Pause(true);
        Assert.Equal(2, EtceteraAndroid.Scheduled.Count);
    }

    [Fact]
    public void A_done_quest_pays_its_reward_once()
    {
        // Here the quest pays two boosts besides.
        GameConfig.Singleton.Quest.QuestList[0].increaseBoost = 2;
        Menu().AddComponent<QuestMenu>();
        // Row 1 of the mission page is the done quest 0 ("own 1 bike": 200 coins).
        GameObject row = GameHost.Create("*t_1");
        GameObject button = new GameObject("Receive");
        button.transform.parent = new GameObject("Btn").transform;
        button.transform.parent.parent = row.transform;

        Messenger.Broadcast("ClickRecieveBtn", button);
        Messenger.Broadcast("ClickRecieveBtn", button);

        Assert.True(PlayerData2.Singleton.Quest.GotReward[0]);
        Assert.Equal(new[] { "PlayerAddCoin 0>200" }, m_broadcasts);
        Assert.Equal(2, PlayerData2.Singleton.Item.IncreaseBoostCountNum);
    }

    [Fact]
    public void A_reached_daily_mission_is_claimed()
    {
        // Three story races were finished today.
        PlayerData2.Singleton.DailyMissionProgress[0] = 3;
        GameObject screen = InScene("DailyMission", typeof(UILogicDailyMission));
        GameObject receive = MissionRow(screen, "1");
        GameObject menu = Menu();

        menu.AddComponent<DailyMission>();
        UICamera.Click(receive);

        Assert.Equal(new[] { "PlayerAddCoin 0>300" }, m_broadcasts);
        Assert.Equal(4, PlayerData2.Singleton.DailyMissionProgress[0]);
        Assert.False(receive.transform.parent.gameObject.activeSelf);
    }

    /// <summary>One row of the daily mission screen as its scene holds it; returns its claim button.</summary>
    static GameObject MissionRow(GameObject screen, string name)
    {
        FieldInfo contents = typeof(UILogicDailyMission).GetField("m_contents", BindingFlags.Instance | BindingFlags.NonPublic);
        Type rowType = contents.FieldType.GetElementType();
        object row = Activator.CreateInstance(rowType);
        GameObject rowGo = new GameObject(name);
        rowGo.transform.parent = screen.transform;
        foreach (FieldInfo f in rowType.GetFields())
        {
            GameObject go = new GameObject(f.Name);
            go.transform.parent = rowGo.transform;
            f.SetValue(row, f.FieldType == typeof(GameObject) ? go : go.AddComponent(f.FieldType));
        }
        Array rows = Array.CreateInstance(rowType, 1);
        rows.SetValue(row, 0);
        contents.SetValue(screen.GetComponent<UILogicDailyMission>(), rows);
        GameObject receive = new GameObject("Receive");
        receive.transform.parent = rowGo.transform.Find("m_recieveBtn");
        return receive;
    }

    [Fact]
    public void Settings_toggle_sound_control_and_vibration()
    {
        GameObject screen = InScene("Setting", typeof(UILogicSettingPage));
        Menu().AddComponent<SettingPage>();
        EngineHost.Step();

        foreach (string toggle in new[] { "m_MusicOn", "m_SoundEffectOn", "m_OperationOn", "m_VibrationOn" })
            UICamera.Click(screen.transform.Find(toggle).gameObject);

        PlayerData2 player = PlayerData2.Singleton;
        Assert.False(player.AudioMusic);
        Assert.False(player.AudioEffect);
        Assert.Equal(0f, SoundLoader.m_totalVolume);
        Assert.Equal(PlayerData2.CtrlType.Rotation, player.Ctrl);
        Assert.False(player.IsFirstSetOperating);
        Assert.False(player.VibrationEffect);
    }
}
