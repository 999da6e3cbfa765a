// The game's top bar screen of the menu (coins, diamonds, tickets, stars, hearts, rider photo, back button and folding menu), missing from src; written from its callers. TopMenu.cs is its logic side.
using UnityEngine;

/// <summary>
/// Top bar. Its buttons broadcast the "ClickTop*" messages TopMenu listens to. Counters given a
/// target (numTo >= 0) count up or down to it over m_countSec; numTo -1 shows numFrom at once.
/// </summary>
public class UILogicTop : UILogicBase
{
	[SerializeField]
	private UILabel m_money;
	[SerializeField]
	private UILabel m_diamond;
	[SerializeField]
	private UILabel m_ticket;
	[SerializeField]
	private UILabel m_star;
	[SerializeField]
	private UILabel m_heartTime;
	/// <summary>
	/// One heart icon per heart, up to the maximum.
	/// </summary>
	[SerializeField]
	private GameObject[] m_hearts = new GameObject[0];
	[SerializeField]
	private NGUISpriteChange m_charPhoto;

	[SerializeField]
	private GameObject m_backBtn;
	[SerializeField]
	private GameObject m_addMoneyBtn;
	[SerializeField]
	private GameObject m_addDiamondBtn;
	[SerializeField]
	private GameObject m_addTicketBtn;
	[SerializeField]
	private GameObject m_addHeartBtn;

	[SerializeField]
	private GameObject m_foldingBtn;
	[SerializeField]
	private GameObject m_foldingMenu;
	[SerializeField]
	private GameObject m_questBtn;
	[SerializeField]
	private GameObject m_settingBtn;
	/// <summary>
	/// Red tips: on the folding button (any of the others), on quests (a reward to collect), on
	/// settings (a cloud backup to fetch) and on the rider page (suit 4 not owned yet).
	/// </summary>
	[SerializeField]
	private GameObject m_foldingRedTip;
	[SerializeField]
	private GameObject m_questRedTip;
	[SerializeField]
	private GameObject m_settingRedTip;
	[SerializeField]
	private GameObject m_riderRedTip;

	[SerializeField]
	private float m_countSec = 0.5f;

	// money, diamond, ticket
	private float[] m_shown = new float[3];
	private int[] m_target = new int[3];
	private float[] m_speed = new float[3];

	public void Init()
	{
		m_foldingMenu.SetActive(false);
		ButtonsActive();
		SetBackBtnBright(false);
		RefreshTopMenuRedTip();
	}

	public void SetMoney(int numFrom, int numTo = -1)
	{
		SetCounter(0, numFrom, numTo);
	}

	public void SetDiamond(int numFrom, int numTo = -1)
	{
		SetCounter(1, numFrom, numTo);
	}

	public void SetRentMotorTicket(int numFrom, int numTo = -1)
	{
		SetCounter(2, numFrom, numTo);
	}

	public void SetStar(int num)
	{
		m_star.text = num.ToString();
	}

	/// <summary>
	/// Lights min(num, max) hearts.
	/// </summary>
	public void SetHeartInit(int num, int max)
	{
		for (int i = 0; i < m_hearts.Length; i++)
		{
			m_hearts[i].SetActive(i < Mathf.Min(num, max));
		}
	}

	/// <summary>
	/// A heart was spent: the hearts from _newNum on go out, the last one playing its timeline.
	/// </summary>
	public void PlayHeartDisappear(int _newNum, int max)
	{
		SetHeartInit(_newNum, max);
		if (_newNum >= 0 && _newNum < m_hearts.Length)
		{
			UITimeLine tl = UC.GetTimeLine(m_hearts[_newNum].transform);
			if (tl)
			{
				m_hearts[_newNum].SetActive(true);
				tl.GotoAndStop(0);
				tl.Play();
			}
		}
	}

	public void SetTime(string _time)
	{
		m_heartTime.text = _time;
	}

	public void SetCharPhoto(int idx)
	{
		m_charPhoto.ChangeSprite(idx);
	}

	public void ButtonsActive()
	{
		UIEventListener.Get(m_backBtn).onClick = ClickBack;
		UIEventListener.Get(m_addMoneyBtn).onClick = ClickAddMoney;
		UIEventListener.Get(m_addDiamondBtn).onClick = ClickAddDiamond;
		UIEventListener.Get(m_addTicketBtn).onClick = ClickAddTicket;
		UIEventListener.Get(m_addHeartBtn).onClick = ClickAddHeart;
		UIEventListener.Get(m_charPhoto.gameObject).onClick = ClickCharPhoto;
		UIEventListener.Get(m_foldingBtn).onClick = ClickFolding;
		UIEventListener.Get(m_questBtn).onClick = ClickQuest;
		UIEventListener.Get(m_settingBtn).onClick = ClickSetting;
	}

	/// <summary>
	/// Points every button at UC.Wait, so nothing in the bar reacts until Init runs again.
	/// </summary>
	public void ButtonsInactive()
	{
		UIEventListener.Get(m_backBtn).onClick = UC.Wait;
		UIEventListener.Get(m_addMoneyBtn).onClick = UC.Wait;
		UIEventListener.Get(m_addDiamondBtn).onClick = UC.Wait;
		UIEventListener.Get(m_addTicketBtn).onClick = UC.Wait;
		UIEventListener.Get(m_addHeartBtn).onClick = UC.Wait;
		UIEventListener.Get(m_charPhoto.gameObject).onClick = UC.Wait;
		UIEventListener.Get(m_foldingBtn).onClick = UC.Wait;
		UIEventListener.Get(m_questBtn).onClick = UC.Wait;
		UIEventListener.Get(m_settingBtn).onClick = UC.Wait;
	}

	/// <summary>
	/// Bright while the back button leads somewhere other than its usual place (the motor viewer).
	/// </summary>
	public void SetBackBtnBright(bool enable)
	{
		UISprite sprite = m_backBtn.GetComponentInChildren<UISprite>();
		if (sprite)
		{
			sprite.color = enable ? Color.white : new Color(0.5f, 0.5f, 0.5f);
		}
	}

	public void RefreshTopMenuRedTip()
	{
		PlayerData2 data = SingletonClass<PlayerData2>.Singleton;
		bool quest = false;
		for (int i = 0; i < SingletonClass<GameConfig>.Singleton.Quest.QuestNum; i++)
		{
			quest |= data.Quest.IsAchieved(i) && !data.Quest.GotReward[i];
		}
		bool setting = data.IsDownloadCloudBackupdata;
		bool rider = !data.Suits[4];
		m_questRedTip.SetActive(quest);
		m_settingRedTip.SetActive(setting);
		m_riderRedTip.SetActive(rider);
		m_foldingRedTip.SetActive(quest || setting || rider);
	}

	public bool GetIsOpenFoldingMenu()
	{
		return m_foldingMenu.activeSelf;
	}

	void Update()
	{
		for (int i = 0; i < m_shown.Length; i++)
		{
			if (m_shown[i] != m_target[i])
			{
				float step = m_speed[i] * Time.deltaTime;
				float left = m_target[i] - m_shown[i];
				m_shown[i] = (Mathf.Abs(left) <= step) ? m_target[i] : m_shown[i] + Mathf.Sign(left) * step;
				ShowCounter(i);
			}
		}
	}

	private void SetCounter(int idx, int numFrom, int numTo)
	{
		m_shown[idx] = numFrom;
		m_target[idx] = (numTo < 0) ? numFrom : numTo;
		m_speed[idx] = Mathf.Abs(m_target[idx] - numFrom) / Mathf.Max(m_countSec, 0.01f);
		ShowCounter(idx);
	}

	private void ShowCounter(int idx)
	{
		UILabel[] labels = { m_money, m_diamond, m_ticket };
		labels[idx].text = Mathf.RoundToInt(m_shown[idx]).ToString();
	}

	private void ClickBack(GameObject button)
	{
		Messenger.Broadcast("ClickTopBack");
	}

	private void ClickAddMoney(GameObject button)
	{
		Messenger.Broadcast("ClickTopAddMoney");
	}

	private void ClickAddDiamond(GameObject button)
	{
		Messenger.Broadcast("ClickTopAddDiamond");
	}

	private void ClickAddTicket(GameObject button)
	{
		Messenger.Broadcast("ClickTopAddTicket");
	}

	private void ClickAddHeart(GameObject button)
	{
		Messenger.Broadcast("ClickTopAddHeart");
	}

	private void ClickCharPhoto(GameObject button)
	{
		Messenger.Broadcast("ClickTopCharPhoto");
	}

	private void ClickFolding(GameObject button)
	{
		SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
		m_foldingMenu.SetActive(!m_foldingMenu.activeSelf);
	}

	private void ClickQuest(GameObject button)
	{
		GoToByFoldingMenu(MenuCore.State.QuestMenu);
	}

	private void ClickSetting(GameObject button)
	{
		GoToByFoldingMenu(MenuCore.State.SettingPage);
	}

	/// <summary>
	/// Back from a page opened here returns to the page the folding menu was opened on.
	/// </summary>
	private void GoToByFoldingMenu(MenuCore.State toState)
	{
		MenuCore core = SingletonMonoBehaviour<MenuCore>.Singleton;
		m_foldingMenu.SetActive(false);
		if (core.MenuState == toState)
		{
			return;
		}
		SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
		if (core.MenuState != MenuCore.State.QuestMenu && core.MenuState != MenuCore.State.SettingPage)
		{
			core.m_lastStateByFoldingMenu = core.MenuState;
		}
		core.GoToState(toState, 0.1f, true);
	}
}
