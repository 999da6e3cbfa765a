using System;
using UnityEngine;
using Xunit;

public class MenuTests
{
    public MenuTests()
    {
        TestWorld.Fresh();
        TestWorld.Server();
    }

    /// <summary>Boots, and once the new player's novice race is loading goes to the menu as the game does after it.</summary>
    internal static void ToMainMenu()
    {
        GameHost.Boot();
        Assert.True(TestWorld.RunUntil(() => GameMgr.Singleton.GameState == GameMgr.State.Race));
        GameMgr.Singleton.GameState = GameMgr.State.Menu;
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton != null && MenuCore.Singleton.MenuState == MenuCore.State.MainMenu, 600));
    }

    [Fact]
    public void Menu_opens_on_the_main_menu()
    {
        ToMainMenu();
    }
}
