using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MenuTests
{
    public MenuTests()
    {
        TestWorld.Fresh();
        TestWorld.Server();
    }

    /// <summary>
    /// Boots; a new player goes to the novice race (not in this host's table), and the test then
    /// goes to the menu as the game does after the novice. Runs until the main menu is up.
    /// </summary>
    static void ToMainMenu()
    {
        GameHost.Boot();
        Assert.True(TestWorld.RunUntil(() => GameMgr.Singleton.GameState == GameMgr.State.Race));
        GameMgr.Singleton.GameState = GameMgr.State.Menu;
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton != null && MenuCore.Singleton.MenuState == MenuCore.State.MainMenu, 600));
        EngineHost.Run(10);
    }

    static void Go(MenuCore.State state)
    {
        MenuCore.Singleton.GoToState(state, 0f);
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.MenuState == state, 30));
    }

    static MenuCore.State Back()
    {
        MenuCore.Singleton.BackToLastState(0f);
        EngineHost.Run(10);
        return MenuCore.Singleton.MenuState;
    }

    [Fact]
    public void Menu_scene_opens_on_the_main_menu_with_the_rider_model()
    {
        ToMainMenu();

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
        ToMainMenu();
        UILogicMainMenu screen = (UILogicMainMenu)UiMgr.Inst.GetUi("UILogicMainMenu");

        UICamera.Click((GameObject)typeof(UILogicMainMenu).GetField(button, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen));

        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.MenuState == state, 30));
        Assert.Equal(MenuCore.State.MainMenu, Back());
    }

    [Fact]
    public void Back_follows_the_mapping_else_the_last_recorded_state()
    {
        ToMainMenu();

        // StoryStage maps back to StoryArea, StoryArea to MainMenu.
        Go(MenuCore.State.StoryArea);
        Go(MenuCore.State.StoryStage);
        Assert.Equal(MenuCore.State.StoryArea, Back());
        // InfoMenu has no mapping: back returns to the state it was opened from; being a jump
        // page it is not recorded, so the next back still follows StoryArea's mapping.
        Go(MenuCore.State.InfoMenu);
        Assert.Equal(MenuCore.State.StoryArea, Back());
        // QuestMenu maps to MainMenu whatever it was opened from.
        Go(MenuCore.State.QuestMenu);
        Assert.Equal(MenuCore.State.MainMenu, Back());
    }

    [Fact]
    public void Story_areas_lock_by_stars_and_a_stage_opens_its_briefing()
    {
        ToMainMenu();
        Go(MenuCore.State.StoryArea);
        UILogicChallengeMenuArea.ChallengeMenuArea[] areas = TestWorld.Field<UILogicChallengeMenuArea.ChallengeMenuArea[]>(UiMgr.Inst.GetUi("UILogicChallengeMenuArea"), "mChallengeMenuArea");

        // Stars are protected and read 0 here: only the first area (no stars needed) is open, the
        // others show the stars still needed (their thresholds 15, 35, 60).
        Assert.False(areas[0].mLock.activeSelf);
        Assert.Equal(new[] { "15", "35", "60" }, new[] { 1, 2, 3 }.Select(i => areas[i].mLock.transform.Find("Label").GetComponent<UILabel>().text));
        UICamera.Click(areas[0].mArea);
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.MenuState == MenuCore.State.StoryStage, 30));

        // A tap on the second stage (the page hit-tests the mouse and sends this message).
        Messenger.Broadcast<int>("ChallengeMenuStageSelected", 1);
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.MenuState == MenuCore.State.StoryNote, 30));
        ChallengeConfig.Stage stage = GameConfig.Singleton.Story.stage[1];
        Assert.Equal(ChallengeConfig.TypeInChinese[(int)stage.type], TestWorld.Field<UILabel>(UiMgr.Inst.GetUi("UILogicStageDescription"), "titleLab").text);
    }

    [Fact]
    public void Pre_race_items_toggle_and_the_start_asks_for_what_is_short()
    {
        ToMainMenu();
        Go(MenuCore.State.StoryArea);
        Go(MenuCore.State.StoryStage);
        Go(MenuCore.State.StoryPropsMenu);
        object page = UiMgr.Inst.GetUi("UILogicPropsMenu");
        GameObject[] buttons = TestWorld.Field<GameObject[]>(page, "btn");
        UISprite arrow = TestWorld.Field<GameObject[]>(page, "mBtnItem")[0].transform.Find("move/Arrow").GetComponent<UISprite>();

        UICamera.Click(buttons[0]);
        Assert.True(PlayerData2.Singleton.Item.StartAcceleration);
        Assert.False(arrow.enabled);
        // Coins read 0 here (protected), so starting with an item to buy offers coins.
        UICamera.Click(TestWorld.Field<GameObject>(page, "mBtnPVP"));
        Assert.True(UIGeneralUnit.Singleton.MsgBase.activeSelf);
        Assert.Equal("CheckBuyItem", UILogicPromptMsg.OnConfirm.Method.Name);
        UILogicPromptMsg.OnConfirm(false);

        UICamera.Click(buttons[0]);
        Assert.False(PlayerData2.Singleton.Item.StartAcceleration);
        // Hearts read 0 too, so the start then offers hearts instead of going to the race.
        UICamera.Click(TestWorld.Field<GameObject>(page, "mBtnPVP"));
        Assert.Equal("CheckBuyHeart", UILogicPromptMsg.OnConfirm.Method.Name);
        EngineHost.Run(60);
        Assert.Equal(MenuCore.State.StoryPropsMenu, MenuCore.Singleton.MenuState);
        Assert.Equal(GameMgr.State.Menu, GameMgr.Singleton.GameState);
    }

    static object OpenGarage(int discountBike = -1)
    {
        ToMainMenu();
        if (discountBike >= 0)
        {
            // As a race won with the max-enhance booster leaves it: the garage opens on that bike at a discount.
            PlayerRunTimeData.Singleton.UseMaxMotorEnhanceWin = true;
            PlayerRunTimeData.Singleton.GoPlazaBuyCar = discountBike;
            PlayerRunTimeData.Singleton.GoStoryBuyCar = -1;
        }
        Go(MenuCore.State.PlazaCar);
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.m_canChangeState, 60));
        return UiMgr.Inst.GetUi("UILogicRemodelFactory");
    }

    [Fact]
    public void Garage_browses_bikes_and_an_upgrade_short_of_coins_offers_the_coin_shop()
    {
        object garage = OpenGarage();
        UILabel bikeName = TestWorld.Field<UILabel>(garage, "m_carName");
        Assert.Equal("Scooter", bikeName.text);

        UICamera.Click(TestWorld.Field<GameObject>(garage, "mBtnNext"));
        Assert.True(TestWorld.RunUntil(() => bikeName.text == "Sport", 30));
        UICamera.Click(TestWorld.Field<GameObject>(garage, "mBtnBack"));
        Assert.True(TestWorld.RunUntil(() => bikeName.text == "Scooter" && MenuCore.Singleton.m_canChangeState, 30));

        // The owned bike's next level costs coins, which read 0 here: the game offers the coin shop.
        UICamera.Click(TestWorld.Field<GameObject>(garage, "mCarUpgrade").transform.Find("Normal").gameObject);
        Assert.True(UIGeneralUnit.Singleton.MsgBase.activeSelf);
        Assert.Equal(0, PlayerData2.Singleton.Motors[0].LV);
        UILogicPromptMsg.OnConfirm(true);
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.MenuState == MenuCore.State.CashShopGoldCoin, 30));
        // The shop is a jump page: back returns to the garage.
        Assert.Equal(MenuCore.State.PlazaCar, Back());
    }

    [Fact]
    public void Garage_paint_tried_on_then_bought_short_of_coins_offers_the_shop()
    {
        object garage = OpenGarage();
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
        UICamera.Click(TestWorld.Field<GameObject>(garage, "mBtnNext"));
        Assert.True(TestWorld.RunUntil(() => MenuCore.Singleton.m_canChangeState, 30));

        // Rent tickets are protected and read 0 here.
        UICamera.Click(TestWorld.Field<GameObject>(garage, "m_BeforeRentBtn"));
        Assert.True(UIGeneralUnit.Singleton.MsgBase.activeSelf);
        Assert.Equal("OnConfirmNotEnoughTicket", UILogicPromptMsg.OnConfirm.Method.Name);
        UILogicPromptMsg.OnConfirm(true);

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
        ToMainMenu();
        Go(MenuCore.State.PlazaRider);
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
        UILogicPromptMsg.OnConfirm(true);
        Assert.Equal("OnConfirmShop", UILogicPromptMsg.OnConfirm.Method.Name);
        Assert.False(PlayerData2.Singleton.Suits[1]);
    }
}
