using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop, payments, gift packs and month card, from a booted game (Boot scene with its
/// services, the server stand-in) with the menu UI's shop part loaded. Protected values (coins,
/// diamonds) read 0 here, and the billing answers unpaid: no SIM, so PayService picks no carrier.
/// The prompt screen is not in these scenes; its confirm and close buttons call
/// UILogicPromptMsg.OnConfirm, which the tests call as those buttons do.
/// </summary>
public class ShopTests
{
    UIMenuUnit m_Unit;

    public ShopTests()
    {
        TestWorld.Fresh();
        TestWorld.Server();
        GameHost.Boot();
        Assert.True(TestWorld.RunUntil(() => GameMgr.Singleton != null && GameMgr.Singleton.GameState == GameMgr.State.Race));
    }

    // The menu UI's shop part (UIMenuUnit with the shop screen and gift packs), loaded beside what runs.
    void LoadMenuUI()
    {
        EngineHost.RegisterScene("ShopUI", () =>
        {
            m_Unit = GameHost.Create("UIMenuUnit", typeof(UIMenuUnit)).GetComponent<UIMenuUnit>();
            ShopScenes.Join(m_Unit);
        });
        Application.LoadLevelAdditive("ShopUI");
        EngineHost.Step();
    }

    // MenuCore's CashShop states add PayMenu, which opens the shop.
    void OpenShop()
    {
        LoadMenuUI();
        m_Unit.gameObject.AddComponent<PayMenu>();
        EngineHost.Step();
    }

    GameObject Find(string path)
    {
        return m_Unit.PayMenu.transform.Find(path).gameObject;
    }

    static string Prompt()
    {
        return UILogicPromptMsg.OnConfirm == null ? null : UILogicPromptMsg.OnConfirm.Method.Name;
    }

    [Fact]
    public void Shop_opens_on_the_stored_page_and_its_tags_switch_pages()
    {
        OpenShop();

        Assert.True(m_Unit.PayMenu.activeSelf);
        Assert.True(Find("Pages/Money").activeSelf);
        Assert.False(Find("Pages/Content_SMS").activeSelf);
        Assert.False(Find("Pages/Gift").activeSelf);

        UICamera.Click(Find("Tags/Diamond/Tag"));
        Assert.Equal(1, PlayerRunTimeData.Singleton.m_PayMenuPageIdx);
        Assert.False(Find("Pages/Money").activeSelf);
        Assert.True(Find("Pages/Content_SMS").activeSelf);
        Assert.Equal("Tag_On", Find("Tags/Diamond/Tag/Sprite").GetComponent<UISprite>().spriteName);
        // The diamond page shows the month card as not bought and the two-for-one badges.
        Assert.True(Find("Pages/Content_SMS/MonthCard/1/Button/content_Unbought").activeSelf);
        Assert.True(Find("Pages/Content_SMS/Diamond/Grid/1/Button/twoForOneOffer").activeSelf);

        UICamera.Click(Find("Tags/Gift/Tag"));
        Assert.True(Find("Pages/Gift").activeSelf);
        Assert.False(Find("Pages/Content_SMS").activeSelf);
    }
}
