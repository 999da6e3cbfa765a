/*
 * Taps a new player through the race and menu tutorials and checks how each tap changes the story
 * mode, the menu state and the player's novice flags. Each test reaches its starting point through
 * the Player helpers, then clicks cut scenes and prompts as a player would. Waits are counted in
 * frames through TestWorld.RunUntil.
 */
using UnityEngine;
using Xunit;

// A new player's tutorials, the first race's and the menu's, tapped through as the player does.
public class NoviceTests
{
    public NoviceTests()
    {
        // xUnit builds a new instance for every fact, so each test starts from a fresh world.
        TestWorld.Fresh();
    }

    static MenuCore.State State { get { return MenuCore.Singleton.MenuState; } }

    [Fact]
    public void First_race_waits_for_its_tutorial_tap_and_each_gate_opens_the_next_scene()
    {
        Player.ToRaceTutorial();
        // A never-true condition just steps 60 frames, to show the race stays held in NoviceGuide
        // until its scene is tapped.
        TestWorld.RunUntil(() => false, 60);
        Assert.Equal(StoryMode.StoryMode_Type.NoviceGuide, RaceTests.Story.m_modeType);

        Player.TapCutScene("UIlogicNovice_Ingame", 0);
        // The first tap starts the countdown, while scene 1 stays hidden until the race reaches
        // its gate.
        Assert.Equal(StoryMode.StoryMode_Type.Ready, RaceTests.Story.m_modeType);
        CutScene[] scenes = Player.Scenes("UIlogicNovice_Ingame");
        Assert.False(scenes[1].m_Scene.activeSelf);
        // The gates on the track open the next scenes while the race runs.
        Player.TapCutScene("UIlogicNovice_Ingame", 1, 3000);
        // 3000 frames give the race time to reach each gate.
        Player.TapCutScene("UIlogicNovice_Ingame", 2, 3000);
        Assert.False(scenes[2].m_Scene.activeSelf);
    }

    [Fact]
    public void Menu_tutorial_tapped_to_its_end_unlocks_the_main_menu()
    {
        Player.ToMenuTutorial();
        GameObject story = RaceTests.Widget("UILogicMainMenu", "tl_Story");
        UICamera.Click(story);
        // The story button does nothing until the menu tutorial is done.
        TestWorld.RunUntil(() => false, 10);
        Assert.Equal(MenuCore.State.MainMenu, State);

        Player.ThroughMenuTutorial();
        Assert.False(PlayerData2.Singleton.IsNeverNoviceGuide_Menu);
        Assert.Null(MenuCore.Singleton.GetComponent<Novice_Menu>());
        // The bike stays at level 0 because ThroughMenuTutorial declines the upgrade's coin
        // prompts.
        Assert.Equal(0, PlayerData2.Singleton.Motors[PlayerData2.Singleton.CurMotor].LV);
        UICamera.Click(story);
        Assert.True(TestWorld.RunUntil(() => State == MenuCore.State.StoryArea, 30));
    }

    [Fact]
    public void Menu_tutorial_exit_cancelled_goes_on_and_confirmed_unlocks_the_main_menu()
    {
        Player.ToMenuTutorial();
        CutScene first = Player.Scenes("UIlogicNovice_Menu")[0];
        GameObject exit = first.m_Scene.transform.Find("Exit").gameObject;
        UICamera.Click(exit);
        Player.TapPrompt(false);
        // Cancelling leaves the tutorial flag set and closes the prompt.
        Assert.True(PlayerData2.Singleton.IsNeverNoviceGuide_Menu);
        Assert.False(UIGeneralUnit.Singleton.MsgBase.activeSelf);
        // Cancelled: the guide goes on where it was.
        Player.TapCutScene("UIlogicNovice_Menu", 0);
        Assert.True(first.m_DialogEvents[1].m_Dialog.activeSelf);

        UICamera.Click(exit);
        Player.TapPrompt(true);
        // One frame lets the confirmed exit take effect before the checks.
        TestWorld.RunUntil(() => false, 1);
        Assert.False(PlayerData2.Singleton.IsNeverNoviceGuide_Menu);
        Assert.Null(MenuCore.Singleton.GetComponent<Novice_Menu>());
        UICamera.Click(RaceTests.Widget("UILogicMainMenu", "tl_Story"));
        Assert.True(TestWorld.RunUntil(() => State == MenuCore.State.StoryArea, 30));
    }
}
