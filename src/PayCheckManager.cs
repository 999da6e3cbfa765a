// The game's purchase gateway (missing from src), written from its callers: CheckPay spends coins
// or diamonds when the balance is enough, else offers the shop; DirectlyBuy buys a real-money
// product through PayService.SMSPay and waits for CurPayResult. Both end with
// Messenger.Broadcast<bool>(event, result).
using System.Collections;
using UnityEngine;

public class PayCheckManager : SingletonMonoBehaviour<PayCheckManager>
{
	/// <summary>
	/// Goods bought with money for the first time are multiplied by this (the two-for-one offer).
	/// </summary>
	public int ScaleForFirstPay = 2;

	// The CheckPay that waits for the player's answer to the top-up offer.
	private string m_event = string.Empty;
	private PayMenuConfig.GoodsType m_type = PayMenuConfig.GoodsType.None;
	private int m_cost;
	private bool m_spend;

	/// <summary>
	/// Pays cost in coins or diamonds. With spend set the cost is taken here; without it the
	/// listener of evt takes it. When the balance is short a prompt offers the shop: diamonds are
	/// topped up with money and the payment is then completed; coins open the shop's coin page.
	/// The last flag is passed false by every caller and has no effect.
	/// </summary>
	public void CheckPay(string evt, PayMenuConfig.GoodsType type, int cost, bool spend = false, bool unused = false)
	{
		if (Pay(type, cost, spend))
		{
			Messenger.Broadcast<bool>(evt, true);
			return;
		}
		if (type != PayMenuConfig.GoodsType.GoldCoin && type != PayMenuConfig.GoodsType.Diamond)
		{
			Messenger.Broadcast<bool>(evt, false);
			return;
		}
		m_event = evt;
		m_type = type;
		m_cost = cost;
		m_spend = spend;
		UILogicPromptMsg.OnConfirm = OnConfirmShop;
		UIProxy.Inst.Msg_ShowMsg(true, type == PayMenuConfig.GoodsType.GoldCoin ? UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH : UILogicPromptMsg.PromptMsg.MSG_DIAMOND_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
	}

	/// <summary>
	/// Buys the product of this name (a PayService SKU name) with money; the listener of evt
	/// grants the goods.
	/// </summary>
	public void DirectlyBuy(string evt, string productName)
	{
		StartCoroutine(BuyProc(evt, productName, null));
	}

	/// <summary>
	/// Buys a diamond pack of the shop with money and grants its diamonds, doubled on the first
	/// purchase of that pack.
	/// </summary>
	public void DirectlyBuy(string evt, PayMenuConfig.PayMenuItemData_new item)
	{
		StartCoroutine(BuyProc(evt, item.goodsName, item));
	}

	private bool Pay(PayMenuConfig.GoodsType type, int cost, bool spend)
	{
		PlayerData2 player = SingletonClass<PlayerData2>.Singleton;
		if (type == PayMenuConfig.GoodsType.GoldCoin && player.Coin >= cost)
		{
			if (spend)
			{
				player.Coin -= cost;
				player.Save();
			}
			return true;
		}
		if (type == PayMenuConfig.GoodsType.Diamond && player.Diamond >= cost)
		{
			if (spend)
			{
				player.Diamond -= cost;
				player.Save();
			}
			return true;
		}
		return false;
	}

	private void OnConfirmShop(bool isConfirm)
	{
		UILogicPromptMsg.OnConfirm = null;
		UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		string evt = m_event;
		m_event = string.Empty;
		if (isConfirm && m_type == PayMenuConfig.GoodsType.Diamond)
		{
			StartCoroutine(BuyProc(evt, null, DiamondPackFor(m_cost - SingletonClass<PlayerData2>.Singleton.Diamond)));
			return;
		}
		if (isConfirm && SingletonMonoBehaviour<MenuCore>.Singleton != null)
		{
			// Coins are bought with diamonds in the shop, which is opened on its coin page.
			if (SingletonMonoBehaviour<MenuCore>.Singleton.MenuState != MenuCore.State.CashShopGoldCoin &&
				SingletonMonoBehaviour<MenuCore>.Singleton.MenuState != MenuCore.State.CashShopDiamond)
			{
				SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.CashShopGoldCoin, 0.1f, false);
			}
			else
			{
				UIProxy.Inst.Pay_ChangePage(0);
			}
		}
		Messenger.Broadcast<bool>(evt, false);
	}

	/// <summary>
	/// The first diamond pack of the shop that covers the shortfall, else the largest one.
	/// </summary>
	private PayMenuConfig.PayMenuItemData_new DiamondPackFor(int shortfall)
	{
		PayMenuConfig.PayMenuItem_new[] packs = SingletonClass<GameConfig>.Singleton.Pay.diamondItem_new;
		foreach (PayMenuConfig.PayMenuItem_new pack in packs)
		{
			if (pack.items.goodsValue >= shortfall)
			{
				return pack.items;
			}
		}
		return packs[packs.Length - 1].items;
	}

	/// <summary>
	/// Pays productName (or the pack's goodsName) through PayService and waits for its result. A
	/// pack's diamonds are granted here. A null productName means the pack tops up the CheckPay
	/// that evt belongs to, which is then completed.
	/// </summary>
	private IEnumerator BuyProc(string evt, string productName, PayMenuConfig.PayMenuItemData_new pack)
	{
		bool isTopUp = productName == null;
		PayService payService = SingletonMonoBehaviour<PayService>.Singleton;
		bool result = false;
		if (payService != null)
		{
			payService.SMSPay(isTopUp ? pack.goodsName : productName);
			while (payService.CurPayResult == PayService.PayResult.WAIT)
			{
				yield return null;
			}
			result = payService.CurPayResult == PayService.PayResult.SUCCESS;
		}
		if (result && pack != null)
		{
			AddDiamond(pack.goodsValue);
		}
		if (isTopUp)
		{
			result = result && Pay(PayMenuConfig.GoodsType.Diamond, m_cost, m_spend);
		}
		Messenger.Broadcast<bool>(evt, result);
	}

	private void AddDiamond(int num)
	{
		PlayerData2 player = SingletonClass<PlayerData2>.Singleton;
		bool isFirstPay = false;
		switch (num)
		{
			case 6:		isFirstPay = player.IsFirstPayFor_6_Diamond;	player.IsFirstPayFor_6_Diamond = false;		break;
			case 21:	isFirstPay = player.IsFirstPayFor_21_Diamond;	player.IsFirstPayFor_21_Diamond = false;	break;
			case 60:	isFirstPay = player.IsFirstPayFor_60_Diamond;	player.IsFirstPayFor_60_Diamond = false;	break;
			case 122:	isFirstPay = player.IsFirstPayFor_122_Diamond;	player.IsFirstPayFor_122_Diamond = false;	break;
			case 220:	isFirstPay = player.IsFirstPayFor_220_Diamond;	player.IsFirstPayFor_220_Diamond = false;	break;
		}
		if (isFirstPay)
		{
			num *= ScaleForFirstPay;
			SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondGainFromFirstPay(num);
		}
		else
		{
			SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondGainFromPay(num);
		}
		player.Diamond += num;
		player.Save();
	}
}
