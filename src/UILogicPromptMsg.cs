/*
 * Shows one modal prompt at a time by switching on child GameObjects that it finds by name under
 * shared containers, and fills their labels from string arguments or game singletons. ShowMsg,
 * PlayTextMsg and PlayBuyMsg each start by calling ColseAllMsg, so whatever was shown before is
 * hidden, and then set the default button layout before enabling the requested panel. Button
 * clicks are wired once in Init to handlers that carry no context of their own. They forward a
 * bool or an int to the static OnConfirm or OnConfirmInt delegates, so the answer goes to
 * whichever delegate is assigned when the click happens. Helpers such as SetGlobalRaceRewardMsg,
 * UpdateDownloadingRate and SetMoneyStageResetTime fill panels that are already shown. Update
 * keeps the paid rename button disabled while the nickname field is empty.
 */
using System;
using UnityEngine;

public class UILogicPromptMsg : UILogicBase
{
	/// <summary>
	/// Selects which child of m_Msgs ShowMsg enables. Values with no case in ShowMsg, such as
	/// MSG_NEED_UPDATE, leave only the default frame and buttons visible.
	/// </summary>
	public enum PromptMsg
	{
		MSG_GET_HEART,
		MSG_GET_ENHANCE_ITEMS,
		MSG_GET_ENHANCE_ITEMS_COIN,
		MSG_GET_ENHANCE_ITEMS_DIAMOND,
		MSG_IS_DOWNLOAD_STAGE,
		MSG_ADD_TEN_SECOND,
		MSG_DOWNLOADING,
		MSG_NO_INTERNET,
		MSG_NO_INTERNET_UPLOAD,
		MSG_TIMEOUT,
		MSG_NOT_OPEN,
		MSG_COIN_NOT_ENOUGH,
		MSG_DIAMOND_NOT_ENOUGH,
		MSG_RENTMOTORTICKET_NOT_ENOUGH,
		MSG_RANK_AWARDS,
		MSG_BEST_GRADE_UPLOAD,
		MSG_INPUT_PLAYER_NICK_NAME,
		MSG_MODIFY_PLAYER_NICK_NAME,
		MSG_BOOST_EMPTY,
		MSG_ITEM_WILL_BE_LOST,
		MSG_ENHANCE_CONTINUE,
		MSG_FIRST_TRIPLE,
		MSG_FIRST_DOUBLE_ITEM,
		MSG_FIRST_DOUBLE_COIN,
		MSG_FIRST_DOUBLE_DIAMOND,
		MSG_BUY_CAR,
		MSG_BUY_ENHANCE_TOOL,
		MSG_ENHANCE_CAR,
		MSG_CODE_ERROR_ALREADY_USED,
		MSG_CODE_ERROR_WRONG_CODE,
		MSG_CODE_SUCCESS,
		MSG_QUIT_GAME,
		MSG_NO_LOGIN_REWARD,
		MSG_CANT_PAY_NO_SUPPORT,
		MSG_CANT_PAY_NO_SIM,
		MSG_OPTION_ABOUT,
		MSG_CUSTOMER_SERVICE,
		MSG_GET_LAST_WEEK_REWARD,
		MSG_CONNECTING,
		MSG_CONNECTING_UPLOAD,
		MSG_NEED_UPDATE,
		MSG_PLEASE_UPDATE,
		MSG_OVER_PAY,
		MSG_ON_CONFIRM_RENT_MOTOR,
		MSG_GET_RENT_TICKET,
		MSG_GET_VISION_COMPENSATE,
		MSG_HOW_TO_GET_RENT_TICKET,
		MSG_CLOUD_SELECT_INQUIRY,
		MSG_CLOUD_DOWNLOAD_INQUIRY,
		MSG_CLOUD_DOWNLOAD_SUCCESS,
		MSG_CLOUD_DOWNLOAD_FAIL,
		MSG_CLOUD_UPLOAD_INQUIRY,
		MSG_CLOUD_UPLOAD_SUCCESS,
		MSG_CLOUD_UPLOAD_FAIL,
		MSG_ENTER_YOUR_PHONE,
		MSG_LEVEL_NOT_FIT,
		MSG_GLOBAL_RACE_REWARD,
		MSG_BUY_MOTOR_DISCOUNT,
		MSG_NO_MONEY,
		MSG_NO_DIAMOND,
		MSG_RACE_TIMEOUT,
		MSG_YOU_ARE_IN_BLACKLIST,
		MSG_LEAVING_TEACHING,
		MSG_GET_MONTH_CARD_REWARD,
		MSG_CANT_BUY_MONTH_CARD_CONTINUE,
		MSG_PAY_UNSUCCESS,
		MSG_COMMON,
		MSG_GET_MORE_MONEY,
		MSG_RESET_MONEY_STAGE_TIME
	}

	/// <summary>
	/// The ordinal of each value is used directly as an index into m_TextMsgs, so the inspector
	/// array must list panels in this same order.
	/// </summary>
	public enum PromptTextMsg
	{
		Text_Downloading,
		Text_Cant_Connect_Internet,
		Text_Not_Wifi_To_Download,
		Text_Not_Open_Up,
		Text_Enhance_Props_Will_Not_Keep,
		Text_Quit_Game,
		Text_Pay_Cash_Enhance_All_Props,
		Text_Pay_Cash_Use_Boss_Car
	}

	/// <summary>
	/// Picks the layout PlayBuyMsg builds from its two rows: a pay row built from titleFirst and
	/// meatFirst, and a buy row built from titleSecond and meatSecond.
	/// </summary>
	public enum PromptBuyMsg
	{
		Coin_Buy_String,
		Poker_Buy_String,
		Cash_Buy_Heart,
		Cash_Buy_Coin,
		Cash_Buy_Poker,
		Cash_Buy_String,
		Cash_Open_Stage,
		Cash_For_String,
		DownLoadInfo
	}

	/// <summary>
	/// Signature of OnConfirm: true means a confirm-type button was clicked, false a close or
	/// cancel button.
	/// </summary>
	public delegate void BoolDelegate(bool state);

	/// <summary>
	/// Signature of OnConfirmInt: receives 0 from the upload and random buttons and 1 from the
	/// download button.
	/// </summary>
	public delegate void IntDelegate(int state);

	/// <summary>
	/// Container whose direct children are the individual message panels. ColseAllMsg hides all of
	/// them, and ShowMsg looks each one up by its exact name, so renaming a child in the scene
	/// breaks the matching case.
	/// </summary>
	[SerializeField]
	private GameObject m_Msgs;

	/// <summary>
	/// Two pay and buy rows. PlayBuyMsg activates elements 0 and 1, so the array needs at least two
	/// entries.
	/// </summary>
	[SerializeField]
	private GameObject[] m_BuyMsgs;

	/// <summary>
	/// One panel per PromptTextMsg value, indexed by the enum ordinal.
	/// </summary>
	[SerializeField]
	private GameObject[] m_TextMsgs;

	[SerializeField]
	private GameObject m_CloseBtn;

	[SerializeField]
	private GameObject m_CloseBtn2;

	[SerializeField]
	private GameObject m_ConfirmBtn;

	[SerializeField]
	private GameObject m_FirstTriplePrepaidBtn1;

	[SerializeField]
	private GameObject m_FirstTriplePrepaidBtn2;

	[SerializeField]
	private GameObject m_FirstTriplePrepaidBtn3;

	[SerializeField]
	private GameObject m_FirstTripleOtherBtn;

	[SerializeField]
	private GameObject m_FirstTripleCloseBtn;

	[SerializeField]
	private GameObject m_Button_OK_Diamond2;

	[SerializeField]
	private GameObject m_Button_cancel;

	[SerializeField]
	private GameObject m_YesBtn;

	[SerializeField]
	private GameObject m_NoBtn;

	[SerializeField]
	private GameObject m_UploadBtn;

	[SerializeField]
	private GameObject m_DownloadBtn;

	[SerializeField]
	private GameObject m_UploadGrayBtn;

	[SerializeField]
	private GameObject m_DownloadGrayBtn;

	/// <summary>
	/// Main message frame. ColseAllMsg hides it and ShowMsg re-enables it, except for the cases
	/// that use the renting panel or the secondary frame instead.
	/// </summary>
	[SerializeField]
	private GameObject m_MessageUI;

	[SerializeField]
	private GameObject m_FirstTriple;

	/// <summary>
	/// Alternate panel used only by MSG_ENHANCE_CONTINUE. Its own confirm and close buttons are
	/// wired to the same handlers as the main ones.
	/// </summary>
	[SerializeField]
	private GameObject m_Renting;

	[SerializeField]
	private GameObject m_RentingConfirmBtn;

	[SerializeField]
	private GameObject m_RentingCloseBtn;

	[SerializeField]
	private GameObject m_UploadingWaitIcon;

	[SerializeField]
	private GameObject m_ButtonRandom;

	[SerializeField]
	private GameObject m_ButtonRandomGray;

	[SerializeField]
	private GameObject m_ButtonOK;

	/// <summary>
	/// Static, so every instance of this prompt shares one callback. Assigning a new delegate
	/// replaces the previous receiver of the answer.
	/// </summary>
	public static BoolDelegate OnConfirm;

	public static IntDelegate OnConfirmInt;

	[SerializeField]
	private Transform titleFirst;

	[SerializeField]
	private Transform titleSecond;

	/// <summary>
	/// The pay-row content slots. Index 0 is used for price layouts and index 1 for the download
	/// name in DownLoadInfo.
	/// </summary>
	[SerializeField]
	private Transform[] meatFirst;

	/// <summary>
	/// The buy-row content slots. Index 1 holds free text and index 2 the text for Cash_For_String.
	/// PlayBuyMsg hides both before each layout.
	/// </summary>
	[SerializeField]
	private Transform[] meatSecond;

	[SerializeField]
	private Transform titleFirstIcon;

	[SerializeField]
	private Transform titleFirstIconRMB_Label;

	[SerializeField]
	private Transform titleFirstNum_Label;

	[SerializeField]
	private Transform titleSecondIcon;

	[SerializeField]
	private Transform titleSecondNum_Label;

	[SerializeField]
	private UILabel lable_TripleGainTips_Coin;

	[SerializeField]
	private UILabel lable_TripleGainTips_Diamond;

	[SerializeField]
	private UILabel lable_TripleGainTips_Item;

	[SerializeField]
	private UILabel lable_TripleGainTips_Item_Coin;

	[SerializeField]
	private UILabel lable_TripleGainTips_Item_Diamond;

	[SerializeField]
	private UIInput input_PlayerNickName;

	[SerializeField]
	private UIInput input_PlayerPhoneNumber;

	[SerializeField]
	private UILabel m_AboutVersion;

	[SerializeField]
	private UILabel m_AboutContents;

	[SerializeField]
	private GameObject m_GoldenFrame;

	[SerializeField]
	private UILabel m_text_Next_HP_Recover;

	[SerializeField]
	private UILabel m_text_All_HP_recover;

	[SerializeField]
	private UILabel m_text_HP_recovery_interval;

	/// <summary>
	/// Sprite switcher of the paid rename button. Index 0 is the normal look and index 1 the grey
	/// look, as used in Update.
	/// </summary>
	[SerializeField]
	private NGUISpriteChange m_2DiamondBtnSprite;

	/// <summary>
	/// Number displays for the money-stage reset countdown. They stay null until ShowMsg runs with
	/// MSG_RESET_MONEY_STAGE_TIME, which finds them once and then reuses them.
	/// </summary>
	private NGUINumberAssign m_resetMoneyStageTime_H;

	private NGUINumberAssign m_resetMoneyStageTime_M;

	private NGUINumberAssign m_resetMoneyStageTime_S;

	/// <summary>
	/// Scratch reference reused across ShowMsg cases so a panel is looked up once per case. It
	/// carries no meaning between calls.
	/// </summary>
	private Transform tempTrsm;

	private void Start()
	{
		Init();
	}

	private void Update()
	{
		// The check runs every frame but only while the paid rename button is visible, which
		// happens in MSG_MODIFY_PLAYER_NICK_NAME.
		if (m_Button_OK_Diamond2.activeSelf)
		{
			// An empty nickname greys the button and disables its collider so clicks are ignored.
			// The sprite-name comparison makes the switch happen once, not every frame.
			if (GetNameInput() == string.Empty && m_2DiamondBtnSprite.Sprite.spriteName != "Button Grey_00")
			{
				m_2DiamondBtnSprite.ChangeSprite(1);
				m_Button_OK_Diamond2.GetComponent<BoxCollider>().enabled = false;
			}
			// When text is present, the button is restored to its normal sprite and becomes
			// clickable again. Clearing the field later greys it again on the next frame.
			if (GetNameInput() != string.Empty && m_2DiamondBtnSprite.Sprite.spriteName != "Button_01")
			{
				m_2DiamondBtnSprite.ChangeSprite(0);
				m_Button_OK_Diamond2.GetComponent<BoxCollider>().enabled = true;
			}
		}
	}

	/// <summary>
	/// Called from Start. It assigns onClick rather than adding to it, so calling Init again
	/// rebinds each button to one handler and does not stack handlers.
	/// </summary>
	public void Init()
	{
		// Close-type buttons (both close buttons, the renting close, No and cancel) all report
		// false. Confirm, renting confirm, Yes, the paid rename OK and OK all report true.
		UIEventListener.Get(m_CloseBtn).onClick = ClickMsgClose;
		UIEventListener.Get(m_CloseBtn2).onClick = ClickMsgClose;
		UIEventListener.Get(m_ConfirmBtn).onClick = ClickMsgConfirm;
		UIEventListener.Get(m_RentingConfirmBtn).onClick = ClickMsgConfirm;
		UIEventListener.Get(m_RentingCloseBtn).onClick = ClickMsgClose;
		UIEventListener.Get(m_YesBtn).onClick = ClickMsgConfirm;
		UIEventListener.Get(m_NoBtn).onClick = ClickMsgClose;
		UIEventListener.Get(m_Button_OK_Diamond2).onClick = ClickMsgConfirm;
		UIEventListener.Get(m_Button_cancel).onClick = ClickMsgClose;
		// The random-name button shares ClickMsgSelect0 with the upload button, so both deliver 0
		// to OnConfirmInt.
		UIEventListener.Get(m_UploadBtn).onClick = ClickMsgSelect0;
		UIEventListener.Get(m_DownloadBtn).onClick = ClickMsgSelect1;
		UIEventListener.Get(m_ButtonOK).onClick = ClickMsgConfirm;
		UIEventListener.Get(m_ButtonRandom).onClick = ClickMsgSelect0;
		// The About panel's version comes from the SRMobile singleton, and its text is built from
		// two fixed string pieces joined together.
		m_AboutVersion.text = SingletonMonoBehaviour<SRMobile>.Singleton.Version;
		m_AboutContents.text = "本游戏的版权归示例开发商所有，授权示例运营商运营使用，游戏中的文字、图片等内容均为游戏版权所有者的个人态度或立场";
		m_AboutContents.text += "，中国电信对此不承担任何法律责任。";
	}

	/// <summary>
	/// If no OnConfirm delegate is assigned, the click is ignored. The panel is not hidden here, so
	/// hiding it is left to the receiver.
	/// </summary>
	private void ClickMsgClose(GameObject button)
	{
		if (OnConfirm != null)
		{
			OnConfirm(false);
		}
	}

	private void ClickMsgConfirm(GameObject button)
	{
		if (OnConfirm != null)
		{
			OnConfirm(true);
		}
	}

	/// <summary>
	/// Forwards 0 to OnConfirmInt. ClickMsgSelect1 sends 1, so the receiver can tell which of the
	/// two choice buttons was pressed.
	/// </summary>
	private void ClickMsgSelect0(GameObject button)
	{
		if (OnConfirmInt != null)
		{
			OnConfirmInt(0);
		}
	}

	private void ClickMsgSelect1(GameObject button)
	{
		if (OnConfirmInt != null)
		{
			OnConfirmInt(1);
		}
	}

	/// <summary>
	/// Maps the three prepaid button names to their Messenger events and passes the button name
	/// along. Any other name broadcasts nothing.
	/// </summary>
	private void ClickPayItem(GameObject button)
	{
		switch (button.name)
		{
		case "Button_Prepaid_01":
			Messenger.Broadcast("Prepaid01", button.name);
			break;
		case "Button_Prepaid_02":
			Messenger.Broadcast("Prepaid02", button.name);
			break;
		case "Button_Prepaid_03":
			Messenger.Broadcast("Prepaid03", button.name);
			break;
		}
	}

	public void ClearNameInput()
	{
		input_PlayerNickName.value = string.Empty;
	}

	public string GetNameInput()
	{
		return input_PlayerNickName.value;
	}

	/// <summary>
	/// Reports the nickname field's configured limit so callers can check name length against the
	/// same value the input enforces.
	/// </summary>
	public int GetCharacterLimit()
	{
		return input_PlayerNickName.characterLimit;
	}

	public void SetNameInput(string name)
	{
		input_PlayerNickName.value = name;
	}

	public string GetPhoneInput()
	{
		return input_PlayerPhoneNumber.value;
	}

	/// <summary>
	/// Swaps the confirm button for a wait icon while an upload runs. The next ShowMsg hides the
	/// icon again and restores the confirm button.
	/// </summary>
	public void ShowUploading()
	{
		m_ConfirmBtn.SetActive(false);
		m_UploadingWaitIcon.SetActive(true);
	}

	/// <summary>
	/// Formats seconds as minutes ' seconds ' milliseconds. Example: 75.25 gives "1 ' 15 ' 250",
	/// 75.05 gives "1 ' 15 ' 050"; the float subtraction can lose one millisecond.
	/// </summary>
	private string RegularTime(float time)
	{
		int seconds = (int)time;
		int millis = (int)((time - (float)seconds) * 1000f);
		int minutes = seconds / 60;
		return minutes + " ' " + seconds % 60 + " ' " + millis.ToString("000");
	}

	/// <summary>
	/// Fills the Global Rank Awards panel, which ShowMsg with MSG_GLOBAL_RACE_REWARD makes visible.
	/// The title is prefixed with a fixed greeting, and the time is formatted by RegularTime.
	/// </summary>
	public void SetGlobalRaceRewardMsg(RewardMsgBoxContent rmbc)
	{
		Transform awards = m_Msgs.transform.FindChild("Global Rank Awards");
		awards.FindChild("Title").GetComponent<UILabel>().text = "恭喜你!" + rmbc.m_Title;
		awards.FindChild("Rank").GetComponent<UILabel>().text = rmbc.m_Rank.ToString();
		awards.FindChild("time").GetComponent<UILabel>().text = RegularTime(rmbc.m_Time);
		// The real-gift tip starts hidden and is turned on near the end only if a slot is left for
		// a real gift.
		awards.FindChild("RealReward_Tip").gameObject.SetActive(false);
		UILabel iconReward0 = awards.FindChild("1").FindChild("Icon_Reward_0").GetComponent<UILabel>();
		UILabel iconReward1 = awards.FindChild("1").FindChild("Icon_Reward_1").GetComponent<UILabel>();
		UILabel icon0 = awards.FindChild("2").FindChild("Icon_0").GetComponent<UILabel>();
		UILabel icon1 = awards.FindChild("2").FindChild("Icon_1").GetComponent<UILabel>();
		UILabel reward0 = awards.FindChild("2").FindChild("Reward_0").GetComponent<UILabel>();
		UILabel reward1 = awards.FindChild("2").FindChild("Reward_1").GetComponent<UILabel>();
		// Four parallel two-element arrays describe two reward slots. Currency and item lines go
		// to rewardLabels in row "1". Motors, suits and real gifts use iconLabels plus nameLabels
		// in row "2". Every slot is blanked first so leftovers from an earlier reward never show.
		UILabel[] rewardLabels = new UILabel[2];
		(rewardLabels[0] = iconReward0).text = string.Empty;
		(rewardLabels[1] = iconReward1).text = string.Empty;
		UILabel[] iconLabels = new UILabel[2];
		(iconLabels[0] = icon0).text = string.Empty;
		(iconLabels[1] = icon1).text = string.Empty;
		UILabel[] nameLabels = new UILabel[2];
		(nameLabels[0] = reward0).text = string.Empty;
		(nameLabels[1] = reward1).text = string.Empty;
		UILabel rewardTitle0 = awards.FindChild("Reward_Title_0").GetComponent<UILabel>();
		UILabel rewardTitle1 = awards.FindChild("Reward_Title_1").GetComponent<UILabel>();
		UILabel[] titleLabels = new UILabel[2];
		(titleLabels[0] = rewardTitle0).text = string.Empty;
		(titleLabels[1] = rewardTitle1).text = string.Empty;
		// count is the next free slot and never goes past 2. Rewards fill slots in a fixed
		// priority: coin, diamond, heart, ticket, items, motors, suits, real gifts. For example,
		// coin 100, diamond 5 and heart 2 give "C: 100" and "D: 5", and the heart is not shown.
		int count = 0;
		Reward reward = rmbc.m_Reward;
		if (reward.m_Coin > 0 && count < 2)
		{
			titleLabels[count].text = "获得奖励";
			rewardLabels[count].text = "C: " + reward.m_Coin;
			count++;
		}
		if (reward.m_Diamond > 0 && count < 2)
		{
			titleLabels[count].text = "获得奖励";
			rewardLabels[count].text = "D: " + reward.m_Diamond;
			count++;
		}
		if (reward.m_Heart > 0 && count < 2)
		{
			titleLabels[count].text = "获得奖励";
			rewardLabels[count].text = "H: " + reward.m_Heart;
			count++;
		}
		if (reward.m_Ticket > 0 && count < 2)
		{
			titleLabels[count].text = "获得奖励";
			rewardLabels[count].text = "T: " + reward.m_Ticket;
			count++;
		}
		// Item ids 0 to 4 map to prop names 3 to 7 (id 2 shows prop 5). Any other id matches no
		// case and uses no slot.
		if (reward.m_Items.Count > 0 && count < 2)
		{
			for (int i = 0; i < reward.m_Items.Count; i++)
			{
				switch (reward.m_Items[i].m_id)
				{
				case 0:
					if (count < 2)
					{
						titleLabels[count].text = "获得奖励";
						rewardLabels[count].text = SingletonClass<GameConfig>.Singleton.GameProps.GetPropsName(3) + " x " + reward.m_Items[i].m_amount;
						count++;
					}
					break;
				case 1:
					if (count < 2)
					{
						titleLabels[count].text = "获得奖励";
						rewardLabels[count].text = SingletonClass<GameConfig>.Singleton.GameProps.GetPropsName(4) + " x " + reward.m_Items[i].m_amount;
						count++;
					}
					break;
				case 2:
					if (count < 2)
					{
						titleLabels[count].text = "获得奖励";
						rewardLabels[count].text = SingletonClass<GameConfig>.Singleton.GameProps.GetPropsName(5) + " x " + reward.m_Items[i].m_amount;
						count++;
					}
					break;
				case 3:
					if (count < 2)
					{
						titleLabels[count].text = "获得奖励";
						rewardLabels[count].text = SingletonClass<GameConfig>.Singleton.GameProps.GetPropsName(6) + " x " + reward.m_Items[i].m_amount;
						count++;
					}
					break;
				case 4:
					if (count < 2)
					{
						titleLabels[count].text = "获得奖励";
						rewardLabels[count].text = SingletonClass<GameConfig>.Singleton.GameProps.GetPropsName(7) + " x " + reward.m_Items[i].m_amount;
						count++;
					}
					break;
				}
			}
		}
		// The inner break stops adding motors once both slots are filled by a motor list that is
		// longer than the free space.
		if (reward.m_Motors.Count > 0 && count < 2)
		{
			for (int j = 0; j < reward.m_Motors.Count; j++)
			{
				if (count >= 2)
				{
					break;
				}
				titleLabels[count].text = "获得奖励";
				iconLabels[count].text = "G: ";
				// The motor id goes through Plaza.GetVehicle, while suits below index Plaza.suits
				// directly with the stored value.
				nameLabels[count].text = SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(reward.m_Motors[j]).chineseName;
				count++;
			}
		}
		if (reward.m_Suits.Count > 0 && count < 2)
		{
			for (int k = 0; k < reward.m_Suits.Count; k++)
			{
				if (count >= 2)
				{
					break;
				}
				titleLabels[count].text = "获得奖励";
				iconLabels[count].text = "G: ";
				nameLabels[count].text = SingletonClass<GameConfig>.Singleton.Plaza.suits[reward.m_Suits[k]].suitName;
				count++;
			}
		}
		// Returns early when there are no real gifts or both slots are already used, so in those
		// cases the real-gift tip stays hidden.
		if (reward.m_RealGifts.Count <= 0 || count >= 2)
		{
			return;
		}
		awards.FindChild("RealReward_Tip").gameObject.SetActive(true);
		for (int l = 0; l < reward.m_RealGifts.Count; l++)
		{
			if (count >= 2)
			{
				break;
			}
			titleLabels[count].text = "获得奖励";
			iconLabels[count].text = "G: ";
			nameLabels[count].text = reward.m_RealGifts[l].m_Title.ToString();
			count++;
		}
	}

	/// <summary>
	/// The meaning of str through str5 depends on the case: several cases read str and str2, a few
	/// also str3, and str4 and str5 are not read by any case. Every call first resets the frame,
	/// buttons and confirm sprite to a default layout, then the matching case enables one named
	/// panel and changes only what differs.
	/// </summary>
	public void ShowMsg(PromptMsg type, string str = "", string str2 = "", string str3 = "", string str4 = "", string str5 = "")
	{
		// Hides every panel under m_Msgs plus the main and renting frames, so exactly one panel is
		// visible after the switch.
		ColseAllMsg();
		// The golden frame is only for the global race reward and is switched off here for every
		// other prompt.
		m_GoldenFrame.SetActive(false);
		m_CloseBtn.SetActive(true);
		m_CloseBtn2.SetActive(false);
		m_ConfirmBtn.SetActive(true);
		m_Msgs.SetActive(true);
		m_UploadingWaitIcon.SetActive(false);
		m_MessageUI.SetActive(true);
		// The secondary frame is hidden by default. Only MSG_OPTION_ABOUT turns it on, together
		// with m_CloseBtn2.
		base.transform.FindChild("Message_UI_2").gameObject.SetActive(false);
		// Some cases change the confirm sprite to 4 or 1. Resetting it to 0 here keeps that change
		// from carrying over into the next prompt.
		UC.GetSpriteChange(m_ConfirmBtn.transform.Find("Confirm")).ChangeSprite(0);
		m_YesBtn.SetActive(false);
		m_NoBtn.SetActive(false);
		m_UploadBtn.SetActive(false);
		m_DownloadBtn.SetActive(false);
		m_UploadGrayBtn.SetActive(false);
		m_DownloadGrayBtn.SetActive(false);
		// All optional buttons start hidden. Each case below re-enables only the ones its panel
		// needs.
		m_ButtonOK.SetActive(false);
		m_ButtonRandom.SetActive(false);
		m_ButtonRandomGray.SetActive(false);
		m_Button_OK_Diamond2.SetActive(false);
		m_Button_cancel.SetActive(false);
		switch (type)
		{
		case PromptMsg.MSG_GET_HEART:
			UC.GetSpriteChange(m_ConfirmBtn.transform.Find("Confirm")).ChangeSprite(4);
			m_Msgs.transform.FindChild("get_heart").gameObject.SetActive(true);
			// Only the exact string "true" shows variant 01. Anything else, including the default
			// empty string, shows variant 02.
			if (str == "true")
			{
				m_Msgs.transform.FindChild("get_heart/01").gameObject.SetActive(true);
				m_Msgs.transform.FindChild("get_heart/02").gameObject.SetActive(false);
			}
			else
			{
				m_Msgs.transform.FindChild("get_heart/01").gameObject.SetActive(false);
				m_Msgs.transform.FindChild("get_heart/02").gameObject.SetActive(true);
			}
			break;
		case PromptMsg.MSG_GET_ENHANCE_ITEMS:
			UC.GetSpriteChange(m_ConfirmBtn.transform.Find("Confirm")).ChangeSprite(4);
			m_Msgs.transform.FindChild("get_enhance_items").gameObject.SetActive(true);
			// The tip is shown only while IsFirstPayFor_SuperEnhancePackage is true. The coin and
			// diamond variants below follow the same rule with their own labels.
			lable_TripleGainTips_Item.enabled = SingletonClass<PlayerData2>.Singleton.IsFirstPayFor_SuperEnhancePackage;
			break;
		case PromptMsg.MSG_GET_ENHANCE_ITEMS_COIN:
			UC.GetSpriteChange(m_ConfirmBtn.transform.Find("Confirm")).ChangeSprite(4);
			m_Msgs.transform.FindChild("get_enhance_items_coin").gameObject.SetActive(true);
			lable_TripleGainTips_Item_Coin.enabled = SingletonClass<PlayerData2>.Singleton.IsFirstPayFor_SuperEnhancePackage;
			break;
		case PromptMsg.MSG_GET_ENHANCE_ITEMS_DIAMOND:
			UC.GetSpriteChange(m_ConfirmBtn.transform.Find("Confirm")).ChangeSprite(4);
			m_Msgs.transform.FindChild("get_enhance_items_diamond").gameObject.SetActive(true);
			lable_TripleGainTips_Item_Diamond.enabled = SingletonClass<PlayerData2>.Singleton.IsFirstPayFor_SuperEnhancePackage;
			break;
		case PromptMsg.MSG_ADD_TEN_SECOND:
			UC.GetSpriteChange(m_ConfirmBtn.transform.Find("Confirm")).ChangeSprite(4);
			m_Msgs.transform.FindChild("Consumption of diamonds").gameObject.SetActive(true);
			break;
		// str is the area name and str2 the size in MB. For example, "12" becomes "(约 12 MB)".
		case PromptMsg.MSG_IS_DOWNLOAD_STAGE:
			m_Msgs.transform.FindChild("download_area").gameObject.SetActive(true);
			UC.GetUILabel(m_Msgs.transform.FindChild("download_area").FindChild("Area")).text = str;
			UC.GetUILabel(m_Msgs.transform.FindChild("download_area").FindChild("size")).text = "(约 " + str2 + " MB)";
			break;
		// str is a percentage from 0 to 100. For example, "45" sets the bar fill to 0.45 and the
		// label to "45%". float.Parse throws on a non-numeric string. UpdateDownloadingRate
		// refreshes this same bar afterwards.
		case PromptMsg.MSG_DOWNLOADING:
			m_Msgs.transform.FindChild("downloading").gameObject.SetActive(true);
			m_CloseBtn.SetActive(true);
			m_ConfirmBtn.SetActive(false);
			UC.GetSprite(m_Msgs.transform.FindChild("downloading").Find("Bar")).fillAmount = float.Parse(str) / 100f;
			UC.GetUILabel(m_Msgs.transform.FindChild("downloading").Find("Percentage")).text = str + "%";
			break;
		case PromptMsg.MSG_TIMEOUT:
			m_Msgs.transform.FindChild("timeout").gameObject.SetActive(true);
			break;
		case PromptMsg.MSG_NO_INTERNET:
			m_Msgs.transform.FindChild("no_internet").gameObject.SetActive(true);
			break;
		case PromptMsg.MSG_NO_INTERNET_UPLOAD:
			m_Msgs.transform.FindChild("no_internet_not_upload").gameObject.SetActive(true);
			break;
		// Hides the close button, which leaves the confirm button as the only way to answer.
		case PromptMsg.MSG_NOT_OPEN:
			m_Msgs.transform.FindChild("not_open").gameObject.SetActive(true);
			m_CloseBtn.SetActive(false);
			break;
		case PromptMsg.MSG_COIN_NOT_ENOUGH:
			m_Msgs.transform.FindChild("coin_not_enough").gameObject.SetActive(true);
			lable_TripleGainTips_Coin.enabled = false;
			break;
		case PromptMsg.MSG_DIAMOND_NOT_ENOUGH:
			m_Msgs.transform.FindChild("diamond_not_enough").gameObject.SetActive(true);
			// The diamond tip is turned off when IsFirstPayFor_6_Diamond is false. When it is
			// true, the label keeps whatever enabled state it already had.
			if (!SingletonClass<PlayerData2>.Singleton.IsFirstPayFor_6_Diamond)
			{
				lable_TripleGainTips_Diamond.enabled = false;
			}
			break;
		case PromptMsg.MSG_BOOST_EMPTY:
			UC.GetSpriteChange(m_ConfirmBtn.transform.Find("Confirm")).ChangeSprite(4);
			m_Msgs.transform.FindChild("boost_empty").gameObject.SetActive(true);
			break;
		// Uses the renting panel in place of the main frame. str must be an integer sprite index
		// for the motor title and image, otherwise int.Parse throws.
		case PromptMsg.MSG_ENHANCE_CONTINUE:
			m_ConfirmBtn.SetActive(false);
			m_MessageUI.SetActive(false);
			m_CloseBtn.SetActive(false);
			m_Renting.SetActive(true);
			UC.GetSpriteChange(m_Renting.transform.FindChild("Parent_Motor_Title/Motor_Title")).ChangeSprite(int.Parse(str));
			UC.GetSpriteChange(m_Renting.transform.FindChild("Parent_Motors/Motor")).ChangeSprite(int.Parse(str));
			tempTrsm = m_Renting.transform.FindChild("Button/Price");
			// Exactly one of Price and Sure is shown. The diamond price from str2 appears when
			// HadRentMotorWhenLose is true, and Sure appears otherwise.
			tempTrsm.gameObject.SetActive(SingletonClass<PlayerData2>.Singleton.HadRentMotorWhenLose);
			UC.GetUILabel(tempTrsm).text = UC.PriceTypeToLabelEmotionString(TypeOfPrice.Diamond) + str2;
			tempTrsm = m_Renting.transform.FindChild("Button/Sure");
			tempTrsm.gameObject.SetActive(!SingletonClass<PlayerData2>.Singleton.HadRentMotorWhenLose);
			break;
		case PromptMsg.MSG_ITEM_WILL_BE_LOST:
			m_Msgs.transform.FindChild("item_will_be_lost").gameObject.SetActive(true);
			break;
		// Only hides the main frame and its buttons. No panel is enabled here, so the caller
		// supplies the content, as ShowFirstPay does.
		case PromptMsg.MSG_FIRST_TRIPLE:
			m_ConfirmBtn.SetActive(false);
			m_MessageUI.SetActive(false);
			m_CloseBtn.SetActive(false);
			break;
		case PromptMsg.MSG_FIRST_DOUBLE_COIN:
			m_Msgs.transform.FindChild("get_first_items").gameObject.SetActive(true);
			m_Msgs.transform.FindChild("get_first_items/Money_Diamond").gameObject.SetActive(true);
			m_Msgs.transform.FindChild("get_first_items/Package").gameObject.SetActive(false);
			UC.GetUILabel(m_Msgs.transform.FindChild("get_first_items/Money_Diamond/Label")).text = "获得金币" + str;
			m_CloseBtn.SetActive(false);
			break;
		case PromptMsg.MSG_FIRST_DOUBLE_DIAMOND:
			m_Msgs.transform.FindChild("get_first_items").gameObject.SetActive(true);
			m_Msgs.transform.FindChild("get_first_items/Money_Diamond").gameObject.SetActive(true);
			m_Msgs.transform.FindChild("get_first_items/Package").gameObject.SetActive(false);
			UC.GetUILabel(m_Msgs.transform.FindChild("get_first_items/Money_Diamond/Label")).text = "获得钻石" + str;
			m_CloseBtn.SetActive(false);
			break;
		case PromptMsg.MSG_BUY_CAR:
			m_Msgs.transform.FindChild("buy_new_car").gameObject.SetActive(true);
			m_CloseBtn.SetActive(false);
			break;
		case PromptMsg.MSG_BUY_ENHANCE_TOOL:
			m_Msgs.transform.FindChild("buy_enhance_tool").gameObject.SetActive(true);
			m_CloseBtn.SetActive(false);
			break;
		case PromptMsg.MSG_ENHANCE_CAR:
			m_Msgs.transform.FindChild("enhance_car").gameObject.SetActive(true);
			m_CloseBtn.SetActive(false);
			break;
		case PromptMsg.MSG_FIRST_DOUBLE_ITEM:
			m_Msgs.transform.FindChild("get_first_items").gameObject.SetActive(true);
			m_Msgs.transform.FindChild("get_first_items/Money_Diamond").gameObject.SetActive(false);
			m_Msgs.transform.FindChild("get_first_items/Package").gameObject.SetActive(true);
			UC.GetUILabel(m_Msgs.transform.FindChild("get_first_items/Package/Label01")).text = "起步加速\n加速强化\n防护罩\n氮气强化";
			// The four lines show the same amount from str. For example, "3" gives "x3" on each of
			// the four item lines.
			UC.GetUILabel(m_Msgs.transform.FindChild("get_first_items/Package/Label02")).text = "x" + str + "\nx" + str + "\nx" + str + "\nx" + str;
			m_CloseBtn.SetActive(false);
			break;
		case PromptMsg.MSG_CODE_SUCCESS:
			m_Msgs.transform.FindChild("Authentication is successful").gameObject.SetActive(true);
			UC.GetUILabel(m_Msgs.transform.FindChild("Authentication is successful").FindChild("Label")).text = str;
			m_CloseBtn.SetActive(false);
			break;
		case PromptMsg.MSG_CODE_ERROR_ALREADY_USED:
			m_Msgs.transform.FindChild("Authentication failed used").gameObject.SetActive(true);
			m_CloseBtn.SetActive(false);
			break;
		case PromptMsg.MSG_CODE_ERROR_WRONG_CODE:
			m_Msgs.transform.FindChild("Authentication failed").gameObject.SetActive(true);
			m_CloseBtn.SetActive(false);
			break;
		case PromptMsg.MSG_QUIT_GAME:
			m_Msgs.transform.FindChild("quit_game").gameObject.SetActive(true);
			break;
		case PromptMsg.MSG_NO_LOGIN_REWARD:
			m_Msgs.transform.FindChild("Already received login awards").gameObject.SetActive(true);
			m_CloseBtn.SetActive(false);
			break;
		case PromptMsg.MSG_RANK_AWARDS:
			m_Msgs.transform.FindChild("Rank Awards").gameObject.SetActive(true);
			m_ConfirmBtn.SetActive(false);
			break;
		// Pads the rank to three digits, so "7" becomes "007" while "1234" stays "1234". str2 is
		// the grade and str3 the reward text.
		case PromptMsg.MSG_GET_LAST_WEEK_REWARD:
		{
			tempTrsm = m_Msgs.transform.FindChild("last week achievement");
			tempTrsm.gameObject.SetActive(true);
			str = $"{int.Parse(str):000}";
			UC.GetUILabel(tempTrsm.FindChild("Rank")).text = str;
			UC.GetUILabel(tempTrsm.FindChild("Grade")).text = str2;
			UC.GetUILabel(tempTrsm.FindChild("reward")).text = str3;
			break;
		}
		case PromptMsg.MSG_BEST_GRADE_UPLOAD:
			m_Msgs.transform.FindChild("best achievement_upload").gameObject.SetActive(true);
			break;
		// The first-time name entry has no close or confirm button. The player answers with OK,
		// which reports true, or Random, which reports 0.
		case PromptMsg.MSG_INPUT_PLAYER_NICK_NAME:
			m_Msgs.transform.FindChild("Enter Name").gameObject.SetActive(true);
			m_CloseBtn.SetActive(false);
			m_ConfirmBtn.SetActive(false);
			m_ButtonRandom.SetActive(true);
			m_ButtonOK.SetActive(true);
			break;
		// The rename variant keeps the default close button and shows the paid OK button, which
		// Update greys while the name field is empty.
		case PromptMsg.MSG_MODIFY_PLAYER_NICK_NAME:
			m_Msgs.transform.FindChild("Enter Name").gameObject.SetActive(true);
			m_ButtonOK.SetActive(false);
			m_ConfirmBtn.SetActive(false);
			m_Button_OK_Diamond2.SetActive(true);
			break;
		case PromptMsg.MSG_CANT_PAY_NO_SUPPORT:
			m_Msgs.transform.FindChild("cant_pay_no_support").gameObject.SetActive(true);
			m_CloseBtn.SetActive(false);
			break;
		case PromptMsg.MSG_CANT_PAY_NO_SIM:
			m_Msgs.transform.FindChild("cant_pay_no_sim").gameObject.SetActive(true);
			m_CloseBtn.SetActive(false);
			break;
		// Swaps the main frame for the secondary frame and its own close button. The version and
		// About text were filled once in Init.
		case PromptMsg.MSG_OPTION_ABOUT:
			m_MessageUI.SetActive(false);
			m_CloseBtn.SetActive(false);
			base.transform.FindChild("Message_UI_2").gameObject.SetActive(true);
			m_Msgs.transform.FindChild("About").gameObject.SetActive(true);
			m_CloseBtn2.SetActive(true);
			m_ConfirmBtn.SetActive(false);
			break;
		case PromptMsg.MSG_CUSTOMER_SERVICE:
			m_Msgs.transform.FindChild("CustomerSevice").gameObject.SetActive(true);
			m_CloseBtn.SetActive(true);
			m_ConfirmBtn.SetActive(false);
			break;
		case PromptMsg.MSG_CONNECTING:
			m_Msgs.transform.FindChild("Connecting").gameObject.SetActive(true);
			m_ConfirmBtn.SetActive(false);
			m_CloseBtn.SetActive(false);
			break;
		case PromptMsg.MSG_CONNECTING_UPLOAD:
			m_Msgs.transform.FindChild("Connecting_Upload").gameObject.SetActive(true);
			m_ConfirmBtn.SetActive(false);
			m_CloseBtn.SetActive(false);
			break;
		case PromptMsg.MSG_PLEASE_UPDATE:
			m_Msgs.transform.FindChild("Please updated").gameObject.SetActive(true);
			UC.GetUILabel(m_Msgs.transform.FindChild("Please updated").Find("Version")).text = str;
			break;
		case PromptMsg.MSG_OVER_PAY:
			m_Msgs.transform.FindChild("over_pay").gameObject.SetActive(true);
			break;
		case PromptMsg.MSG_RENTMOTORTICKET_NOT_ENOUGH:
			m_Msgs.transform.FindChild("Rent_motor_tickets_not_enough").gameObject.SetActive(true);
			break;
		case PromptMsg.MSG_ON_CONFIRM_RENT_MOTOR:
			tempTrsm = m_Msgs.transform.FindChild("Rent tickets_use");
			tempTrsm.gameObject.SetActive(true);
			UC.GetUILabel(tempTrsm.FindChild("Time")).text = str;
			UC.GetUILabel(tempTrsm.FindChild("X1")).text = str2;
			m_CloseBtn.SetActive(true);
			m_ConfirmBtn.SetActive(true);
			break;
		case PromptMsg.MSG_GET_RENT_TICKET:
			m_Msgs.transform.FindChild("Rent tickets_get").gameObject.SetActive(true);
			UC.GetSpriteChange(m_ConfirmBtn.transform.Find("Confirm")).ChangeSprite(1);
			m_CloseBtn.SetActive(false);
			m_ConfirmBtn.SetActive(true);
			break;
		case PromptMsg.MSG_HOW_TO_GET_RENT_TICKET:
			m_Msgs.transform.FindChild("Rent_tip").gameObject.SetActive(true);
			m_CloseBtn.SetActive(false);
			m_ConfirmBtn.SetActive(true);
			break;
		case PromptMsg.MSG_GET_VISION_COMPENSATE:
			tempTrsm = m_Msgs.transform.FindChild("Announcement");
			tempTrsm.gameObject.SetActive(true);
			UC.GetUILabel(tempTrsm.FindChild("U got diamond!")).text = str;
			m_CloseBtn.SetActive(false);
			m_ConfirmBtn.SetActive(true);
			break;
		// str is the backup data text and str2 the sign text. Upload reports 0 and download
		// reports 1 through OnConfirmInt. SetCloudButton can then swap either one for its grey
		// version.
		case PromptMsg.MSG_CLOUD_SELECT_INQUIRY:
			tempTrsm = m_Msgs.transform.FindChild("Cloud The last backup");
			tempTrsm.gameObject.SetActive(true);
			UC.GetUILabel(tempTrsm.Find("Data")).text = str;
			tempTrsm.gameObject.SetActive(true);
			UC.GetUILabel(tempTrsm.Find("Sign")).text = str2;
			m_DownloadBtn.SetActive(true);
			m_UploadBtn.SetActive(true);
			m_CloseBtn.SetActive(true);
			m_ConfirmBtn.SetActive(false);
			break;
		case PromptMsg.MSG_CLOUD_DOWNLOAD_INQUIRY:
			m_Msgs.transform.FindChild("Cloud Download").gameObject.SetActive(true);
			m_YesBtn.SetActive(true);
			m_NoBtn.SetActive(true);
			m_CloseBtn.SetActive(false);
			m_ConfirmBtn.SetActive(false);
			break;
		case PromptMsg.MSG_CLOUD_DOWNLOAD_SUCCESS:
			m_Msgs.transform.FindChild("Cloud Download success").gameObject.SetActive(true);
			m_CloseBtn.SetActive(false);
			m_ConfirmBtn.SetActive(true);
			break;
		case PromptMsg.MSG_CLOUD_DOWNLOAD_FAIL:
			m_Msgs.transform.FindChild("Cloud Download fail").gameObject.SetActive(true);
			m_CloseBtn.SetActive(false);
			m_ConfirmBtn.SetActive(true);
			break;
		case PromptMsg.MSG_CLOUD_UPLOAD_INQUIRY:
			m_Msgs.transform.FindChild("Cloud Upload progress").gameObject.SetActive(true);
			m_YesBtn.SetActive(true);
			m_NoBtn.SetActive(true);
			m_CloseBtn.SetActive(false);
			m_ConfirmBtn.SetActive(false);
			break;
		case PromptMsg.MSG_CLOUD_UPLOAD_SUCCESS:
			m_Msgs.transform.FindChild("Cloud Upload successful").gameObject.SetActive(true);
			m_CloseBtn.SetActive(false);
			m_ConfirmBtn.SetActive(true);
			break;
		case PromptMsg.MSG_CLOUD_UPLOAD_FAIL:
			m_Msgs.transform.FindChild("Cloud Upload fail").gameObject.SetActive(true);
			m_CloseBtn.SetActive(false);
			m_ConfirmBtn.SetActive(true);
			break;
		case PromptMsg.MSG_ENTER_YOUR_PHONE:
			m_Msgs.transform.FindChild("Enter Phone").gameObject.SetActive(true);
			m_CloseBtn.SetActive(true);
			m_ConfirmBtn.SetActive(true);
			break;
		case PromptMsg.MSG_LEVEL_NOT_FIT:
			m_Msgs.transform.FindChild("Level_not_enough").gameObject.SetActive(true);
			m_Msgs.transform.FindChild("Level_not_enough").FindChild("Star Label 1").GetComponent<UILabel>().text = str;
			m_Msgs.transform.FindChild("Level_not_enough").FindChild("Star Label 2").GetComponent<UILabel>().text = str2;
			m_CloseBtn.SetActive(false);
			m_ConfirmBtn.SetActive(true);
			break;
		// Shows only the panel and golden frame. Its labels must be filled separately through
		// SetGlobalRaceRewardMsg.
		case PromptMsg.MSG_GLOBAL_RACE_REWARD:
			m_Msgs.transform.FindChild("Global Rank Awards").gameObject.SetActive(true);
			m_GoldenFrame.SetActive(true);
			m_CloseBtn.SetActive(false);
			m_ConfirmBtn.SetActive(true);
			break;
		// str must be an integer vehicle id. Price01 shows the current price, and Price02 shows
		// the discounted price.
		case PromptMsg.MSG_BUY_MOTOR_DISCOUNT:
		{
			int id = int.Parse(str);
			PlazaConfig.VehicleRegion vehicle = SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(id);
			tempTrsm = m_Msgs.transform.FindChild("Buy_Car_Discount");
			tempTrsm.gameObject.SetActive(true);
			UC.GetUILabel(tempTrsm.Find("Price01")).text = UC.PriceTypeToLabelEmotionString(vehicle.priceType) + vehicle.price;
			if (vehicle.priceType == TypeOfPrice.Diamond)
			{
				UC.GetUILabel(tempTrsm.Find("Price02")).text = UC.PriceTypeToLabelEmotionString(vehicle.priceType) + vehicle.price_new;
			}
			else
			{
				// Non-diamond prices show 80 percent of the price computed as a double. For
				// example, 1000 shows "800" and 999 shows "799.2".
				UC.GetUILabel(tempTrsm.Find("Price02")).text = UC.PriceTypeToLabelEmotionString(vehicle.priceType) + vehicle.price * 0.8;
			}
			UC.GetUILabel(tempTrsm.Find("Motor")).text = vehicle.chineseName;
			m_CloseBtn.SetActive(false);
			m_ConfirmBtn.SetActive(true);
			break;
		}
		case PromptMsg.MSG_NO_MONEY:
			UC.GetSpriteChange(m_ConfirmBtn.transform.Find("Confirm")).ChangeSprite(4);
			m_Msgs.transform.FindChild("Gold shortage").gameObject.SetActive(true);
			m_CloseBtn.SetActive(true);
			m_ConfirmBtn.SetActive(true);
			break;
		case PromptMsg.MSG_NO_DIAMOND:
			UC.GetSpriteChange(m_ConfirmBtn.transform.Find("Confirm")).ChangeSprite(4);
			m_Msgs.transform.FindChild("diamond shortage").gameObject.SetActive(true);
			m_CloseBtn.SetActive(true);
			m_ConfirmBtn.SetActive(true);
			break;
		case PromptMsg.MSG_RACE_TIMEOUT:
			m_Msgs.transform.FindChild("Game_Finish").gameObject.SetActive(true);
			m_CloseBtn.SetActive(false);
			m_ConfirmBtn.SetActive(true);
			break;
		case PromptMsg.MSG_YOU_ARE_IN_BLACKLIST:
			m_Msgs.transform.FindChild("Blacklist").gameObject.SetActive(true);
			m_CloseBtn.SetActive(false);
			m_ConfirmBtn.SetActive(true);
			break;
		case PromptMsg.MSG_LEAVING_TEACHING:
			m_Msgs.transform.FindChild("Leaving Teaching").gameObject.SetActive(true);
			m_CloseBtn.SetActive(true);
			m_ConfirmBtn.SetActive(true);
			break;
		case PromptMsg.MSG_GET_MONTH_CARD_REWARD:
			m_Msgs.transform.FindChild("MonthCard_get").gameObject.SetActive(true);
			m_CloseBtn.SetActive(false);
			m_ConfirmBtn.SetActive(true);
			break;
		case PromptMsg.MSG_CANT_BUY_MONTH_CARD_CONTINUE:
			m_Msgs.transform.FindChild("MonthCard_Days left").gameObject.SetActive(true);
			m_CloseBtn.SetActive(false);
			m_ConfirmBtn.SetActive(true);
			break;
		case PromptMsg.MSG_PAY_UNSUCCESS:
			m_Msgs.transform.FindChild("pay_unsuccess").gameObject.SetActive(true);
			m_CloseBtn.SetActive(false);
			m_ConfirmBtn.SetActive(true);
			break;
		// Generic message whose body text is str, with both close and confirm shown.
		case PromptMsg.MSG_COMMON:
		{
			tempTrsm = m_Msgs.transform.FindChild("CommonMsg");
			tempTrsm.gameObject.SetActive(true);
			UC.GetUILabel(tempTrsm.Find("Label")).text = str;
			m_CloseBtn.SetActive(true);
			m_ConfirmBtn.SetActive(true);
			break;
		}
		case PromptMsg.MSG_GET_MORE_MONEY:
			UC.GetSpriteChange(m_ConfirmBtn.transform.Find("Confirm")).ChangeSprite(4);
			tempTrsm = m_Msgs.transform.FindChild("Money plus");
			tempTrsm.gameObject.SetActive(true);
			UC.GetUILabel(tempTrsm.Find("Original Money/value")).text = str;
			UC.GetUILabel(tempTrsm.Find("Plus Money/value")).text = str2;
			UC.GetUILabel(tempTrsm.Find("Reload Price/value")).text = str3;
			m_CloseBtn.SetActive(true);
			m_ConfirmBtn.SetActive(true);
			break;
		// str is the reload price. The countdown digits are set afterwards with
		// SetMoneyStageResetTime.
		case PromptMsg.MSG_RESET_MONEY_STAGE_TIME:
			UC.GetSpriteChange(m_ConfirmBtn.transform.Find("Confirm")).ChangeSprite(4);
			tempTrsm = m_Msgs.transform.FindChild("Reload Time");
			tempTrsm.gameObject.SetActive(true);
			// Each display is looked up once and cached. Later calls reuse the cached components
			// even though tempTrsm is fetched again.
			if (m_resetMoneyStageTime_S == null)
			{
				m_resetMoneyStageTime_S = UC.GetNumberAssign(tempTrsm.Find("Time Number/Second"));
			}
			if (m_resetMoneyStageTime_M == null)
			{
				m_resetMoneyStageTime_M = UC.GetNumberAssign(tempTrsm.Find("Time Number/Miniunt"));
			}
			if (m_resetMoneyStageTime_H == null)
			{
				m_resetMoneyStageTime_H = UC.GetNumberAssign(tempTrsm.Find("Time Number/Hour"));
			}
			tempTrsm.FindChild("Reload Price/price").GetComponent<UILabel>().text = str;
			m_CloseBtn.SetActive(true);
			m_ConfirmBtn.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// num is used only by the download panel, as a percentage, and by the two cash panels, as an
	/// amount. When num is 0, the cash panels keep the number already in their label.
	/// </summary>
	public void PlayTextMsg(PromptTextMsg type, int num = 0)
	{
		ColseAllMsg();
		// Assumes the enum value is a valid index into m_TextMsgs. A shorter inspector array
		// throws an out-of-range exception.
		m_TextMsgs[(int)type].SetActive(true);
		m_CloseBtn.SetActive(true);
		m_ConfirmBtn.SetActive(true);
		switch (type)
		{
		// Downloading hides both buttons, so the notice cannot be answered by the player. For
		// example, num 37 fills the bar to 0.37 and shows "37%".
		case PromptTextMsg.Text_Downloading:
			m_CloseBtn.SetActive(false);
			m_ConfirmBtn.SetActive(false);
			UC.GetSprite(m_TextMsgs[(int)type].transform.Find("Bar")).fillAmount = (float)num / 100f;
			UC.GetUILabel(m_TextMsgs[(int)type].transform.Find("Percentage")).text = num + "%";
			break;
		case PromptTextMsg.Text_Pay_Cash_Enhance_All_Props:
			if (num != 0)
			{
				UC.GetUILabel(m_TextMsgs[(int)type].transform.Find("Money").Find("Number")).text = num.ToString();
			}
			break;
		case PromptTextMsg.Text_Pay_Cash_Use_Boss_Car:
			if (num != 0)
			{
				UC.GetUILabel(m_TextMsgs[(int)type].transform.Find("Money").Find("Number")).text = num.ToString();
			}
			break;
		}
	}

	/// <summary>
	/// A true argument shows the clickable button and hides its grey twin, and false does the
	/// opposite, so exactly one of each pair is visible.
	/// </summary>
	public void SetCloudButton(bool uploadGray, bool downloadGray)
	{
		m_UploadBtn.SetActive(uploadGray);
		m_DownloadBtn.SetActive(downloadGray);
		m_UploadGrayBtn.SetActive(!uploadGray);
		m_DownloadGrayBtn.SetActive(!downloadGray);
	}

	/// <summary>
	/// Updates the MSG_DOWNLOADING panel in place without resetting the prompt. It writes to the
	/// panel even while it is hidden.
	/// </summary>
	public void UpdateDownloadingRate(int num)
	{
		UC.GetSprite(m_Msgs.transform.FindChild("downloading").Find("Bar")).fillAmount = (float)num / 100f;
		UC.GetUILabel(m_Msgs.transform.FindChild("downloading").Find("Percentage")).text = num + "%";
	}

	/// <summary>
	/// pay and buy are shown as given strings and are never parsed. The pay row starts with only
	/// its text slot and the buy row with none, then the matching case adds icons or labels through
	/// the SetFirstField and SetSecond helpers.
	/// </summary>
	public void PlayBuyMsg(PromptBuyMsg type, string pay, string buy)
	{
		ColseAllMsg();
		m_CloseBtn.SetActive(true);
		m_ConfirmBtn.SetActive(true);
		// Both rows are switched on for every buy layout. Cash_For_String then hides only the
		// second title.
		m_BuyMsgs[0].SetActive(true);
		m_BuyMsgs[1].SetActive(true);
		titleFirst.gameObject.SetActive(true);
		titleFirstIcon.gameObject.SetActive(false);
		titleFirstIconRMB_Label.gameObject.SetActive(false);
		titleFirstNum_Label.gameObject.SetActive(false);
		titleSecond.gameObject.SetActive(true);
		titleSecondIcon.gameObject.SetActive(false);
		titleSecondNum_Label.gameObject.SetActive(false);
		meatFirst[0].gameObject.SetActive(true);
		meatFirst[1].gameObject.SetActive(false);
		meatSecond[1].gameObject.SetActive(false);
		meatSecond[2].gameObject.SetActive(false);
		// Default titles come from the GameConfig Msg strings. Cash_Open_Stage and DownLoadInfo
		// replace them with their own titles.
		UC.GetUILabel(titleFirst).text = SingletonClass<GameConfig>.Singleton.Msg.titlePay;
		UC.GetUILabel(titleSecond).text = SingletonClass<GameConfig>.Singleton.Msg.titleBuy;
		switch (type)
		{
		case PromptBuyMsg.Coin_Buy_String:
			SetFirstField(TypeOfPrice.Gold, pay);
			SetSecondFieldBuyString(buy);
			break;
		case PromptBuyMsg.Poker_Buy_String:
			SetFirstField(TypeOfPrice.Diamond, pay);
			SetSecondFieldBuyString(buy);
			break;
		case PromptBuyMsg.Cash_Buy_Coin:
			SetFirstField(TypeOfPrice.Cash, pay);
			SetSecondField("coin", buy);
			break;
		case PromptBuyMsg.Cash_Buy_Poker:
			SetFirstField(TypeOfPrice.Cash, pay);
			SetSecondField("poker", buy);
			break;
		case PromptBuyMsg.Cash_Buy_Heart:
			SetFirstField(TypeOfPrice.Cash, pay);
			SetSecondField("heart", buy);
			break;
		case PromptBuyMsg.Cash_Buy_String:
			SetFirstField(TypeOfPrice.Cash, pay);
			SetSecondFieldBuyString(buy);
			break;
		case PromptBuyMsg.Cash_Open_Stage:
			SetFirstField(TypeOfPrice.Cash, pay);
			UC.GetUILabel(titleSecond).text = SingletonClass<GameConfig>.Singleton.Msg.titleOpen;
			meatSecond[1].gameObject.SetActive(true);
			UC.GetUILabel(meatSecond[1]).text = buy;
			break;
		case PromptBuyMsg.Cash_For_String:
			SetFirstField(TypeOfPrice.Cash, pay);
			titleSecond.gameObject.SetActive(false);
			meatSecond[2].gameObject.SetActive(true);
			UC.GetUILabel(meatSecond[2]).text = buy;
			break;
		// Replaces the price layout with a name and size. For example, buy "20" shows "20 MB" in
		// the second row.
		case PromptBuyMsg.DownLoadInfo:
			meatFirst[0].gameObject.SetActive(false);
			meatFirst[1].gameObject.SetActive(true);
			UC.GetUILabel(titleFirst).text = SingletonClass<GameConfig>.Singleton.Msg.titleDownload;
			UC.GetUILabel(meatFirst[1]).text = pay;
			UC.GetUILabel(titleSecond).text = SingletonClass<GameConfig>.Singleton.Msg.titleSize;
			meatSecond[1].gameObject.SetActive(true);
			UC.GetUILabel(meatSecond[1]).text = buy + " MB";
			break;
		}
	}

	/// <summary>
	/// Gold uses icon sprite 0, Diamond sprite 1, and Cash the RMB text label instead of an icon.
	/// Any other price type shows the amount with no icon.
	/// </summary>
	private void SetFirstField(TypeOfPrice type, string pay)
	{
		switch (type)
		{
		case TypeOfPrice.Gold:
			titleFirstIcon.gameObject.SetActive(true);
			UC.GetSpriteChange(titleFirstIcon).ChangeSprite(0);
			break;
		case TypeOfPrice.Diamond:
			titleFirstIcon.gameObject.SetActive(true);
			UC.GetSpriteChange(titleFirstIcon).ChangeSprite(1);
			break;
		case TypeOfPrice.Cash:
			titleFirstIconRMB_Label.gameObject.SetActive(true);
			UC.GetUILabel(titleFirstIconRMB_Label).text = SingletonClass<GameConfig>.Singleton.Msg.RMB;
			break;
		}
		titleFirstNum_Label.gameObject.SetActive(true);
		UC.GetUILabel(titleFirstNum_Label).text = pay;
	}

	/// <summary>
	/// coin uses sprite 1, poker sprite 2 and heart sprite 0. An unrecognised type string shows the
	/// amount with no icon.
	/// </summary>
	private void SetSecondField(string type, string buy)
	{
		switch (type)
		{
		case "coin":
			titleSecondIcon.gameObject.SetActive(true);
			UC.GetSpriteChange(titleSecondIcon).ChangeSprite(1);
			break;
		case "poker":
			titleSecondIcon.gameObject.SetActive(true);
			UC.GetSpriteChange(titleSecondIcon).ChangeSprite(2);
			break;
		case "heart":
			titleSecondIcon.gameObject.SetActive(true);
			UC.GetSpriteChange(titleSecondIcon).ChangeSprite(0);
			break;
		}
		titleSecondNum_Label.gameObject.SetActive(true);
		UC.GetUILabel(titleSecondNum_Label).text = buy;
	}

	private void SetSecondFieldBuyString(string buy)
	{
		meatSecond[1].gameObject.SetActive(true);
		UC.GetUILabel(meatSecond[1]).text = buy;
	}

	/// <summary>
	/// Iterating a Transform visits only its direct children, so nested objects keep their own
	/// active state. The next ShowMsg case relies on this to toggle its sub-parts, such as
	/// get_heart/01, explicitly.
	/// </summary>
	private void ColseAllMsg()
	{
		m_MessageUI.SetActive(false);
		m_Renting.SetActive(false);
		foreach (Transform item in m_Msgs.transform)
		{
			item.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Showing reactivates this whole GameObject with the buttons and main frame hidden, which is
	/// the same layout as MSG_FIRST_TRIPLE. Hiding deactivates it, and that also stops Update from
	/// running.
	/// </summary>
	public void ShowFirstPay(bool show)
	{
		if (show)
		{
			base.gameObject.SetActive(true);
			m_ConfirmBtn.SetActive(false);
			m_MessageUI.SetActive(false);
			m_CloseBtn.SetActive(false);
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A true argument shows the grey Random button and hides the clickable one. The grey button
	/// has no click handler wired in Init.
	/// </summary>
	public void ShowGrayRandomButton(bool show)
	{
		m_ButtonRandom.SetActive(!show);
		m_ButtonRandomGray.SetActive(show);
	}

	/// <summary>
	/// The three strings are shown exactly as given, so the caller formats the remaining times and
	/// the interval.
	/// </summary>
	public void UpdateHeartRecoverTime(string toNextRemainTime, string fullRemainTime, string duration)
	{
		m_text_Next_HP_Recover.text = toNextRemainTime.ToString();
		m_text_All_HP_recover.text = fullRemainTime.ToString();
		m_text_HP_recovery_interval.text = duration.ToString();
	}

	/// <summary>
	/// The three displays are set only by ShowMsg with MSG_RESET_MONEY_STAGE_TIME, so that prompt
	/// must be shown before this is called. Otherwise the fields are still null.
	/// </summary>
	public void SetMoneyStageResetTime(int HH, int MM, int SS)
	{
		m_resetMoneyStageTime_H.AssignNumber(HH, false);
		m_resetMoneyStageTime_M.AssignNumber(MM, false);
		m_resetMoneyStageTime_S.AssignNumber(SS, false);
	}
}
