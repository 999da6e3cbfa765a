/*
 * Fills an NGUI ranking screen: a leaderboard of rows found by name under a grid, a set of trophy
 * slots, a title with the player's own rank and time, and a race information panel with season
 * rewards, per-race rewards and entry limits. Button handlers either save the ghost preference
 * through PlayerData2 or broadcast Messenger events, so what the screen does next is decided by
 * listeners outside this class. Enter hooks the buttons and plays the entry timeline, and callers
 * can then poll the move timelines through IsRankListPlaying and DoesTimelineEnd.
 * SetRaceInformation fills the two reward lists in a fixed order, because each fill leaves its
 * last anchor in one shared field that positions the next block.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILogicRanking : UILogicBase
{
	/// <summary>
	/// Serializable so an array of these can be set up in the Unity inspector; it groups the
	/// objects that make up one leaderboard row.
	/// </summary>
	[System.Serializable]
	public class RankingRow
	{
		public GameObject m_base;
		public GameObject m_loading;
		public NGUINumberAssign m_rank;
		public UILabel m_rider;
		public UILabel m_motor;
		public UILabel m_time;
	}
	/// <summary>
	/// Serializable inspector group for one trophy slot, filled by SetTrophyRankData through
	/// m_rankTrophyList[idx].
	/// </summary>
	[System.Serializable]
	public class RankingTrophy
	{
		public NGUISpriteChange m_image;
		public UILabel m_rider;
		public UILabel m_motor;
		public NGUINumberAssign m_time;
		public GameObject m_you;

		/// <summary>
		/// Turned on in place of the rider details when SetTrophyRankData receives player image 0,
		/// and off otherwise.
		/// </summary>
		public GameObject m_waitingForChalleger;
	}
	// UI
	[SerializeField]
	private UITimeLine 			m_enter;

	[SerializeField]
	private UITimeLine 			m_moveUp;
	[SerializeField]
	private UITimeLine 			m_moveDown;
	[SerializeField]
	private UITimeLine 			m_next;
	[SerializeField]
	private GameObject 			m_updateBtn;
	[SerializeField]
	private GameObject 			m_nextBtn;
	[SerializeField]
	private GameObject 			m_rewardBtn;
	[SerializeField]
	private UITable 			m_table;
	[SerializeField]
	private NGUISpriteChange 	m_titleCircuitName;
	[SerializeField]
	private NGUINumberAssign 	m_titleMyRanking;
	[SerializeField]
	private NGUINumberAssign 	m_titleMyRankingTime;
	[SerializeField]
	private RankingRow[] 		m_rankList;
	[SerializeField]
	private RankingTrophy[] 	m_rankTrophyList;
	/// <summary>
	/// Tint given to a row's BG1 sprite when SetRankData marks the row as the player's own; every
	/// other row is reset to white.
	/// </summary>
	[SerializeField]
	private Color				m_rankYou;
	[SerializeField]
	private UILabel 			m_resetTime;

	[SerializeField]
	private GameObject 			m_grid;
	[SerializeField]
	private GameObject 			m_InfomationGrid1;
	[SerializeField]
	private GameObject 			m_InfomationGrid2;
	[SerializeField]
	private GameObject 			m_InfomationGrid3;
	[SerializeField]
	private UILabel[] 			m_Global_Rank_Thresholds;
	[SerializeField]
	private UILabel[] 			m_Thresholds;

	[SerializeField]
	private UILabel 			m_SpecifyMotorsType;
	[SerializeField]
	private UILabel 			m_SpecifyMotors;
	[SerializeField]
	private UILabel 			m_ConstrainItems;
	[SerializeField]
	private UILabel 			m_LimityStarLV;

	[SerializeField]
	private GameObject 			m_ShowGhost_On;
	[SerializeField]
	private GameObject 			m_ShowGhost_Off;
	[SerializeField]
	private UIScrollView 		m_InformationScrollView;

	[SerializeField]
	private UILabel 			m_RaceTitle;

	/// <summary>
	/// Holds the drag state last passed to DragTable.
	/// </summary>
	public bool onMoving;

	[SerializeField]
	private UIScrollView 		mScrollView;
	[SerializeField]
	private UICenterOnChild 	mCenterOnChild;
	[SerializeField]
	private UIGrid 				mUIGrid;
	
	
	
	/// <summary>
	/// World position of the FinalAnchor of the last reward laid out by either reward fill method.
	/// SetRaceInformation reads it right after each fill to place the next information grid, so
	/// every fill overwrites it and the order of calls matters.
	/// </summary>
	private  Vector3 m_lastSeasonRewardPostiion= new Vector3();
	/// <summary>
	/// Local position the information scroll view springs to each time SetRaceInformation runs.
	/// </summary>
	private Vector3 m_ScrollViewFixedPos= new Vector3(-180,0,0);

	public UILogicRanking()
	{

	}

	//////////////////
	// public
	//////////////////

	private void OnEnable ()
	{
		// Unity calls these private lifecycle methods by name; they only forward to UILogicBase so
		// its own enable and disable work still runs.
		base.OnEnable();
	}
	
	private void OnDisable ()
	{
		base.OnDisable();
	}

	/// <summary>
	/// Springs the scroll view so that its y equals cell height times the target index, keeping x
	/// and z. With a cell height of 80 and index 3 the target y is 240. The strength of 8 sets how
	/// fast SpringPanel moves it there.
	/// </summary>
	public void SetScrollViewCenterTo (int targetIndex)
	{
		Vector3 v = new Vector3(mScrollView.transform.localPosition.x, 
		                        1*mUIGrid.cellHeight*targetIndex, 
		                        mScrollView.transform.localPosition.z);
		SpringPanel.Begin(mScrollView.gameObject, v, 8f);
	}
	

	/// <summary>
	/// Hooks the four buttons by replacing any earlier onClick handler, so calling Enter again does
	/// not stack listeners.
	/// </summary>
	public void Enter ()
	{
		
		UIEventListener.Get(m_nextBtn).onClick = ClickNext;
		UIEventListener.Get(m_updateBtn).onClick = ClickUpdate;
		UIEventListener.Get(m_ShowGhost_On).onClick = ClickShowGhostOn;
		UIEventListener.Get(m_ShowGhost_Off).onClick = ClickShowGhostOff;
		// The two ghost toggles start in opposite states, taken from the saved PlayerData2
		// setting, so exactly one of them is on when the screen opens.
		m_ShowGhost_On.GetComponent<UIToggle>().startsActive = SingletonClass<PlayerData2>.Singleton.IsShowGhost;
		m_ShowGhost_Off.GetComponent<UIToggle>().startsActive = !SingletonClass<PlayerData2>.Singleton.IsShowGhost;

		// Rewinding to frame 0 before Play restarts the entry animation from the start even if an
		// earlier run stopped partway.
		m_enter.GotoAndStop(0);
		m_enter.Play();
	}

	private void TableReposition ()
	{
		m_table.Reposition();
	}

	/// <summary>
	/// Treats a move timeline's enabled flag as its playing state; DoesTimelineEnd returns the
	/// exact opposite of this check.
	/// </summary>
	public bool IsRankListPlaying ()
	{
		return m_moveDown.enabled || m_moveUp.enabled;
	}

	public bool IsRankEnterPlaying ()
	{
		return m_enter.enabled;
	}

	/// <summary>
	/// Any rank or time below 1 is treated as having no result, and every digit sprite is switched
	/// to the hyphen index instead of a number.
	/// </summary>
	public void SetTitleSelfRank (int circuitNameIdx, int ranking, int time)
	{
		m_titleCircuitName.ChangeSprite(circuitNameIdx);
		if (ranking < 1)
			SetSpriteChangeChildrenToHyphen(m_titleMyRanking);
		else
			m_titleMyRanking.AssignNumber(ranking);

		if (time < 1)
			SetSpriteChangeChildrenToHyphen(m_titleMyRankingTime);
		else
		{
			// Packs minutes above a five-digit field of seconds and milliseconds for the digit
			// display. For 83456 ms: 83456/60000 = 1, times 100000 is 100000, plus 83456 % 60000 =
			// 23456, which gives 123456.
			int timeShow = (time/60000*100000 + time%60000);
			m_titleMyRankingTime.AssignNumber(timeShow);
		}
	}

	public void SetTrophyRankData (int idx, int playerImage, string riderName, string motor, int time, bool isSelf)
	{
		// Player image 0 selects the placeholder. Only the rider and motor labels are blanked; the
		// image and the time digits keep their earlier contents, and the you marker still follows
		// isSelf.
		if(playerImage==0)
		{
			// 第一名沒有挑戰者
			m_rankTrophyList[idx].m_waitingForChalleger.SetActive(true);
			m_rankTrophyList[idx].m_rider.text = string.Empty;
			m_rankTrophyList[idx].m_motor.text = string.Empty;
			m_rankTrophyList[idx].m_you.SetActive(isSelf);
			
		}
		else
		{
			m_rankTrophyList[idx].m_waitingForChalleger.SetActive(false);
			m_rankTrophyList[idx].m_image.ChangeSprite(playerImage);
			m_rankTrophyList[idx].m_rider.text = riderName;
			m_rankTrophyList[idx].m_motor.text = motor;
			// Same rule and packing as the title time: below 1 shows hyphens, otherwise minutes
			// times 100000 plus the remainder in ms.
			if (time < 1)
				SetSpriteChangeChildrenToHyphen(m_rankTrophyList[idx].m_time);
			else
			{
				int timeShow = (time/60000*100000 + time%60000);
				m_rankTrophyList[idx].m_time.AssignNumber(timeShow);
			}
			m_rankTrophyList[idx].m_you.SetActive(isSelf);
		}
	}
	// idx 適用於本地，從0開始
	public void SetRankData (bool isShow, int idx, int ranking, string riderName, string motor, int time, bool isSelf, bool isShowLoadingIcon)
	{
		// Rows are found by name under m_grid, not through m_rankList. isShow true fills the Nomal
		// child with full data, and false shows the Alternates child with the rank number only.
		Transform curRank;
		// The name is built from idx + 1 padded to two digits, so idx 0 looks up row01 and idx 9
		// looks up row10.
		curRank = m_grid.transform.Find("row"+string.Format("{0:00}",idx+1)) as Transform;
		if (isShow == true) {
			curRank.gameObject.SetActive(true);
			curRank.FindChild("Nomal").gameObject.SetActive(true);
			curRank.FindChild("Alternates").gameObject.SetActive(false);
			// From here curRank points at the Nomal child, so the Rank, player name, Motor,
			// Achievement time and BG1 lookups below are made inside it.
			curRank = m_grid.transform.Find("row"+string.Format("{0:00}",idx+1)).Find("Nomal") as Transform;
		}
		// 出現等待畫面
		else {
			// Waiting layout: Nomal is hidden and the Alternates rank digits get the ranking,
			// passed with false as a second argument. The method returns early, so names, time and
			// the self tint stay unchanged.
			curRank.gameObject.SetActive(true);
			curRank.FindChild("Nomal").gameObject.SetActive(false);
			Transform curRankChild;
			curRankChild = curRank.FindChild("Alternates") as Transform;
			curRankChild.gameObject.SetActive(true);
			curRankChild = curRankChild.FindChild("Rank") as Transform;
			curRankChild.gameObject.SetActive(true);
			curRankChild = curRankChild.FindChild("3_Digit") as Transform;
			curRankChild.gameObject.GetComponent<NGUINumberAssign>().AssignNumber(ranking,false);
			return ;
		}

		// A rank below 1 shows hyphens in the three-digit display instead of a number.
		if (ranking < 1)
			SetSpriteChangeChildrenToHyphen(UC.GetNumberAssign(curRank.Find("Rank").Find("3_Digit")));
		else
			UC.GetNumberAssign(curRank.Find("Rank").Find("3_Digit")).AssignNumber(ranking);
		UC.GetUILabel(curRank.Find("player name")).text = riderName;
		UC.GetUILabel(curRank.Find("Motor")).text = motor;
		// A time below 1 shows a fixed zero text, not hyphens like the digit displays.
		if (time < 1){
            UC.GetUILabel(curRank.Find("Achievement time")).text = "00'00\"000";
		}
		else{
			string achievementTime;
			// Formats ms as minutes'seconds"millis. For 83456: minutes 83456/60000 = 1 gives 01,
			// seconds (83456/1000) % 60 = 23, millis 456, so the text is 01'23"456.
			achievementTime=string.Format("{0:00}",(int)(time/60000))+string.Format("'{0:00}",(int)((time/1000)%60))+string.Format("\"{0:000}",(int)(time % 1000));
            UC.GetUILabel(curRank.Find("Achievement time")).text = achievementTime;
		}

		// Both branches set the color, so a reused row cannot keep the self tint from an earlier
		// call.
		if (isSelf)
            UC.GetSprite(curRank.Find("BG1")).color = m_rankYou;
		else
            UC.GetSprite(curRank.Find("BG1")).color = Color.white;
	}

	public void SetStageTitle (int curStage)
	{
		m_titleCircuitName.ChangeSprite(curStage);
	}

	/// <summary>
	/// Rewinds and plays the upward list animation; the row data itself is not moved here.
	/// </summary>
	public void PlayListMoveUp ()
	{
		m_moveUp.GotoAndStop(0);
		m_moveUp.Play();
	}
	
	public void PlayListMoveDown ()
	{
		m_moveDown.GotoAndStop(0);
		m_moveDown.Play();
	}

	/// <summary>
	/// Only rewinds the downward timeline to frame 0 and does not play it.
	/// </summary>
	public void PlayListMoveCenter ()
	{
		m_moveDown.GotoAndStop(0);
	}

	public bool DoesTimelineEnd ()
	{
		return !m_moveDown.enabled && !m_moveUp.enabled;
	}
	/// ////////////////
	/// 
	/// private
	/// 
	/// /
	private void ClickShowGhostOn(GameObject button)
	{
        // The choice is saved at once, so it persists even if the screen closes without any
        // further step.
        SingletonClass<PlayerData2>.Singleton.IsShowGhost = true;
		SingletonClass<PlayerData2>.Singleton.Save();
		Debuger.Log("Show ghost on!");
	}
	private void ClickShowGhostOff(GameObject button)
	{
        SingletonClass<PlayerData2>.Singleton.IsShowGhost = false;
		SingletonClass<PlayerData2>.Singleton.Save();
		Debuger.Log("Show ghost off!");
	}
	
	public void ResetClickNext()
	{
		// Both Next handlers work on the TimeLineJumpBehavior two levels above the Next button.
		// This one sets its start index to 2 and jumps back to it; ClickNext sets index 1.
		UC.GetTimeLineJumpBehavior(m_nextBtn.transform.parent.parent).InitIndex = 2;
		UC.GetTimeLineJumpBehavior(m_nextBtn.transform.parent.parent).JumpInit(0);
	}
	private void ClickNext (GameObject button)
	{

		// The jump is set up before the broadcast, so listeners of RaceRankClickNextState run with
		// the index already at 1.
		UC.GetTimeLineJumpBehavior(m_nextBtn.transform.parent.parent).InitIndex = 1;
		UC.GetTimeLineJumpBehavior(m_nextBtn.transform.parent.parent).JumpInit(0);
		Messenger.Broadcast("RaceRankClickNextState");
	}

	private void ClickUpdate (GameObject button)
	{
		// Only broadcasts; any data refresh is done by whatever listens for this message.
		Messenger.Broadcast("RaceRankClickUpdateData");
	}

	private void ClickShowReward (GameObject button)
	{
		Messenger.Broadcast("RaceRankClickShowReward");
	}

	private void SwitchRaceInfoAndRanklist(GameObject button){
		Debuger.Log("Switch Info and list");
	}
	private void DragTable(GameObject table,bool state)
	{
		// Copies the drag state into onMoving: true while dragging, false once the drag ends.
		if (state)
		{
			onMoving = true;
		}
		else
		{
			onMoving = false;
		}
	}
	
	/// <summary>
	/// Sets every digit of the number display to sprite index 10, so each digit shows the same
	/// non-numeric sprite no matter its length.
	/// </summary>
	private void SetSpriteChangeChildrenToHyphen (NGUINumberAssign parent)
	{
		for (int i = 0; i < parent.m_numbers.Length; ++i)
		{
			parent.m_numbers[i].ChangeSprite(10);
		}
	}
	/////////////////
	// Race Information Section
	////////////////
	/////////////////
	// Show Remaining Time of Current Race
	////////////////
	public void SetResetTime(string time){
		// Wraps the given time text in fixed dash runs and label text; the time is inserted as
		// given, without any formatting.
		m_resetTime.text = "--------------------------------------剩余"+time+"结束--------------------------------------- ";
	}
	/////////////////
	// Setting the Global and Instance Race Reward
	////////////////
	
	private void SetGlobalRewardString(List<Reward> listReward){
		// Each season reward row has two slots, reward_0 and reward_1. rowcount counts the slots
		// filled for the current reward and is read again for the next reward.
		int rowmax = 2;
		int rowcount = 0;
		//initialize no empty of 5 threshold
		for(int i=0;i<m_Global_Rank_Thresholds.Length;++i)
		{
			// Clears every threshold label and both of its slots first, so rows with no reward in
			// this list show nothing left over from an earlier call.
			m_Global_Rank_Thresholds[i].text ="";
			for(int j=0;j<rowmax;++j)
			{
				Transform child;
				child = m_Global_Rank_Thresholds[i].gameObject.transform.FindChild("reward_"+j.ToString());
				child.FindChild("icon").GetComponent<UILabel>().text ="";
				child.FindChild("Label").GetComponent<UILabel>().text = "";
			}
		}
		//Set the value List of Reward 
		for(int i =0;i<listReward.Count;++i){
			// Rewards beyond the number of threshold labels are skipped, and so are their slots
			// and anchor.
			if(i<m_Global_Rank_Thresholds.Length){
				//turn on0
				m_Global_Rank_Thresholds[i].gameObject.SetActive(true);
				
				if(listReward[i].m_Condition.m_conditionType == RewardCondition.ConditionType.GlobalRankAward)
				{
					// Equal bounds give a single place, a lower bound below the upper gives a
					// range, and a lower bound above the upper leaves the label empty.
					if(listReward[i].m_Condition.m_Threshold_LowBound==listReward[i].m_Condition.m_Threshold_UpperBound){
						m_Global_Rank_Thresholds[i].text = "第 " +listReward[i].m_Condition.m_Threshold_LowBound.ToString() +" 名";
						
					}
					else if(listReward[i].m_Condition.m_Threshold_LowBound<listReward[i].m_Condition.m_Threshold_UpperBound){
						m_Global_Rank_Thresholds[i].text = "第 " +listReward[i].m_Condition.m_Threshold_LowBound.ToString() + " - "+listReward[i].m_Condition.m_Threshold_UpperBound.ToString() +" 名";
					}
					// rowcount still holds the slot count of the previous reward here. If that
					// reward filled at least one slot, this row moves to the world position of
					// that reward's last filled slot and then 50 local units lower, so it stacks
					// under the previous one.
					if(i>=1&&rowcount>=1){
						m_Global_Rank_Thresholds[i].gameObject.transform.Translate(
							m_Global_Rank_Thresholds[i-1].gameObject.transform.FindChild("reward_"+(rowcount-1).ToString()).position -
							m_Global_Rank_Thresholds[i].gameObject.transform.position );
						Vector3 locali = m_Global_Rank_Thresholds[i].gameObject.transform.localPosition;
						m_Global_Rank_Thresholds[i].gameObject.transform.localPosition = 
							new Vector3(locali.x,locali.y-50,locali.z);
					}
				}
				
				Reward reward = listReward[i];
				// Reset only after the positioning above, so the positioning can read the previous
				// reward's count.
				rowcount=0;
				// Slots are filled in a fixed priority until rowmax is reached: real gifts,
				// motors, diamonds, suits, items, coins, hearts, then tickets. A reward with four
				// kinds shows only the first two.
				if(reward.m_RealGifts.Count>0&&rowcount<rowmax){
					for(int robo =0;robo<reward.m_RealGifts.Count&&rowcount<rowmax;++robo){
						Transform child;
						child = m_Global_Rank_Thresholds[i].gameObject.transform.FindChild("reward_"+rowcount.ToString());
						child.FindChild("icon").GetComponent<UILabel>().text = "GG:";
						child.FindChild("Label").GetComponent<UILabel>().text = reward.m_RealGifts[robo].m_Title.ToString();
						++rowcount;
					}
				}
				if(reward.m_Motors.Count>0){
					// Motors, suits and items are walked from the end of their lists, so the last
					// entry takes the first free slot.
					for(int m=reward.m_Motors.Count-1;m>=0;--m){
						if(rowcount<rowmax){
							Transform child;
							child = m_Global_Rank_Thresholds[i].gameObject.transform.FindChild("reward_"+rowcount.ToString());
							child.FindChild("icon").GetComponent<UILabel>().text = "GG:";
							child.FindChild("Label").GetComponent<UILabel>().text = SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(reward.m_Motors[m]).chineseName;
							++rowcount;
						}
					}
				}
				if(reward.m_Diamond>0&&rowcount<rowmax){
					Transform child;
					child = m_Global_Rank_Thresholds[i].gameObject.transform.FindChild("reward_"+rowcount.ToString());
					child.FindChild("icon").GetComponent<UILabel>().text = "DD:";
					child.FindChild("Label").GetComponent<UILabel>().text = reward.m_Diamond.ToString();
					++rowcount;
				}
				if(reward.m_Suits.Count>0){
					for(int s=reward.m_Suits.Count-1;s>=0;--s){
						if(rowcount<rowmax){
							Transform child;
							child = m_Global_Rank_Thresholds[i].gameObject.transform.FindChild("reward_"+rowcount.ToString());
							child.FindChild("icon").GetComponent<UILabel>().text = "GG:";
							child.FindChild("Label").GetComponent<UILabel>().text = SingletonClass<GameConfig>.Singleton.Plaza.suits[reward.m_Suits[s]].suitName;
							++rowcount;
						}
					}
				}
				for(int props =reward.m_Items.Count-1;props>=0;--props){
					// Only items with a positive amount take a slot.
					if(reward.m_Items[props].m_amount>0&&rowcount<rowmax){
						Transform child;
						child = m_Global_Rank_Thresholds[i].gameObject.transform.FindChild("reward_"+rowcount.ToString());
						// Ids 0, 1, 3 and 4 get a prefix. Any other id leaves the icon empty from
						// the clearing pass, while the name and amount are still written.
						if(reward.m_Items[props].m_id==0){
							child.FindChild("icon").GetComponent<UILabel>().text = "SA: ";
						}
						else if(reward.m_Items[props].m_id==1){
							child.FindChild("icon").GetComponent<UILabel>().text = "AE: ";
						}
						else if(reward.m_Items[props].m_id==3){
							child.FindChild("icon").GetComponent<UILabel>().text = "BE: ";
						}
						else if(reward.m_Items[props].m_id==4){
							child.FindChild("icon").GetComponent<UILabel>().text = "IB: ";
						}

						// The props name is looked up with the item id plus 3. An item with id 1
						// and amount 5 shows the name for index 4 followed by x5.
						child.FindChild("Label").GetComponent<UILabel>().text = SingletonClass<GameConfig>.Singleton.GameProps.GetPropsName(reward.m_Items[props].m_id+3)+"x"+reward.m_Items[props].m_amount.ToString();
						++rowcount;
					}
				}
				if(reward.m_Coin>0&&rowcount<rowmax){
					Transform child;
					child = m_Global_Rank_Thresholds[i].gameObject.transform.FindChild("reward_"+rowcount.ToString());
					child.FindChild("icon").GetComponent<UILabel>().text = "CC:";
					child.FindChild("Label").GetComponent<UILabel>().text = reward.m_Coin.ToString();
					++rowcount;
				}
				if(reward.m_Heart>0&&rowcount<rowmax){
					Transform child;
					child = m_Global_Rank_Thresholds[i].gameObject.transform.FindChild("reward_"+rowcount.ToString());
					child.FindChild("icon").GetComponent<UILabel>().text = "HH:";
					child.FindChild("Label").GetComponent<UILabel>().text = reward.m_Heart.ToString();
					++rowcount;
				}
				if(reward.m_Ticket>0&&rowcount<rowmax){
					Transform child;
					child = m_Global_Rank_Thresholds[i].gameObject.transform.FindChild("reward_"+rowcount.ToString());
					child.FindChild("icon").GetComponent<UILabel>().text = "TT:";
					child.FindChild("Label").GetComponent<UILabel>().text = reward.m_Ticket.ToString();
					++rowcount;
				}
				// For the last listed reward, FinalAnchor is placed 10 local units below its last
				// filled slot, and its world position is stored in m_lastSeasonRewardPostiion for
				// SetRaceInformation.
				if(i==listReward.Count-1){
					Vector3 LastSeasonRewardPostiion = m_Global_Rank_Thresholds[i].gameObject.transform.FindChild("reward_"+(rowcount-1).ToString()).localPosition;
					LastSeasonRewardPostiion = new Vector3(LastSeasonRewardPostiion.x,LastSeasonRewardPostiion.y-10,LastSeasonRewardPostiion.z);
					Transform tran = m_Global_Rank_Thresholds[i].gameObject.transform.FindChild("FinalAnchor");
					tran.localPosition = LastSeasonRewardPostiion;
					m_lastSeasonRewardPostiion = tran.position;
				}
			}
		}
	}
	private void SetInstanceRewardString(List<Reward> listReward){
		// Per-race rewards get one slot each, reward_0, so only the first kind in the fill
		// priority is shown. Unlike the season list, the rows are not moved to stack.
		int rowmax = 1;
		int rowcount = 0;
		//Initialize and Every Grid ReSet
		for(int i=0;i<m_Thresholds.Length;++i)
		{
			m_Thresholds[i].text ="";
			for(int j=0;j<rowmax;++j)
			{
				Transform child;
				child = m_Thresholds[i].gameObject.transform.FindChild("reward_"+j.ToString());
				child.FindChild("icon").GetComponent<UILabel>().text ="";
				child.FindChild("Label").GetComponent<UILabel>().text = "";
			}
		}

		//Set the value List of Reward 
		for(int i =0;i<listReward.Count;++i){
			if(i<m_Thresholds.Length){
				// The label comes from the condition type: a score award shows a time limit, a
				// global rank award shows a place or range, and rank-up and attend awards show
				// fixed texts. Any other type leaves the label empty.
				if(listReward[i].m_Condition.m_conditionType== RewardCondition.ConditionType.ScoreAward)
				{
					// The upper bound is read as ms and turned into seconds. 95000 becomes 95.0,
					// which RegularTimeExpression formats as 1'35"000.
					float time = (float)listReward[i].m_Condition.m_Threshold_UpperBound/1000;
					m_Thresholds[i].text = "通关时间 : " + RegularTimeExpression(time);
				}else if(listReward[i].m_Condition.m_conditionType == RewardCondition.ConditionType.GlobalRankAward)
				{
					if(listReward[i].m_Condition.m_Threshold_LowBound==listReward[i].m_Condition.m_Threshold_UpperBound){
						m_Thresholds[i].text = "第 " +listReward[i].m_Condition.m_Threshold_LowBound.ToString() +" 名";
						
					}
					else if(listReward[i].m_Condition.m_Threshold_LowBound<listReward[i].m_Condition.m_Threshold_UpperBound){
						m_Thresholds[i].text = "第 " +listReward[i].m_Condition.m_Threshold_LowBound.ToString() + " - "+listReward[i].m_Condition.m_Threshold_UpperBound.ToString() +" 名";
					}
				}else if(listReward[i].m_Condition.m_conditionType == RewardCondition.ConditionType.RankUpAward)
				{
					m_Thresholds[i].text = "名次上升";
				}
				else if(listReward[i].m_Condition.m_conditionType == RewardCondition.ConditionType.AttendAward)
				{
					m_Thresholds[i].text = "完成比赛";
				}
				Reward reward = listReward[i];
				rowcount=0;
				if(reward.m_RealGifts.Count>0&&rowcount<rowmax){
					for(int robo =0;robo<reward.m_RealGifts.Count&&rowcount<rowmax;++robo){
						Transform child;
						child = m_Thresholds[i].gameObject.transform.FindChild("reward_"+rowcount.ToString());
						child.FindChild("icon").GetComponent<UILabel>().text = "GG:";
						child.FindChild("Label").GetComponent<UILabel>().text = reward.m_RealGifts[robo].m_Title.ToString();
						++rowcount;
					}
				}
				if(reward.m_Motors.Count>0){
					for(int m=reward.m_Motors.Count-1;m>=0;--m){
						if(rowcount<rowmax){
							Transform child;
							child = m_Thresholds[i].gameObject.transform.FindChild("reward_"+rowcount.ToString());
							child.FindChild("icon").GetComponent<UILabel>().text = "GG:";
							child.FindChild("Label").GetComponent<UILabel>().text = SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(reward.m_Motors[m]).chineseName;
							++rowcount;
						}
					}
				}
				if(reward.m_Diamond>0&&rowcount<rowmax){
					Transform child;
					child = m_Thresholds[i].gameObject.transform.FindChild("reward_"+rowcount.ToString());
					child.FindChild("icon").GetComponent<UILabel>().text = "DD:";
					child.FindChild("Label").GetComponent<UILabel>().text = reward.m_Diamond.ToString();
					++rowcount;
				}
				if(reward.m_Suits.Count>0){
					for(int s=reward.m_Suits.Count-1;s>=0;--s){
						if(rowcount<rowmax){
							Transform child;
							child = m_Thresholds[i].gameObject.transform.FindChild("reward_"+rowcount.ToString());
							child.FindChild("icon").GetComponent<UILabel>().text = "GG:";
							child.FindChild("Label").GetComponent<UILabel>().text = SingletonClass<GameConfig>.Singleton.Plaza.suits[reward.m_Suits[s]].suitName;
							++rowcount;
						}
					}
				}
				for(int props =reward.m_Items.Count-1;props>=0;--props){
					if(reward.m_Items[props].m_amount>0&&rowcount<rowmax){
						Transform child;
						child = m_Thresholds[i].gameObject.transform.FindChild("reward_"+rowcount.ToString());
						if(reward.m_Items[props].m_id==0){
							child.FindChild("icon").GetComponent<UILabel>().text = "SA: ";
						}
						else if(reward.m_Items[props].m_id==1){
							child.FindChild("icon").GetComponent<UILabel>().text = "AE: ";
						}
						else if(reward.m_Items[props].m_id==3){
							child.FindChild("icon").GetComponent<UILabel>().text = "BE: ";
						}
						else if(reward.m_Items[props].m_id==4){
							child.FindChild("icon").GetComponent<UILabel>().text = "IB: ";
						}
						
						child.FindChild("Label").GetComponent<UILabel>().text = SingletonClass<GameConfig>.Singleton.GameProps.GetPropsName(reward.m_Items[props].m_id+3)+"x"+reward.m_Items[props].m_amount.ToString();
						++rowcount;
					}
				}
				if(reward.m_Coin>0&&rowcount<rowmax){
					Transform child;
					child = m_Thresholds[i].gameObject.transform.FindChild("reward_"+rowcount.ToString());
					child.FindChild("icon").GetComponent<UILabel>().text = "CC:";
					child.FindChild("Label").GetComponent<UILabel>().text = reward.m_Coin.ToString();
					++rowcount;
				}
				if(reward.m_Heart>0&&rowcount<rowmax){
					Transform child;
					child = m_Thresholds[i].gameObject.transform.FindChild("reward_"+rowcount.ToString());
					child.FindChild("icon").GetComponent<UILabel>().text = "HH:";
					child.FindChild("Label").GetComponent<UILabel>().text = reward.m_Heart.ToString();
					++rowcount;
				}
				if(reward.m_Ticket>0&&rowcount<rowmax){
					Transform child;
					child = m_Thresholds[i].gameObject.transform.FindChild("reward_"+rowcount.ToString());
					child.FindChild("icon").GetComponent<UILabel>().text = "TT:";
					child.FindChild("Label").GetComponent<UILabel>().text = reward.m_Ticket.ToString();
					++rowcount;
				}
				// Overwrites the shared anchor left by the season list, so SetRaceInformation must
				// finish placing grid 2 before calling this.
				if(i==listReward.Count-1){
					Vector3 LastSeasonRewardPostiion = m_Thresholds[i].gameObject.transform.FindChild("reward_"+(rowcount-1).ToString()).localPosition;
					LastSeasonRewardPostiion = new Vector3(LastSeasonRewardPostiion.x,LastSeasonRewardPostiion.y-10,LastSeasonRewardPostiion.z);
					Transform tran = m_Thresholds[i].gameObject.transform.FindChild("FinalAnchor");
					tran.localPosition = LastSeasonRewardPostiion;
					m_lastSeasonRewardPostiion = tran.position;
				}
			}
		}
	}
	/// <summary>
	/// Builds a one-line summary of a reward with each part followed by a comma separator. The
	/// first real gift and the first motor lead the text, and later every real gift is appended
	/// again with a G prefix.
	/// </summary>
	private string SetRewardString (Reward rs)
	{
		string rewardString =string.Empty;
		if (rs.m_RealGifts.Count > 0)
		{
			rewardString += rs.m_RealGifts[0].m_Title + " , ";
		}
		
		if (rs.m_Motors.Count > 0)
		{
			 rewardString += SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(rs.m_Motors[0]).chineseName + " , ";
		}
		
		if (rs.m_Diamond > 0)
		{
			rewardString += "D: " + rs.m_Diamond.ToString() + " , ";
		}
		for (int i = rs.m_Items.Count-1; i >= 0; --i)
		{
			if (rs.m_Items[i].m_amount > 0)
			{
				rewardString += SingletonClass<GameConfig>.Singleton.GameProps.GetPropsName(rs.m_Items[i].m_id+3)+"x"+rs.m_Items[i].m_amount.ToString() + " , ";
			}
		}
		if (rs.m_Coin > 0)
		{
			rewardString += "C: " + rs.m_Coin.ToString() + " , ";
		}
		if (rs.m_Heart > 0)
		{
			rewardString += "H: " + rs.m_Heart.ToString() + " , ";
		}
		if (rs.m_Ticket > 0)
		{
			rewardString += "T: " + rs.m_Ticket.ToString() + " , ";
		}
		if (rs.m_RealGifts.Count > 0)
		{
			for (int i = 0; i < rs.m_RealGifts.Count; ++i)
			{
				rewardString += "G: " + rs.m_RealGifts[i].m_Title + " , ";
			}
		}

		// Drops the final three characters, the length of the trailing separator. An empty reward
		// gives an empty string.
		return Cut_The_Last_N_Char_Of_A_StringPattern(rewardString,3);
	}
	
	/// /////////////////////////////
	/// /////////////////////////////
	/// 賽事資訊:
	/// /////////
	
	private void ClearAllRaceInformation(){
		// Clears the items, motors and star level labels; the motor type label and the reward rows
		// are not touched here.
		m_ConstrainItems.text = string.Empty;
		m_SpecifyMotors.text = string.Empty;
		m_LimityStarLV.text = string.Empty;
	}

	
	/// <summary>
	/// Splits seconds into whole minutes, seconds and ms, with the casts truncating each part.
	/// 83.456 gives minute 1, second 23 and about 456 ms, shown as 1'23"456. Minutes are not
	/// padded.
	/// </summary>
	private string RegularTimeExpression(float timeInSec)
	{
		int minute = (int)(timeInSec)/60;
		int second = (int) (timeInSec) - minute*60;
		int mini_second = (int)((timeInSec - minute*60-second)*1000);
		
		string v_minute =minute.ToString();
		string v_second = second.ToString();
		string v_mini_second = mini_second.ToString();
		
		// Left-pads seconds to two digits and ms to three, so 5 s and 7 ms become 05 and 007.
		while(v_second.Length<2)
		{
			v_second = "0"+v_second;
		}
		
		while(v_mini_second.Length<3)
		{
			v_mini_second = "0"+v_mini_second;
		}
		return v_minute +"'"+v_second +"\""+v_mini_second;
	}

	/// <summary>
	/// Lays out the information panel from the current race content of GlobalRaceReciever. Each
	/// reward block is filled first and the grid below it is then moved, because the move reads the
	/// anchor that the fill has just written.
	/// </summary>
	public void SetRaceInformation(){
		// Springs the information scroll view back to its fixed start position, so a new race is
		// always shown from the top.
		SpringPanel.Begin(m_InformationScrollView.gameObject, m_ScrollViewFixedPos, 8f);
		ClearAllRaceInformation();
		RaceContent raceContents = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent();
		m_RaceTitle.text = raceContents.m_Title;
		List<Reward> instance_Rewards = raceContents.m_singleGameRewards;
		List<Reward> global_Rewards = raceContents.m_seasonGameRewards;
		
		//Execute Global Reward
		{
			SetGlobalRewardString(global_Rewards);
			// With no season rewards, grid 1 is hidden and grid 2 moves into its world position.
			// Otherwise grid 2 goes to the season anchor and then 50 local units lower.
			if(global_Rewards.Count==0){
				m_InfomationGrid1.SetActive(false);
				m_InfomationGrid2.gameObject.transform.Translate(
					m_InfomationGrid1.gameObject.transform.position - 
					m_InfomationGrid2.gameObject.transform.position
					);
			}
			else {
				m_InfomationGrid1.SetActive(true);
				m_InfomationGrid2.transform.Translate(
					m_lastSeasonRewardPostiion- 
					m_InfomationGrid2.transform.position);
				Vector3 localPostition = m_InfomationGrid2.transform.localPosition;
				m_InfomationGrid2.transform.localPosition = 
					new Vector3(localPostition.x,localPostition.y-50f,localPostition.z);
			}
		}
		
		//Execute Instance Reward
		{
			SetInstanceRewardString(instance_Rewards);
			// Same step one level down: no per-race rewards hides grid 2 and moves grid 3 into its
			// place, otherwise grid 3 follows the per-race anchor minus 50.
			if(instance_Rewards.Count==0){
				
				m_InfomationGrid2.SetActive(false);
				m_InfomationGrid3.gameObject.transform.Translate(
					m_InfomationGrid2.gameObject.transform.position - 
					m_InfomationGrid3.gameObject.transform.position
					);
			}
			else {
				m_InfomationGrid2.SetActive(true);
				m_InfomationGrid3.transform.Translate(
					m_lastSeasonRewardPostiion- 
					m_InfomationGrid3.transform.position);
				Vector3 localPostition = m_InfomationGrid3.transform.localPosition;
				m_InfomationGrid3.transform.localPosition = 
					new Vector3(localPostition.x,localPostition.y-50f,localPostition.z);
			}
		}
		
		//Show motors property
		{
			// Type 1 and type 0 each get their own fixed label; any other value leaves the earlier
			// label text in place.
			if(raceContents.m_SpecificMotorType==1)
			{
				m_SpecifyMotorsType.text = "限定车辆:";
			}else if(raceContents.m_SpecificMotorType == 0){
				m_SpecifyMotorsType.text = "指定车辆:";
			}
			m_SpecifyMotors.text = raceContents.m_SpecificMotorMsg;
		}
		//Show Can not use items
		{
			m_ConstrainItems.text = string.Empty;
			// No constrained items shows a fixed unrestricted text. Otherwise each name, looked up
			// with id plus 3, is joined with separators and the final one is cut off.
			if(raceContents.m_ConstraintItems.Count==0){
				m_ConstrainItems.text += "无限制";
			}else{
				for(int i=0;i<raceContents.m_ConstraintItems.Count;++i){
					m_ConstrainItems.text += SingletonClass<GameConfig>.Singleton.GameProps.GetPropsName(raceContents.m_ConstraintItems[i]+3)+" , ";
				}
				m_ConstrainItems.text = Cut_The_Last_N_Char_Of_A_StringPattern(m_ConstrainItems.text,3);
			}
		}
		//Show Start Limited Condition
		{
			// Both bounds at or below 0 mean no limit. Equal bounds show one level, a lower bound
			// below the upper shows a range, and any other pair shows ERROR.
			if(raceContents.m_SpecificStarLV_lower <=0 &&raceContents.m_SpecificStarLV_upper<=0 ){
				m_LimityStarLV.text = "无限制";
			}else if(raceContents.m_SpecificStarLV_lower == raceContents.m_SpecificStarLV_upper){
				m_LimityStarLV.text = raceContents.m_SpecificStarLV_lower.ToString();
			}else if(raceContents.m_SpecificStarLV_lower < raceContents.m_SpecificStarLV_upper){
				m_LimityStarLV.text = raceContents.m_SpecificStarLV_lower.ToString()+" - " + raceContents.m_SpecificStarLV_upper;
			}else {
				m_LimityStarLV.text = "ERROR";
			}
		}
		// Refreshes the panel two levels above grid 1 so that the moved grids and the changed
		// labels are redrawn.
		UIPanel panel = m_InfomationGrid1.transform.parent.parent.gameObject.GetComponent<UIPanel>();
		panel.Refresh() ;
	}
	

	
	
	/// <summary>
	/// Always removes three characters, the separator length, whatever value N has. Strings of
	/// three characters or fewer return empty.
	/// </summary>
	private string Cut_The_Last_N_Char_Of_A_StringPattern(string st,int N){
		int length = st.Length-3;
		if(length>0)
			return st.Substring(0,length);
		else
			return "";
	}
}
