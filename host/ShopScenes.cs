using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The shop's part of the menu UI scene: the cash shop screen (UILogicPayMenu) and the gift packs
/// (GiftManager with a banner and a popup per GiftName), laid out with the names, children and
/// components their code looks up. No art. Join gives the scene's UIMenuUnit both as its PayMenu
/// (a child, a screen like the others) and GiftPackage (a root of the scene, always shown); call
/// it while that scene is built.
/// </summary>
public static class ShopScenes
{
    static readonly string[] PageNames = { "Money", "Diamond", "Gift" };

    public static void Join(UIMenuUnit unit)
    {
        Set(unit, "m_pay", PayMenu(unit.transform));
        Set(unit, "m_GiftPackage", GiftPackage());
    }

    // Tags/<page>/Tag/Sprite; Pages/<page>, and Pages/Content_SMS (the SMS diamond page that
    // replaces page 1) with Diamond/Grid/<n>/Button and MonthCard/<n>/Button. A slot's name is its
    // 1-based config index and a button's great-grandparent names its page.
    static GameObject PayMenu(Transform parent)
    {
        GameObject root = Child(parent, "PayMenu");
        UILogicPayMenu menu = root.AddComponent<UILogicPayMenu>();
        root.AddComponent<UITimeLine>();
        GameObject[] tags = new GameObject[PageNames.Length];
        GameObject[] pages = new GameObject[PageNames.Length];
        Transform pageRoot = Child(root.transform, "Pages").transform;
        for (int i = 0; i < PageNames.Length; i++)
        {
            tags[i] = Child(Child(root.transform, "Tags/" + PageNames[i]).transform, "Tag");
            Child(tags[i].transform, "Sprite").AddComponent<NGUISpriteChange>().m_sprites.AddRange(new[] { "Tag_On", "Tag_Off" });
            pages[i] = Child(pageRoot, PageNames[i]);
        }
        pages[1].SetActive(false);
        Transform sms = Child(pageRoot, "Content_SMS").transform;
        Transform giftGrid = Child(pages[2].transform, "Grid").transform;
        GameObject[] gifts = new GameObject[Enum.GetValues(typeof(GiftName)).Length - 1];
        for (int i = 0; i < gifts.Length; i++)
        {
            gifts[i] = Child(giftGrid, ((GiftName)i).ToString());
            Child(gifts[i].transform, "Recommend");
            Child(gifts[i].transform, "Discount");
        }
        Set(menu, "m_TagButtons", tags);
        Set(menu, "m_Pages", pages);
        Set(menu, "m_MoneyProducts", Slots<UILogicPayMenu.Product>(Child(pages[0].transform, "Grid").transform, 3));
        Set(menu, "m_DiamondProducts_SMS", Slots<UILogicPayMenu.Product>(Child(sms, "Diamond/Grid").transform, 3));
        UILogicPayMenu.MonthCardProduct[] cards = Slots<UILogicPayMenu.MonthCardProduct>(Child(sms, "MonthCard").transform, 1);
        cards[0].button.AddComponent<UIImageButton>();
        cards[0].pic.transform.parent = cards[0].button.transform;
        Child(cards[0].content_Bought.transform, "Num_numOfDay").AddComponent<UILabel>();
        Set(menu, "m_MonthCardProducts_SMS", cards);
        Set(menu, "m_GiftProducts", gifts);
        Set(menu, "m_GiftMenuGrid", giftGrid.gameObject.AddComponent<UIGrid>());
        return root;
    }

    // A banner and a popup per gift, in GiftName order; each shows and hides its own object.
    static GameObject GiftPackage()
    {
        GameObject root = new GameObject("GiftPackage");
        GiftManager manager = root.AddComponent<GiftManager>();
        int count = Enum.GetValues(typeof(GiftName)).Length - 1;
        GiftManager.GiftPackage[] banners = new GiftManager.GiftPackage[count];
        GiftManager.GiftPackage[] popups = new GiftManager.GiftPackage[count];
        for (int i = 0; i < count; i++)
        {
            banners[i] = new GiftManager.GiftPackage { gift = Child(root.transform, "Banner/" + (GiftName)i), giftType = (GiftName)i };
            Numbers(Set(banners[i].gift.AddComponent<UILogicGiftBanner>(), "m_GiftPromptTipsGoIn", banners[i].gift.AddComponent<UITimeLine>()));
            popups[i] = new GiftManager.GiftPackage { gift = Child(root.transform, "PopOut/" + (GiftName)i), giftType = (GiftName)i };
            Numbers(Set(popups[i].gift.AddComponent<UILogicGiftPopup>(), "tl_giftMenuGoIn", popups[i].gift.AddComponent<UITimeLine>()));
            banners[i].gift.SetActive(false);
            popups[i].gift.SetActive(false);
        }
        Set(manager, "giftBanner", banners);
        Set(manager, "giftPopOut", popups);
        return root;
    }

    // One slot per config entry under grid, named 1..n, each with a Button; the slot's other
    // objects and widgets are children of the button.
    static T[] Slots<T>(Transform grid, int n) where T : new()
    {
        T[] slots = new T[n];
        for (int i = 0; i < n; i++)
        {
            T slot = new T();
            GameObject button = Child(Child(grid, (i + 1).ToString()).transform, "Button");
            foreach (FieldInfo f in typeof(T).GetFields())
            {
                if (f.Name == "button") f.SetValue(slot, button);
                else if (f.FieldType == typeof(GameObject)) f.SetValue(slot, Child(button.transform, f.Name));
                else f.SetValue(slot, Child(button.transform, f.Name).AddComponent(f.FieldType));
            }
            slots[i] = slot;
        }
        return slots;
    }

    // Each number widget of script (time, price) gets three digit sprites showing "0".."9".
    static void Numbers(object script)
    {
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (f.FieldType != typeof(NGUINumberAssign)) continue;
            NGUINumberAssign number = Child(((Component)script).transform, f.Name).AddComponent<NGUINumberAssign>();
            number.m_numbers = new NGUISpriteChange[3];
            for (int i = 0; i < 3; i++)
            {
                number.m_numbers[i] = Child(number.transform, "Digit" + i).AddComponent<NGUISpriteChange>();
                number.m_numbers[i].m_sprites.AddRange(new[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" });
            }
            f.SetValue(script, number);
        }
    }

    // The object at path under parent, made where missing.
    static GameObject Child(Transform parent, string path)
    {
        foreach (string name in path.Split('/'))
        {
            Transform t = parent.FindChild(name);
            if (t == null)
            {
                t = new GameObject(name).transform;
                t.parent = parent;
            }
            parent = t;
        }
        return parent.gameObject;
    }

    static object Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        return target;
    }
}
