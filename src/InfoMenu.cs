/*
 * Drives the profile panel. OnEnable shows it, fills in name, phone, distance, motor and star
 * counts and account, and subscribes to the panel's button messages; OnDisable hides it and
 * unsubscribes. Renaming runs through a prompt chain: m_modifyname asks for a name,
 * ConfirmYourName rejects empty or sensitive input, charges 2 diamonds when the player has them
 * and otherwise offers a purchase, and ChangeName writes the cleaned name. Phone entry repeats its
 * prompt until a non-empty number is given.
 */
using UnityEngine;

public class InfoMenu : MonoBehaviour
{
	private float m_time;

	private float m_targetTime = 5f;

	private void Update()
	{
	}

	private void OnEnable()
	{
		SingletonMonoBehaviour<UIMenuUnit>.Singleton.ProfileMenu.SetActive(true);
		UIProxy.Inst.Profile_Init();
		// Shows the nickname when one is set, otherwise falls back to Name.
		UIProxy.Inst.Profile_SetPlayerName((!(SingletonClass<PlayerData2>.Singleton.NickName == string.Empty)) ? SingletonClass<PlayerData2>.Singleton.NickName : SingletonClass<PlayerData2>.Singleton.Name);
		UIProxy.Inst.Profile_SetPhoneNumber(SingletonClass<PlayerData2>.Singleton.PhoneNumber);
		// Distance is divided by 1000 and truncated, so 2500 becomes 2.
		UIProxy.Inst.Profile_SetTotalDistance((int)(SingletonClass<PlayerData2>.Singleton.TotalDistance / 1000f));
		UIProxy.Inst.Profile_SetGetTotalMotorNum(SingletonClass<PlayerData2>.Singleton.HasMotorNum(), SingletonClass<GameConfig>.Singleton.MotorMax);
		UIProxy.Inst.Profile_SetGetTotalStarNum(SingletonClass<PlayerData2>.Singleton.TotalStar, SingletonClass<GameConfig>.Singleton.TotalStar);
		UIProxy.Inst.Profile_SetAccount(SingletonClass<PlayerData2>.Singleton.ArkId);
		// These listeners live only while the panel is enabled. The pay_for_modify_name message
		// runs ChangeName.
		Messenger.AddListener<string>("ClickSendGiftCode", SendGiftCode);
		Messenger.AddListener<bool>("ClickModifyName", m_modifyname);
		Messenger.AddListener<bool>("ClickModifyPhone", m_modifyphone);
		Messenger.AddListener<bool>("pay_for_modify_name", ChangeName);
	}

	private void OnDisable()
	{
		SingletonMonoBehaviour<UIMenuUnit>.Singleton.ProfileMenu.SetActive(false);
		Messenger.RemoveListener<string>("ClickSendGiftCode", SendGiftCode);
		Messenger.RemoveListener<bool>("ClickModifyName", m_modifyname);
		Messenger.RemoveListener<bool>("ClickModifyPhone", m_modifyphone);
		Messenger.RemoveListener<bool>("pay_for_modify_name", ChangeName);
	}

	private void OnDestroy()
	{
	}

	private void SendGiftCode(string code)
	{
		SingletonMonoBehaviour<SRMGameClient>.Singleton.sendGiftCode(code);
	}

	public void ChangeName(bool success)
	{
		// A false result is ignored. The name is read from the prompt input, stripped of double
		// quotes, apostrophes and colons, then cut to the input's character limit. With a limit of
		// 4, a:b'cdef becomes abcdef and then abcd.
		if (success)
		{
			string text = UIProxy.Inst.Msg_GetNameInput();
			text = text.Replace("\"", string.Empty).Replace("'", string.Empty).Replace(":", string.Empty);
			int num = UIProxy.Inst.Msg_GetCharacterLimit();
			if (text.Length > num)
			{
				text = text.Substring(0, num);
			}
			SingletonClass<PlayerData2>.Singleton.NickName = text;
			// This save also persists any diamond deduction ConfirmYourName made before calling
			// here.
			SingletonClass<PlayerData2>.Singleton.Save();
			UIProxy.Inst.Profile_SetPlayerName(text);
			UILogicPromptMsg.OnConfirm = null;
			UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		}
	}

	public void m_modifyname(bool button)
	{
		UILogicPromptMsg.OnConfirm = ConfirmYourName;
		UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_MODIFY_PLAYER_NICK_NAME, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
	}

	private void ConfirmYourName(bool isConfirm)
	{
		if (isConfirm)
		{
			// Empty or sensitive input clears the field and reopens the same prompt with this
			// handler registered again, so the player can retry.
			if (SingletonClass<SensitiveWordsFilter>.GetSingleton().IsSenitiveWord(UIProxy.Inst.Msg_GetNameInput()) || UIProxy.Inst.Msg_GetNameInput() == string.Empty)
			{
				Debuger.Log("Player enter name is sensitive word");
				UIProxy.Inst.Msg_SetNameInput();
				UILogicPromptMsg.OnConfirm = ConfirmYourName;
				UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_MODIFY_PLAYER_NICK_NAME, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			}
			else if (SingletonClass<PlayerData2>.Singleton.Diamond >= 2)
			{
				SingletonClass<PlayerData2>.Singleton.Diamond -= 2;
				ChangeName(true);
			}
			else
			{
				UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_DIAMOND, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
				// Confirming the no-diamond prompt leads to the purchase offer below.
				UILogicPromptMsg.OnConfirm = OnConfirmPayForModifyName;
			}
		}
		else
		{
			UILogicPromptMsg.OnConfirm = null;
			UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		}
	}

	private void OnConfirmPayForModifyName(bool isConfirm)
	{
		UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		UILogicPromptMsg.OnConfirm = null;
		if (isConfirm)
		{
			// The first argument is the same message name that OnEnable registers for ChangeName.
			SingletonMonoBehaviour<PayCheckManager>.Singleton.CheckPay("pay_for_modify_name", PayMenuConfig.GoodsType.Diamond, 2, true);
		}
	}

	public void m_modifyphone(bool button)
	{
		UILogicPromptMsg.OnConfirm = ConfirmYourPhone;
		UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_ENTER_YOUR_PHONE, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
	}

	private void ConfirmYourPhone(bool isConfirm)
	{
		// The prompt closes before the input is checked; an empty entry reopens it through
		// m_modifyphone.
		UILogicPromptMsg.OnConfirm = null;
		UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		if (isConfirm)
		{
			bool flag = false;
			string text = UIProxy.Inst.Msg_GetPhoneInput();
			if (text != string.Empty)
			{
				flag = true;
			}
			if (flag)
			{
				SingletonClass<PlayerData2>.Singleton.PhoneNumber = text;
				// The sent flag is set together with the number and saved with it.
				SingletonClass<PlayerData2>.Singleton.IsAlreadySendPhone = true;
				SingletonClass<PlayerData2>.Singleton.Save();
				UIProxy.Inst.Profile_SetPhoneNumber(text);
			}
			else
			{
				m_modifyphone(true);
			}
		}
	}
}
