using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MenuTests
{
    public MenuTests()
    {
        TestWorld.Fresh();
    }

    static MenuCore.State State { get { return MenuCore.Singleton.MenuState; } }

    /// <summary>Taps the widget once the menu takes taps, and waits until the menu is in state and ready.</summary>
    static void Tap(GameObject widget, MenuCore.State state)
    {
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.m_canChangeState, 60));
        UICamera.Click(widget);
        Assert.True(TestWorld.RunUntil(() => State == state && MenuCore.Singleton.m_canChangeState, 60));
    }

    /// <summary>The top bar's back button.</summary>
    static MenuCore.State Back()
    {
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.m_canChangeState, 60));
        UICamera.Click(RaceTests.Widget("UILogicTop", "m_backBtn"));
        EngineHost.Run(10);
        return State;
    }

    /// <summary>From the main menu to the story's first area.</summary>
    static void ToFirstArea()
    {
        Tap(RaceTests.Widget("UILogicMainMenu", "tl_Story"), MenuCore.State.StoryArea);
        Tap(TestWorld.Field<UILogicChallengeMenuArea.ChallengeMenuArea[]>(UiMgr.Inst.GetUi("UILogicChallengeMenuArea"), "mChallengeMenuArea")[0].mArea, MenuCore.State.StoryStage);
    }

    [Fact]
    public void Menu_scene_opens_on_the_main_menu_with_the_rider_model()
    {
        Player.ToMainMenu();

        Assert.True(UIMenuUnit.Singleton.MainMenu.activeSelf);
        // The rider was built from the placeholder model bundles.
        Assert.NotNull(MenuCore.Singleton.PlayerNode.GetComponent<ModelGraphicsHandler>().CharaRootBone);
    }

    [Theory]
    [InlineData("tl_Story", MenuCore.State.StoryArea)]
    [InlineData("m_Mission", MenuCore.State.QuestMenu)]
    [InlineData("m_Option", MenuCore.State.SettingPage)]
    public void Main_menu_button_goes_to_its_state_and_back(string button, MenuCore.State state)
    {
        Player.ToMainMenu();

        Tap(RaceTests.Widget("UILogicMainMenu", button), state);
        Assert.Equal(MenuCore.State.MainMenu, Back());
    }

    [Fact]
    public void Back_follows_the_mapping_else_the_last_recorded_state()
    {
        Player.ToMainMenu();

        // StoryStage maps back to StoryArea, StoryArea to MainMenu.
        ToFirstArea();
        Assert.Equal(MenuCore.State.StoryArea, Back());
        // InfoMenu (the top bar's rider photo) has no mapping: back returns to the state it was
        // opened from; being a jump page it is not recorded, so the next back still follows
        // StoryArea's mapping.
        Tap(TestWorld.Field<NGUISpriteChange>(UiMgr.Inst.GetUi("UILogicTop"), "m_charPhoto").gameObject, MenuCore.State.InfoMenu);
        Assert.Equal(MenuCore.State.StoryArea, Back());
        // QuestMenu maps to MainMenu (see the main menu's quest button), but opened from the top
        // bar's folding menu it returns to the page the folding menu was opened on.
        UICamera.Click(RaceTests.Widget("UILogicTop", "m_foldingBtn"));
        Tap(RaceTests.Widget("UILogicTop", "m_questBtn"), MenuCore.State.QuestMenu);
        Assert.Equal(MenuCore.State.StoryArea, Back());
    }

    [Fact]
    public void Story_areas_lock_by_stars_and_a_stage_opens_its_briefing()
    {
        Player.ToMainMenu();
        Tap(RaceTests.Widget("UILogicMainMenu", "tl_Story"), MenuCore.State.StoryArea);
        UILogicChallengeMenuArea.ChallengeMenuArea[] areas = TestWorld.Field<UILogicChallengeMenuArea.ChallengeMenuArea[]>(UiMgr.Inst.GetUi("UILogicChallengeMenuArea"), "mChallengeMenuArea");

        // Stars are protected and read 0 here: only the first area (no stars needed) is open, the
        // others show the stars still needed (their thresholds 15, 35, 60).
        Assert.False(areas[0].mLock.activeSelf);
        Assert.Equal(new[] { "15", "35", "60" }, new[] { 1, 2, 3 }.Select(i => areas[i].mLock.transform.Find("Label").GetComponent<UILabel>().text));
        Tap(areas[0].mArea, MenuCore.State.StoryStage);

        // A tap on the second stage (the page hit-tests the touch, which this engine stand-in cannot: the test sends the page's message).
        Messenger.Broadcast<int>("ChallengeMenuStageSelected", 1);
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.MenuState == MenuCore.State.StoryNote, 30));
        ChallengeConfig.Stage stage = GameConfig.Singleton.Story.stage[1];
        Assert.Equal(ChallengeConfig.TypeInChinese[(int)stage.type], TestWorld.Field<UILabel>(UiMgr.Inst.GetUi("UILogicStageDescription"), "titleLab").text);
    }

    [Fact]
    public void Pre_race_items_toggle_and_the_start_asks_for_what_is_short()
    {
        Player.ToMainMenu();
        ToFirstArea();
        Messenger.Broadcast<int>("ChallengeMenuStageSelected", 1);
        Assert.True(TestWorld.RunUntil(() => State == MenuCore.State.StoryNote && MenuCore.Singleton.m_canChangeState, 60));
        Tap(RaceTests.Widget("UILogicStageDescription", "nextBtn"), MenuCore.State.StoryPlazaCar);
        // The garage shows the bike the novice unlocked, not owned: back to the owned one.
        UICamera.Click(RaceTests.Widget("UILogicRemodelFactory", "mBtnBack"));
        Assert.True(TestWorld.RunUntil(() => PlayerData2.Singleton.CurMotor == 0 && MenuCore.Singleton.m_canChangeState, 60));
        Tap(RaceTests.Widget("UILogicRemodelFactory", "mBtnNextState"), MenuCore.State.StoryPropsMenu);
        object page = UiMgr.Inst.GetUi("UILogicPropsMenu");
        GameObject[] buttons = TestWorld.Field<GameObject[]>(page, "btn");
        UISprite arrow = TestWorld.Field<GameObject[]>(page, "mBtnItem")[0].transform.Find("move/Arrow").GetComponent<UISprite>();

        // The novice races left the start booster chosen: a tap takes it off, another puts it on.
        Assert.True(PlayerData2.Singleton.Item.StartAcceleration);
        UICamera.Click(buttons[0]);
        Assert.False(PlayerData2.Singleton.Item.StartAcceleration);
        UICamera.Click(buttons[0]);
        Assert.True(PlayerData2.Singleton.Item.StartAcceleration);
        Assert.False(arrow.enabled);
        // Coins read 0 here (protected), so starting with an item to buy offers coins.
        UICamera.Click(TestWorld.Field<GameObject>(page, "mBtnPVP"));
        Assert.True(UIGeneralUnit.Singleton.MsgBase.activeSelf);
        Assert.Equal("CheckBuyItem", UILogicPromptMsg.OnConfirm.Method.Name);
        Player.TapPrompt(false);

        // With every chosen item taken off, hearts, which read 0 too,
        // are what is short: the start offers hearts instead of going to the race.
        Player.TakeOffItems();
        Assert.False(PlayerData2.Singleton.Item.StartAcceleration);
        UICamera.Click(TestWorld.Field<GameObject>(page, "mBtnPVP"));
        Assert.Equal("CheckBuyHeart", UILogicPromptMsg.OnConfirm.Method.Name);
        EngineHost.Run(60);
        Assert.Equal(MenuCore.State.StoryPropsMenu, MenuCore.Singleton.MenuState);
        Assert.Equal(GameMgr.State.Menu, GameMgr.Singleton.GameState);
    }

    static object OpenGarage(int discountBike = -1)
    {
        Player.ToMainMenu();
        if (discountBike >= 0)
        {
            // As a race won with the max-enhance booster leaves it: the garage opens on that bike at a discount.
            PlayerRunTimeData.Singleton.UseMaxMotorEnhanceWin = true;
            PlayerRunTimeData.Singleton.GoPlazaBuyCar = discountBike;
            PlayerRunTimeData.Singleton.GoStoryBuyCar = -1;
        }
        Tap(RaceTests.Widget("UILogicMainMenu", "tl_Plaza"), MenuCore.State.PlazaCar);
        return UiMgr.Inst.GetUi("UILogicRemodelFactory");
    }

    [Fact]
    public void Garage_browses_bikes_and_an_upgrade_short_of_coins_offers_the_coin_shop()
    {
        // The garage opens on the bike that the novice races unlocked.
        object garage = OpenGarage();
        UILabel bikeName = TestWorld.Field<UILabel>(garage, "m_carName");
        Assert.Equal("Sport", bikeName.text);

        UICamera.Click(TestWorld.Field<GameObject>(garage, "mBtnNext"));
        Assert.True(TestWorld.RunUntil(() => bikeName.text == "Racer" && MenuCore.Singleton.m_canChangeState, 30));
        UICamera.Click(TestWorld.Field<GameObject>(garage, "mBtnBack"));
        Assert.True(TestWorld.RunUntil(() => bikeName.text == "Sport" && MenuCore.Singleton.m_canChangeState, 30));
        UICamera.Click(TestWorld.Field<GameObject>(garage, "mBtnBack"));
        Assert.True(TestWorld.RunUntil(() => bikeName.text == "Scooter" && MenuCore.Singleton.m_canChangeState, 30));

        // The owned bike's next level costs coins, which read 0 here: the game offers the coin shop.
        UICamera.Click(TestWorld.Field<GameObject>(garage, "mCarUpgrade").transform.Find("Normal").gameObject);
        Assert.True(UIGeneralUnit.Singleton.MsgBase.activeSelf);
        Assert.Equal(0, PlayerData2.Singleton.Motors[0].LV);
        Player.TapPrompt(true);
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.MenuState == MenuCore.State.CashShopGoldCoin, 30));
        // The shop is a jump page: back returns to the garage.
        Assert.Equal(MenuCore.State.PlazaCar, Back());
    }

    [Fact]
    public void Garage_paint_tried_on_then_bought_short_of_coins_offers_the_shop()
    {
        object garage = OpenGarage();
        UICamera.Click(TestWorld.Field<GameObject>(garage, "mBtnBack"));
        Assert.True(TestWorld.RunUntil(() => TestWorld.Field<UILabel>(garage, "m_carName").text == "Scooter" && MenuCore.Singleton.m_canChangeState, 30));
        UICamera.Click(TestWorld.Field<GameObject[]>(garage, "mCarPageBtn")[1]);
        EngineHost.Run(5);

        UICamera.Click(TestWorld.Field<GameObject[]>(garage, "mCarColor")[2]);
        UICamera.Click(TestWorld.Field<GameObject>(garage, "mCarChangeColor"));
        Assert.True(UIGeneralUnit.Singleton.MsgBase.activeSelf);
        Assert.Equal("OnConfirmShop", UILogicPromptMsg.OnConfirm.Method.Name);
        Assert.Equal(0, PlayerData2.Singleton.Motors[0].CarColor);
    }

    [Fact]
    public void Garage_rent_short_of_tickets_asks_for_tickets_and_a_rental_ends_at_its_deadline()
    {
        object garage = OpenGarage();

        // The garage shows the Sport bike, for rent. Rent tickets are protected and read 0 here.
        UICamera.Click(TestWorld.Field<GameObject>(garage, "m_BeforeRentBtn"));
        Assert.True(UIGeneralUnit.Singleton.MsgBase.activeSelf);
        Assert.Equal("OnConfirmNotEnoughTicket", UILogicPromptMsg.OnConfirm.Method.Name);
        Player.TapPrompt(true);

        // While the garage is open a rental runs until its deadline, then the bike is for sale again.
        PlayerMotor sport = PlayerData2.Singleton.Motors[1];
        sport.Status = PlayerMotor.State.InRenting;
        sport.RentDeadLine = System.DateTime.Now.AddHours(1);
        EngineHost.Run(2);
        Assert.Equal(PlayerMotor.State.InRenting, sport.Status);
        sport.RentDeadLine = System.DateTime.Now.AddSeconds(-1);
        EngineHost.Run(2);
        Assert.Equal(PlayerMotor.State.NeedBuy, sport.Status);
    }

    [Fact]
    public void Garage_discount_sells_the_redirected_bike_at_80_percent()
    {
        object garage = OpenGarage(1);
        Transform prices = TestWorld.Field<GameObject>(garage, "mBtnBuy").transform.Find("Discount Price");

        Assert.Equal("Sport", TestWorld.Field<UILabel>(garage, "m_carName").text);
        Assert.EndsWith("3000", prices.Find("Price02").GetComponent<UILabel>().text);
        Assert.EndsWith("2400", prices.Find("Price01").GetComponent<UILabel>().text);
        Assert.True(prices.gameObject.activeSelf);
    }

    [Fact]
    public void Rider_page_tries_a_suit_on_and_buying_it_short_of_diamonds_offers_the_shop()
    {
        OpenGarage();
        Tap(RaceTests.Widget("UILogicRemodelFactory", "mViewRider"), MenuCore.State.PlazaRider);
        Transform rows = TestWorld.Field<GameObject>(UiMgr.Inst.GetUi("UILogicRemodelFactory"), "mItemCtr").transform;
        ModelGraphicsHandler rider = MenuCore.Singleton.PlayerNode.GetComponent<ModelGraphicsHandler>();
        Assert.StartsWith("m_body01", rider.BodyPart.name);

        // Row 2 is the second suit, on the female rider (body w_body01 in the placeholder models).
        UICamera.Click(rows.Find("0002").gameObject);
        Assert.True(TestWorld.RunUntil(() => rider.BodyPart.name.StartsWith("w_body01"), 30));
        Assert.Equal(0, PlayerData2.Singleton.CurSuit);

        // It costs diamonds, which read 0 here: the game says so, then offers the shop.
        UICamera.Click(rows.Find("0002").GetComponent<UILogicFormData>().mBtn.gameObject);
        Assert.True(UIGeneralUnit.Singleton.MsgBase.activeSelf);
        Player.TapPrompt(true);
        Assert.Equal("OnConfirmShop", UILogicPromptMsg.OnConfirm.Method.Name);
        Assert.False(PlayerData2.Singleton.Suits[1]);
    }

    [Fact]
    public void Quit_from_the_main_menu_asks_first_and_yes_quits_the_game()
    {
        Player.ToMainMenu();
        GameObject back = RaceTests.Widget("UILogicTop", "m_backBtn");

        UICamera.Click(back);
        Player.TapPrompt(false);
        EngineHost.Run(30);
        Assert.False(EngineHost.QuitRequested);
        Assert.Equal(MenuCore.State.MainMenu, MenuCore.Singleton.MenuState);

        UICamera.Click(back);
        Player.TapPrompt(true);
        Assert.True(TestWorld.RunUntil(() => EngineHost.QuitRequested, 60));
    }

    [Fact]
    public void Settings_toggle_pairs_are_radio_groups()
    {
        Player.ToMainMenu();
        UICamera.Click(RaceTests.Widget("UILogicMainMenu", "m_Option"));
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.MenuState == MenuCore.State.SettingPage && MenuCore.Singleton.m_canChangeState, 60));
        EngineHost.Run(2);
        object page = UiMgr.Inst.GetUi("UILogicSettingPage");
        UIToggle on = TestWorld.Field<UIToggle>(page, "m_MusicOn");
        UIToggle off = TestWorld.Field<UIToggle>(page, "m_MusicOff");

        // "On" turns the music on and "Off" off; a tap on the one that is on leaves it on.
        UICamera.Click(on.gameObject);
        UICamera.Click(on.gameObject);
        Assert.True(on.value && !off.value && PlayerData2.Singleton.AudioMusic);
        UICamera.Click(off.gameObject);
        Assert.True(off.value && !on.value);
        Assert.False(PlayerData2.Singleton.AudioMusic);
    }

    [Fact]
    public void Gift_pack_bike_shows_the_gift_pack_buy_button_which_opens_the_gift_pack()
    {
        object garage = OpenGarage();
        Assert.Equal("Sport", TestWorld.Field<UILabel>(garage, "m_carName").text);
        GameObject giftBuy = TestWorld.Field<GameObject>(garage, "mBtnLimitBuy");

        // The Sport bike comes in a gift pack: its buy button is the gift pack's, the plain one hides.
        Assert.True(giftBuy.activeInHierarchy);
        Assert.False(TestWorld.Field<GameObject>(garage, "mBtnBuy").activeInHierarchy);
        UICamera.Click(giftBuy);
        Assert.True(UIMenuUnit.Singleton.GiftPackage.GetComponent<GiftManager>().IsGiftPopOut());
    }

    [Fact]
    public void Profile_visited_twice_answers_a_rename_tap_once()
    {
        Player.ToMainMenu();
        GameObject photo = TestWorld.Field<NGUISpriteChange>(UiMgr.Inst.GetUi("UILogicTop"), "m_charPhoto").gameObject;
        Tap(photo, MenuCore.State.InfoMenu);
        Assert.Equal(MenuCore.State.MainMenu, Back());
        Tap(photo, MenuCore.State.InfoMenu);

        UICamera.Click(RaceTests.Widget("UILogicProfile", "modify_name"));
        Assert.True(UIGeneralUnit.Singleton.MsgBase.transform.Find("m_Msgs/Enter Name").gameObject.activeInHierarchy);
        // One listener (the profile now open) answered the tap, not one more for each visit.
        System.Collections.IDictionary events = (System.Collections.IDictionary)typeof(Messenger).GetField("s_Events", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        Assert.Single(((System.Delegate)events["ClickModifyName"]).GetInvocationList());
    }

    [Theory]
    [InlineData("Rider", "Rider", "diamond shortage")]
    [InlineData("TheAdmin", "", "Enter Name")]
    [InlineData("", "", "Enter Name")]
    public void Rename_goes_through_the_sensitive_word_filter(string name, string inputAfter, string prompt)
    {
        Player.ToMainMenu();
        GameObject msg = UIGeneralUnit.Singleton.MsgBase;
        Tap(TestWorld.Field<NGUISpriteChange>(UiMgr.Inst.GetUi("UILogicTop"), "m_charPhoto").gameObject, MenuCore.State.InfoMenu);

        UICamera.Click(RaceTests.Widget("UILogicProfile", "modify_name"));
        EngineHost.Step();
        UIInput input = msg.transform.Find("m_Msgs/Enter Name/input_PlayerNickName").GetComponent<UIInput>();
        input.value = name;
        EngineHost.Step();
        GameObject rename = msg.transform.Find("m_Button_OK_Diamond2").gameObject;
        bool reached = false;
        UIEventListener.Get(rename).onClick += b => reached = true;
        UICamera.Click(rename);

        // A clean name goes on to the 2-diamond charge (diamonds read 0: the shortage prompt); a
        // sensitive one clears the field and asks again; with none the rename button is grey and
        // takes no tap.
        Assert.Equal(name != "", reached);
        Assert.Equal(inputAfter, input.value);
        Assert.True(msg.transform.Find("m_Msgs/" + prompt).gameObject.activeInHierarchy);
        Assert.Equal(string.Empty, PlayerData2.Singleton.NickName);
    }
}
