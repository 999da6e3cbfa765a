/*
 * Drives a racing HUD built on NGUI, derived from UILogicBase. Unity calls Start, which runs Init
 * to bind the button listeners and then caches the boost clip states. Button callbacks turn
 * presses into public flags such as isSteerState, isBoostClicked and isBrakesClicked for other
 * code to read, or broadcast Messenger events. The many Show/Set methods rewind and replay
 * UITimeLine animations, assign numbers or swap sprites, and some hints appear only when
 * m_endCheckType matches. Update drains the boost and landing fill bars while their flags are set.
 * For radar icons, SetNumIconBoss or SetNumIconGhost must run before the 1-based position,
 * distance and hide calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

#region NGUI Routine
#endregion
public class UILogicHUD : UILogicBase
{
	//Root
	[SerializeField] UIRoot ui_root;
    [SerializeField] GameObject steerControlArrows;
	[SerializeField] GameObject steerLeft;
	[SerializeField] GameObject steerRight;
	[SerializeField] GameObject boostBtn_R;
	[SerializeField] GameObject boostBtn_L;
	[SerializeField] GameObject boostBtn_Tips_R;
	[SerializeField] GameObject boostBtn_Tips_L;
	[SerializeField] GameObject boostBtn_Buy_Tips_R;
	[SerializeField] GameObject boostBtn_Buy_Tips_L;
	[SerializeField] GameObject brakesBtn;
	[SerializeField] GameObject pauseBtn;
	
	[SerializeField] GameObject protectiveCoverBtn_R;
	[SerializeField] GameObject protectiveCoverBtn_L;
	
	//Radar
	[SerializeField] GameObject icon_boss;
	[SerializeField] GameObject icon_ghost;
	
	/// <summary>
	/// Wraps one radar icon and its child "Label". The constructor deactivates the object, so an
	/// icon stays hidden until a Set*Pos, Set*Dis or SetIconGhostLabel call activates it.
	/// </summary>
	class CTriangleIcon
	{
		private GameObject m_IconGameObj;
		private UILabel m_Label;
		public CTriangleIcon(GameObject parentObj)
		{
			m_IconGameObj = parentObj;
			// The icon needs a direct child named "Label". If there is none, tf is null and the
			// next line throws.
			Transform tf = m_IconGameObj.transform.FindChild("Label");
			m_Label = tf.GetComponent<UILabel>();
			m_IconGameObj.SetActive(false);
		}
		public GameObject GetIconGameObj()
		{
			return m_IconGameObj;
		}
		public UILabel GetLabel()
		{
			return m_Label;
		}
	};
	/// <summary>
	/// Index 0 is the scene template icon_boss and its clones follow. Callers pass 1-based idx
	/// values, which the accessors turn into idx-1.
	/// </summary>
	List<CTriangleIcon> BossIcons = new List<CTriangleIcon>();
	/// <summary>
	/// Holds the ghost radar icons, laid out like BossIcons with icon_ghost at index 0.
	/// </summary>
	List<CTriangleIcon> RoroIcons = new List<CTriangleIcon>();
	
	//NPC Dialog
	[SerializeField] UITimeLine tl_NPCDialog;
	[SerializeField] NGUISpriteChange NPCAvatar;
	[SerializeField] UILabel NPCDialog_Lable;
	
	//Time Count Down
	//Frame is Number of Displace Time
	[SerializeField] NGUINumberAssign[] ui_timeCountDown;
	[SerializeField] UITimeLine tl_time_finalCountDown;
	[SerializeField] UITimeLine tl_time_reduce;

	[SerializeField] UITimeLine tl_time_add;
	[SerializeField] UITimeLine tl_time_thrillingOvertake;
	
	//Speed Nmber
	[SerializeField] NGUINumberAssign ui_speed;
	
	//Boost
	[SerializeField] UITimeLine tl_boost;
	[SerializeField] UITimeLine tl_boostReload;
	[SerializeField] UISprite boostBurningSprite;
	[SerializeField] UISprite jumpBurningSprite;
	[SerializeField] UISprite protectiveCoverSprite;
	[SerializeField] UILabel boostNum;
	[SerializeField] GameObject boostEmpty;
	//Current Ins 
	bool m_IsBoosting = false;
#region JumpLanding
	/// <summary>
	/// Only ShowLandingEffect sets this. While it is true, Update drains jumpBurningSprite.
	/// </summary>
	bool m_isLanding = false;
#endregion
#region Speed Line
	[SerializeField] GameObject speedLine;
#endregion
	
	/// <summary>
	/// Starts true and is cleared by the first ShowBoost(…, true). After that, ShowBoost_tips does
	/// nothing for this instance.
	/// </summary>
	bool m_isBoost_tips_enable = true;
	/// <summary>
	/// Seconds for the boost bar to drain from full to empty. It stays 1 until ShowBoost supplies
	/// BoostTime, and it also sets the playback speed of the cached clips.
	/// </summary>
	private float m_boostingTime = 1f;
    private float m_landingTime = 1f;
    /// <summary>
    /// Filled once from Start, so ShowBoost can retime every clip under tl_boost.
    /// </summary>
    List<AnimationState> BoostAnimationStates = new List<AnimationState>();
	
	[SerializeField] UITimeLine tl_dirTip;
	[SerializeField] NGUISpriteChange ui_dirTip;
	
	[SerializeField] UITimeLine tl_finalLapTip;
	[SerializeField] UITimeLine tl_hurryUpTip;
	[SerializeField] UITimeLine tl_rivalTakedownTip;
	[SerializeField] GameObject tl_checkPointMsg;
	
	[SerializeField] UITimeLine tl_wrongWayTip;
	
	//Ready Go
	[SerializeField] UITimeLine tl_readyGo;
	
	//Combo
	[SerializeField] UITimeLine tl_combo;
	[SerializeField] GameObject comboNumber;
	[SerializeField] UITimeLine tl_comboBreak;
	
	//Rank Icon
	[SerializeField] NGUISpriteChange ui_title;
	[SerializeField] NGUISpriteChange ui_curRank;
	[SerializeField] NGUISpriteChange ui_totalRank;
	
	//challenge
	[SerializeField] NGUINumberAssign[] goal;
	[SerializeField] NGUINumberAssign[] self;
	[SerializeField] GameObject[] challengeType;
	[SerializeField] GameObject[] stars;
	
	//camera
	[SerializeField] Camera UIcamera;

    #region mid Race Indicators
    [SerializeField]
    UITimeLine tl_exclamationMark;
    [SerializeField]
    UITimeLine tl_distanceAccomplish;
    [SerializeField]
    UITimeLine tl_overTake1Digit;
    [SerializeField]
    UITimeLine tl_overTake2Digit;

    [SerializeField]
    UITimeLine tl_RemindRemaimTime;

    [SerializeField]
    UITimeLine tl_remindRemaimKilometer;
    [SerializeField]
    UITimeLine tl_remindRemaimMeter;
    [SerializeField]
    NGUINumberAssign remaimKiloMeter;
    [SerializeField]
    NGUINumberAssign remaimMeter;

    [SerializeField]
    UITimeLine tl_cumulativeReward;
    [SerializeField]
    UITimeLine tl_cumulativeRewardFlow;
    [SerializeField]
    NGUINumberAssign cumulativeReward;
    [SerializeField]
    NGUINumberAssign cumulativeRewardFlow;
    #endregion
    #region Bump Combo
    [SerializeField]
    UITimeLine tl_bumpComboNum;
    [SerializeField]
    UITimeLine tl_bumpComboEf;
    [SerializeField]
    UITimeLine tl_bumpComboFilled;
    [SerializeField]
    UITimeLine tl_bumpComboScore;
    #endregion
    #region Laps info
    [SerializeField]
    NGUISpriteChange maxLaps;
    [SerializeField]
    NGUISpriteChange curLaps;
    #endregion
    #region TotalTime At Left Side
    [SerializeField]
    NGUINumberAssign m_totalTime_At_Left_Side;
    #endregion
    #region show rotate rotate tips
    [SerializeField]
    GameObject rotationTipR;
    [SerializeField]
    GameObject rotationTipL;
    #endregion
    #region HUD Items
    [SerializeField]
    GameObject[] Init_Disabled_HUDs;
    #endregion
	
	/// <summary>
	/// The public click and steer fields below are written by the button handlers and by
	/// SetBrakesFlag and SetBoostFlag, and are read from outside this class.
	/// </summary>
	public bool isLeftClicked;
	public bool isRightClicked;
	public bool isBoostClicked;
	public bool isBrakesClicked;
	public bool isProtectiveCoverClicked;
	/// <summary>
	/// -1 means steering left, 1 steering right and 0 no steering, as set by ButtonClickLeft and
	/// ButtonClickRight.
	/// </summary>
	public int isSteerState;
	/// <summary>
	/// Gates ShowDistanceAccomplish, ShowOvertake, ShowRemindRemainTime and ShowCombo. Each of them
	/// does nothing unless this matches its mode.
	/// </summary>
	public StoryMode.EndCheckType m_endCheckType;
	
	/// <summary>
	/// Listeners are bound first, then the boost animation states are cached. ShowBoost relies on
	/// that cache to retime the clips.
	/// </summary>
	void Start(){
		Init();
		CatchAllBoostComponents();
	}

	public Camera HUDCamera()
	{
		return UIcamera;
	}

#region Boost Logic
    void CatchAllBoostComponents()
    {
        // Takes the Animation that GetComponentInChildren returns from under tl_boost. Enumerating
        // an Animation yields its AnimationStates.
        Animation tempAnimations = tl_boost.GetComponentInChildren<Animation>();
        foreach (AnimationState animeState in tempAnimations)
        {
            BoostAnimationStates.Add(animeState);
        }
    }
#endregion	
#region Booster and Jump Logic
	void Update()
	{
        //Update Booster Burning Bar By BoostingTime
        UpdateBoostBurningBar();
        UpdateLandingBurningBar();
	}
    void UpdateBoostBurningBar()
    {
        if (m_IsBoosting)
        {
			// Subtracts deltaTime/m_boostingTime each frame, so a bar starting at 1 reaches 0
			// after m_boostingTime seconds. For example, BoostTime 2 at 60 fps removes about
			// 0.0083 per frame.
			boostBurningSprite.fillAmount = boostBurningSprite.fillAmount - Time.deltaTime / m_boostingTime;
        }
    }
    void UpdateLandingBurningBar()
    {
        if (m_isLanding)
        {
			// Drains over m_landingTime seconds, starting from whatever fill UpdateJumpBurningBar
			// last set. ShowLandingEffect does not refill the bar.
			jumpBurningSprite.fillAmount = jumpBurningSprite.fillAmount - Time.deltaTime / m_landingTime;
        }
    }
	public void UpdateJumpBurningBar(int rotationTimes)
	{
		// The float cast avoids integer division. For example, 2 rotations of a configured maximum
		// of 4 gives 0.5, where integer division would give 0.
		jumpBurningSprite.fillAmount = (float)rotationTimes/GameConfig.Singleton.Effect.m_landingStuff.m_maxRotationTimes;
	}
    public void UpdateProtectiveCoverTimeBar(float collisionTime)
    {
        // Shows the fraction of cover time left. For example, collisionTime 3 with a duration of
        // 10 fills to 0.7.
        protectiveCoverSprite.fillAmount = 1.0f - collisionTime / RaceData.Singleton.m_protectiveCoverDuration;
    }
    public void ShowDistanceAccomplish(int dist)
    {

        if (m_endCheckType == StoryMode.EndCheckType.Distance)
        {
            // Writes dist into the number under the timeline. The timeline is then rewound to
            // frame 0 before Play, so a repeat call restarts the hint.
            NGUINumberAssign numAss = tl_distanceAccomplish.gameObject.GetComponentInChildren<NGUINumberAssign>();
            numAss.AssignNumber(dist);
            tl_distanceAccomplish.GotoAndStop(0);
            tl_distanceAccomplish.Play();
            RaceCore.Singleton.Sound.play("GameHints");
        }
    }
    public void ShowOvertake(int num)
    {

        if (m_endCheckType == StoryMode.EndCheckType.Overtake)
        {
            RaceCore.Singleton.Sound.play("GameHints");
            // Picks the timeline by digit count: 9 goes to the one-digit timeline and 10 to the
            // two-digit one. Values of 100 and above also use the two-digit timeline.
            if (num < 10)
            {
                NGUINumberAssign numAss = tl_overTake1Digit.gameObject.GetComponentInChildren<NGUINumberAssign>();
                numAss.AssignNumber(num);
                tl_overTake1Digit.GotoAndStop(0);
                tl_overTake1Digit.Play();
            }
            else
            {
                NGUINumberAssign numAss = tl_overTake2Digit.gameObject.GetComponentInChildren<NGUINumberAssign>();
                numAss.AssignNumber(num);
                tl_overTake2Digit.GotoAndStop(0);
                tl_overTake2Digit.Play();
            }
        }
    }
    /// <summary>
    /// SetCountDown calls this with 30, 20 and 10.
    /// </summary>
    public void ShowRemindRemainTime(int remainTime)
    {
        //Show Remain Time 10 sec.
        if (m_endCheckType == StoryMode.EndCheckType.TimeLimit)
        {
            NGUINumberAssign numAss = tl_RemindRemaimTime.gameObject.GetComponentInChildren<NGUINumberAssign>();
            numAss.AssignNumber(remainTime);
            tl_RemindRemaimTime.GotoAndStop(0);
            tl_RemindRemaimTime.Play();
        }
    }
	public void ShowSpeedLine (bool _isShow)
	{
		// A hide request is ignored while boost UI state 0 is BuildUp or a thrilling overtake is
		// active, so the speed lines stay visible then. Show requests always go through.
		if (!_isShow)
		{
			if (PhysicsInterface.getBoostUIState(0) == (int)RaceData.BoostState.BuildUp
				|| SingletonClass<RaceData>.Singleton.m_isThrillingOvertake)
				return;
		}
		speedLine.SetActive(_isShow);
	}
	
	public void Init ()
	{		
		// onPress delivers (GameObject, bool pressed), so held steering and brakes track press and
		// release. onClick fires once per tap.
		UIEventListener.Get(steerLeft).onPress  = ButtonClickLeft;
		UIEventListener.Get(steerRight).onPress = ButtonClickRight;
		UIEventListener.Get(boostBtn_L).onClick = ButtonClickBoost;
		UIEventListener.Get(boostBtn_R).onClick = ButtonClickBoost;
		
		// The delegate type selects the (GameObject, bool) overload of ButtonClickBrakes. The
		// onClick bindings below select the one-argument overloads.
		UIEventListener.Get(brakesBtn).onPress = ButtonClickBrakes;
		
		UIEventListener.Get(protectiveCoverBtn_R).onClick = ButtonClickProtectiveCover;
		UIEventListener.Get(protectiveCoverBtn_L).onClick = ButtonClickProtectiveCover;
		
		UIEventListener.Get(pauseBtn).onClick = ButtonClickPause;
	}
	
	/// <summary>
	/// Toggles only the BoxColliders, so the boost buttons stay visible but stop receiving NGUI
	/// touches. "new" hides a base member of the same name.
	/// </summary>
	public new void SetBoostBtnActive(bool enable)
	{
		((BoxCollider)UC.GetBoxCollider(boostBtn_R.transform)).enabled = enable;
		((BoxCollider)UC.GetBoxCollider(boostBtn_L.transform)).enabled = enable;
	}
	
	/// <summary>
	/// Registers the template as icon 1 and clones num more, giving num+1 entries. For example, num
	/// 2 creates Boss_02 and Boss_03 and the list count is 3. A second call appends again,
	/// including the template.
	/// </summary>
	public void SetNumIconBoss(int num)
	{
		// Building the wrapper deactivates icon_boss, so clones made from it start inactive as
		// well.
		CTriangleIcon TempTriangle = new CTriangleIcon(icon_boss);
		BossIcons.Add(TempTriangle);
		
		for (int i=2 ; i<=num+1 ; i++)
		{
			GameObject menuItemParent = Instantiate(icon_boss) as GameObject;
			// The parent is set first, then the template's local position, rotation and scale are
			// copied, so every clone sits exactly on the template.
			menuItemParent.transform.parent = icon_boss.transform.parent;
			menuItemParent.transform.localPosition = icon_boss.transform.localPosition;
			menuItemParent.transform.localRotation = icon_boss.transform.localRotation;
			menuItemParent.transform.localScale = icon_boss.transform.localScale;
			if (i<9)
			{
				menuItemParent.name = "Boss_0" + i.ToString();
			}
			else
			{
				menuItemParent.name = "Boss_" + i.ToString();
			}
			
			TempTriangle = new CTriangleIcon(menuItemParent);
			BossIcons.Add(TempTriangle);
		}
	}
	
	public void SetIconBossPos(Vector3 viewportPoint, int idx)
	{
		// idx is 1-based. An idx outside 1 to Count makes the List indexer throw
		// ArgumentOutOfRangeException.
		Transform t = BossIcons[idx-1].GetIconGameObj().transform;
		t.gameObject.SetActive(true);
		t.localPosition = ViewportPoint2UICoordinate(viewportPoint);
	}
	
	public void SetIconBossDis(float dis, int idx)
	{
		CTriangleIcon TempIcon = BossIcons[idx-1];
		Transform t = TempIcon.GetIconGameObj().transform;
		t.gameObject.SetActive(true);
		// The int cast truncates toward zero, so 123.9 is shown as "123m".
		TempIcon.GetLabel().text = ((int)dis).ToString() + "m";
	}
	
	public void HideIconBoss(int idx)
	{
		CTriangleIcon TempIcon = BossIcons[idx-1];
		Transform t = TempIcon.GetIconGameObj().transform;
		// Checks activeSelf first to skip a redundant SetActive call.
		if (t.gameObject.activeSelf)
					t.gameObject.SetActive(false);
	}
	
	
	
	public void SetNumIconGhost(int num)
	{
		// Works like SetNumIconBoss, naming the clones Ghost_NN and storing them in RoroIcons.
		CTriangleIcon TempTriangle = new CTriangleIcon(icon_ghost);
		RoroIcons.Add(TempTriangle);
		
		for (int i=2 ; i<=num+1 ; i++)
		{			
			GameObject menuItemParent = Instantiate(icon_ghost) as GameObject;
            if (PlayerRunTimeData.Singleton.CurGameMode == 1)
                menuItemParent.SetActive(PlayerData2.Singleton.IsShowGhost);
			menuItemParent.transform.parent = icon_ghost.transform.parent;
			menuItemParent.transform.localPosition = icon_ghost.transform.localPosition;
			menuItemParent.transform.localRotation = icon_ghost.transform.localRotation;
			menuItemParent.transform.localScale = icon_ghost.transform.localScale;
			if (i<9)
			{
				menuItemParent.name = "Ghost_0" + i.ToString();
			}
			else
			{
				menuItemParent.name = "Ghost_" + i.ToString();
			}
			
			TempTriangle = new CTriangleIcon(menuItemParent);
			RoroIcons.Add(TempTriangle);
		}
	}
	
	public void SetIconGhostPos(Vector3 viewportPoint, int idx)
	{
		CTriangleIcon TempIcon = RoroIcons[idx-1];
		Transform t = TempIcon.GetIconGameObj().transform;
		t.gameObject.SetActive(true);
		t.transform.localPosition = ViewportPoint2UICoordinate(viewportPoint);
	}
	
	public void SetIconGhostDis(float dis, int idx)
	{
		CTriangleIcon TempIcon = RoroIcons[idx-1];
		Transform t = TempIcon.GetIconGameObj().transform;
		t.gameObject.SetActive(true);
		TempIcon.GetLabel().text = ((int)dis).ToString() + "m";
	}
	
	/// <summary>
	/// Replaces the distance text with any caption and reveals the icon.
	/// </summary>
	public void SetIconGhostLabel(string text, int idx)
	{
		CTriangleIcon TempIcon = RoroIcons[idx-1];
		Transform t = TempIcon.GetIconGameObj().transform;
		t.gameObject.SetActive(true);
		TempIcon.GetLabel().text = text;
	}
	
	public void HideIconGhost(int idx)
	{
		CTriangleIcon TempIcon = RoroIcons[idx-1];
		Transform t = TempIcon.GetIconGameObj().transform;
		if (t.gameObject.activeSelf)
					t.gameObject.SetActive(false);
	}
	
	
	
	public void ShowNPCMsg(int npcID, float toPlayerDist)
	{
		// The call is ignored unless the dialog timeline is at frame 0, so a message that has
		// advanced is not replaced.
		if (tl_NPCDialog.NowFrame == 0)
		{
			tl_NPCDialog.GotoAndStop(0);
			
			NPCAvatar.ChangeSprite(npcID);
			
			// A positive distance picks a PassingMassage line. Zero or a negative distance picks a
			// PassedMassage line.
			if (toPlayerDist > 0)
			{
				// Random.Range with int arguments excludes the maximum, so the index falls in 0 to
				// Length-1. An empty array falls back to a fixed text.
				string[] massage = GameConfig.GetSingleton().NPC.npc[npcID].PassingMassage;
				if (massage.Length > 0)
					NPCDialog_Lable.text = massage[UnityEngine.Random.Range(0, massage.Length)];
				else
					NPCDialog_Lable.text = "Didnt set any words";
			}
			else
			{
				string[] massage = GameConfig.GetSingleton().NPC.npc[npcID].PassedMassage;
				if (massage.Length > 0)
					NPCDialog_Lable.text = massage[UnityEngine.Random.Range(0, massage.Length)];
				else
					NPCDialog_Lable.text = "Didnt set any words";
			}
			
			
			tl_NPCDialog.Play();
			RaceCore.Singleton.Sound.play("Dialog");
		}
	}
	
	/// <summary>
	/// Maps a camera viewport point to UIRoot-local coordinates with the origin at screen centre.
	/// </summary>
	public Vector3 ViewportPoint2UICoordinate(Vector3 viewportPoint)
	{
		// For example, activeHeight 720 on a 1920x1080 screen gives activeW 1280. Then x 0.75 maps
		// to 320 and y 0.5 maps to 0.55*720-360 = 36.
		float activeW = ui_root.activeHeight * Screen.width / Screen.height;
		float w = viewportPoint.x * activeW - activeW * 0.5f;
		if (viewportPoint.z > 0)
		{
			return new Vector3(
                w,
                (viewportPoint.y + 0.05f) * ui_root.activeHeight - ui_root.activeHeight * 0.5f,
				0);
		}
		else
		{
			// When z <= 0, x is negated and y is pinned to the bottom edge, which is -360 in the
			// example above.
			return new Vector3(-w, -ui_root.activeHeight * 0.5f ,0);
		}
	}
	
	public void SetCurRank(int rank)
	{
		ui_curRank.ChangeSprite(rank);
	}
	
	public void SetTotalRank(int rank)
	{
		ui_totalRank.ChangeSprite(rank);
	}
	
	public void SetCountDown(int time)
	{
		// Three ranges are used. 100 and up shows display 0, 10 to 99 shows display 1, and
		// anything below 10, negatives included, shows the final-countdown timeline.
		if (time >= 100)
		{
			tl_time_finalCountDown.gameObject.SetActive(false);
			ui_timeCountDown[1].gameObject.SetActive(false);
			ui_timeCountDown[0].gameObject.SetActive(true);
			ui_timeCountDown[0].AssignNumber(time);
		}
		else if (time >= 10)
		{
			tl_time_finalCountDown.gameObject.SetActive(false);
			ui_timeCountDown[0].gameObject.SetActive(false);
			ui_timeCountDown[1].gameObject.SetActive(true);
			ui_timeCountDown[1].AssignNumber(time);
			
			if (time == 10)
			{
				// At exactly 10, the final-countdown number is preset to 10 while it is still
				// hidden.
				tl_time_finalCountDown.GetComponent<NGUINumberAssign>().AssignNumber(time);
			}
		}
		else
		{
			tl_time_finalCountDown.gameObject.SetActive(true);
			ui_timeCountDown[0].gameObject.SetActive(false);
			ui_timeCountDown[1].gameObject.SetActive(false);
			NGUINumberAssign numAss = tl_time_finalCountDown.GetComponent<NGUINumberAssign>();
			// The final timeline replays only when the second changes, so repeated calls with the
			// same value do not restart it.
			if (numAss.Number != time)
			{
				tl_time_finalCountDown.GotoAndStop(0);
				numAss.AssignNumber(time);
				tl_time_finalCountDown.GotoAndPlay(1);
			}
		}
		// Fires at 31, 21 and 11, reminding with 30, 20 and 10. Every call that passes this test
		// fires again, even with the same value.
		if (time <= 31 &&
			time%10 == 1 &&
			time > 1)
		{
			//BTW, show remain 10 sec.
			ShowRemindRemainTime(time-1);
		}
    }
    public void SetReduceTime(int time)
    {
        // Zero hides the indicator. Any other value restarts it from frame 0, and the value itself
        // is not displayed.
        if (time == 0)
        {
            tl_time_reduce.gameObject.SetActive(false);
        }
        else
        {
            tl_time_reduce.gameObject.SetActive(true);
            tl_time_reduce.GotoAndStop(0);
            tl_time_reduce.Play();
        }
    }
	
	public void SetAddTime(int time)
	{
		if (time == 0)
		{
			tl_time_add.gameObject.SetActive(false);
		}
		else
		{
			// Unlike SetReduceTime, this plays without rewinding to frame 0.
			tl_time_add.gameObject.SetActive(true);
			tl_time_add.Play();
		}
	}
	
	public void ShowThrillingOvertake(bool isShow)
	{
		if (!isShow)
		{
			tl_time_thrillingOvertake.gameObject.SetActive(false);
		}
		else
		{
			tl_time_thrillingOvertake.gameObject.SetActive(true);
			tl_time_thrillingOvertake.GotoAndStop(0);
			tl_time_thrillingOvertake.Play();
		}
	}
	
	public void SetTitleRank(bool isRank)
	{
		// Rank mode shows title sprite 0 and the rank group, which is ui_curRank's parent, and
		// hides every countdown display. The false branch reverses all of this and activates both
		// countdown displays, which SetCountDown later narrows to one.
		if (isRank)
		{
			ui_title.ChangeSprite(0);
			
			for (int i=0 ; i < ui_timeCountDown.Length ; i++)
			{
				ui_timeCountDown[i].gameObject.SetActive(false);
			}
			
			ui_curRank.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			ui_title.ChangeSprite(1);
			
			for (int i=0 ; i < ui_timeCountDown.Length ; i++)
			{
				ui_timeCountDown[i].gameObject.SetActive(true);
			}
			
			ui_curRank.transform.parent.gameObject.SetActive(false);
		}
	}
	public void SetSpeed(int speed)
	{
		ui_speed.AssignNumber(speed);
	}
	
	public void SetBoostNum(int _num)
	{
		// The empty marker appears only when the count is 0 and no boost is running. During a
		// boost, 0 is shown as "x0". The activeSelf checks avoid redundant SetActive calls.
		if (_num == 0 &&
			!m_IsBoosting)
		{
			if (!boostEmpty.gameObject.activeSelf)
			{
				boostEmpty.SetActive(true);
			}
			if (boostNum.gameObject.activeSelf)
			{
				boostNum.gameObject.SetActive(false);
			}
		}
		else
		{
			if (boostEmpty.gameObject.activeSelf)
			{
				boostEmpty.SetActive(false);
			}
			
			if (!boostNum.gameObject.activeSelf)
			{
				boostNum.gameObject.SetActive(true);
			}
			
			boostNum.text = "x" + _num.ToString();
		}
	}
	
	public void ShowReloadBoost(bool _isShow)
	{
		// Passing false does nothing. Passing true restarts the reload animation from frame 0.
		if (_isShow)
		{
			tl_boostReload.GotoAndStop(0);
			tl_boostReload.Play();
		}
		else
		{
			return;
		}
	}
	
	//put here, choose time to show and close.
	public void ShowBoost_tips(bool isShow)
	{
		if (m_isBoost_tips_enable)
		{
			boostBtn_Tips_R.SetActive(isShow);
			boostBtn_Tips_L.SetActive(isShow);
		}
	}
	
	/// <summary>
	/// _idx is the remaining boost count shown by SetBoostNum. m_IsBoosting is set before that call
	/// so that the zero case shows correctly.
	/// </summary>
	public void ShowBoost(int _idx, bool _isShow, float BoostTime)
	{
		//Change Indicator show or not
		tl_boost.gameObject.SetActive(_isShow);
		m_IsBoosting = _isShow;
		
		SetBoostNum(_idx);
				
		if (!_isShow)
		{
            tl_boost.Stop();
            // Stopping a boost plays the reload animation only if boosts remain.
            if (_idx > 0)
            {
                tl_boostReload.Play();
            }
		}
		else
		{
			if (m_isBoost_tips_enable)
			{
				ShowBoost_tips(false);
				m_isBoost_tips_enable = false;
			}

            m_boostingTime = BoostTime;
            boostBurningSprite.fillAmount = 1f;
            for (int i = 0; i < BoostAnimationStates.Count; i++)
            {
                // A speed of 1/BoostTime stretches each clip to match the bar. For example,
                // BoostTime 2 gives speed 0.5, so a 1-second clip takes 2 seconds.
                BoostAnimationStates[i].speed = 1.0f/m_boostingTime;
            }
			
			tl_boost.GotoAndStop(0);
			tl_boost.Play();
			
			// Parks the reload animation on frame 0 while a boost runs.
			tl_boostReload.GotoAndStop(0);
		}
	}
	
	public void ShowLandingEffect(bool isShow, float landingTime)
    {
        // Also toggles the bar's TweenColor. landingTime is stored only when the effect is shown.
        m_isLanding = isShow;
		
		jumpBurningSprite.GetComponent<TweenColor>().enabled = isShow;
        if (isShow)
        {
            m_landingTime = landingTime;
        }
    }
	
	public void ShowComboBreak(bool IsShowComboBreak)
	{
		// Only rewinds the combo timeline. Passing false does nothing.
		if (IsShowComboBreak)
		{
			tl_combo.GotoAndStop(0);
		}
	}
	
	public void ShowCombo(int comboNum)
	{
        if (m_endCheckType == StoryMode.EndCheckType.Overtake)
        {
            // Every positive multiple of 10, such as 10 or 20, replays the add-time timeline.
            // Combos above 1 show "xN".
            if (comboNum % 10 == 0 && comboNum > 0)
            {
                tl_time_add.GotoAndStop(0);
                tl_time_add.Play();
            }
            if (comboNum > 1)
            {
                tl_combo.gameObject.SetActive(true);
                UC.GetUILabel(comboNumber.transform).text = "x" + comboNum.ToString();
                tl_combo.GotoAndStop(0);
                tl_combo.Play();
            }
        }
	}
	public void SetChallengeType(ChallengeType _challengeType)
	{
		// Hides every entry and then shows the one whose position equals the enum's int value. An
		// out-of-range value leaves index 0, and an empty array throws at challengeType[0].
		int index = 0;
		for (int i=0 ; i<challengeType.Length ; i++)
		{
			if ((int)_challengeType == i)
			{
				index = i;
			}
			challengeType[i].SetActive(false);
		}
		challengeType[index].SetActive(true);
	}
	
	public void SetStarsNum(int _num)
	{
		// Activates the first _num stars. Zero or a negative value hides all of them, and a value
		// past the length shows all.
		for (int i=0 ; i<stars.Length ; i++)
		{
			if (i < _num)
			{
				stars[i].SetActive(true);
			}
			else
			{
				stars[i].SetActive(false);
			}
		}
	}
	
	public void SetGoalValue(ChallengeType type, int num)
	{
		if (goal[(int)type].enabled)
		{
			int _num = num;
			//format as 00'00".000
			if (type == ChallengeType.Boss || type == ChallengeType.Speed || type == ChallengeType.TimeAttact)
			{
				// Converts milliseconds into a minutes-first digit layout. For example, 83456
				// becomes 1*100000 + 23456 = 123456, read as 1'23".456.
				_num = num/60000 * 100000
				+ num%60000;
			}
			goal[(int)type].AssignNumber(_num);
		}
	}
	
	public void SetSelfValue(ChallengeType type, int num)
	{
		// Uses the same enum-indexed array and time layout as SetGoalValue, applied to the
		// player's own value.
		if (self[(int)type].enabled)
		{
			int _num = num;
			if (type == ChallengeType.Boss || type == ChallengeType.Speed || type == ChallengeType.TimeAttact)
			{
				_num = num/60000 * 100000
				+ num%60000;
			}
			self[(int)type].AssignNumber(_num);
		}
	}
	
	public void ShowCheckPointTime(string msg, bool colorGreen = true)
	{
		UITimeLine obj = null;
		UILabel lable = null;
		
		// The flag selects the child "*t_+" or "*t_-" under tl_checkPointMsg. Each must have a
		// "Label" child.
		if (colorGreen)
		{
			obj = tl_checkPointMsg.transform.Find("*t_+").GetTimeLine();
			lable = obj.transform.Find("Label").GetUILabel();
		}
		else
		{
			obj = tl_checkPointMsg.transform.Find("*t_-").GetTimeLine();
			lable = obj.transform.Find("Label").GetUILabel();
		}
		obj.GotoAndStop(0);
		lable.text = msg;
		obj.Play();
	}

    /// <summary>
    /// Each value's int is the sprite index passed to ui_dirTip.ChangeSprite.
    /// </summary>
    public enum DirTipType
    { 
        Left = 0, Rignt, Left_U, Right_U, Left_N, Right_N
    };
    public void ShowDirectTip(DirTipType dirTipType, bool isShow = true)
    {
        // Passing false just hides the tip.
        tl_dirTip.gameObject.SetActive(isShow);
        if (isShow)
        {
            tl_dirTip.GotoAndStop(0);
            ui_dirTip.ChangeSprite((int)dirTipType);
            tl_dirTip.Play();
        }
    }

    public enum LapTipType
    {
        FinalLap = 0, HurryUp
    }
    public void ShowFinalLapTip()
	{
		tl_finalLapTip.GotoAndStop(0);
		tl_finalLapTip.Play();
	}

	public void ShowHurryUpTip()
	{
		tl_hurryUpTip.GotoAndStop(0);
		tl_hurryUpTip.Play();
	}
	
	public void ShowRivalTakedownTip()
	{
		tl_rivalTakedownTip.GotoAndStop(0);
		tl_rivalTakedownTip.Play();
	}

	public void ShowWrongWayTip(bool _isShow)
	{
		tl_wrongWayTip.gameObject.SetActive(_isShow);
		if (_isShow)
		{
			tl_wrongWayTip.GotoAndStop(0);
			tl_wrongWayTip.Play();
		}
	}
	
	public void ShowReadyGO()
	{
		// Plays without rewinding to frame 0 first.
		tl_readyGo.Play();
	}
	
	
	
	/// <summary>
	/// On release, steering falls back to the other side if it is still held. For example, pressing
	/// left (-1) and then right (1) and releasing right returns to -1.
	/// </summary>
	public void ButtonClickLeft(GameObject button, bool state)
	{
		if (state)
		{
			isSteerState = -1;
			isLeftClicked = true;
		}
		else
		{
			if (isRightClicked)
			{
				isSteerState = 1;
			}
			else
			{
				isSteerState = 0;
			}
			isLeftClicked = false;
		}
	}

	public void ButtonClickRight(GameObject button, bool state)
	{
		if (state)
		{
			isSteerState = 1;
			isRightClicked = true;
		}
		else
		{
			if (isLeftClicked)
			{
				isSteerState = -1;
			}
			else
			{
				isSteerState = 0;
			}
			isRightClicked = false;
		}
	}
	
	/// <summary>
	/// Boost taps are broadcast as an event rather than stored in a flag.
	/// </summary>
	public void ButtonClickBoost(GameObject button)
	{
		Messenger.Broadcast("OnClickBoost");
	}
	
	public void ButtonClickBrakes(GameObject button)
	{
		isBrakesClicked = true;
	}
	
	public void ButtonClickProtectiveCover(GameObject button)
	{
		// The tap is ignored while the first object in CurObjs reports m_isOverturn.
		if (SingletonClass<RaceData>.Singleton.CurObjs[0].GetComponent<MotocyclePhysicsFlow>().m_isOverturn)
			return;
		
		// Hides the cover buttons before broadcasting, so the next tap is not available until
		// something shows them again.
		UIProxy.Inst.HUD_ShowHideProtectiveCoverButton(false);
		Messenger.Broadcast("OnClickProtectCover");
		RaceCore.Singleton.Sound.play("PowerUp");
	}

    /// <summary>
    /// Stored recorder ids for each boost button. -1 means no event has been recorded yet.
    /// </summary>
    int Boost_Button_L = -1;
    int Boost_Button_R = -1;
	/// <summary>
	/// The first call per side records a new event, with 1 for the left button and 2 for any other
	/// name, and stores its id. Later calls increment StatValue. Counting runs on both press and
	/// release.
	/// </summary>
	public void ButtonClickBoost(GameObject button, bool state)
	{
        if (button.name == "Boost_Button_L")
        {
            if (Boost_Button_L == -1)
                Boost_Button_L = GamePlayRecorder.Singleton.RecordGameEvent(2, 1, 1);
            else
                GamePlayRecorder.Singleton.RecordGameEventData(Boost_Button_L).StatValue++;
        }
        else
        {
            if (Boost_Button_R == -1)
                Boost_Button_R = GamePlayRecorder.Singleton.RecordGameEvent(2, 1, 2);
            else
                GamePlayRecorder.Singleton.RecordGameEventData(Boost_Button_R).StatValue++;
        }
		if (state)
		{
			isBoostClicked = true;
		}
		else
		{
			isBoostClicked = false;
		}
	}
	
	public void ButtonClickBrakes(GameObject button, bool state)
	{
		if (state)
		{
			isBrakesClicked = true;
		}
		else
		{
			isBrakesClicked = false;
		}
	}
	
	public void ButtonClickProtectiveCover(GameObject button, bool state)
	{
		if (state)
		{
			isProtectiveCoverClicked = true;
        }
        else
        {
            isProtectiveCoverClicked = false;
            // A release also hides both cover buttons.
            ShowHideProtectiveCoverButton(false);
        }
	}
	
	public void ButtonClickPause(GameObject button)
	{
		Messenger.Broadcast("Click HUD Pause");
	}
	
	public void SetPauseButtonActive(bool _value)
	{
		pauseBtn.SetActive(_value);
	}
	
	public bool GetPauseButtonActive()
	{
		return pauseBtn.activeSelf;
	}
	
	public void ShowHideTurnArrow(bool show)
	{
		steerLeft.SetActive(show);
		steerRight.SetActive(show);
	}
	
	public void ShowHideBoostButton(bool show)
	{
		boostBtn_R.SetActive(show);
		boostBtn_L.SetActive(show);
	}
	
	public void ShowHideProtectiveCoverButton(bool show)
	{
		// Calls SetActive only when the state actually changes.
		if (show != protectiveCoverBtn_L.activeSelf)
			protectiveCoverBtn_L.SetActive(show);
		if (show != protectiveCoverBtn_R.activeSelf)
			protectiveCoverBtn_R.SetActive(show);
	}
	
	public void SetBrakesFlag(bool enable)
	{
		isBrakesClicked = enable;
	}
	
	public void SetBoostFlag(bool enable)
	{
		isBoostClicked = enable;
	}
	
	public Vector2 GetBoostButtonScreenPosition()
	{
		// Projects the right boost button's "Background" child through the UI camera. The Vector2
		// cast drops z.
		return (Vector2)UIcamera.WorldToScreenPoint(boostBtn_R.transform.FindChild("Background").position);
	}

    public void ShowRemaimKilometerTip(int kilometer)
    {
        remaimKiloMeter.AssignNumber(kilometer);
        tl_remindRemaimKilometer.GotoAndStop(0);
        tl_remindRemaimKilometer.Play();
    }
    public void ShowRemaimMeterTip(bool enable)
    {
        // Always rewinds first, so passing false leaves the tip stopped at frame 0.
        tl_remindRemaimMeter.GotoAndStop(0);
        if (enable)
            tl_remindRemaimMeter.Play();
        else
            return;
    }
    public void SetRemaimMeter(int meter)
    {
        remaimMeter.AssignNumber(meter);
    }

    public void ShowCumulativeRewardTip()
    {
        tl_cumulativeReward.GotoAndStop(0);
        tl_cumulativeReward.Play();
    }

    public void ShowCumulativeRewardFlowTip(int num)
    {
        // The flow counter always tweens up from 0 to num.
        TweenCumulativeFlowReward(0, num);
        tl_cumulativeRewardFlow.GotoAndStop(0);
        tl_cumulativeRewardFlow.Play();
    }

    public void TweenCumulativeReward(int from, int to)
    {
        TweenCumulativeReward((float)from, (float)to);
    }

    /// <summary>
    /// Starts from the number currently displayed and extends the target. For example, with the
    /// target at 100 and 60 on screen, adding 50 tweens from 60 to 150.
    /// </summary>
    public void TweenCumulativeReward(int addition)
    {
        TweenNumber tn = cumulativeReward.transform.GetComponent<TweenNumber>();
        TweenCumulativeReward(tn.Number, tn.to + addition);
    }

    public void TweenCumulativeReward(float from, float to)
    {
        TweenNumber tn = cumulativeReward.transform.GetComponent<TweenNumber>();
        // Resets the tween, sets both endpoints, restarts it, and then plays it forward.
        tn.ResetToBeginning();
        tn.from = from;
        tn.to = to;
        tn.ReStart();
        tn.Play(true);
    }

    public void ShowExclamationMark(bool enable)
    {
        tl_exclamationMark.gameObject.SetActive(enable);
        if (enable)
        {
            tl_exclamationMark.GotoAndStop(0);
            tl_exclamationMark.Play();
        }
    }
    public float GetCumulativeReward()
    {
       // Returns the tween's target, not the number currently on screen.
       return  cumulativeReward.transform.GetComponent<TweenNumber>().to;
    }

    public void TweenCumulativeFlowReward(float from, float to)
    {
        TweenNumber tn = cumulativeRewardFlow.transform.GetComponent<TweenNumber>();
        tn.ResetToBeginning();
        tn.from = from;
        tn.to = to;
        tn.ReStart();
        tn.Play(true);
    }

    public Transform GetRootTransform()
    {
        return ui_root.transform;
    }

    public void PlayBumpComboCount(bool enable)
    {
        tl_bumpComboNum.gameObject.SetActive(enable);
        if (enable)
        {
            tl_bumpComboNum.GotoAndStop(0);
            tl_bumpComboNum.Play();
        }
    }
    public void PlayBumpComboEf(bool enable)
    {
        tl_bumpComboEf.gameObject.SetActive(enable);
        if (enable)
        {
            tl_bumpComboEf.GotoAndStop(0);
            tl_bumpComboEf.Play();
        }
    }
    public void PlayBumpComboFilled(bool enable)
    {
        tl_bumpComboFilled.gameObject.SetActive(enable);
        if (enable)
        {
            tl_bumpComboFilled.GotoAndStop(0);
            tl_bumpComboFilled.Play();
        }
    }
    public void PlayBumpComboScore(bool enable)
    {
        tl_bumpComboScore.gameObject.SetActive(enable);
        if (enable)
        {
            tl_bumpComboScore.GotoAndStop(0);
            tl_bumpComboScore.Play();
        }
    }
    public void SetBumpComboFilled(float fillAmount)
    {
        tl_bumpComboFilled.transform.GetSprite().fillAmount = fillAmount;
    }
    public void SetBumpComboCount(int count)
    {
        tl_bumpComboNum.transform.GetNumberAssign().AssignNumber(count);
    }
    public void SetBumpComboScore(int score, float ratio)
    {
        // For example, score 500 with ratio 1.5 gives "500x1.5".
        tl_bumpComboScore.transform.Find("Label").GetUILabel().text = score.ToString() + "x" + ratio.ToString();
    }
	public void ShowLapsInfoUI(bool isShow)
	{
        // The laps group is maxLaps' parent. SetMaxLaps and SetCurLaps do nothing while it is
        // hidden.
        maxLaps.transform.parent.gameObject.SetActive(isShow);
	}
	/// <summary>
	/// The last lap drawn, which starts at 0. The first SetCurLaps(0) is therefore skipped, and a
	/// value passed while the group is hidden is not stored.
	/// </summary>
	private int m_prevCurLaps;
	public void SetMaxLaps(int num)
	{
        if (maxLaps.transform.parent.gameObject.activeSelf)
        {
            maxLaps.ChangeSprite(num);
        }
	}

    public void SetCurLaps(int num)
    {
        if (maxLaps.transform.parent.gameObject.activeSelf && num != m_prevCurLaps)
        {
			m_prevCurLaps = num;
            curLaps.ChangeSprite(num);
        }
    }
    #region TotalTime At Left Side
    public void SetTotalTimeAtLeftSide(bool isShow, float time = 0)
    {
        // The panel being toggled is the number's grandparent.
        if (m_totalTime_At_Left_Side.gameObject.transform.parent.parent.gameObject.activeSelf != isShow)
        {
            m_totalTime_At_Left_Side.gameObject.transform.parent.parent.gameObject.SetActive(isShow);
        }
        if (isShow)
        {
            // Seconds become min*100000 + sec*1000 + ms. For example, 83.5 gives ms 500, sec 23
            // and min 1, so the value is 123500.
            int milliSec = (int)((time - (int)time) * 1000);
            int sec = (int)time % 60;
            int min = (int)time / 60;
            m_totalTime_At_Left_Side.AssignNumber(min * 100 * 1000 + sec * 1000 + milliSec);

        }
    }
    #endregion
    
    #region show rotate rotate tips
    public void ShowRotationTips(bool isShow)
    {
        rotationTipR.SetActive(isShow);
        rotationTipL.SetActive(isShow);
    }
    #endregion

    #region HUD Items
    
    /// <summary>
    ///  Init close racing hud items
    /// </summary>
    public void ShowHUD(bool isShow)
    {
        for (int i = 0; i < Init_Disabled_HUDs.Length; ++i)
        {
            // Changes only the entries whose state differs from isShow.
            if (Init_Disabled_HUDs[i].activeSelf != isShow)
                Init_Disabled_HUDs[i].SetActive(isShow);
        }
    }
    #endregion
	
	public void DetachProtectionBtnFunction()
	{
		// Clears both cover buttons' tap handlers. Init binds them again.
		UIEventListener.Get(protectiveCoverBtn_R).onClick = null;
		UIEventListener.Get(protectiveCoverBtn_L).onClick = null;
	}
#endregion
}
