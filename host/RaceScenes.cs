using System;
using System.Reflection;
using UnityEngine;

/// <summary>The race scenes' part of the host's scene table: scene name to the root objects and components it holds.</summary>
public static class RaceScenes
{
    public static void Register()
    {
        // The race: RaceCore (with the pause menu, which the modes find on it) and the race camera.
        EngineHost.RegisterScene("Race", delegate
        {
            GameHost.Create("RaceCore", typeof(RaceCore), typeof(PauseMenu), typeof(RaceMonitor));
            GameHost.Create("Main Camera", typeof(Camera), typeof(Animation), typeof(AudioListener));
            GameHost.Create("SoundDB", typeof(SoundDB));
            StageSceneConfig stages = SingletonClass<GameConfig>.Singleton.StageScene;
            Pickups(stages.m_sceneMoneyMoneyMoneyItems, ColliderTriggerManager.Type.Money);
            foreach (StageSceneConfig.StageSceneInfo stage in stages.m_info)
            {
                Pickups(stage.m_sceneMoneyItems, ColliderTriggerManager.Type.Money);
                Pickups(stage.m_sceneBoostItems, ColliderTriggerManager.Type.Boost);
            }
        });
        // Loaded between two races: it switches back to the race after a second.
        EngineHost.RegisterScene("Restart", delegate
        {
            GameHost.Create("Restart", typeof(Restart));
        });
        // The race's screens, loaded on top of the race.
        EngineHost.RegisterScene("InGameHUD", delegate
        {
            GameObject hud = Grouped(GameHost.Create("UILogicHUD", typeof(UILogicHUD)));
            Part(hud, "tl_checkPointMsg", "*t_+", typeof(UITimeLine));
            Part(hud, "tl_checkPointMsg", "*t_-", typeof(UITimeLine));
            // The pickups' reward counters count up with a TweenNumber on their own objects.
            foreach (string counter in new string[] { "cumulativeReward", "cumulativeRewardFlow" })
                ((Component)typeof(UILogicHUD).GetField(counter, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(hud.GetComponent<UILogicHUD>())).gameObject.AddComponent<TweenNumber>();
            GameObject results = Grouped(GameHost.Create("UILogicResults", typeof(UILogicResults)));
            Part(results, "m_Storyreward2", "Money/VisbilityCtr/Icon", typeof(NGUISpriteChange));
            Part(results, "m_Storyreward2", "Money/VisbilityCtr/Name", typeof(NGUISpriteChange));
            Part(results, "tl_TA_rewards", "item/Scale/Icon", typeof(NGUISpriteChange));
            NoviceScenes.Ingame(Grouped(GameHost.Create("UIlogicNovice_Ingame", typeof(UIlogicNovice_Ingame))));
            NoviceScenes.Ingame(Grouped(GameHost.Create("UIlogicNovice_Ingame_2", typeof(UIlogicNovice_Ingame_2))));
        });
        // The stages' scenes (StageSceneConfig.m_scene_name): the track holds nothing the code looks up.
        foreach (string stage in new string[] { "greatdam", "greatdamA", "taipei", "taipeiA", "heylong", "heylongA", "shanghai", "shanghaiA" })
        {
            EngineHost.RegisterScene(stage, delegate
            {
                GameHost.Create(stage);
            });
        }
    }

    /// <summary>
    /// A pickup set that StageSceneConfig names (a prefab of the stage's art, not written) holds four
    /// pickups 200 m apart on the player's start line, which RaceCore's instance of the set brings out.
    /// </summary>
    private static void Pickups(GameObject set, ColliderTriggerManager.Type type)
    {
        if (set == null || set.transform.childCount > 0) return;
        for (int i = 1; i <= 4; i++)
        {
            GameObject item = new GameObject(type.ToString() + i);
            // Parented before its scripts are added, so they wake only in the race's instance.
            item.transform.parent = set.transform;
            item.transform.position = new Vector3(0f, 0f, 200f * i);
            item.AddComponent<SphereCollider>().isTrigger = true;
            item.AddComponent<ColliderTrigger>().m_type = type;
        }
    }

    /// <summary>
    /// The screen's widgets (blank placeholders of its fields), each put in a group of its own two
    /// levels deep, as the screens show and hide a widget's group through its parents.
    /// </summary>
    private static GameObject Grouped(GameObject screen)
    {
        EngineHost.FillPlaceholders(screen);
        // A widget kept as a Transform or GameObject carries the game's widget scripts that the
        // screens reach through it (transform.GetTimeLine() and the like).
        foreach (MonoBehaviour c in screen.GetComponents<MonoBehaviour>())
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    GameObject widget = f.GetValue(c) is Transform tr ? tr.gameObject : f.GetValue(c) as GameObject;
                    if (widget == null || widget.transform.parent != screen.transform || widget.GetComponent<UITimeLine>() != null) continue;
                    foreach (Type w in new Type[] { typeof(UITimeLine), typeof(NGUISpriteChange), typeof(NGUINumberAssign), typeof(TimeLineJumpBehavior) })
                        widget.AddComponent(w);
                    EngineHost.FillPlaceholders(widget);
                }
            }
        }
        // A widget list (an empty array of objects or components) gets ten blank widgets.
        for (int pass = 0; pass < 3; pass++)
        {
            foreach (Component c in screen.GetComponentsInChildren<Component>(true))
            {
                for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Type e = f.FieldType.GetElementType();
                        if (!f.FieldType.IsArray || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || !(e == typeof(GameObject) || typeof(Component).IsAssignableFrom(e))
                            || e.IsAbstract || !(f.GetValue(c) is Array a) || a.Length > 0) continue;
                        Array items = Array.CreateInstance(e, 10);
                        for (int i = 0; i < items.Length; i++)
                        {
                            GameObject item = EngineHost.CreatePlaceholder(f.Name + i);
                            item.transform.parent = c.transform;
                            items.SetValue(e == typeof(GameObject) ? item : (object)item.AddComponent(e), i);
                            EngineHost.FillPlaceholders(item);
                        }
                        f.SetValue(c, items);
                    }
                }
            }
        }
        foreach (Transform widget in screen.GetComponentsInChildren<Transform>(true))
        {
            if (widget.parent != screen.transform) continue;
            GameObject group = new GameObject(widget.name + " group");
            GameObject inner = new GameObject(widget.name + " panel");
            group.transform.parent = screen.transform;
            inner.transform.parent = group.transform;
            widget.parent = inner.transform;
        }
        return screen;
    }

    /// <summary>A part that the screen finds under a widget (or under each widget of a list), with the game's scripts it reaches there.</summary>
    private static void Part(GameObject screen, string field, string path, params Type[] scripts)
    {
        Component c = screen.GetComponents<MonoBehaviour>()[0];
        object value = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(c);
        foreach (object w in value is Array a ? a : new object[] { value })
        {
            GameObject part = (w is GameObject g ? g.transform : ((Component)w).transform).Find(path).gameObject;
            foreach (Type t in scripts)
                part.AddComponent(t);
            EngineHost.FillPlaceholders(part);
        }
    }
}

/// <summary>Prints how the race goes: RaceCore's state, the mode's state, lap, place and result.</summary>
public class RaceMonitor : MonoBehaviour
{
    private string m_last;

    private void Update()
    {
        RaceData data = SingletonClass<RaceData>.Singleton;
        StoryMode story = GetComponent<StoryMode>();
        BaseRaceMode ta = GetComponent<BaseRaceMode>();
        string mode = story != null ? "story " + story.m_modeType : (ta != null ? "time attack " + ta.getIsInRunState() : "-");
        string line = "race: " + SingletonMonoBehaviour<RaceCore>.Singleton.RaceState + ", " + mode + ", lap " + data.m_curLap + "/" + data.m_totalLap + ", place " + data.m_curRank + ", result " + data.m_result;
        if (line != m_last)
        {
            m_last = line;
            Console.WriteLine("[host] " + line);
        }
    }
}
