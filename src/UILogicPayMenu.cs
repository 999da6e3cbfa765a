/*
 * Builds the shop menu with Money, Diamond and Gift pages by filling fixed UI slots from
 * GameConfig.Pay, and turns clicks into coin exchanges or payment requests. Init must run to fill
 * the slots, bind click handlers and show the page whose index is kept in PlayerRunTimeData, so
 * the last page persists between openings. While enabled, the menu listens for the AddMoney and
 * RefreshFirstPayUI messages, whose names it also passes to PayCheckManager when a purchase
 * starts. A coin purchase that lacks diamonds stores the pending amount and item in m_cachedMoney
 * and moneyItem, which the confirm prompt and the AddMoney handler later use.
 */
using System;
using UnityEngine;

public class UILogicPayMenu : UILogicBase
{
	[Serializable]
	public class Product
	{
		[SerializeField]
		public GameObject button;

		[SerializeField]
		public UILabel buttonPrice;

		[SerializeField]
		public NGUISpriteChange pic;

		[SerializeField]
		public UILabel price;

		[SerializeField]
		public GameObject discount;

		[SerializeField]
		public UILabel discountNum;

		[SerializeField]
		public GameObject twoForOneOffer;
	}

	[Serializable]
	public class MonthCardProduct
	{
		[SerializeField]
		public GameObject button;

		[SerializeField]
		public UILabel buttonPrice;

		[SerializeField]
		public NGUISpriteChange pic;

		[SerializeField]
		public UILabel picDailyGet;

		[SerializeField]
		public UILabel picNumOfDay;

		[SerializeField]
		public GameObject discount;

		[SerializeField]
		public UILabel discountNum;

		[SerializeField]
		public GameObject twoForOneOffer;

		[SerializeField]
		public GameObject content_Unbought;

		[SerializeField]
		public GameObject content_Bought;
	}

	private const string MoneyPageName = "Money";

	private const string DiamondPageName = "Diamond";

	private const string GiftPageName = "Gift";

	/// <summary>
	/// Tag buttons and pages are matched by index: 0 is Money, 1 is Diamond and 2 is Gift, the same
	/// numbers OnChangePage stores.
	/// </summary>
	[SerializeField]
	private GameObject[] m_TagButtons;

	[SerializeField]
	private GameObject[] m_Pages;

	[SerializeField]
	private Product[] m_MoneyProducts;

	[SerializeField]
	private MonthCardProduct[] m_MonthCardProducts_SMS;

	[SerializeField]
	private Product[] m_DiamondProducts_SMS;

	[SerializeField]
	private MonthCardProduct[] m_MonthCardProducts_SMS_ALIPAY;

	[SerializeField]
	private Product[] m_DiamondProducts_SMS_ALIPAY;

	[SerializeField]
	private GameObject[] m_GiftProducts;

	[SerializeField]
	private UIGrid m_GiftMenuGrid;

	/// <summary>
	/// Coin amount waiting for a diamond top-up; AddMoney credits it and sets it back to zero.
	/// </summary>
	private int m_cachedMoney;

	/// <summary>
	/// Item whose diamond price is charged if the player confirms the not-enough-diamonds prompt.
	/// </summary>
	private PayMenuConfig.PayMenuItemData_new moneyItem;

	public UILogicPayMenu()
	{
	}

	private void Update()
	{
	}

	private void SwitchSMS_SMSALIPAY()
	{
		string empty = string.Empty;
		empty = "Content_SMS";
		// Finds the sibling named Content_SMS under the Diamond page's parent; because the result
		// shares that parent, repeated OnEnable calls keep landing on the same object.
		m_Pages[1] = m_Pages[1].transform.parent.FindChild(empty).gameObject;
	}

	private void OnEnable()
	{
		base.OnEnable();
		SwitchSMS_SMSALIPAY();
		// Listeners added here are removed in OnDisable, so messages reach the menu only while it
		// is enabled.
		Messenger.AddListener<bool>("AddMoney", AddMoney);
		Messenger.AddListener<bool>("RefreshFirstPayUI", RefreshFirstPayUI);
	}

	private void OnDisable()
	{
		base.OnDisable();
		Messenger.RemoveListener<bool>("AddMoney", AddMoney);
		Messenger.RemoveListener<bool>("RefreshFirstPayUI", RefreshFirstPayUI);
	}

	private void RefreshFirstPayUI(bool isSuccessPay)
	{
		if (isSuccessPay)
		{
			// Only the first two diamond slots carry first-pay offers, and they are re-read from
			// PlayerData2 after a successful payment.
			m_DiamondProducts_SMS[0].twoForOneOffer.SetActive(SingletonClass<PlayerData2>.Singleton.IsFirstPayFor_6_Diamond);
			m_DiamondProducts_SMS[1].twoForOneOffer.SetActive(SingletonClass<PlayerData2>.Singleton.IsFirstPayFor_21_Diamond);
		}
		else
		{
		}
	}

	private void AddMoney(bool isSuccessPay)
	{
		if (isSuccessPay)
		{
			// The cached amount is cleared after crediting, so a repeated success message adds
			// nothing more.
			SingletonClass<PlayerData2>.Singleton.Coin += m_cachedMoney;
			m_cachedMoney = 0;
			RefreshFirstPayUI(true);
		}
		else
		{
		}
	}

	public void Init()
	{
		// Passing null keeps the stored page index and only redraws the pages.
		OnChangePage(null);
		SetPayMenu();
		UC.GetTimeLine(base.transform).GotoAndStop(0);
		UC.GetTimeLine(base.transform).Play();
		GameObject[] mTagButtons = m_TagButtons;
		foreach (GameObject gameObject in mTagButtons)
		{
			// Handlers are assigned, not added, so calling Init again rebinds them instead of
			// stacking duplicates.
			UIEventListener.Get(gameObject).onClick = OnChangePage;
		}
		Product[] mMoneyProducts = m_MoneyProducts;
		foreach (Product product in mMoneyProducts)
		{
			UIEventListener.Get(product.button).onClick = OnClickItem;
		}
		Product[] mDiamondProducts_SMS = m_DiamondProducts_SMS;
		foreach (Product product2 in mDiamondProducts_SMS)
		{
			UIEventListener.Get(product2.button).onClick = OnClickItem;
		}
		MonthCardProduct[] mMonthCardProducts_SMS = m_MonthCardProducts_SMS;
		foreach (MonthCardProduct monthCardProduct in mMonthCardProducts_SMS)
		{
			UIEventListener.Get(monthCardProduct.button).onClick = OnClickMonthCardItem;
		}
		GameObject[] mGiftProducts = m_GiftProducts;
		foreach (GameObject gameObject2 in mGiftProducts)
		{
			UIEventListener.Get(gameObject2).onClick = OnClickGift;
		}
	}

	public void SetGiftTopMenuUIPriority(bool isShow, GiftName giftName, int priority = 999, bool isPromote = false, bool isFirstPay = false)
	{
		// The enum value indexes m_GiftProducts directly, so the array order must match GiftName.
		int num = (int)giftName;
		m_GiftProducts[num].SetActive(isShow);
		m_GiftProducts[num].transform.FindChild("Recommend").gameObject.SetActive(isPromote);
		// The priority is written as the object's name; OnClickGift finds gifts by reference, so
		// renaming does not affect clicks.
		m_GiftProducts[num].name = priority.ToString();
		// The Discount child is optional and skipped when absent, while Recommend must exist.
		Transform transform = m_GiftProducts[num].transform.FindChild("Discount");
		if (transform != null)
		{
			transform.gameObject.SetActive(isFirstPay);
		}
	}

	private void SetPayMenu()
	{
		for (int i = 0; i < m_MoneyProducts.Length; i++)
		{
			// Slots beyond the configured items hide their whole row; six slots with four coin
			// items hide the last two.
			if (i < SingletonClass<GameConfig>.Singleton.Pay.goldCoinItem_new.Length)
			{
				m_MoneyProducts[i].button.transform.parent.gameObject.SetActive(true);
				PayMenuConfig.PayMenuItemData_new items = SingletonClass<GameConfig>.Singleton.Pay.goldCoinItem_new[i].items;
				m_MoneyProducts[i].pic.ChangeSprite(items.imageID);
				m_MoneyProducts[i].buttonPrice.text = "D:" + RegulerNumberExpression(items.goodsOriginalPrice);
				m_MoneyProducts[i].price.text = RegulerNumberExpression(items.goodsValue);
				if (items.discount > 0)
				{
					m_MoneyProducts[i].discount.SetActive(true);
					// discount is stored in tenths and shown with one decimal place: 85 becomes
					// "8.5" and 5 becomes "0.5".
					m_MoneyProducts[i].discountNum.text = (items.discount / 10).ToString() + "." + (items.discount % 10).ToString();
				}
				else
				{
					m_MoneyProducts[i].discount.SetActive(false);
				}
				// Coin slots never show the two-for-one tag.
				m_MoneyProducts[i].twoForOneOffer.SetActive(false);
			}
			else
			{
				m_MoneyProducts[i].button.transform.parent.gameObject.SetActive(false);
			}
		}
		Product[] array = null;
		PayMenuConfig.PayMenuItem_new[] array2 = null;
		array = m_DiamondProducts_SMS;
		array2 = SingletonClass<GameConfig>.Singleton.Pay.diamondItem_new;
		for (int j = 0; j < array.Length; j++)
		{
			if (j < array2.Length)
			{
				array[j].button.transform.parent.gameObject.SetActive(true);
				PayMenuConfig.PayMenuItemData_new items2 = array2[j].items;
				array[j].pic.ChangeSprite(items2.imageID);
				array[j].buttonPrice.text = "PP:" + RegulerNumberExpression(items2.goodsOriginalPrice);
				array[j].price.text = RegulerNumberExpression(items2.goodsValue);
				if (items2.discount > 0)
				{
					array[j].discount.SetActive(true);
					array[j].discountNum.text = (items2.discount / 10).ToString() + "." + (items2.discount % 10).ToString();
				}
				else
				{
					array[j].discount.SetActive(false);
				}
				// Only slots 0 and 1 have first-pay flags; other diamond slots keep whatever
				// two-for-one state they already had.
				if (j == 0)
				{
					array[j].twoForOneOffer.SetActive(SingletonClass<PlayerData2>.Singleton.IsFirstPayFor_6_Diamond);
				}
				else if (j == 1)
				{
					array[j].twoForOneOffer.SetActive(SingletonClass<PlayerData2>.Singleton.IsFirstPayFor_21_Diamond);
				}
			}
			else
			{
				array[j].button.transform.parent.gameObject.SetActive(false);
			}
		}
		MonthCardProduct[] array3 = null;
		PayMenuConfig.PayMenuMonthCardItem[] array4 = null;
		array3 = m_MonthCardProducts_SMS;
		array4 = SingletonClass<GameConfig>.Singleton.Pay.monthCardItem;
		for (int k = 0; k < array3.Length; k++)
		{
			if (k < array4.Length)
			{
				array3[k].button.transform.parent.gameObject.SetActive(true);
				PayMenuConfig.MonthCardData items3 = array4[k].items;
				array3[k].pic.ChangeSprite(items3.imageID);
				array3[k].buttonPrice.text = "PP:" + RegulerNumberExpression(items3.goodsOriginalPrice);
				array3[k].picDailyGet.text = RegulerNumberExpression(items3.goodsValuePerDay);
				array3[k].picNumOfDay.text = RegulerNumberExpression(items3.numOfDay);
				if (items3.discount > 0)
				{
					array3[k].discount.SetActive(true);
					array3[k].discountNum.text = (items3.discount / 10).ToString() + "." + (items3.discount % 10).ToString();
				}
				else
				{
					array3[k].discount.SetActive(false);
				}
				array3[k].twoForOneOffer.SetActive(false);
			}
			else
			{
				array3[k].button.transform.parent.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Formats a number with comma thousands separators. Each pass takes the low three digits,
	/// zero-pads them and prepends them with a comma. num3 records the padding on the last, highest
	/// group, so that padding and the leading comma can be cut off. Trace 1234567: ",567", then
	/// ",234,567", then "1" is padded to give ",001,234,567" with num3 2, and Substring(3) yields
	/// "1,234,567". Zero gives "000" with padding 2 and returns "0".
	/// </summary>
	private static string RegulerNumberExpression(int num)
	{
		int num2 = 1000;
		string text = string.Empty;
		while (true)
		{
			string text2 = (num % num2).ToString();
			int num3 = 0;
			while (text2.Length < 3)
			{
				text2 = "0" + text2;
				num3++;
			}
			text = "," + text2 + text;
			num /= num2;
			if (num == 0)
			{
				return text.Substring(num3 + 1, text.Length - (num3 + 1));
			}
		}
	}

	public void OnClickGift(GameObject giftGo)
	{
		Debuger.Log("Show Gift" + giftGo.name);
		int num = -1;
		// Gifts are matched by object reference, and the index found is used as the GiftName of
		// the pop-out.
		for (int i = 0; i < m_GiftProducts.Length; i++)
		{
			if (giftGo == m_GiftProducts[i])
			{
				num = i;
				break;
			}
		}
		if (num < 0)
		{
			Debuger.LogWarning("Wrong Gift Index");
			return;
		}
		// Tells GiftManager and PlayerRunTimeData which gift is selected before showing the
		// pop-out.
		GiftManager component = SingletonMonoBehaviour<UIMenuUnit>.Singleton.GiftPackage.GetComponent<GiftManager>();
		component.CurPopOut = (GiftName)num;
		SingletonClass<PlayerRunTimeData>.Singleton.CurrentGiftPackageID = num;
		component.ShowGiftPopOut(true);
	}

	public void OnClickMonthCardItem(GameObject button)
	{
		Debuger.Log("click Month card ");
		// The coroutine runs on this component, so deactivating the menu's GameObject stops it.
		StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.CheckCanBuyMonthCard());
	}

	private void OnConfirmNoInternet(bool b)
	{
		UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		UILogicPromptMsg.OnConfirm = null;
	}

	public void OnClickItem(GameObject button)
	{
		int result = 0;
		// The row name is a 1-based config index: a row named "2" reads goldCoinItem_new[1] or
		// diamondItem_new[1]. The page is identified by the name of the row's great-grandparent.
		if (int.TryParse(button.transform.parent.name, out result))
		{
			string name = button.transform.parent.parent.parent.name;
			if (name == "Money")
			{
				PayMenuConfig.PayMenuItemData_new items = SingletonClass<GameConfig>.Singleton.Pay.goldCoinItem_new[result - 1].items;
				// Only coin items priced in diamonds are handled; other price types do nothing
				// here.
				if (items.goodsPriceType == PayMenuConfig.GoodsType.Diamond)
				{
					if (SingletonClass<PlayerData2>.Singleton.Diamond >= items.goodsOriginalPrice)
					{
						// With enough diamonds, the exchange happens locally with no payment
						// request.
						SingletonClass<PlayerData2>.Singleton.Diamond -= items.goodsOriginalPrice;
						SingletonClass<PlayerData2>.Singleton.Coin += items.goodsValue;
					}
					else
					{
						UnityEngine.Debug.Log("Diamond not enough.");
						// Remembers the pending coin amount and item, so OnConfirmDiamondNotEnough
						// and AddMoney can finish the exchange once diamonds are bought.
						m_cachedMoney = items.goodsValue;
						moneyItem = items;
						UILogicPromptMsg.OnConfirm = OnConfirmDiamondNotEnough;
						UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_DIAMOND, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
					}
				}
			}
			else if (name == "Diamond")
			{
				PayMenuConfig.PayMenuItemData_new items2 = SingletonClass<GameConfig>.Singleton.Pay.diamondItem_new[result - 1].items;
				// Diamond purchases go straight to PayCheckManager under the RefreshFirstPayUI
				// message name, which this menu listens for.
				SingletonMonoBehaviour<PayCheckManager>.Singleton.DirectlyBuy("RefreshFirstPayUI", items2);
			}
		}
		else
		{
			UnityEngine.Debug.LogError("Item ID Parsing Error");
		}
	}

	private void OnConfirmDiamondNotEnough(bool isConfirm)
	{
		// The callback is cleared first, so the prompt's answer is handled only once.
		UILogicPromptMsg.OnConfirm = null;
		UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		if (isConfirm)
		{
			// Requests diamonds equal to the coin item's price and names AddMoney as the message;
			// a successful AddMoney credits m_cachedMoney.
			SingletonMonoBehaviour<PayCheckManager>.Singleton.CheckPay("AddMoney", PayMenuConfig.GoodsType.Diamond, moneyItem.goodsOriginalPrice, true);
		}
	}

	private void OnChangePage(GameObject tagBtn)
	{
		if (tagBtn != null)
		{
			// The tag's parent name picks the page; an unknown name or a null tag leaves the
			// stored index unchanged.
			string name = tagBtn.transform.parent.name;
			if (name == "Money")
			{
				SingletonClass<PlayerRunTimeData>.Singleton.m_PayMenuPageIdx = 0;
			}
			else if (name == "Diamond")
			{
				SingletonClass<PlayerRunTimeData>.Singleton.m_PayMenuPageIdx = 1;
			}
			else if (name == "Gift")
			{
				SingletonClass<PlayerRunTimeData>.Singleton.m_PayMenuPageIdx = 2;
			}
		}
		for (int i = 0; i < m_Pages.Length; i++)
		{
			if (i == SingletonClass<PlayerRunTimeData>.Singleton.m_PayMenuPageIdx)
			{
				m_Pages[i].SetActive(true);
				// Sprite 0 marks the selected tag and sprite 1 marks the others.
				m_TagButtons[i].transform.FindChild("Sprite").gameObject.GetComponent<NGUISpriteChange>().ChangeSprite(0);
				if (i == 1)
				{
					// Opening the Diamond page refreshes the month card state. Opening the Gift
					// page re-lays its grid, since gifts may have been shown or hidden.
					RefreshMonthCardInfo();
				}
				else if (i == 2)
				{
					m_GiftMenuGrid.Reposition();
				}
			}
			else
			{
				m_Pages[i].SetActive(false);
				m_TagButtons[i].transform.FindChild("Sprite").gameObject.GetComponent<NGUISpriteChange>().ChangeSprite(1);
			}
		}
	}

	public void ChangePage(int pageIdx)
	{
		// Works like OnChangePage but takes an explicit index; an index that matches no page is
		// still stored, and every page is hidden.
		SingletonClass<PlayerRunTimeData>.Singleton.m_PayMenuPageIdx = pageIdx;
		for (int i = 0; i < m_Pages.Length; i++)
		{
			if (i == pageIdx)
			{
				m_Pages[i].SetActive(true);
				m_TagButtons[i].transform.FindChild("Sprite").gameObject.GetComponent<NGUISpriteChange>().ChangeSprite(0);
				if (i == 1)
				{
					RefreshMonthCardInfo();
				}
				else if (i == 2)
				{
					m_GiftMenuGrid.Reposition();
				}
			}
			else
			{
				m_Pages[i].SetActive(false);
				m_TagButtons[i].transform.FindChild("Sprite").gameObject.GetComponent<NGUISpriteChange>().ChangeSprite(1);
			}
		}
	}

	public void RepositionGiftProduct()
	{
		m_GiftMenuGrid.Reposition();
	}

	/// <summary>
	/// Only the first month card slot is updated. A card that has not yet expired, including one
	/// expiring later today, counts as owned and greys the button.
	/// </summary>
	public void RefreshMonthCardInfo()
	{
		MonthCardProduct[] array = null;
		array = m_MonthCardProducts_SMS;
		TimeSpan timeSpan = SingletonClass<PlayerData2>.Singleton.MonthCardExpireTime - DateTime.Now;
		if (timeSpan.Ticks > 0)
		{
			array[0].button.GetComponentInChildren<NGUISpriteChange>().ChangeSprite(1);
			array[0].button.GetComponent<UIImageButton>().hoverSprite = "Button Grey_00";
			array[0].button.GetComponent<UIImageButton>().normalSprite = "Button Grey_00";
			array[0].button.GetComponent<UIImageButton>().pressedSprite = "Button Grey_00";
			array[0].button.GetComponent<UIImageButton>().disabledSprite = "Button Grey_00";
			array[0].content_Bought.SetActive(true);
			// TimeSpan.Days drops the partial day, so 2 days 5 hours shows "2" and less than a day
			// shows "0".
			array[0].content_Bought.transform.FindChild("Num_numOfDay").GetComponent<UILabel>().text = timeSpan.Days.ToString();
			array[0].content_Unbought.SetActive(false);
		}
		else
		{
			// With no active card, the button gets its normal sprites back, which undoes the
			// greyed look once a card expires.
			array[0].button.GetComponentInChildren<NGUISpriteChange>().ChangeSprite(0);
			array[0].button.GetComponent<UIImageButton>().hoverSprite = "Button_01";
			array[0].button.GetComponent<UIImageButton>().normalSprite = "Button_01";
			array[0].button.GetComponent<UIImageButton>().pressedSprite = "Button_02";
			array[0].button.GetComponent<UIImageButton>().disabledSprite = "Button_01";
			array[0].content_Unbought.SetActive(true);
			array[0].content_Bought.SetActive(false);
		}
	}
}
