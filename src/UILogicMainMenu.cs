/*
 * Runs the main menu: button clicks set m_state to a State value and broadcast it as
 * MainMenuSelected, letting other code react to the choice. The Plaza, Race and Story buttons also
 * play their timeline and call ButtonsInactive, which points every menu handler at UC.Wait until
 * ButtonsActive rebinds them; Init rebinds them and rewinds the timelines. GetState and
 * GetIsTimeLineRunuing let callers poll the choice and whether any timeline is still enabled.
 * Other members toggle menu widgets and open prompts, the daily reward or the money-stage entry
 * through singletons.
 */
using UnityEngine;

public class UILogicMainMenu : UILogicBase 
{
	public enum State
	{
		None,
		Story,
		Race,
		Plaza,
		Online,
		Show,
		Mission,
		Option,
		PayMenuTwoForOneOffer,
		PlazaRider,
		CustomerService,
	}

	[SerializeField]
	private GameObject tl_All;
	
	[SerializeField]
	private GameObject tl_Plaza;
	
	[SerializeField]
	private GameObject tl_Race;
	
	[SerializeField]
	private GameObject tl_Story;
	
	[SerializeField]
	private GameObject tl_Tip;

	[SerializeField]
	private GameObject m_Mission;
			
	[SerializeField]
	private GameObject m_Option;

	[SerializeField]
	private GameObject m_PlazaRider;

	[SerializeField]
	private GameObject m_PayMenuTwoForOneOffer;
		
	[SerializeField]
	private GameObject m_OptionAbout;
	
	[SerializeField]
	private GameObject m_OptionMore;

	[SerializeField]
	private GameObject m_DailyReward;

	[SerializeField]
	private GameObject			m_DailyRewardTip;

    [SerializeField]
    private GameObject m_CustomerService;

    [SerializeField]
    private GameObject m_Announcement;

	[SerializeField]
	private UITimeLine			m_tlGlobalRaceTip;
	
	[SerializeField]
	private UISprite m_MoneyStageTip;

	/// <summary>
	/// Last choice made; reset to None by Init, set to Show by PlayShowTimeline and to the clicked
	/// entry by each click handler before Broadcast.
	/// </summary>
	private State m_state;

	void Start()
	{
		// Takes the first NGUISpriteChange found under the option button and resets it to sprite
		// 0.
		NGUISpriteChange buttonSprite = m_Option.GetComponentInChildren<NGUISpriteChange>();
		buttonSprite.ChangeSprite(0);
	}
		
	void OnEnable()
	{
		base.OnEnable();
	}

	void OnDisable()
	{
		base.OnDisable();
	}

	void Update()
	{

	}
	
	public void Init()
	{
		m_state = State.None;
		tl_All.transform.TimeLine_GoToStop(0);
		tl_Plaza.transform.TimeLine_GoToStop(0);
		tl_Race.transform.TimeLine_GoToStop(0);
		tl_Story.transform.TimeLine_GoToStop(0);
		// The tip timeline is rewound only when its own object is active.
		if(tl_Tip.activeSelf) tl_Tip.transform.TimeLine_GoToStop(0);
		ButtonsActive();
		m_OptionAbout.SetActive(false);
		m_OptionMore.SetActive(false);
		// Passes the negation of IsNeverNoviceGuide_Menu to DisableAllCollider.
		DisableAllCollider(!SingletonClass<PlayerData2>.Singleton.IsNeverNoviceGuide_Menu);
		
		// The daily-reward badge follows DailyReward.IsNewDailyReward at each Init.
		m_DailyRewardTip.SetActive(SingletonMonoBehaviour<DailyReward>.Singleton.IsNewDailyReward());
	}

	/// <summary>
	/// 設定任務按鈕的啓用或關閉狀態
	/// </summary>
	/// <param name="isActive">若為 false 則按鈕關閉</param>
	public void SetMissionActive(bool isActive)
	{
		// Toggles the button's parent object, so the New badge that SetQusetNewRewardActive finds
		// under the same parent is hidden along with it.
		m_Mission.transform.parent.gameObject.SetActive(isActive);
	}
	
	public bool GetIsTimeLineRunuing()
	{
		// True if any of the five menu timelines reports itself enabled.
		return tl_All.transform.TimeLine_IsEnable() || tl_Plaza.transform.TimeLine_IsEnable ()|| tl_Race.transform.TimeLine_IsEnable() || tl_Story.transform.TimeLine_IsEnable() || tl_Tip.transform.TimeLine_IsEnable();
	}
	
	public State GetState()
	{
		return m_state;
	}
	
	public void PlayShowTimeline()
	{
		tl_All.transform.TimeLine_play( 0f );
		tl_Tip.transform.TimeLine_play(0f);
		m_state = State.Show;
	}

	/// <summary>
	/// num indexes the concatenation of taTips, payTips and gameTips in that order. With lengths 3,
	/// 2 and 4, num 4 shows payTips[1] and num 6 shows gameTips[1]; a num of 9 or more matches no
	/// branch and leaves the label unchanged.
	/// </summary>
	public void ShowTips(int num)
	{
		int idx = 0;
		if(num < SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length)
		{
			tl_Tip.transform.FindChild("UIAnchor/3/Mesges2")
				.GetComponent<UILabel>().text = SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips[num].tip;
		}
		else if(num >= SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length
			&& num < SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.payTips.Length + SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length)
		{
			idx = num - SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length;
			tl_Tip.transform.FindChild("UIAnchor/3/Mesges2")
				.GetComponent<UILabel>().text = SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.payTips[idx].tip;
		}
		else if(num >= SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.payTips.Length + SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length
			&& num < SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.payTips.Length + SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length + SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.gameTips.Length)
		{
			idx = num - SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length - SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.payTips.Length;
			tl_Tip.transform.FindChild("UIAnchor/3/Mesges2")
				.GetComponent<UILabel>().text = SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.gameTips[idx].tip;
		}

	}
	
	public void PlayPlazaTimeline(GameObject button)
	{
		tl_Plaza.transform.TimeLine_play( 0f );
		// Handlers are parked on UC.Wait right after the timeline starts and stay that way until
		// ButtonsActive or Init runs again.
		ButtonsInactive();
		m_state = State.Plaza;
		Broadcast();
	}
	
	public void PlayRaceTimeline(GameObject button)
	{
		tl_Race.transform.TimeLine_play( 0f );
		ButtonsInactive();
		m_state = State.Race;
		Broadcast();
	}
	
	public void PlayStoryTimeline(GameObject button)
	{
		tl_Story.transform.TimeLine_play( 0f );
		ButtonsInactive();
		m_state = State.Story;
		Broadcast();
	}
	
	public void PlayOnlineTimeline(GameObject button)
	{
		// Unlike the Plaza, Race and Story handlers, no timeline is played here; only the state
		// and the broadcast change.
		ButtonsInactive();
		m_state = State.Online;
		Broadcast();
	}
	
	public void ButtonsActive()
	{
		UIEventListener.Get(tl_Plaza).onClick = PlayPlazaTimeline;
		UIEventListener.Get(tl_Race).onClick = PlayRaceTimeline;
		UIEventListener.Get(tl_Story).onClick = PlayStoryTimeline;
		UIEventListener.Get(m_Mission).onClick = ClickMission;
		UIEventListener.Get(m_Option).onClick = ClickOption;
		UIEventListener.Get(m_PayMenuTwoForOneOffer).onClick = ClickPayMenuTwoForOneOffer;
		UIEventListener.Get(m_DailyReward).onClick = ClickDailyReward;
		UIEventListener.Get(m_OptionAbout).onClick = ClickAbout;
		UIEventListener.Get(m_OptionMore).onClick = ClickMoreInfo;
        UIEventListener.Get( m_CustomerService ).onClick = ClickCustomerService;
        UIEventListener.Get( m_Announcement ).onClick = ShowPostInformation;
		// The money-stage handler sits on the tip sprite's parent, which is why ShowMoneyStageTip
		// can hide the sprite without removing the click target.
		UIEventListener.Get(m_MoneyStageTip.transform.parent.gameObject).onClick = GotoMoneyStageNotePage;
	}
	
	public void ButtonsInactive()
	{
		UIEventListener.Get(tl_Plaza).onClick = UC.Wait;
		UIEventListener.Get(tl_Race).onClick = UC.Wait;
		UIEventListener.Get(tl_Story).onClick = UC.Wait;
		UIEventListener.Get(m_Mission).onClick = UC.Wait;
		UIEventListener.Get(m_Option).onClick = UC.Wait;
		UIEventListener.Get(m_PayMenuTwoForOneOffer).onClick = UC.Wait;
		UIEventListener.Get(m_DailyReward).onClick = UC.Wait;
		UIEventListener.Get(m_OptionAbout).onClick = UC.Wait;
		UIEventListener.Get(m_OptionMore).onClick = UC.Wait;
		UIEventListener.Get( m_CustomerService ).onClick = UC.Wait;
		UIEventListener.Get( m_Announcement ).onClick = UC.Wait;
		UIEventListener.Get(m_MoneyStageTip.transform.parent.gameObject).onClick = UC.Wait;
	}

    private void ShowPostInformation( GameObject go )
    {
        SingletonMonoBehaviour<UIMenuUnit>.Singleton.ShowAnnouncement();
    }

	void ClickAbout(GameObject button)
	{
		// OnConfirm is a static callback on UILogicPromptMsg, so it is set before the prompt opens
		// and cleared again when it closes.
		UILogicPromptMsg.OnConfirm = CloseAboutMsg;
		UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_OPTION_ABOUT, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
	}
	
	private void CloseAboutMsg(bool isConfirm)
	{
		// Clears the static callback first, then hides the prompt by calling Msg_ShowMsg with
		// false.
		UILogicPromptMsg.OnConfirm = null;
		UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
	}
	
	void ClickMoreInfo(GameObject button)
	{
		Application.OpenURL("http://play.cn/");
	}

    void ClickCustomerService( GameObject button )
    {
        // Same open and close pattern as the about prompt, with CloseCustomerService as the
        // callback.
        UILogicPromptMsg.OnConfirm = CloseCustomerService;
        UIProxy.Inst.Msg_ShowMsg( true, UILogicPromptMsg.PromptMsg.MSG_CUSTOMER_SERVICE, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty );
    }

    private void CloseCustomerService( bool isConfirm )
    {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg( false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty );
    }

	void ClickPlazaRider(GameObject button)
	{
		m_state = State.PlazaRider;
		Broadcast();
	}
	
	void ClickMission(GameObject button)
	{
		m_state = State.Mission;
		Broadcast();
	}
	
	void ClickOption(GameObject button)
	{
		m_state = State.Option;
		Broadcast();
	}

	void ClickDailyReward(GameObject button)
	{
		// Opens the daily reward directly, without changing m_state or broadcasting.
		SingletonMonoBehaviour<DailyReward>.Singleton.SetEnable();
	}

	void ClickPayMenuTwoForOneOffer(GameObject button)
	{
		m_state = State.PayMenuTwoForOneOffer;
		Broadcast();
	}
	
	void Broadcast()
	{
		// Listeners receive the state set just before the call.
		Messenger.Broadcast<State>("MainMenuSelected", m_state);
	}

	public void SetTwoForOneOfferActive(bool _value)
	{
		m_PayMenuTwoForOneOffer.SetActive(_value);
	}
	
	public void SetQusetNewRewardActive(bool _value)
	{
		// Looks up a child named New under the mission button's parent on every call.
		m_Mission.transform.parent.Find("New").gameObject.SetActive(_value);
	}
	
	public void ShowGlobalRaceTip(bool _isShow)
	{
		if(_isShow)
		{
			m_tlGlobalRaceTip.gameObject.SetActive(true);
			// Rewinding before Play restarts the tip animation each time it is shown, even if it
			// is already visible.
			m_tlGlobalRaceTip.GotoAndStop(0);
			m_tlGlobalRaceTip.Play(0f);
		}
		else
		{
			m_tlGlobalRaceTip.gameObject.SetActive(false);
		}
	}
	public void ShowMoneyStageTip(bool _isShow)
	{
		// Only the sprite component is toggled; its game object and parent stay active.
		m_MoneyStageTip.enabled	= _isShow;
	}
	
	private void GotoMoneyStageNotePage(GameObject go)
	{
		// The mode and story index are set before the check, so they stay changed even when
		// CheckCD returns false.
		SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode	= (int)PlayerRunTimeData.GAMEMODE.GM_STORY;
		SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex	= 1;
		if(SingletonClass<PlayerRunTimeData>.Singleton.CheckCD())
		{
			// BuyEntry is broadcast only when CheckCD returns true.
			Messenger.Broadcast<bool>("BuyEntry", true);
		}
	}
}
