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

    static RaceCore Core { get { return SingletonMonoBehaviour<RaceCore>.Singleton; } }

    static StoryMode Story { get { return Core ? Core.GetComponent<StoryMode>() : null; } }

    static RaceData Data { get { return SingletonClass<RaceData>.Singleton; } }

    /// <summary>A widget of a screen, as the screen keeps it.</summary>
    static GameObject Widget(string screen, string field)
    {
        Object ui = UiMgr.Inst.GetUi(screen);
        return (GameObject)ui.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(ui);
    }

    [Fact]
    public void New_player_runs_the_novice_race_twice_to_its_results_and_goes_to_the_menu()
    {
        GameHost.Boot();
        Assert.True(TestWorld.RunUntil(() => Story != null && Story.m_modeType == StoryMode.StoryMode_Type.Run, 3000));
        // The tutorial ends the first race once the player finishes; it runs again on bike 1 with props.
        Assert.True(TestWorld.RunUntil(() => SingletonClass<GameMgr>.Singleton.GameState == GameMgr.State.RestartRace, 3000));
        Assert.Equal(1, SingletonClass<PlayerData2>.Singleton.CurMotor);
        Assert.True(TestWorld.RunUntil(() => Story != null && Story.m_modeType == StoryMode.StoryMode_Type.Reward, 3000));
        Assert.Equal(RaceData.RaceResult.Win, Data.m_result);
        Assert.Equal(2, Data.m_curLap);

        // The results' exit button leaves the race for the menu; the novice is done.
        TestWorld.RunUntil(() => false, 100);
        UICamera.Click(Widget("UILogicResults", "exitResume"));
        Assert.True(TestWorld.RunUntil(() => SingletonClass<GameMgr>.Singleton.GameState == GameMgr.State.Menu, 100));
        Assert.True(SingletonClass<PlayerData2>.Singleton.HasDoneIngameNovice);
    }
}
