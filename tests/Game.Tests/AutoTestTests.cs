using UnityEngine;
using Xunit;

// DebugConfig's AutoTest, switched on as the start's --autotest does, plays the game on its own.
public class AutoTestTests
{
    public AutoTestTests()
    {
        TestWorld.Fresh();
        TestWorld.Server();
    }

    [Fact]
    public void AutoTest_finishes_the_novice_races_and_takes_the_menus_to_the_race_start()
    {
        GameHost.Boot();
        Assert.True(TestWorld.RunUntil(() => GameMgr.Singleton.GameState != GameMgr.State.Non));
        SingletonMonoBehaviour<DebugConfig>.Singleton.EnableAutoTest(true);

        bool won = false;
        Assert.True(TestWorld.RunUntil(() =>
        {
            won |= SingletonClass<RaceData>.Singleton.m_result == RaceData.RaceResult.Win;
            return GameMgr.Singleton.GameState == GameMgr.State.Menu;
        }, 30000));
        Assert.True(won);
        Assert.True(PlayerData2.Singleton.HasDoneIngameNovice);

        // Story, its area, stage, briefing, bike and items, then the start button; hearts read 0
        // behind the protection, so the race does not start and the heart offer is refused unpaid.
        Assert.True(TestWorld.RunUntil(() => SingletonMonoBehaviour<MenuCore>.Singleton.MenuState == MenuCore.State.StoryPropsMenu, 30000));
        TestWorld.RunUntil(() => false, 300);
        Assert.Equal(GameMgr.State.Menu, GameMgr.Singleton.GameState);
    }
}
