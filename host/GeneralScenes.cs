using System.Reflection;
using UnityEngine;

/// <summary>
/// The boot scene's general UI: UIGeneralUnit's message, story-teller and loading windows, each
/// holding its screen (which registers with UiMgr) and the widgets its code looks up. The windows
/// are blank placeholders, so a panel or label that a screen finds by name is there; the game's
/// own widget scripts, the lists the screens index and the buttons' colliders are put in.
/// </summary>
public static class GeneralScenes
{
    public static void Windows(UIGeneralUnit unit)
    {
        // The prompt: its message panels under m_Msgs, the name and phone inputs in their panels,
        // the confirm button's face, the paid rename button's face (normal and grey), the renting
        // panel's bike pictures and the money stage's reset clock.
        GameObject msg = Window(unit, "m_MsgBase", unit.transform);
        UILogicPromptMsg prompt = msg.AddComponent<UILogicPromptMsg>();
        EngineHost.FillPlaceholders(msg);
        MenuScenes.Buttons(prompt);
        Transform msgs = Get<GameObject>(prompt, "m_Msgs").transform;
        UIInput name = Get<UIInput>(prompt, "input_PlayerNickName");
        name.transform.parent = msgs.Find("Enter Name");
        name.characterLimit = 12;
        Get<UIInput>(prompt, "input_PlayerPhoneNumber").transform.parent = msgs.Find("Enter Phone");
        Get<GameObject>(prompt, "m_ConfirmBtn").transform.Find("Confirm").gameObject.AddComponent<NGUISpriteChange>();
        NGUISpriteChange face = Get<NGUISpriteChange>(prompt, "m_2DiamondBtnSprite");
        face.m_sprites.AddRange(new[] { "Button_01", "Button Grey_00" });
        face.transform.parent = Get<GameObject>(prompt, "m_Button_OK_Diamond2").transform;
        Transform renting = Get<GameObject>(prompt, "m_Renting").transform;
        renting.Find("Parent_Motor_Title/Motor_Title").gameObject.AddComponent<NGUISpriteChange>();
        renting.Find("Parent_Motors/Motor").gameObject.AddComponent<NGUISpriteChange>();
        foreach (string part in new[] { "Hour", "Miniunt", "Second" })
        {
            NGUINumberAssign number = msgs.Find("Reload Time/Time Number/" + part).gameObject.AddComponent<NGUINumberAssign>();
            number.m_numbers = new[] { MenuScenes.Widget<NGUISpriteChange>("Digit0", number.transform), MenuScenes.Widget<NGUISpriteChange>("Digit1", number.transform) };
        }

        // The story teller: the window is its own timeline; a portrait for each speaker of the
        // talks (NpcID 0 to 2); the next and close buttons.
        GameObject teller = Window(unit, "m_StoryTellerWindow", unit.transform);
        UILogicStoryTellerNPC npc = teller.AddComponent<UILogicStoryTellerNPC>();
        MenuScenes.Set(npc, "tl_ThisTimeline", teller.AddComponent<UITimeLine>());
        MenuScenes.Set(npc, "m_NpcPictures", new[] { MenuScenes.Widget<UISprite>("Npc0", teller.transform), MenuScenes.Widget<UISprite>("Npc1", teller.transform), MenuScenes.Widget<UISprite>("Npc2", teller.transform) });
        EngineHost.FillPlaceholders(teller);
        Get<UIEventListener>(npc, "m_eventNextSentence").gameObject.AddComponent<BoxCollider>();
        Get<UIEventListener>(npc, "m_eventSkip").gameObject.AddComponent<BoxCollider>();

        // The loading screen and the heading share the base; the loading screen's heading is that
        // one. Each part holds its labels and pictures: the story goals with the two scene
        // pictures, the game tip, and the time attack's six riders (the player and five rivals).
        GameObject loadingBase = Window(unit, "m_loadingBase", unit.transform);
        GameObject heading = Window(unit, "m_heading", loadingBase.transform);
        UILogicLoading loading = Window(unit, "m_loading", loadingBase.transform).AddComponent<UILogicLoading>();
        MenuScenes.Set(loading, "m_heading", heading);
        EngineHost.FillPlaceholders(loading.gameObject);
        UILogicLoading.StoryLoading story = Get<UILogicLoading.StoryLoading>(loading, "m_Story");
        story.scene = new[] { MenuScenes.Widget<NGUISpriteChange>("Scene0", story.m_base.transform), MenuScenes.Widget<NGUISpriteChange>("Scene1", story.m_base.transform) };
        Under(story, story.m_base.transform);
        UILogicLoading.GameTipLoading tip = Get<UILogicLoading.GameTipLoading>(loading, "m_GameTip");
        Under(tip, tip.m_base.transform);
        UILogicLoading.TALoading ta = Get<UILogicLoading.TALoading>(loading, "m_TA");
        ta.playerData = new UILogicLoading.TALoadingPlayer[6];
        for (int i = 0; i < ta.playerData.Length; i++)
        {
            Transform rider = new GameObject("Rider" + i).transform;
            rider.parent = ta.m_enter.transform;
            ta.playerData[i] = new UILogicLoading.TALoadingPlayer
            {
                m_enter = MenuScenes.Widget<UITimeLine>("Enter", rider), m_Image = MenuScenes.Widget<NGUISpriteChange>("Image", rider),
                m_name = MenuScenes.Widget<UILabel>("Name", rider), m_ring = MenuScenes.Widget<UISprite>("Ring", rider),
            };
        }
    }

    /// <summary>A blank window of UIGeneralUnit, kept in its field.</summary>
    static GameObject Window(UIGeneralUnit unit, string field, Transform parent)
    {
        GameObject window = EngineHost.CreatePlaceholder(field);
        window.transform.parent = parent;
        MenuScenes.Set(unit, field, window);
        return window;
    }

    /// <summary>The widgets of a part (the fields of its holder) put under its base.</summary>
    static void Under(object part, Transform parent)
    {
        foreach (FieldInfo f in part.GetType().GetFields())
        {
            Transform t = f.GetValue(part) is GameObject go ? go.transform : f.GetValue(part) is Component c ? c.transform : null;
            if (t != null && t != parent && t.parent != parent) t.parent = parent;
        }
    }

    static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }
}
