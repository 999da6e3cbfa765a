/*
 * Runs the main menu and a queue of one-time pop-ups. Each frame, Update refreshes the money-stage
 * tip. While MainMenuPopOutState is NONE, it assigns the first pending pop-up in a fixed priority
 * order, and the property setter then shows or starts it. Handlers that finish a pop-up set the
 * state back to NONE so the next frame picks the next one, while END stops the search. Menu
 * messages subscribed in Start route to MenuCore states, and BuyEntry starts a story stage after a
 * successful purchase.
 */
using System;
using System.Collections;
using UnityEngine;

public class MainMenu : MonoBehaviour
{
	/// <summary>
	/// The current pop-up. Update chooses a new one only while this equals NONE.
	/// </summary>
	private MainMenuPopOutStates m_MainMenuPopOutState;

	private bool m_hasShowAnnouncement = true;

	private bool m_UnSetGlobalRaceTip = true;

	public MainMenuPopOutStates MainMenuPopOutState
	{
		get
		{
			return m_MainMenuPopOutState;
		}
		set
		{
			// The setter has no equality check, so assigning runs the action even when the value
			// is unchanged. Setting ANNOUNCEMENT twice, for example, starts two coroutines.
			m_MainMenuPopOutState = value;
			switch (m_MainMenuPopOutState)
			{
			case MainMenuPopOutStates.SNYCPLAYERDATA:
				SingletonClass<PlayerData2>.Singleton.first_time = false;
				break;
			case MainMenuPopOutStates.COMPENSATEDIMONDS:
				UILogicPromptMsg.OnConfirm = GetCompensate;
				UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_GET_VISION_COMPENSATE, SingletonClass<PlayerData2>.Singleton.CompensateDimondsNum.ToString(), string.Empty, string.Empty, string.Empty, string.Empty);
				break;
			// LOGINREWARD shows nothing here and stays set until some caller, such as the
			// SwichToPopOutStateNone message, resets it to NONE.
			case MainMenuPopOutStates.LOGINREWARD:
				break;
			case MainMenuPopOutStates.GETRENTTICKET:
				GetRentTicket();
				break;
			case MainMenuPopOutStates.GIFTPACKAGE:
				ShowGiftPackage();
				break;
			case MainMenuPopOutStates.ANNOUNCEMENT:
				m_hasShowAnnouncement = true;
				StartCoroutine(ShowAnnouncementConnect());
				break;
			case MainMenuPopOutStates.NOVICEGUIDE:
				SingletonClass<NoviceGuideManager>.Singleton.NoviceGuideEnable = true;
				break;
			}
		}
	}

	private void Start()
	{
		// These listeners live from Start to OnDestroy, unlike the panel contents, which are
		// refreshed in each OnEnable.
		Messenger.AddListener<UILogicMainMenu.State>("MainMenuSelected", MainMenuSelected);
		Messenger.AddListener("Novice_Menu_GotoPlaza", Novice_Menu_GotoPlaza);
		Messenger.AddListener("Novice_Menu_GotoCareer", Novice_Menu_GotoCareer);
		Messenger.AddListener("SwichToPopOutStateNone", SwichToPopOutStateNone);
		Messenger.AddListener<bool>("BuyEntry", BuyEntry);
		Messenger.Broadcast("Novice_Menu_SetCanShowNextScene", true);
		UIProxy.Inst.MAINMENU_ShowGlobalRaceTip(false);
	}

	private void SwichToPopOutStateNone()
	{
		MainMenuPopOutState = MainMenuPopOutStates.NONE;
	}

	private void Novice_Menu_GotoPlaza()
	{
		SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.PlazaCar, 0f, false);
	}

	private void Novice_Menu_GotoCareer()
	{
		MainMenuSelected(UILogicMainMenu.State.Story);
	}

	private void ConfirmFirstPayInfo(bool isConfirm)
	{
		UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		UILogicPromptMsg.OnConfirm = null;
	}

	private void MainMenuSelected(UILogicMainMenu.State state)
	{
		SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
		switch (state)
		{
		// Online does nothing. Each other listed entry moves MenuCore to a matching state, passing
		// 0.2 or 0.1 as the float argument.
		case UILogicMainMenu.State.Online:
			break;
		case UILogicMainMenu.State.Plaza:
			SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.PlazaCar, 0.2f, false);
			break;
		case UILogicMainMenu.State.Race:
			SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.Race, 0.2f, false);
			break;
		case UILogicMainMenu.State.Story:
			SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.StoryArea, 0.2f, false);
			break;
		case UILogicMainMenu.State.Mission:
			SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.QuestMenu, 0.1f, false);
			break;
		case UILogicMainMenu.State.Option:
			SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.SettingPage, 0.1f, false);
			break;
		case UILogicMainMenu.State.PayMenuTwoForOneOffer:
			SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.CashShopDiamond, 0.1f, false);
			Debuger.Log("Show 3 times pay");
			break;
		case UILogicMainMenu.State.PlazaRider:
			SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.PlazaRider, 0.1f, false);
			break;
		case UILogicMainMenu.State.None:
		default:
			break;
		}
	}

	private void ConfirmFirstDouble(bool isConfirm)
	{
		UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		UILogicPromptMsg.OnConfirm = null;
		if (isConfirm)
		{
			SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
			SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.CashShopDiamond, 0.1f, false);
		}
	}

	private void Update()
	{
		// The money-stage tip is refreshed every frame, before the pop-up check.
		bool enable = SingletonClass<PlayerRunTimeData>.Singleton.CheckMoneyStageCD(1);
		UIProxy.Inst.MAINMENU_ShowMoneyStageTip(enable);
		// Only one pop-up is handled at a time, and the first true condition below wins.
		// Compensation therefore outranks the login reward, which outranks the rent ticket, and so
		// on down the chain.
		if (MainMenuPopOutState != MainMenuPopOutStates.NONE)
		{
			return;
		}
		if (SingletonClass<PlayerData2>.Singleton.CompensateDimonds)
		{
			MainMenuPopOutState = MainMenuPopOutStates.COMPENSATEDIMONDS;
		}
		else if (!SingletonClass<PlayerRunTimeData>.Singleton.m_hasMainMenuLoginRewardShown && SingletonMonoBehaviour<DailyReward>.Singleton.CheckNewReward())
		{
			SingletonClass<PlayerRunTimeData>.Singleton.m_hasMainMenuLoginRewardShown = true;
			MainMenuPopOutState = MainMenuPopOutStates.LOGINREWARD;
		}
		else if (SingletonMonoBehaviour<DailyReward>.Singleton.CanGetRentTicket)
		{
			MainMenuPopOutState = MainMenuPopOutStates.GETRENTTICKET;
		}
		else if (!SingletonClass<PlayerRunTimeData>.Singleton.m_hasMainMenuGiftPackageShown)
		{
			SingletonClass<PlayerRunTimeData>.Singleton.m_hasMainMenuGiftPackageShown = true;
			MainMenuPopOutState = MainMenuPopOutStates.GIFTPACKAGE;
		}
		else if (SingletonClass<PlayerData2>.Singleton.IsNeverNoviceGuide_Menu)
		{
			Debuger.Log("---------------------------------------------------------------------------------------");
			// Adds the menu tutorial component only if it is absent, then ends the pop-up search.
			if (base.gameObject.GetComponent<Novice_Menu>() == null)
			{
				base.gameObject.AddComponent<Novice_Menu>();
			}
			MainMenuPopOutState = MainMenuPopOutStates.END;
		}
		else if (!m_hasShowAnnouncement && SingletonClass<PlayerData2>.Singleton.TotalStar > 0)
		{
			MainMenuPopOutState = MainMenuPopOutStates.ANNOUNCEMENT;
		}
		else if ((DateTime.Now - SingletonClass<PlayerData2>.Singleton.MonthCardRequestTime).TotalDays >= 1.0)
		{
			StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.getMonthCardReward());
			MainMenuPopOutState = MainMenuPopOutStates.END;
		}
		else
		{
			MainMenuPopOutState = MainMenuPopOutStates.END;
		}
	}

	/// <summary>
	/// Ignores its argument. It adds the compensation amount to diamonds and records it, then
	/// clears the flag and amount before saving, so Update does not pick COMPENSATEDIMONDS again.
	/// </summary>
	private void GetCompensate(bool enable)
	{
		UILogicPromptMsg.OnConfirm = null;
		UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		SingletonClass<PlayerData2>.Singleton.Diamond += SingletonClass<PlayerData2>.Singleton.CompensateDimondsNum;
		SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondGainFromGlobalContest(SingletonClass<PlayerData2>.Singleton.CompensateDimondsNum);
		SingletonClass<PlayerData2>.Singleton.CompensateDimonds = false;
		SingletonClass<PlayerData2>.Singleton.CompensateDimondsNum = 0;
		SingletonClass<PlayerData2>.Singleton.Save();
		MainMenuPopOutState = MainMenuPopOutStates.NONE;
	}

	private void OnEnable()
	{
		SingletonMonoBehaviour<UIMenuUnit>.Singleton.MainMenu.SetActive(true);
		UIProxy.Inst.MAINMENU_SetTwoForOneOfferActive(true);
		UIProxy.Inst.MAINMENU_Init();
		UIProxy.Inst.MAINMENU_Show();
		UIProxy.Inst.MAINMENU_SetQusetNewRewardActive(SingletonClass<PlayerData2>.Singleton.Quest.NewReward);
		// A random roll from 0 to 99 is reduced modulo the total tip count. With 7 tips, a roll of
		// 45 gives index 3.
		int idx = UnityEngine.Random.Range(0, 100) % (SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length + SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.gameTips.Length + SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.payTips.Length);
		UIProxy.Inst.MAINMENU_ShowTips(idx);
		// Overrides the true set at the start, so the offer stays visible only while either
		// first-pay flag is set.
		UIProxy.Inst.MAINMENU_SetTwoForOneOfferActive(SingletonClass<PlayerData2>.Singleton.IsFirstPayFor_6_Diamond || SingletonClass<PlayerData2>.Singleton.IsFirstPayFor_21_Diamond);
	}

	private void OnDisable()
	{
		// Unity's bool conversion guards against the UI singleton being missing or destroyed.
		if ((bool)SingletonMonoBehaviour<UIMenuUnit>.Singleton)
		{
			SingletonMonoBehaviour<UIMenuUnit>.Singleton.MainMenu.SetActive(false);
		}
	}

	private void OnDestroy()
	{
		Messenger.RemoveListener<UILogicMainMenu.State>("MainMenuSelected", MainMenuSelected);
		Messenger.RemoveListener("Novice_Menu_GotoPlaza", Novice_Menu_GotoPlaza);
		Messenger.RemoveListener("Novice_Menu_GotoCareer", Novice_Menu_GotoCareer);
		Messenger.RemoveListener("SwichToPopOutStateNone", SwichToPopOutStateNone);
		Messenger.RemoveListener<bool>("BuyEntry", BuyEntry);
	}

	private void BuyEntry(bool isSuccessfull)
	{
		if (isSuccessfull)
		{
			// Selects story stage 1 in each place that tracks it and sets that story's cooldown
			// end time to now. It then moves the menu to the stage note.
			SRConfig.getInstance().CurModeType = Common.GameModeType.Story;
			SRConfig.getInstance().CurPlayMode = Common.PlayMode.Story;
			SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode = 0;
			SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex = 1;
			SingletonClass<PlayerData2>.Singleton.Storys[1].m_tillTheEndOfCDTime = DateTime.Now;
			SRConfig.getInstance().CurStage = SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex;
			SingletonClass<GameConfig>.Singleton.Story.selectedStage = SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex;
			SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.StoryNote, 0f, false);
			SingletonClass<PlayerData2>.Singleton.Save();
		}
	}

	/// <summary>
	/// Shows the ticket prompt and registers the bool overload below as its confirm handler.
	/// </summary>
	private void GetRentTicket()
	{
		UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_GET_RENT_TICKET, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		UILogicPromptMsg.OnConfirm = GetRentTicket;
	}

	/// <summary>
	/// Grants one ticket whatever the argument is, saves, closes the prompt and returns to NONE for
	/// the next pop-up.
	/// </summary>
	private void GetRentTicket(bool conform)
	{
		UILogicPromptMsg.OnConfirm = null;
		SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
		SingletonClass<GamePlayRecorder>.Singleton.RecordTicketGainFromDailyLoginEveryday(1);
		SingletonClass<PlayerData2>.Singleton.RentMotorTicket++;
		SingletonClass<PlayerData2>.Singleton.Save();
		UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		MainMenuPopOutState = MainMenuPopOutStates.NONE;
	}

	public void ShowGiftPackage()
	{
		// A last gift other than TOOLGIFT or NONE opens its pop-out and leaves the state at
		// GIFTPACKAGE. Otherwise the state returns to NONE so Update moves on.
		if (SingletonClass<PlayerData2>.Singleton.LastGiftName != GiftName.TOOLGIFT && SingletonClass<PlayerData2>.Singleton.LastGiftName != GiftName.NONE)
		{
			GiftManager component = SingletonMonoBehaviour<UIMenuUnit>.Singleton.GiftPackage.GetComponent<GiftManager>();
			component.CurPopOut = SingletonClass<PlayerData2>.Singleton.LastGiftName;
			SingletonClass<PlayerRunTimeData>.Singleton.CurrentGiftPackageID = (int)SingletonClass<PlayerData2>.Singleton.LastGiftName;
			component.ShowGiftPopOut(true);
			SingletonClass<PlayerRunTimeData>.Singleton.GoStoryBuyCar = -1;
		}
		else
		{
			MainMenuPopOutState = MainMenuPopOutStates.NONE;
		}
	}

	/// <summary>
	/// Waits frame by frame until the client reaches CONNECT or DISCONNECT, holding the pop-out
	/// state at NONE meanwhile. The announcement then shows only when connected and only if
	/// m_hasAnnouncementShown is still false, which this sets.
	/// </summary>
	public IEnumerator ShowAnnouncementConnect()
	{
		while (SingletonMonoBehaviour<SRMGameClient>.Singleton.m_clientState != SRMGameClient.ClientState.CONNECT && SingletonMonoBehaviour<SRMGameClient>.Singleton.m_clientState != SRMGameClient.ClientState.DISCONNECT)
		{
			MainMenuPopOutState = MainMenuPopOutStates.NONE;
			yield return null;
		}
		if (SingletonMonoBehaviour<SRMGameClient>.Singleton.m_clientState == SRMGameClient.ClientState.CONNECT && !SingletonClass<PlayerRunTimeData>.Singleton.m_hasAnnouncementShown)
		{
			SingletonClass<PlayerRunTimeData>.Singleton.m_hasAnnouncementShown = true;
			SingletonMonoBehaviour<UIMenuUnit>.Singleton.ShowAnnouncement();
		}
	}
}
