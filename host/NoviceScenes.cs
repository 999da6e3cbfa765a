using UnityEngine;

/// <summary>
/// The guide screens' cut scenes. Each is a window saved hidden (the screen's Initilize shows the
/// first) with a full-screen background, the button that the step points at (both with the
/// collider of an NGUI button) and its dialogs, the first shown. A dialog names the event that the
/// guide sends when the player taps on; the order follows the states that let the next scene show.
/// </summary>
public static class NoviceScenes
{
    /// <summary>
    /// The menu guide's scenes, each its dialogs' events: on the main menu to the garage; there the
    /// upgrade (whose listener lets the next scene show at once), the upgrade again and back to the
    /// main menu; on to the story, its first area and its second stage. An empty event is a
    /// dialog tapped on anywhere.
    /// </summary>
    static readonly string[][] s_Menu =
    {
        new[] { "", "Novice_Menu_GotoPlaza" },
        new[] { "Novice_Menu_MotorLvUp" },
        new[] { "Novice_Menu_MotorLvUpToMax", "Novice_Menu_GotoMainMenu" },
        new[] { "Novice_Menu_GotoCareer" },
        new[] { "Novice_Menu_GotoFirstArea" },
        new[] { "Novice_Menu_Goto2ndStage" },
    };

    /// <summary>
    /// The menu guide (UIlogicNovice_Menu on the guide root, which stays hidden): its windows sit
    /// beside the menu's screens, each with the guide's exit.
    /// </summary>
    public static void Menu(GameObject guide)
    {
        CutScene[] scenes = new CutScene[s_Menu.Length];
        GameObject[] exits = new GameObject[s_Menu.Length];
        for (int i = 0; i < scenes.Length; i++)
        {
            scenes[i] = Scene("NoviceCutScene" + i, guide.transform.parent, s_Menu[i]);
            exits[i] = Button("Exit", scenes[i].m_Scene.transform);
        }
        MenuScenes.Set(guide.GetComponent<UIlogicNovice_Menu>(), "m_CutScenes", scenes);
        MenuScenes.Set(guide.GetComponent<UIlogicNovice_Menu>(), "m_ExitBtns", exits);
    }

    /// <summary>
    /// An in-race guide screen: its scenes (one dialog each, on its button) under it; for the first
    /// race's screen, one before the countdown and one for each trigger of the tutorial's trigger
    /// set, which is filled here.
    /// </summary>
    public static void Ingame(GameObject screen)
    {
        int count = 1;
        if (screen.GetComponent<UIlogicNovice_Ingame>() != null)
            count += Triggers();
        CutScene[] scenes = new CutScene[count];
        for (int i = 0; i < count; i++)
        {
            scenes[i] = Scene("CutScene" + i, screen.transform, "");
            scenes[i].m_DialogEvents[0].m_BtnType = DialogEvent.ButtonType.SpecifyBtn;
        }
        MenuScenes.Set(screen.GetComponent<UIlogicNovice_Menu>(), "m_CutScenes", scenes);
    }

    /// <summary>
    /// The tutorial's trigger set (Prefabs/NoviceGuideTrigger, art not written) holds two gates
    /// across the road, 300 m and 600 m from the start line; the number of its triggers.
    /// </summary>
    static int Triggers()
    {
        GameObject set = (GameObject)Resources.Load("Prefabs/NoviceGuideTrigger");
        for (int i = set.transform.childCount + 1; i <= 2; i++)
        {
            GameObject gate = new GameObject("Gate" + i);
            // Parented before its scripts are added, so they wake only in the race's instance.
            gate.transform.parent = set.transform;
            gate.transform.position = new Vector3(0f, 0f, 300f * i);
            BoxCollider box = gate.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(40f, 10f, 1f);
            gate.AddComponent<ColliderTrigger>().m_type = ColliderTriggerManager.Type.NoviceGuide;
        }
        return set.transform.childCount;
    }

    static CutScene Scene(string name, Transform parent, params string[] events)
    {
        CutScene scene = new CutScene();
        scene.m_Scene = new GameObject(name);
        scene.m_Scene.transform.parent = parent;
        scene.m_Background = Button("Background", scene.m_Scene.transform);
        scene.m_Btn = Button("Button", scene.m_Scene.transform);
        scene.m_DialogEvents = new DialogEvent[events.Length];
        for (int i = 0; i < events.Length; i++)
        {
            DialogEvent d = scene.m_DialogEvents[i] = new DialogEvent();
            d.m_Dialog = new GameObject("Dialog" + i);
            d.m_Dialog.transform.parent = scene.m_Scene.transform;
            d.m_Dialog.SetActive(i == 0);
            d.m_BroadcastMessage = events[i];
            d.m_BtnType = events[i] == "" ? DialogEvent.ButtonType.BackgroundBtn : DialogEvent.ButtonType.SpecifyBtn;
        }
        scene.m_Scene.SetActive(false);
        return scene;
    }

    /// <summary>A button (with its collider) under parent.</summary>
    static GameObject Button(string name, Transform parent)
    {
        GameObject button = GameHost.Create(name, typeof(BoxCollider));
        button.transform.parent = parent;
        return button;
    }
}
