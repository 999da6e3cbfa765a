/*
 * Checks that UIProxy calls reach the screen logic a loaded UI scene registers with UiMgr by
 * toggling an object that logic keeps in a field, and that the calls are ignored once the screens
 * are unregistered.
 */
using UnityEngine;
using Xunit;

public class ScreenTests
{
    public ScreenTests()
    {
        // xUnit builds a new instance for each test, so every test starts from a cleared world.
        TestWorld.Fresh();
    }

    [Fact]
    public void Menu_screen_registered_by_the_menu_UI_scene_takes_UIProxy_calls()
    {
        MenuScenes.Register();
        EngineHost.LoadScene("MainMenuUI");
        // Reads the field by reflection to get the exact object the proxy toggles.
        GameObject offer = TestWorld.Field<GameObject>(UiMgr.Inst.GetUi("UILogicMainMenu"), "m_PayMenuTwoForOneOffer");

        UIProxy.Inst.MAINMENU_SetTwoForOneOfferActive(false);
        Assert.False(offer.activeSelf);
        // Toggling off and then on proves both directions rather than a default state.
        UIProxy.Inst.MAINMENU_SetTwoForOneOfferActive(true);
        Assert.True(offer.activeSelf);
    }

    [Fact]
    public void HUD_screen_registered_by_the_in_race_HUD_scene_takes_UIProxy_calls()
    {
        RaceScenes.Register();
        EngineHost.LoadScene("InGameHUD");
        GameObject pause = TestWorld.Field<GameObject>(UiMgr.Inst.GetUi("UILogicHUD"), "pauseBtn");

        UIProxy.Inst.HUD_SetPauseButtonActive(false);
        Assert.False(pause.activeSelf);
        UIProxy.Inst.HUD_SetPauseButtonActive(true);
        Assert.True(pause.activeSelf);
    }

    [Fact]
    public void Call_to_a_missing_screen_does_nothing()
    {
        UiMgr.Inst.UnRegLogic("UILogicMainMenu");
        UiMgr.Inst.UnRegLogic("UILogicHUD");

        // The test passes only if these calls throw nothing while no screen is registered.
        UIProxy.Inst.MAINMENU_SetTwoForOneOfferActive(true);
        UIProxy.Inst.HUD_SetPauseButtonActive(true);
        Assert.Null(UiMgr.Inst.GetUi("UILogicMainMenu"));
    }
}
