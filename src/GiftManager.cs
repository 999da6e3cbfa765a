/*
 * Chooses which gift package to advertise as the menu banner and which to pop up, and shows or
 * hides their UI as the menu changes state. Start loads the package config and runs CheckGift.
 * CheckGift can also be triggered by the "CheckGift" message; it rebuilds the eligible list,
 * chooses CurBanner and pushes the ordering to the top menu. Update acts only when the menu state
 * changes or CheckGift has just run, and then turns the banner and popup UI on or off. The
 * giftBanner, giftPopOut and config arrays are all indexed by a GiftName's integer value, so their
 * order must follow the enum.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftManager : MonoBehaviour
{
	/// <summary>
	/// Set by CheckGift so that the next Update re-applies banner and popup visibility even when
	/// the menu state has not changed.
	/// </summary>
	private bool m_Update = false;
	[SerializeField]
	private GiftPackage[] giftBanner;
	[SerializeField]
	private GiftPackage[] giftPopOut;

	public GiftName CurBanner
	{
		get
		{
			return m_curBanner;
		}
		set
		{
			m_curBanner = value;
			// Mirrors the selection into the runtime data as an integer id; NONE is written
			// through as well.
			SingletonClass<PlayerRunTimeData>.Singleton.CurrentGiftPackageID = (int)m_curBanner;
		}
	}

	public GiftName CurPopOut
	{
		get
		{
			return m_curPopOut;
		}
		set
		{
			m_curPopOut = value;
			// The config array is indexed by the enum value, so CurPopOut must match a package's
			// position. A package with no given cars leaves GoStoryBuyCar unchanged.
			if (m_curPopOut != GiftName.NONE && m_giftPackages[(int)CurPopOut].m_GivenCarID.Length>0)
			{
				SingletonClass<PlayerRunTimeData>.Singleton.GoStoryBuyCar = m_giftPackages[(int)CurPopOut].m_GivenCarID[0];
			}
		}
	}

	[System.Serializable]
	public class GiftPackage
	{
		public GameObject gift;
		public GiftName giftType;
	}
	#region private variable
	/// <summary>
	/// Loaded in Start from GameConfig. CheckGift and the CurPopOut setter both index it, so
	/// neither works before Start has run.
	/// </summary>
	private GiftPackageConfig.PackageConfig[] m_giftPackages;
	/// <summary>
	/// Scratch slot that CheckGift's loops reuse for the package being examined; it carries no
	/// meaning between calls.
	/// </summary>
	private GiftPackageConfig.PackageConfig m_giftPackage;
	private System.DateTime m_DefaultGiftEndTime = new System.DateTime(9999, 12, 31, 23, 59, 59);
	/// <summary>
	/// Rebuilt on each CheckGift: TOOLGIFT and MONTHCARD always, then every package that still has
	/// a car not yet enabled. An entry can appear twice if TOOLGIFT or MONTHCARD also has such a
	/// car.
	/// </summary>
	private List<GiftName> m_bannersForShow = new List<GiftName>();
	private GiftName m_curBanner = GiftName.NONE;
	private GiftName m_curPopOut = GiftName.NONE;
	/// <summary>
	/// Last menu state seen by Update; it starts as Non, so the first real state counts as a
	/// change.
	/// </summary>
	private MenuCore.State preGameState = MenuCore.State.Non;
	#endregion

	void Start()
	{
		m_giftPackages = SingletonClass<GameConfig>.Singleton.GiftPackage.m_Packages;
		// Must run after m_giftPackages is assigned, since CheckGift indexes it.
		CheckGift();
	}

	void Update()
	{
		// Nothing is shown while the menu UI is missing or the story teller window is open. The
		// state snapshot is not updated here, so the change is still handled once these clear.
		if (SingletonMonoBehaviour<UIMenuUnit>.Singleton == null ||
			SingletonMonoBehaviour<MenuCore>.Singleton == null ||
			SingletonMonoBehaviour<UIGeneralUnit>.Singleton.StoryTellerWindow.activeSelf)
		{
			return;
		}

		// Edge-triggered: the rest of Update runs once per state change or CheckGift call, not
		// every frame.
		if (preGameState != SingletonMonoBehaviour<MenuCore>.Singleton.MenuState || m_Update)
		{
			preGameState = SingletonMonoBehaviour<MenuCore>.Singleton.MenuState;
			m_Update = false;
		}
		else return;

		if (SingletonMonoBehaviour<MenuCore>.Singleton.MenuState == MenuCore.State.StoryArea ||
			SingletonMonoBehaviour<MenuCore>.Singleton.MenuState == MenuCore.State.MainMenu)
		{
			ShowGiftBanner(true);
		}
		else if (SingletonMonoBehaviour<MenuCore>.Singleton.MenuState == MenuCore.State.PlazaCar ||
				 SingletonMonoBehaviour<MenuCore>.Singleton.MenuState == MenuCore.State.StoryPlazaCar ||
				 SingletonMonoBehaviour<MenuCore>.Singleton.MenuState == MenuCore.State.RacePlazaCar)
		{
			// The popup's name is saved as LastGiftName before showing, so the next CheckGift
			// keeps it as the banner while it stays eligible, unless the FRESHMAN rule applies.
			if (CurPopOut != GiftName.NONE)
			{
				SingletonClass<PlayerData2>.Singleton.LastGiftName = CurPopOut;
				SingletonClass<PlayerData2>.Singleton.Save();
				ShowGiftPopOut(true);
			}				
			ShowGiftBanner(false);
			

		}
		else
		{
			ShowGiftBanner(false);
			ShowGiftPopOut(false);
		}
	}
	void OnEnable()
	{
		Messenger.AddListener("CheckGift", CheckGift);
		Messenger.AddListener<bool>("AddSupperEnhancePack", AddSupperEnhancePack);
	}

	void OnDisable()
	{
		Messenger.RemoveListener("CheckGift", CheckGift);
		Messenger.RemoveListener<bool>("AddSupperEnhancePack", AddSupperEnhancePack);
	}

	public void ShowGiftBanner(bool enable)
	{
		// Every visible banner first loses its prompt tips and button handlers, so afterwards only
		// CurBanner has them switched on by this call.
		for (int i = 0; i < giftBanner.Length; ++i)
		{
			if (giftBanner[i].gift.activeSelf)
			{
				giftBanner[i].gift.GetComponent<UILogicGiftBanner>().ShowGiftPromptTips(false, i);
				giftBanner[i].gift.GetComponent<UILogicGiftBanner>().RegistAllButtons(false);
			}
		}

		// With NONE selected, enabling only clears the existing banners.
		if (enable && CurBanner != GiftName.NONE)
		{
			giftBanner[(int)CurBanner].gift.GetComponent<UILogicGiftBanner>().ShowGiftPromptTips(enable, (int)CurBanner);
			giftBanner[(int)CurBanner].gift.GetComponent<UILogicGiftBanner>().RegistAllButtons(true);
            SingletonMonoBehaviour<UIMenuUnit>.Singleton.NormalTips.SetActive(false);
		}
	}

    private void OnConfirmBuySEP(bool isConfirm)
    {
        // Clears the handler and closes the prompt before acting, so the callback runs once per
        // prompt.
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (isConfirm)
        {
            SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
            // The same key names the message handled by AddSupperEnhancePack in this component.
            SingletonMonoBehaviour<PayCheckManager>.Singleton.DirectlyBuy("AddSupperEnhancePack", "超级强化包");
        }
        // Cleared whether or not the player confirmed, so Update does not raise the prompt again
        // on the next plaza visit.
        CurPopOut = GiftName.NONE;
    }

	public void ShowGiftPopOut(bool enable)
	{
        // TOOLGIFT is tested before enable, so any call while it is pending opens the purchase
        // prompt and returns.
        if (CurPopOut == GiftName.TOOLGIFT)
        {
            UILogicPromptMsg.OnConfirm = OnConfirmBuySEP;
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_GET_ENHANCE_ITEMS, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            return;
        }

		// A popup is shown only for a package that CheckGift found eligible; otherwise every
		// visible popup is told to match enable.
		if (enable && m_bannersForShow.Contains(CurPopOut))
		{
			// The index is captured first because CurPopOut is reset to NONE below and the
			// recorder still needs it.
			int popOutIndex = (int)CurPopOut;
			giftPopOut[(int)CurPopOut].gift.GetComponent<UILogicGiftPopup>().ShowGiftMenu(enable, (int)CurPopOut);
			giftPopOut[(int)CurPopOut].gift.GetComponent<UILogicGiftPopup>().RegistAllButtons();
			SingletonMonoBehaviour<UIMenuUnit>.Singleton.NormalTips.SetActive(false);
			// Resetting makes each assignment of CurPopOut produce a single popup.
			CurPopOut = GiftName.NONE;
			SingletonClass<GamePlayRecorder>.Singleton.RecorGiftPopupTimes(popOutIndex, 2);
		}
		else
		{
			for (int i = 0; i < giftPopOut.Length; ++i)
			{
				if (giftPopOut[i].gift != null && giftPopOut[i].gift.activeSelf)
				{
					giftPopOut[i].gift.GetComponent<UILogicGiftPopup>().ShowGiftMenu(enable, i);
				}							
			}
		}
	}

	public void SetPopOutGiftTime(int H, int M, int S)
	{
		// Forwards the countdown to every popup, visible or not, so each entry needs a gift object
		// carrying a UILogicGiftPopup.
		foreach (GiftPackage pkg in giftPopOut)
		{
			pkg.gift.GetComponent<UILogicGiftPopup>().SetTime(H, M, S);
		}
	}

	public void SetBannerGiftTime(int H, int M, int S)
	{
		foreach (GiftPackage pkg in giftBanner)
		{
			pkg.gift.GetComponent<UILogicGiftBanner>().SetTime(H, M, S);
		}
	}

	public bool IsGiftPopOut()
	{
		// An inactive manager reports no popup even if popup objects are still active.
		if (!gameObject.activeSelf)
			return false;
		for (int i = 0; i < giftPopOut.Length; ++i)
		{
			if (giftPopOut[i].gift != null && giftPopOut[i].gift.activeSelf)
			{
				return true;
			}		
		}	
		return false;
	}
	public void BuyGift()
	{
		// Only the first active popup is bought; -1 means none is visible, and then nothing
		// happens.
		int IndexPopOut = -1;
		for (int i = 0; i < giftPopOut.Length; ++i)
		{
			if (giftPopOut[i].gift != null && giftPopOut[i].gift.activeSelf)
			{
				IndexPopOut = i;
				break;
			}
		}
		if (IndexPopOut >= 0 && giftPopOut[IndexPopOut] != null)
		{
			UILogicGiftPopup pop = giftPopOut[IndexPopOut].gift.GetComponent<UILogicGiftPopup>();
			pop.Buy(null);
		}
	}
	public bool enable()
	{
		// True only when this manager is active and at least one banner or popup object is active.
		if (!gameObject.activeSelf)
			return false;
		for (int i = 0; i < giftBanner.Length; ++i)
		{
			if (giftBanner[i].gift.activeSelf)
			{
				return true;
			}
		}
		for (int i = 0; i < giftPopOut.Length; ++i)
		{
			if (giftPopOut[i].gift != null && giftPopOut[i].gift.activeSelf)
			{
				return true;
			}
		}
		return false;
	}

	public void Init()
	{
		// Hides the UI first, then clears the selections; setting CurPopOut to NONE does not touch
		// GoStoryBuyCar.
		ShowGiftPopOut(false);
		ShowGiftBanner(false);
		CurBanner = GiftName.NONE;
		CurPopOut = GiftName.NONE;
	}

	public void CheckGift()
	{
		// The eligible list is rebuilt from scratch on each call, but the selection below starts
		// from the current CurBanner, which is not reset here.
		m_bannersForShow.Clear();
		m_bannersForShow.Add(GiftName.TOOLGIFT);
		m_bannersForShow.Add(GiftName.MONTHCARD);

		for (int i = 0; i < m_giftPackages.Length; i++)
		{
			m_giftPackage = m_giftPackages[i];
			// The break adds a package once, on its first car whose motor status is not Enable.
			for (int j = 0; j < m_giftPackage.m_GivenCarID.Length; j++)
			{
				if (SingletonClass<PlayerData2>.Singleton.Motors[m_giftPackage.m_GivenCarID[j]].Status != PlayerMotor.State.Enable)
				{
					m_bannersForShow.Add(m_giftPackage.m_giftName);
					break;
				}
			}
		}

		// First rule: when IsNeverNoviceGuide_Menu is set and FRESHMAN is eligible, FRESHMAN is
		// chosen and stored as LastGiftName. Second rule: keep the last gift if it is still
		// eligible.
		if (SingletonClass<PlayerData2>.Singleton.IsNeverNoviceGuide_Menu && m_bannersForShow.Contains(GiftName.FRESHMAN))
		{
			CurBanner = GiftName.FRESHMAN;
			SingletonClass<PlayerData2>.Singleton.LastGiftName = CurBanner;
		}
		else if (m_bannersForShow.Contains(SingletonClass<PlayerData2>.Singleton.LastGiftName))
		{
			CurBanner = SingletonClass<PlayerData2>.Singleton.LastGiftName;
		}
		else
		{
			// Otherwise the first eligible entry is taken if nothing is selected. A later entry
			// replaces it when the player's TotalStar meets that entry's star constraint and its
			// m_priority value is lower. Example: TOOLGIFT with priority 3 is taken first, then
			// MONTHCARD with priority 1 and its constraint met replaces it.
			for (int i = 0; i < m_bannersForShow.Count; i++)
			{
				m_giftPackage = m_giftPackages[(int)m_bannersForShow[i]];
				if (CurBanner == GiftName.NONE)
				{
					CurBanner = m_bannersForShow[i];
				}
				else if (SingletonClass<PlayerData2>.Singleton.TotalStar >= m_giftPackage.m_ConstraintStarNum && m_giftPackages[(int)CurBanner].m_priority > m_giftPackage.m_priority)
				{
					CurBanner = m_bannersForShow[i];
				}
			}
		}

		// Every configured package gets a top menu slot. Ineligible ones are hidden with 999, and
		// eligible ones get their enum value plus 5. TOOLGIFT passes true in the last argument
		// while its first pay is still available.
		for (int i = 0; i < m_giftPackages.Length; i++)
		{
			m_giftPackage = m_giftPackages[i];
			if (!m_bannersForShow.Contains(m_giftPackage.m_giftName))
			{
				UIProxy.Inst.Pay_SetGiftTopMenuUIPriority(false,m_giftPackage.m_giftName, 999, false, false);
				continue;
			}
			else if (m_giftPackage.m_giftName == GiftName.TOOLGIFT && SingletonClass<PlayerData2>.Singleton.IsFirstPayFor_SuperEnhancePackage)
			{
                UIProxy.Inst.Pay_SetGiftTopMenuUIPriority(true,m_giftPackage.m_giftName, (int)m_giftPackage.m_giftName + 5,false,true);
				continue;
			}
			UIProxy.Inst.Pay_SetGiftTopMenuUIPriority(true,m_giftPackage.m_giftName, (int)m_giftPackage.m_giftName + 5, false, false);
		}

		if (CurBanner != GiftName.NONE)
        {
			// The current banner is then moved to priority 0, overriding its entry from the loop;
			// the fourth argument is true for any banner except TOOLGIFT.
			UIProxy.Inst.Pay_SetGiftTopMenuUIPriority(true,CurBanner, 0,CurBanner != GiftName.TOOLGIFT, false);
		}

		UIProxy.Inst.Pay_RepositionGiftProduct();

		// Forces the next Update to refresh the visible banner with the new CurBanner.
		m_Update = true;
	}

	void AddSupperEnhancePack(bool isSuccessPay)
	{
		// A failed payment changes nothing.
		if (isSuccessPay)
		{
			bool isFirstGota = false;
			// The amount per item comes from SMSPay entry 6. The first pay multiplies it by
			// ScaleForFirstPay and clears the flag, so the bonus applies once. Example: 5 with a
			// scale of 2 gives 10 of each item.
			int Num = SingletonClass<GameConfig>.Singleton.SMSPay.m_items[6].m_addNum;
			if (SingletonClass<PlayerData2>.Singleton.IsFirstPayFor_SuperEnhancePackage)
			{
				Num *= SingletonMonoBehaviour<PayCheckManager>.Singleton.ScaleForFirstPay;
				isFirstGota = true;
				SingletonClass<PlayerData2>.Singleton.IsFirstPayFor_SuperEnhancePackage = false;
			}
			// The same amount goes to all four item counters, and the recorder gets one call per
			// item, using the first-pay or the regular record method.
			SingletonClass<PlayerData2>.Singleton.Item.StartAccelerationNum += Num;
			SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhancedNum += Num;
			SingletonClass<PlayerData2>.Singleton.Item.BoostEnhancedNum += Num;
			SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCoverNum += Num;
			if (isFirstGota)
			{
				SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromFirstPay(0, Num);
				SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromFirstPay(1, Num);
				SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromFirstPay(3, Num);
				SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromFirstPay(4, Num);
			}
			else
			{
				SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromPay(0, Num);
				SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromPay(1, Num);
				SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromPay(3, Num);
				SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromPay(4, Num);
			}
			// Counts the purchase and saves before any prompt, so the grant is stored even if the
			// prompt is never confirmed.
			SingletonClass<PlayerData2>.Singleton.Purchased.DiamondItem[0]++;
			SingletonClass<PlayerData2>.Singleton.Save();

			if (isFirstGota)
			{
                UILogicPromptMsg.OnConfirm = ConfirmFirstPayInfo;
                UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_FIRST_DOUBLE_ITEM, Num.ToString(), string.Empty, string.Empty, string.Empty, string.Empty);
				// After the first pay, TOOLGIFT is given priority 10 with its first-pay flag
				// false.
				UIProxy.Inst.Pay_SetGiftTopMenuUIPriority(true, GiftName.TOOLGIFT, 10, false, false);
			}
		}
	}
    void ConfirmFirstPayInfo(bool isConfirm)
    {
        // Plays the button sound whatever isConfirm is, then closes the prompt and clears the
        // handler.
        SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        UILogicPromptMsg.OnConfirm = null;
    }
}
