using System;
using UnityEngine;
using Xunit;

/// <summary>
/// A new player's way from the start to the main menu, by taps: the first race's tutorial, both
/// novice races to their results, the results' exit, the main menu's login reward, and the menu
/// tutorial to its end. Call TestWorld.Fresh first.
/// </summary>
public static class Player
{
    static StoryMode Story { get { return RaceTests.Story; } }

    /// <summary>Boots a new player: the first race waits before its countdown with the tutorial's first scene up.</summary>
    public static void ToRaceTutorial()
    {
        TestWorld.Server();
        GameHost.Boot();
        Assert.True(TestWorld.RunUntil(() => Story != null && Story.m_modeType == StoryMode.StoryMode_Type.NoviceGuide, RaceTests.Loading));
        Assert.True(Scenes("UIlogicNovice_Ingame")[0].m_Scene.activeInHierarchy);
    }

    /// <summary>
    /// On from the start: taps the first race's tutorial scenes (before the countdown and at each
    /// gate), the second run's scene and the results' exit; on the main menu claims the login
    /// reward and takes the rent ticket. Ends with the menu tutorial's first scene up.
    /// </summary>
    public static void ToMenuTutorial()
    {
        ToRaceTutorial();
        for (int i = 0; i < Scenes("UIlogicNovice_Ingame").Length; i++)
            TapCutScene("UIlogicNovice_Ingame", i, 3000);
        Assert.True(TestWorld.RunUntil(() => SingletonClass<PlayerRunTimeData>.Singleton.m_hasDoneFisrtRaceNovice && Story != null && Story.m_modeType == StoryMode.StoryMode_Type.NoviceGuide, RaceTests.Loading));
        TapCutScene("UIlogicNovice_Ingame_2", 0);
        Assert.True(TestWorld.RunUntil(() => Story.m_modeType == StoryMode.StoryMode_Type.Reward, RaceTests.Loading));
        TestWorld.RunUntil(() => false, 100);
        UICamera.Click(RaceTests.Widget("UILogicResults", "exitResume"));
        // The day's login reward comes first: claimed, it closes on its own; then the rent ticket.
        Assert.True(TestWorld.RunUntil(() => UIMenuUnit.Singleton != null && UIMenuUnit.Singleton.DailyReward.activeInHierarchy, RaceTests.Loading));
        UICamera.Click(RaceTests.Widget("UILogicLoginReward", "getButton").transform.Find("bg_on").gameObject);
        TapPrompt(true);
        Assert.True(TestWorld.RunUntil(() => Scenes("UIlogicNovice_Menu")[0].m_Scene.activeInHierarchy, 100));
    }

    /// <summary>
    /// From the menu tutorial's first scene: taps it through to its end, then leaves the second
    /// stage's briefing, where it ends, for the main menu.
    /// </summary>
    public static void ThroughMenuTutorial()
    {
        TapCutScene("UIlogicNovice_Menu", 0);
        TapCutScene("UIlogicNovice_Menu", 0);
        // The garage's upgrade (once the bike is up) asks for coins, which read 0: the player
        // declines the coin shop each time, and the bike keeps its level.
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.MenuState == MenuCore.State.PlazaCar && MenuCore.Singleton.m_canChangeState, 300));
        TapCutScene("UIlogicNovice_Menu", 1);
        TapPrompt(false);
        TapCutScene("UIlogicNovice_Menu", 2);
        TapPrompt(false);
        TapCutScene("UIlogicNovice_Menu", 2);
        for (int i = 3; i < Scenes("UIlogicNovice_Menu").Length; i++)
            TapCutScene("UIlogicNovice_Menu", i);
        // The area's first talk is skipped; the top bar's back button leads to the main menu.
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.MenuState == MenuCore.State.StoryNote && UIGeneralUnit.Singleton.StoryTellerWindow.activeInHierarchy, 100));
        UICamera.Click(TestWorld.Field<UIEventListener>(UiMgr.Inst.GetUi("UILogicStoryTellerNPC"), "m_eventSkip").gameObject);
        foreach (MenuCore.State state in new[] { MenuCore.State.StoryStage, MenuCore.State.StoryArea, MenuCore.State.MainMenu })
        {
            UICamera.Click(RaceTests.Widget("UILogicTop", "m_backBtn"));
            Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.MenuState == state, 100));
        }
        // The main menu's pop-ups have had their turn.
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.GetComponent<MainMenu>().MainMenuPopOutState == MainMenuPopOutStates.END, 100));
    }

    /// <summary>A new player, from the start, on the main menu after the menu tutorial, its buttons tappable.</summary>
    public static void ToMainMenu()
    {
        ToMenuTutorial();
        ThroughMenuTutorial();
    }

    /// <summary>On the pre-race items page: takes off every chosen item (a chosen one hides its arrow), as the novice races leave some chosen.</summary>
    public static void TakeOffItems()
    {
        object page = UiMgr.Inst.GetUi("UILogicPropsMenu");
        GameObject[] buttons = TestWorld.Field<GameObject[]>(page, "btn");
        for (int i = 0; i < buttons.Length; i++)
            if (!TestWorld.Field<GameObject[]>(page, "mBtnItem")[i].transform.Find("move/Arrow").GetComponent<UISprite>().enabled)
                UICamera.Click(buttons[i]);
    }

    /// <summary>The cut scenes of a guide screen.</summary>
    public static CutScene[] Scenes(string screen)
    {
        return TestWorld.Field<CutScene[]>(UiMgr.Inst.GetUi(screen), "m_CutScenes");
    }

    /// <summary>Once the scene shows, taps the control that its showing dialog points at.</summary>
    public static void TapCutScene(string screen, int scene, int frames = 300)
    {
        CutScene cut = Scenes(screen)[scene];
        Assert.True(TestWorld.RunUntil(() => cut.m_Scene.activeInHierarchy, frames));
        DialogEvent dialog = Array.Find(cut.m_DialogEvents, d => d.m_Dialog.activeSelf);
        UICamera.Click(dialog.m_BtnType == DialogEvent.ButtonType.BackgroundBtn ? cut.m_Background : cut.m_Btn);
    }

    /// <summary>Once the prompt shows, taps its confirm (yes) or close (no) button.</summary>
    public static void TapPrompt(bool yes)
    {
        Assert.True(TestWorld.RunUntil(() => UIGeneralUnit.Singleton.MsgBase.activeInHierarchy, 300));
        // A frame to wire its buttons on its first showing (a player takes longer than that).
        EngineHost.Step(1f / 30f);
        UICamera.Click(RaceTests.Widget("UILogicPromptMsg", yes ? "m_ConfirmBtn" : "m_CloseBtn"));
    }
}
