using System;
using System.Reflection;
using UnityEngine;

/// <summary>The menu scenes' part of the host's scene table: scene name to the root objects and components it holds.</summary>
public static class MenuScenes
{
    /// <summary>UIMenuUnit's screen roots and the screen each holds (null: a plain root).</summary>
    static readonly (string field, Type screen)[] s_MenuScreens =
    {
        ("m_mainMenu", typeof(UILogicMainMenu)), ("m_plaza", typeof(UILogicRemodelFactory)),
        ("m_race", typeof(UILogicRaceMenu)), ("m_props", typeof(UILogicPropsMenu)),
        ("m_challengeArea", typeof(UILogicChallengeMenuArea)), ("m_challengeStage", typeof(UILogicChallengeMenuStage)),
        ("m_quest", typeof(UILogicMissionPage)), ("m_profile", typeof(UILogicProfile)),
        ("m_setting", typeof(UILogicSettingPage)), ("m_setting_TV", typeof(UILogicSettingTVPage)),
        ("m_dailyReward", typeof(UILogicLoginReward)), ("m_RaceRank", typeof(UILogicRanking)),
        ("m_Guide", typeof(UIlogicNovice_Menu)), ("m_TopMenu", typeof(UILogicTop)),
        ("m_StoryNote", typeof(UILogicStageDescription)), ("m_DailyMission", typeof(UILogicDailyMission)),
    };

    public static void Register()
    {
        // The menu: MenuCore, the "Player" node it builds the models on, the main camera and the sound list.
        EngineHost.RegisterScene("Menu", delegate
        {
            new GameObject("Player");
            GameHost.Create("Main Camera", typeof(Camera));
            GameHost.Create("SoundDB", typeof(SoundDB));
            GameHost.Create("MenuCore", typeof(MenuCore));
        });
        // Loaded on top of the menu by MenuCore: UIMenuUnit with a screen on each of its roots.
        EngineHost.RegisterScene("MainMenuUI", delegate
        {
            GameObject unit = new GameObject("UIMenuUnit");
            UIMenuUnit menuUnit = unit.AddComponent<UIMenuUnit>();
            foreach ((string field, Type screen) in s_MenuScreens)
            {
                GameObject root = GameHost.Create(field.Substring(2), screen);
                root.transform.parent = unit.transform;
                typeof(UIMenuUnit).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(menuUnit, root);
            }
            ShopScenes.Join(menuUnit);
            unit.AddComponent<MenuScreensHidden>();
        });
    }
}

/// <summary>The menu UI scene as saved: its screens register on waking, then wait hidden until a menu state shows them.</summary>
public class MenuScreensHidden : MonoBehaviour
{
    void Awake()
    {
        foreach (Transform screen in transform)
            screen.gameObject.SetActive(false);
    }
}
