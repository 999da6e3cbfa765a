using System;
using System.Reflection;
using UnityEngine;

/// <summary>The menu scenes' part of the host's scene table: scene name to the root objects and components it holds.</summary>
public static class MenuScenes
{
    /// <summary>UIMenuUnit's screen roots and the screen (or widget) each holds.</summary>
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
        ("m_PropsTips", typeof(UITimeLine)), ("m_NormalTips", typeof(UITimeLine)),
    };

    public static void Register()
    {
        // The menu: MenuCore (and the host's printer of its state), the "Player" node it builds the
        // models on, the main camera and the sound list.
        EngineHost.RegisterScene("Menu", delegate
        {
            new GameObject("Player");
            GameHost.Create("Main Camera", typeof(Camera));
            GameHost.Create("SoundDB", typeof(SoundDB));
            GameHost.Create("MenuCore", typeof(MenuCore), typeof(MenuStateMonitor));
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
                NumberWidgets(root.GetComponent(screen), root.transform);
                if (screen == typeof(UILogicMainMenu))
                {
                    // The quest button's "New" mark beside it; the option button's sprite inside it.
                    Child("New", root.transform);
                    Set(root.GetComponent<UILogicMainMenu>(), "m_Option", Child("Option", root.transform).gameObject);
                    Child("Sprite", root.transform.Find("Option"), typeof(NGUISpriteChange));
                }
                if (screen == typeof(UILogicLoginReward)) LoginRewardTiles(root);
                if (screen == typeof(UILogicProfile)) root.AddComponent<UITimeLine>();
                if (screen == typeof(UILogicMissionPage)) MissionRows(root);
                if (screen == typeof(UILogicChallengeMenuArea)) StoryAreas(root);
                if (screen == typeof(UILogicChallengeMenuStage)) StoryStagePages(root);
                if (screen == typeof(UILogicPropsMenu)) PropsItems(root);
                if (screen == typeof(UILogicRaceMenu)) RaceListArea(root);
                if (screen == typeof(UILogicRanking)) RankTrophies(root);
                if (screen == typeof(UILogicRemodelFactory)) Garage(root);
                if (screen == typeof(UIlogicNovice_Menu)) NoviceScenes.Menu(root);
                if (screen == typeof(UILogicTop)) Set(root.GetComponent<UILogicTop>(), "m_hearts", Objects("Heart", 5, root.transform, typeof(UITimeLine)));
                if (screen == typeof(UILogicSettingPage)) SettingToggles(root.GetComponent<UILogicSettingPage>());
                if (screen == typeof(UILogicStageDescription))
                {
                    // The briefing: its next button sits on the page's timeline; two scene pictures.
                    root.AddComponent<UITimeLine>();
                    Set(root.GetComponent<UILogicStageDescription>(), "scene", new[] { Widget<NGUISpriteChange>("Scene0", root.transform), Widget<NGUISpriteChange>("Scene1", root.transform) });
                }
            }
            // The shared bottom background, which the profile swaps for its own.
            Transform panel = Child("Panel", Child("UIBottom", unit.transform));
            Child("BG", panel);
            Child("Profile_BG", panel).gameObject.SetActive(false);
            ShopScenes.Join(menuUnit);
            unit.AddComponent<MenuScreensHidden>();
            // The camera that draws the menu's UI and sends its taps.
            GameHost.Create("UI Camera", typeof(Camera), typeof(UICamera));
            EngineHost.FillPlaceholders(unit);
            foreach (UILogicBase screen in unit.GetComponentsInChildren<UILogicBase>(true))
                Buttons(screen);
        });
    }

    /// <summary>
    /// The screen's objects (its GameObject fields, single or in arrays) carry the collider that
    /// makes an NGUI widget tappable, so the screen's collider switch takes effect on them.
    /// </summary>
    internal static void Buttons(Component screen)
    {
        foreach (FieldInfo f in screen.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
        {
            object value = f.GetValue(screen);
            foreach (GameObject go in value as GameObject[] ?? new[] { value as GameObject })
                if (go != null && go.GetComponent<Collider>() == null) go.AddComponent<BoxCollider>();
        }
    }

    /// <summary>The settings' On/Off toggles: each pair is a radio group of its own.</summary>
    static void SettingToggles(UILogicSettingPage page)
    {
        EngineHost.FillPlaceholders(page.gameObject);
        string[] pairs = { "Music", "SoundEffect", "Operation", "Vibration" };
        for (int i = 0; i < pairs.Length; i++)
            foreach (string state in new[] { "On", "Off" })
                ((UIToggle)typeof(UILogicSettingPage).GetField("m_" + pairs[i] + state, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page)).group = i + 1;
    }

    /// <summary>Each number widget of a screen with its five digit sprites.</summary>
    static void NumberWidgets(Component screen, Transform parent)
    {
        foreach (FieldInfo f in screen.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
        {
            if (f.FieldType != typeof(NGUINumberAssign)) continue;
            NGUINumberAssign number = Widget<NGUINumberAssign>(f.Name, parent);
            number.m_numbers = new NGUISpriteChange[5];
            for (int i = 0; i < number.m_numbers.Length; i++)
                number.m_numbers[i] = Widget<NGUISpriteChange>("Digit" + i, number.transform);
            f.SetValue(screen, number);
        }
    }

    /// <summary>The ranking's three trophy rows (first three places).</summary>
    static void RankTrophies(GameObject root)
    {
        UILogicRanking.RankingTrophy[] rows = new UILogicRanking.RankingTrophy[3];
        for (int i = 0; i < rows.Length; i++)
        {
            Transform row = Child("Trophy" + i, root.transform);
            NGUINumberAssign time = Widget<NGUINumberAssign>("Time", row);
            time.m_numbers = new NGUISpriteChange[5];
            for (int d = 0; d < time.m_numbers.Length; d++)
                time.m_numbers[d] = Widget<NGUISpriteChange>("Digit" + d, time.transform);
            rows[i] = new UILogicRanking.RankingTrophy
            {
                m_image = Widget<NGUISpriteChange>("Image", row), m_rider = Widget<UILabel>("Rider", row), m_motor = Widget<UILabel>("Motor", row),
                m_time = time, m_you = Child("You", row).gameObject, m_waitingForChalleger = Child("Waiting", row).gameObject,
            };
        }
        Set(root.GetComponent<UILogicRanking>(), "m_rankTrophyList", rows);
        // The Next button's grandparent jumps between the states the screen sets.
        Set(root.GetComponent<UILogicRanking>(), "m_nextBtn", Child("Next", Child("Page", Jumper(Child("NextState", root.transform), 3).transform)).gameObject);
        // The race information grids sit in a panel two levels up.
        Set(root.GetComponent<UILogicRanking>(), "m_InfomationGrid1", Child("InfomationGrid1", Child("Information", Child("InfoPanel", root.transform, typeof(UIPanel)))).gameObject);
        // The list rows below them, each with its normal and waiting layout (rank number, labels, background).
        GameObject grid = Child("Grid", root.transform).gameObject;
        Set(root.GetComponent<UILogicRanking>(), "m_grid", grid);
        for (int i = 1; i <= 50; i++)
        {
            Transform row = Child("row" + i.ToString("00"), grid.transform);
            foreach (string layout in new[] { "Nomal", "Alternates" })
            {
                Transform part = Child(layout, row);
                foreach (string label in new[] { "player name", "Motor", "Achievement time" })
                    Widget<UILabel>(label, part);
                Widget<UISprite>("BG1", part);
                NGUINumberAssign rank = Widget<NGUINumberAssign>("3_Digit", Child("Rank", part));
                rank.m_numbers = new NGUISpriteChange[3];
                for (int d = 0; d < rank.m_numbers.Length; d++)
                    rank.m_numbers[d] = Widget<NGUISpriteChange>("Digit" + d, rank.transform);
            }
        }
    }

    internal static T Widget<T>(string name, Transform parent) where T : Component
    {
        GameObject go = GameHost.Create(name, typeof(T));
        go.transform.parent = parent;
        return go.GetComponent<T>();
    }

    /// <summary>The story map's four areas, each with its lock (a timeline with the stars-needed label), star count and frame.</summary>
    static void StoryAreas(GameObject screen)
    {
        UILogicChallengeMenuArea.ChallengeMenuArea[] areas = new UILogicChallengeMenuArea.ChallengeMenuArea[ChallengeConfig.StoryAreaNum];
        for (int i = 0; i < areas.Length; i++)
        {
            UILogicChallengeMenuArea.ChallengeMenuArea a = areas[i] = new UILogicChallengeMenuArea.ChallengeMenuArea();
            a.mArea = new GameObject("Season" + (i + 1));
            a.mArea.transform.parent = screen.transform;
            a.mLock = Widget<UITimeLine>("Lock", a.mArea.transform).gameObject;
            Widget<UILabel>("Label", a.mLock.transform);
            a.mStar = Widget<UISprite>("Star", a.mArea.transform);
            a.mStarNum = Widget<UILabel>("StarNum", a.mArea.transform);
            a.mNeedMoreStars = Widget<UILabel>("NeedMoreStars", a.mArea.transform);
            a.mLockMask = new GameObject("LockMask");
            a.mLockMask.transform.parent = a.mArea.transform;
            a.m_frame = Widget<NGUISpriteChange>("Frame", a.mArea.transform);
        }
        Set(screen.GetComponent<UILogicChallengeMenuArea>(), "mChallengeMenuArea", areas);
    }

    /// <summary>
    /// The login-reward window (on its own timeline): eight day tiles, each jumping between its five
    /// looks, with its highlight and check mark; the first seven also show a count, an item name, a
    /// coin label and a picture.
    /// </summary>
    static void LoginRewardTiles(GameObject screen)
    {
        screen.AddComponent<UITimeLine>();
        GameObject[] tiles = Objects("Day", 8, screen.transform);
        for (int i = 0; i < tiles.Length; i++)
        {
            Jumper(tiles[i].transform, 5);
            Child("Select", tiles[i].transform);
            Child("Symbol", tiles[i].transform);
            if (i == 7) continue;
            Child("Label", tiles[i].transform, typeof(UILabel));
            Transform item = Child("Item_All", tiles[i].transform);
            Child("Label", item, typeof(UILabel));
            Child("Money", item, typeof(UILabel));
            Child("Item", item, typeof(NGUISpriteChange));
        }
        Set(screen.GetComponent<UILogicLoginReward>(), "rewardObj", tiles);
    }

    /// <summary>
    /// The quest list (on its own timeline): the achieved count, and the grid with its first row (check mark, text,
    /// reward, icon, and the button holding the progress bar, its sprite and the receive button);
    /// the page clones the other rows from it.
    /// </summary>
    static void MissionRows(GameObject screen)
    {
        UILogicMissionPage page = screen.GetComponent<UILogicMissionPage>();
        screen.AddComponent<UITimeLine>();
        page.m_amount = new GameObject("Amount");
        page.m_amount.transform.parent = screen.transform;
        Node(page.m_amount.transform, "ProgressLabel", typeof(UILabel));
        page.m_grids = new GameObject("Grid");
        page.m_grids.transform.parent = screen.transform;
        Transform row = Node(page.m_grids.transform, "*t_01");
        Node(row, "Check Box/Check_01", typeof(UISprite));
        Node(row, "Label", typeof(UILabel));
        Node(row, "RewardLabel", typeof(UILabel));
        Node(row, "Icon/Sprite", typeof(NGUISpriteChange));
        Node(row, "Button/Progress/Normal", typeof(UISprite));
        Node(row, "Button/Progress/Label", typeof(UILabel));
        Node(row, "Button/Sprite");
        Node(row, "Button/Receive");
    }

    /// <summary>The object at path under parent, made where missing, with components on the last.</summary>
    static Transform Node(Transform parent, string path, params Type[] components)
    {
        foreach (string name in path.Split('/'))
            parent = parent.FindChild(name) ?? Child(name, parent);
        foreach (Type type in components)
            parent.gameObject.AddComponent(type);
        return parent;
    }

    static Transform Child(string name, Transform parent, params Type[] components)
    {
        Transform t = GameHost.Create(name, components).transform;
        t.parent = parent;
        return t;
    }

    /// <summary>
    /// The race list (on its own timeline): its base page, in the grid that lays the pages out, is a
    /// blank one whose three slots hold the New timeline and the scene and mode pictures.
    /// </summary>
    static void RaceListArea(GameObject screen)
    {
        screen.AddComponent<UITimeLine>();
        GameObject area = EngineHost.CreatePlaceholder("Area");
        area.transform.parent = Child("Grid", screen.transform, typeof(UIGrid));
        for (int i = 1; i <= 3; i++)
        {
            Node(area.transform, "*t_0" + i + "/open/*t_New", typeof(UITimeLine));
            Node(area.transform, "*t_0" + i + "/open/Sence", typeof(NGUISpriteChange));
            Node(area.transform, "*t_0" + i + "/open/Mode icon", typeof(NGUISpriteChange));
        }
        Set(screen.GetComponent<UILogicRaceMenu>(), "m_baseArea", area);
    }

    /// <summary>
    /// The pre-race items page (on its own timeline): per item a timeline button whose "move" holds
    /// the check glow, arrow, limit mark and tappable slot, and a price tag ("Money") or count ("Label").
    /// </summary>
    static void PropsItems(GameObject screen)
    {
        screen.AddComponent<UITimeLine>();
        GameObject[] items = new GameObject[4];
        GameObject[] tags = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            items[i] = Child("Item" + i, screen.transform, typeof(UITimeLine)).gameObject;
            Transform move = Child("move", items[i].transform);
            Child("Check glow", move, typeof(UISprite), typeof(TweenAlpha));
            Child("Arrow", move, typeof(UISprite));
            Child("Limit", move);
            Child("Button_0" + (i + 1), move, typeof(BoxCollider));
            tags[i] = Child("Btn" + i, screen.transform).gameObject;
            Child("Money", tags[i].transform, typeof(UILabel));
            Child("Label", tags[i].transform, typeof(UILabel));
        }
        Set(screen.GetComponent<UILogicPropsMenu>(), "mBtnItem", items);
        Set(screen.GetComponent<UILogicPropsMenu>(), "btn", tags);
    }

    /// <summary>
    /// The garage: the page (a timeline that jumps between the bike and rider pages), the bike and
    /// rider page timelines and buttons, the paint buttons, the next-state button with its
    /// sprites, glow and effect, the left panel (all the bike viewer keeps), the buy button with
    /// its coin, diamond and discount prices, the item list and the gift-sale clock.
    /// </summary>
    static void Garage(GameObject screen)
    {
        UILogicRemodelFactory logic = screen.GetComponent<UILogicRemodelFactory>();
        screen.AddComponent<UITimeLine>();
        Jumper(screen.transform, 2);
        Set(logic, "mCarPage", Jumper(Child("CarPage", screen.transform, typeof(UITimeLine)), 2));
        Set(logic, "mCharPage", Jumper(Child("CharPage", screen.transform, typeof(UITimeLine)), 3));
        Set(logic, "mCarPageBtn", Objects("CarPageBtn", 2, screen.transform));
        Set(logic, "mCharPageBtn", Objects("CharPageBtn", 3, screen.transform));
        Set(logic, "mCarColor", Objects("CarColor", 4, screen.transform, typeof(UISprite)));
        Set(logic, "mCarColorPressed", Objects("CarColorPressed", 4, screen.transform, typeof(UITimeLine), typeof(TweenColorAll)));
        Transform next = Child("NextState", screen.transform);
        Child("Normal", next, typeof(UISprite), typeof(NGUISpriteChange));
        Child("Sprite", next, typeof(UISprite));
        Child("Button_EF01", next, typeof(TimeLineRendererBehavior));
        Child("Glow", next, typeof(UISprite));
        Set(logic, "mBtnNextState", next.gameObject);
        Child("UI_Left", screen.transform);
        // The buy button, the gift-pack buy button (with its price) and the gift bike's not-for-sale
        // button each stand under a parent of their own (with the timeline it plays), which the
        // garage shows or hides.
        Transform buy = Child("Buy", Child("BuyGroup", screen.transform, typeof(UITimeLine)));
        Transform limitBuy = Child("LimitBuy", Child("LimitBuyGroup", screen.transform, typeof(UITimeLine)));
        Child("Number", limitBuy, typeof(UILabel));
        Set(logic, "mBtnLimitBuy", limitBuy.gameObject);
        Set(logic, "mBtnGiftCantBuy", Child("GiftCantBuy", Child("GiftCantBuyGroup", screen.transform, typeof(UITimeLine))).gameObject);
        Child("Price", Child("Coin Normal Price", buy), typeof(UILabel));
        foreach (string group in new[] { "Diamond Discount Price", "Discount Price" })
        {
            Transform prices = Child(group, buy);
            Child("Price01", prices, typeof(UILabel));
            Child("Price02", prices, typeof(UILabel));
        }
        Set(logic, "mBtnBuy", buy.gameObject);
        // The item list starts with its first row, "0001"; the rider page clones the others from it.
        Transform list = Child("Items", screen.transform);
        Set(logic, "mItemCtr", list.gameObject);
        Set(logic, "m_baseRiderItem", Child("0001", list, typeof(UILogicFormData)).gameObject);
        // The gift-sale clock: hours, minutes, seconds beside its "Left" caption.
        Transform clock = Child("Clock", screen.transform);
        Child("Left", clock);
        foreach (string f in new[] { "m_Hour", "m_Minute", "m_Second" })
            ((Component)typeof(UILogicRemodelFactory).GetField(f, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(logic)).transform.parent = clock;
    }

    static GameObject[] Objects(string name, int count, Transform parent, params Type[] components)
    {
        GameObject[] list = new GameObject[count];
        for (int i = 0; i < count; i++)
            list[i] = Child(name + i, parent, components).gameObject;
        return list;
    }

    /// <summary>A jump behaviour over its count of sub-timelines.</summary>
    static TimeLineJumpBehavior Jumper(Transform t, int count)
    {
        UITimeLine[] lines = new UITimeLine[count];
        for (int i = 0; i < count; i++)
            lines[i] = Widget<UITimeLine>("Page" + i, t);
        TimeLineJumpBehavior jump = t.gameObject.AddComponent<TimeLineJumpBehavior>();
        Set(jump, "m_timeLines", lines);
        return jump;
    }

    internal static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// The stage pages of an area: per page a centring target, its highlight and its cells; per cell
    /// the click timeline, boss/type/scene pictures (the boss picture beside the "base/Label" number),
    /// three stars on a tappable holder, the condition and scene labels, the download mark; per
    /// stage the money-stage cooldown bar.
    /// </summary>
    static void StoryStagePages(GameObject screen)
    {
        int pageNum = ChallengeConfig.StageNumPerStoryArea / ChallengeConfig.StageNumPerStoryPage;
        ChallengeMenuStageData[] pages = new ChallengeMenuStageData[pageNum];
        GameObject[] area = new GameObject[pageNum];
        GameObject[] light = new GameObject[pageNum];
        UISprite[] cdBars = new UISprite[ChallengeConfig.StageNumPerStoryArea];
        for (int p = 0; p < pageNum; p++)
        {
            area[p] = new GameObject("Page" + p);
            area[p].transform.parent = screen.transform;
            light[p] = Widget<NGUISpriteChange>("Light" + p, screen.transform).gameObject;
            pages[p] = new ChallengeMenuStageData();
            pages[p].mStageCells = new ChallengeMenuStageData.StageCell[ChallengeConfig.StageNumPerStoryPage];
            for (int c = 0; c < ChallengeConfig.StageNumPerStoryPage; c++)
            {
                ChallengeMenuStageData.StageCell cell = pages[p].mStageCells[c] = new ChallengeMenuStageData.StageCell();
                Transform t = Widget<UITimeLine>("Cell" + c, area[p].transform).transform;
                cell.mClick = t.GetComponent<UITimeLine>();
                cell.mBossPic = Widget<NGUISpriteChange>("Boss", t);
                Widget<UILabel>("Label", new GameObject("base").transform).transform.parent.parent = t;
                cell.mType = Widget<NGUISpriteChange>("Type", t);
                cell.mScene = Widget<NGUISpriteChange>("Scene", t);
                Transform stars = Widget<BoxCollider>("Stars", t).transform;
                cell.mStars = new UISprite[3];
                for (int i = 0; i < 3; i++)
                    (cell.mStars[i] = Widget<UISprite>("Star" + i, stars)).gameObject.AddComponent<NGUISpriteChange>();
                cell.mConditionLabel = Widget<UILabel>("Condition", t);
                cell.m_SceneName = Widget<UILabel>("SceneName", t);
                cell.mConditionCar = Widget<UISprite>("ConditionCar", t);
                cell.mDownload = new GameObject("Download");
                cell.mDownload.transform.parent = t;
                cdBars[p * ChallengeConfig.StageNumPerStoryPage + c] = Widget<UISprite>("Bar", new GameObject("CD").transform);
                cdBars[p * ChallengeConfig.StageNumPerStoryPage + c].transform.parent.parent = t;
            }
        }
        UILogicChallengeMenuStage logic = screen.GetComponent<UILogicChallengeMenuStage>();
        // The page's opening timeline runs past frame 7, where the page lets the menu guide go on.
        UITimeLine allIn = Widget<UITimeLine>("AllIn", screen.transform);
        Set(allIn, "m_frameLength", 10);
        Set(logic, "mAllIn", allIn);
        Set(logic, "mStageDatas", pages);
        Set(logic, "area", area);
        Set(logic, "selectedLight", light);
        Set(logic, "recoverMoneyStageTime", cdBars);
    }
}

/// <summary>
/// The menu UI scene as saved: its screens register on waking, then wait hidden until a menu state
/// shows them; the bottom background and the top bar stay up.
/// </summary>
public class MenuScreensHidden : MonoBehaviour
{
    void Awake()
    {
        foreach (Transform screen in transform)
            if (screen.name != "UIBottom" && screen.name != "TopMenu") screen.gameObject.SetActive(false);
    }
}

/// <summary>Prints the menu state as it changes.</summary>
public class MenuStateMonitor : MonoBehaviour
{
    private MenuCore.State m_last = MenuCore.State.Non;

    private void Update()
    {
        MenuCore.State state = GetComponent<MenuCore>().MenuState;
        if (state != m_last)
        {
            m_last = state;
            Console.WriteLine("[host] menu state: " + state);
        }
    }
}
