/*
 * A scene singleton that holds inspector-assigned references to the menu panels and the UI camera
 * and hands them out through read-only properties. Most panel getters first record the panel and
 * its activeSelf in m_tempGo and m_tempGoPrevState, so those fields hold the last panel read that
 * way. It also reports whether a blocking pop-up is visible, and opens and closes an in-app web
 * view for the announcement panel. Opening and closing send opposite collider broadcasts, and
 * closing resets the main menu's pop-out state.
 */
using UnityEngine;

public class UIMenuUnit : SingletonMonoBehaviour<UIMenuUnit>
{
	[SerializeField]
	private GameObject m_plaza;

	[SerializeField]
	private GameObject m_mainMenu;

	[SerializeField]
	private GameObject m_race;

	[SerializeField]
	private GameObject m_props;

	[SerializeField]
	private GameObject m_challengeArea;

	[SerializeField]
	private GameObject m_challengeStage;

	[SerializeField]
	private GameObject m_quest;

	[SerializeField]
	private GameObject m_profile;

	[SerializeField]
	private GameObject m_setting;

	[SerializeField]
	private GameObject m_setting_TV;

	[SerializeField]
	private GameObject m_dailyReward;

	[SerializeField]
	private Camera m_camera;

	[SerializeField]
	private GameObject m_GiftPackage;

	[SerializeField]
	private GameObject m_NormalTips;

	[SerializeField]
	private GameObject m_PropsTips;

	[SerializeField]
	private GameObject m_RaceRank;

	[SerializeField]
	private GameObject m_Guide;

	[SerializeField]
	private GameObject m_TopMenu;

	[SerializeField]
	private GameObject m_StoryNote;

	[SerializeField]
	private GameObject m_Announcement;

	[SerializeField]
	private GameObject m_pay;

	[SerializeField]
	private GameObject m_DailyMission;

	/// <summary>
	/// Last panel handed out by a recording getter and whether it was active at that moment;
	/// written only by CatchCurrentUIGameObject.
	/// </summary>
	private GameObject m_tempGo;

	private bool m_tempGoPrevState;

	public GameObject Plaza
	{
		get
		{
			// Recording runs before the return and reads activeSelf, so an unassigned field throws
			// here instead of returning null.
			this.CatchCurrentUIGameObject(this.m_plaza);
			return this.m_plaza;
		}
	}

	public GameObject MainMenu
	{
		get
		{
			this.CatchCurrentUIGameObject(this.m_mainMenu);
			return this.m_mainMenu;
		}
	}

	public GameObject RaceMenu
	{
		get
		{
			this.CatchCurrentUIGameObject(this.m_race);
			return this.m_race;
		}
	}

	public GameObject PropsMenu
	{
		get
		{
			this.CatchCurrentUIGameObject(this.m_props);
			return this.m_props;
		}
	}

	public GameObject QuestMenu
	{
		get
		{
			this.CatchCurrentUIGameObject(this.m_quest);
			return this.m_quest;
		}
	}

	public GameObject ProfileMenu
	{
		get
		{
			this.CatchCurrentUIGameObject(this.m_profile);
			return this.m_profile;
		}
	}

	public Camera UICamera
	{
		get
		{
			return this.m_camera;
		}
	}

	public GameObject ChallengeMenuArea
	{
		get
		{
			this.CatchCurrentUIGameObject(this.m_challengeArea);
			return this.m_challengeArea;
		}
	}

	public GameObject ChallengeMenuStage
	{
		get
		{
			this.CatchCurrentUIGameObject(this.m_challengeStage);
			return this.m_challengeStage;
		}
	}

	public GameObject Setting
	{
		get
		{
			this.CatchCurrentUIGameObject(this.m_setting);
			return this.m_setting;
		}
	}

	public GameObject Setting_TV
	{
		get
		{
			this.CatchCurrentUIGameObject(this.m_setting_TV);
			return this.m_setting_TV;
		}
	}

	public GameObject DailyReward
	{
		get
		{
			// This getter and the other plain ones (gift package, tips, guide, announcement,
			// camera) skip recording and leave m_tempGo untouched.
			return this.m_dailyReward;
		}
	}

	public GameObject GiftPackage
	{
		get
		{
			return this.m_GiftPackage;
		}
	}

	public GameObject NormalTips
	{
		get
		{
			return this.m_NormalTips;
		}
	}

	public GameObject PropsTips
	{
		get
		{
			return this.m_PropsTips;
		}
	}

	public GameObject RaceRank
	{
		get
		{
			this.CatchCurrentUIGameObject(this.m_RaceRank);
			return this.m_RaceRank;
		}
	}

	public GameObject NoviceGuide
	{
		get
		{
			return this.m_Guide;
		}
	}

	public GameObject TopMenu
	{
		get
		{
			this.CatchCurrentUIGameObject(this.m_TopMenu);
			return this.m_TopMenu;
		}
	}

	public GameObject StoryNote
	{
		get
		{
			this.CatchCurrentUIGameObject(this.m_StoryNote);
			return this.m_StoryNote;
		}
	}

	public GameObject Announcement
	{
		get
		{
			return this.m_Announcement;
		}
	}

	public GameObject PayMenu
	{
		get
		{
			this.CatchCurrentUIGameObject(this.m_pay);
			return this.m_pay;
		}
	}

	public GameObject DailyMission
	{
		get
		{
			this.CatchCurrentUIGameObject(this.m_DailyMission);
			return this.m_DailyMission;
		}
	}

	public bool AnyWindowPoppingUp()
	{
		// The || chain stops at the first visible window, so later checks, including the
		// GiftManager lookup that needs that component on GiftPackage, run only when the earlier
		// ones are false.
		return SingletonMonoBehaviour<UIGeneralUnit>.Singleton.MsgBase.activeSelf || this.GiftPackage.GetComponent<GiftManager>().IsGiftPopOut() || this.Announcement.activeSelf || this.NoviceGuide.activeSelf || SingletonMonoBehaviour<UIGeneralUnit>.Singleton.StoryTellerWindow.activeSelf;
	}

	public void CloseGiftPackagePopOut()
	{
		// Hides the gift pop-out first, then clears the main menu's pop-out state.
		this.GiftPackage.GetComponent<GiftManager>().ShowGiftPopOut(false);
		this.SetMainMenuPopOutStateNone();
	}

	public void SetMainMenuPopOutStateNone()
	{
		// Does nothing unless a MenuCore exists and is in its MainMenu state; the MainMenu
		// component must sit on that same GameObject or the assignment throws.
		if (SingletonMonoBehaviour<MenuCore>.Singleton != null && SingletonMonoBehaviour<MenuCore>.Singleton.MenuState == MenuCore.State.MainMenu)
		{
			SingletonMonoBehaviour<MenuCore>.Singleton.gameObject.GetComponent<MainMenu>().MainMenuPopOutState = MainMenuPopOutStates.NONE;
		}
	}

	private void CatchCurrentUIGameObject(GameObject go)
	{
		// Overwrites any earlier record, so only the latest call is kept.
		this.m_tempGo = go;
		this.m_tempGoPrevState = go.activeSelf;
	}

	public void RecoverTempUIGo()
	{
	}

	public void ShowAnnouncement()
	{
		// Sends false here while CloseAnnouncement sends true, so the two calls should stay
		// paired.
		Messenger.Broadcast<bool>("DisableAllCollider", false);
		SingletonMonoBehaviour<UIMenuUnit>.Singleton.Announcement.SetActive(true);
		// Top offset of the web view in pixels: 58 is divided by the square root of the screen
		// density when that root is above 1, then multiplied by the vertical resolution scale when
		// that scale is above 1. With density 4 and scale 1.5, 58 / 2 = 29, times 1.5 = 43.5, cast
		// to 43.
		float num = 58f;
		float num2 = Mathf.Sqrt((float)EtceteraAndroid.getScreenDensity());
		if (num2 > 1f)
		{
			num /= num2;
		}
		if (SingletonMonoBehaviour<SRMobile>.Singleton.resolutionYScale_ > 1f)
		{
			num *= SingletonMonoBehaviour<SRMobile>.Singleton.resolutionYScale_;
		}
		string url = "http://news.game.example:6610/news?lang=zh_Hans&platform=";
		// The agent ID is appended as the platform query value; the view starts at the left edge
		// at the computed offset and gets the full screen width and height.
		EtceteraAndroid.inlineWebViewShow(url + SingletonMonoBehaviour<SRMobile>.Singleton.m_agentID, 0, (int)num, Screen.width, Screen.height);
	}

	public void CloseAnnouncement()
	{
		// Reverses ShowAnnouncement: broadcast true, hide the panel, close the web view, then
		// clear the pop-out state and send SwichToPopOutStateNone.
		Messenger.Broadcast<bool>("DisableAllCollider", true);
		SingletonMonoBehaviour<UIMenuUnit>.Singleton.Announcement.SetActive(false);
		EtceteraAndroid.inlineWebViewClose();
		this.SetMainMenuPopOutStateNone();
		Messenger.Broadcast("SwichToPopOutStateNone");
	}
}
