using UnityEngine;

public class UILogicLoading : UILogicBase 
{
    [System.Serializable]
	public class TALoadingPlayer
	{
		public UITimeLine m_enter;
		public NGUISpriteChange m_Image;
		public UILabel m_name;
		public UISprite m_ring;
	}
	
	[System.Serializable]
	public class StoryLoading
	{
		public GameObject m_base;
		public UILabel m_1stGoal;
		public UILabel m_1stReward;
		public UILabel m_2ndGoal;
		public UILabel m_2ndReward;
		public UILabel m_3rdGoal;
		public UILabel m_3rdReward;
		public UILabel m_goal;
		public UILabel m_tip;
		public UILabel m_threeStars;
		public UILabel m_title;
        public NGUISpriteChange m_titleTex;
		public NGUISpriteChange[] scene;
	}
	
	[System.Serializable]
	public class GameTipLoading
	{
		public GameObject m_base;
		public UILabel m_title;
		public UILabel m_explanation;
		public GameObject m_TV_Image01;
		public GameObject m_TV_Image02;
		public GameObject m_TV_Image03;
		public GameObject m_Image01;
		public GameObject m_Image02;
		public NGUISpriteChange m_Image03;
	}
	
	[System.Serializable]
	public class TALoading
	{
		public UITimeLine m_enter;
		public TALoadingPlayer[] playerData;
	}
	
	[SerializeField]
	private UILabel m_copyright;
	
	[SerializeField]
	private UILabel m_version;
	
	[SerializeField]
	private GameObject m_stageLoading;
	
	[SerializeField]
	private GameObject m_heading;
	
	[SerializeField]
	private GameTipLoading m_GameTip;
	
	[SerializeField]
	private StoryLoading m_Story;
	
	[SerializeField]
	private TALoading m_TA;
	
	[SerializeField]
	private Color m_ringPlayer;
	
	[SerializeField]
	private Color m_ringNpc;
	
	[SerializeField]
	private GameObject m_MoneyStageLabel;
	
	void OnEnable()
	{
        m_copyright.text = SingletonMonoBehaviour<SRMobile>.Singleton.Copyright;
        m_version.text = "V" + SingletonMonoBehaviour<SRMobile>.Singleton.Version;
	}
	
	public void SetLoadingActive( bool active )
	{
		gameObject.SetActive(active);
	}
	
	public void SetStageLoadingActive( bool active )
	{
		m_stageLoading.SetActive(active);
	}

	public void SetHeadingActive( bool active )
	{
		m_heading.SetActive(active);
	}
	
	public void SetGameTipBaseActive( bool active )
	{
		m_GameTip.m_base.SetActive(active);
	}
	
	public void SetStoryBaseActive( bool active )
	{
		m_Story.m_base.SetActive(active);
	}
	
	/// <summary>
	/// Enabling also rewinds every player slot's entry timeline to frame 0 without playing it, so
	/// each slot waits at its first frame until SetTAPlayerEnter plays it; disabling leaves the
	/// slots untouched.
	/// </summary>
	public void SetTABaseActive( bool active )
	{
		m_TA.m_enter.gameObject.SetActive(active);
		if(active)
		{
			for(int index=0; index<m_TA.playerData.Length; index++)
			{
				SetTAPlayerEnter(index,false);
			}
		}
	}
	
	/// <summary>
	/// Rewinds to frame 0 first in both cases, so passing true restarts the animation from the
	/// start rather than resuming it.
	/// </summary>
	public void SetTABaseEnter( bool play )
	{
		m_TA.m_enter.GotoAndStop(0);
		if(play)
		{
			m_TA.m_enter.Play(0f);
		}
	}
		
	public void SetStoryLoadingLabel( string s1stGoal , string s1stReward , string s2ndGoal , string s2ndReward , string s3rdGoal , string s3rdReward , string goal , string tip , string threeStarsReward, string title, ChallengeType type)
	{
		m_Story.m_1stGoal.text		= s1stGoal;
		m_Story.m_1stReward.text	= s1stReward;
		m_Story.m_2ndGoal.text		= s2ndGoal;
		m_Story.m_2ndReward.text	= s2ndReward;
		m_Story.m_3rdGoal.text		= s3rdGoal;
		m_Story.m_3rdReward.text	= s3rdReward;
		m_Story.m_goal.text			= goal;
		// The three-star reward label is shown only while the current story entry, picked by
		// PlayerRunTimeData.CurStoryIndex, has a Star value other than 3; a story at exactly 3
		// stars hides it.
		m_Story.m_threeStars.gameObject.SetActive(!(SingletonClass<PlayerData2>.Singleton.Storys[SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex].Star == 3));
		m_Story.m_threeStars.text	= threeStarsReward;
		m_Story.m_title.text		= title;
		m_Story.m_tip.text			= tip;
        // The challenge type's enum value is used directly as the sprite index for the title
        // image.
        m_Story.m_titleTex.ChangeSprite((int)type);
	}
	
	public void SetGameTipLabel( string title , string explanation )
	{
		m_GameTip.m_title.text			= title;
		m_GameTip.m_explanation.text	= explanation;
	}
	
	public void SetGameTipImage01Active( bool active )
	{
		m_GameTip.m_Image01.SetActive(active);
	}
	
	public void SetGameTipImage02Active( bool active )
	{
		m_GameTip.m_Image02.SetActive(active);
	}
	
	/// <summary>
	/// The sprite is swapped even when active is false, so the index is already in place the next
	/// time the image is shown.
	/// </summary>
	public void SetGameTipImage03Active( bool active, int spriteIdx )
	{
		m_GameTip.m_Image03.ChangeSprite(spriteIdx);
		m_GameTip.m_Image03.gameObject.SetActive(active);
	}

	public void SetGameTipImage01TVActive( bool active )
	{
		m_GameTip.m_TV_Image01.SetActive(active);
	}

	public void SetGameTipImage02TVActive( bool active )
	{
		m_GameTip.m_TV_Image02.SetActive(active);
	}

	public void SetGameTipImage03TVActive( bool active )
	{
		m_GameTip.m_TV_Image03.SetActive(active);
	}
	
	/// <summary>
	/// Indices outside playerData are ignored rather than thrown; in range, the slot's entry
	/// timeline is rewound and, if play is true, started from time 0.
	/// </summary>
	public void SetTAPlayerEnter( int idx, bool play )
	{
		if(idx<m_TA.playerData.Length&&idx>=0)
		{
			m_TA.playerData[idx].m_enter.GotoAndStop(0);
			if(play)
			{
				m_TA.playerData[idx].m_enter.Play(0f);
			}
		}
	}
	
	public void SetTAPlayerImage( int idx, int imageIdx )
	{
		if(idx<m_TA.playerData.Length&&idx>=0)
		{
			m_TA.playerData[idx].m_Image.ChangeSprite(imageIdx);
		}
	}
	
	public void SetTAPlayerName(int idx, string name) {
		if(idx<m_TA.playerData.Length&&idx>=0)
		{
			m_TA.playerData[idx].m_name.text = name;
		}
	}
	
	/// <summary>
	/// This overload touches no label: it only recolours the slot's ring, using m_ringNpc when
	/// isNPC is true and m_ringPlayer otherwise.
	/// </summary>
	public void SetTAPlayerName(int idx, bool isNPC) {
		if(idx<m_TA.playerData.Length&&idx>=0)
		{
			if(isNPC)
			{
				m_TA.playerData[idx].m_ring.color = m_ringNpc;
			}
			else
			{
				m_TA.playerData[idx].m_ring.color = m_ringPlayer;
			}
		}
	}

	/// <summary>
	/// Ids below 4 go to scene[0]; the rest are shifted down by 4 onto scene[1]. For example, 6
	/// shows scene[1] with sprite 2 and hides scene[0], so exactly one of the two images is active
	/// afterwards.
	/// </summary>
	public void SetStorySceneTexture( int spriteId )
	{
		if(spriteId < 4)
		{
			m_Story.scene[0].gameObject.SetActive(true);
			m_Story.scene[1].gameObject.SetActive(false);
			m_Story.scene[0].ChangeSprite(spriteId);
		}
		else
		{
			spriteId -= 4;
			m_Story.scene[0].gameObject.SetActive(false);
			m_Story.scene[1].gameObject.SetActive(true);
			m_Story.scene[1].ChangeSprite(spriteId);
		}
	}
	
	public void ShowMoneyStageLabel(bool isShow)
	{
		m_MoneyStageLabel.SetActive(isShow);
	}
}
