/*
 * Drives a paged race-selection menu in which each page is a copy of one base area holding three
 * race slots, filled from the race list received from the server. SetGlobalRaceMenu must run
 * before Init, clicks or paging, because it builds both the page array and the slot array that
 * every other method reads. Update watches the centering scroll view to track the current page,
 * and turns short presses into a "SelectRaceMenuStage" broadcast carrying the slot index. Slot
 * index is page * 3 + slot, which is also the index into the race list. Paging goes through
 * SetSpringPanelTo; SetSelectedLight keeps curSelected, the saved selection, the page sprite and
 * the arrows in step.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILogicRaceMenu : UILogicBase {

	[System.Serializable]
	public class RaceMenuItem{
		public GameObject mDownload;
		public UILabel mTime;
	}

	[System.Serializable]
	public class RaceUI{
		public GameObject m_NeedDownLoad;
		public GameObject m_PreparingGo;
		public GameObject m_RacingGo;
		
		public UILabel m_title;
		public NGUISpriteChange m_mode;
		public UILabel m_theBestAwardIcon;
		public UILabel m_theBestAwardValue;
		public UILabel m_costIcon;
		public UILabel m_costValue;
		public UILabel m_remainTime;	// remaining

		public NGUISpriteChange m_Scene;
		public UITimeLine m_tl_New;
		public UILabel m_SceneScript;
		public UILabel m_PlayerAmount;
	}
	
	[SerializeField] NGUISpriteChange curPage, maxPage;
	[SerializeField] UIPanel mPanel;
	[SerializeField] UIScrollView mDrag;
	[SerializeField] UICenterOnChild mCenterOnChild;
	[SerializeField] UIGrid mUIGrid;
	[SerializeField] GameObject arrowLeftBtn, arrowRightBtn;
	[SerializeField] GameObject m_baseArea;
	
	/// <summary>
	/// Largest press-to-release distance in screen pixels, after truncation to int, that still
	/// counts as a click rather than a drag.
	/// </summary>
	[SerializeField] int mClickArea = 50;
	Vector3 mousePos = Vector3.zero;
    private bool IsMouseDetect { get; set; }

	private GameObject[] area;
	private RaceUI[] m_raceUI;

	private BoxCollider[] TAStagesBoxCollider;
	
	/// <summary>
	/// Names of page objects ("Area_n"); Update compares the centered object's name against
	/// origCenteredName to detect a page change.
	/// </summary>
	private string origCenteredName, curCenteredName;
	private int curSelected;
	
	/// <summary>
	/// Seconds left before Update re-enables centering and dragging after a programmatic page move;
	/// this stops the centering check from acting while the spring animates.
	/// </summary>
	private float waitTime;
	private bool firstIn = false;
	
	private RaycastHit hit;
	private Ray ray;
	private Touch touch;
	
	private Transform clickedStage;
	
	/// <summary>
	/// Index into m_raceUI of the slot under the current press, or -1 when none.
	/// </summary>
	int m_clickedStageIdx = -1;
	
	void OnDisable()
	{
		base.OnDisable();
		// Only clones are destroyed, so the base area survives and can be cloned again on the next
		// SetGlobalRaceMenu.
		DestroyClonedAreas();
	}
	
	/// <summary>
	/// Turns off the click colliders of the three "open" slots on the base area before the slots
	/// are rebuilt.
	/// </summary>
	void initializeBoxCollider() {
		Transform buttons;
        for (int i = 0; i < 3; i++) {
			buttons = m_baseArea.transform.FindChild("*t_0" + (i + 1).ToString());
			buttons.FindChild("open").gameObject.GetComponent<BoxCollider>().enabled = false;
		}
	}
	
	private void DestroyClonedAreas() {
		if (area != null) {
			// Starts at 1 because area[0] is m_baseArea itself, the template for every other page.
			for (int i = 1; i < area.Length; i++) {
				DestroyImmediate(area[i]);
			}
		}
	}
	
	void OnEnable() {
		base.OnEnable();
	}

	void Update() {
        // Clicks are ignored while a popup window or the folding menu is open.
        IsMouseDetect = (!SingletonMonoBehaviour<UIMenuUnit>.Singleton.AnyWindowPoppingUp()) && (!UIProxy.Inst.TOP_GetIsOpenFoldingMenu());

		// Init sets firstIn and starts the root timeline; the arrows are refreshed once that
		// timeline component is no longer enabled.
		if(firstIn && !UC.GetTimeLine(transform).enabled) {
			firstIn = false;

			CheckRLButton();
		}
		
		if(waitTime > 0 ) {
			waitTime -= Time.deltaTime;
		}
		else {
			if(mCenterOnChild.centeredObject != null) {
				mCenterOnChild.enabled = true;
				mDrag.enabled = true;
				
				if(origCenteredName != mCenterOnChild.centeredObject.name) {
					origCenteredName = curCenteredName;
					curCenteredName = mCenterOnChild.centeredObject.name;
					
					SetSelectedLight();
				}
			}
		}

		// While the panel is springing or input is blocked, any pressed slot animation is reset
		// and click handling is skipped.
		if(mPanel.transform.GetComponent<SpringPanel>().enabled || !IsMouseDetect) {
			SetClickedStagePlay(false);
			return;
		}
		
		// On press, the pressed slot's animation is started; the position is kept for the release
		// test.
		if(Input.GetMouseButtonDown(0)) {
			mousePos = Input.mousePosition;
			m_clickedStageIdx = ClickStageReturnIdx(mousePos);
			SetClickedStagePlay(true);
		}
		
		if(Input.GetMouseButtonUp(0)) {

			SetClickedStagePlay(false);

			// Example: press at (100,200), release at (130,240) gives distance 50, which is within
			// the default 50, so it is a click. The hit test uses the press position, not the
			// release position.
			if((int)Vector3.Distance(mousePos, Input.mousePosition) <= mClickArea){
				m_clickedStageIdx = ClickStageReturnIdx(mousePos);
				CheckSelect(m_clickedStageIdx);
				mousePos = Vector3.zero;
			}

			m_clickedStageIdx = -1;
		}
	}

	void CheckSelect(int clickerStageIdx)
	{
		// Index -1 (no slot hit) sends nothing; otherwise the slot index doubles as the race
		// index.
		if (clickerStageIdx >= 0) {
			int raceIdx = clickerStageIdx;
			Debuger.Log(clickerStageIdx);
			Messenger.Broadcast("SelectRaceMenuStage", raceIdx);
		}
	}
	
	/// <summary>
	/// Raycasts the UI camera ray against each slot's open collider, up to 200 units, in array
	/// order and returns the first hit, or -1. Requires m_raceUI to be built.
	/// </summary>
	int ClickStageReturnIdx(Vector3 pos)
	{
		ray = SingletonMonoBehaviour<UIMenuUnit>.Singleton.UICamera.ScreenPointToRay(pos);
		
		for (int i = 0; i < m_raceUI.Length; i++) {
			if (UC.GetBoxCollider(m_raceUI[i].m_RacingGo.transform).Raycast(ray, out hit, 200.0f) == true) {
				return i;
			}
		}
		return -1;
	}
	
	Transform ClickTVStage(Vector3 pos)
	{
		Camera camera = SingletonMonoBehaviour<UIMenuUnit>.Singleton.UICamera;
		ray = camera.ScreenPointToRay(camera.WorldToScreenPoint(pos));
		return null;
	}
	
	/// <summary>
	/// Animates the slot's parent timeline: always rewinds to frame 0, and replays only when isPlay
	/// is true.
	/// </summary>
	private void SetClickedStagePlay(bool isPlay) {
		if (m_clickedStageIdx != -1) {
			UITimeLine tline = UC.GetTimeLine(m_raceUI[m_clickedStageIdx].m_RacingGo.transform.parent);
			tline.GotoAndStop(0);
			
            if (isPlay)
            {
                tline.Play(0);
            }
		}
	}
	
	/// <summary>
	/// Moves one page left or right. Next and Back check the bounds before calling this.
	/// </summary>
	void SetSpringPanelTo(bool isNext) {
		waitTime = 0.5f;
		
		origCenteredName = area[curSelected].name;
		curSelected += isNext ? 1 : -1;
		
		SingletonClass<PlayerRunTimeData>.Singleton.SelectedTa = curSelected;
		SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonMove");
		
		// Target x is minus the cell width times the page, e.g. cellWidth 800 and page 2 gives
		// -1600.
		Vector3 pos = new Vector3(-1.0f * mUIGrid.cellWidth * curSelected, mDrag.transform.localPosition.y, mDrag.transform.localPosition.z);
		SpringPanel.Begin(mDrag.gameObject, pos, mCenterOnChild.springStrength);
		
		curCenteredName = area[curSelected].name;

		// Centering and dragging stay off until waitTime runs out in Update.
		mCenterOnChild.enabled = false;

		mDrag.enabled = false;
		
		SetSelectedLight();
	}

	/// <summary>
	/// Same as the one-step move, but jumps straight to page next, which must be a valid index into
	/// area.
	/// </summary>
	public void SetSpringPanelTo(int next) {
		waitTime = 0.5f;
			
		origCenteredName = area[curSelected].name;
		curSelected = next;
		
		SingletonClass<PlayerRunTimeData>.Singleton.SelectedTa = curSelected;
		SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonMove");
		
		Vector3 pos = new Vector3(-1.0f * mUIGrid.cellWidth * curSelected, mDrag.transform.localPosition.y, mDrag.transform.localPosition.z);
		SpringPanel.Begin(mDrag.gameObject, pos, mCenterOnChild.springStrength);
		
		curCenteredName = area[curSelected].name;

		mCenterOnChild.enabled = false;

		mDrag.enabled = false;
			
		SetSelectedLight();
	}
	
	/// <summary>
	/// Finds the page whose name matches curCenteredName and makes it current, playing the move
	/// sound only if the index changed. If no name matches, curSelected is kept. The page sprite is
	/// then set one-based.
	/// </summary>
	void SetSelectedLight() {
		for (int i = 0; i < area.Length; i++) {
			if (area[i].name == curCenteredName) {
				
				if(curSelected != i)
					SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonMove");
				
				curSelected = i;
				SingletonClass<PlayerRunTimeData>.Singleton.SelectedTa = curSelected;
				CheckRLButton();
				break;
			}
		}

		// set curpage
		curPage.ChangeSprite(curSelected + 1);
	}
	
	/// <summary>
	/// Hides the left arrow on the first page and the right arrow on the last; with one page both
	/// are hidden.
	/// </summary>
	void CheckRLButton() {
		if (curSelected == 0) {
			UC.SetAllSpritesEnable(arrowLeftBtn.transform, false);
		} else {
			UC.SetAllSpritesEnable(arrowLeftBtn.transform, true);
		}
		
		if (curSelected == area.Length - 1) {
			UC.SetAllSpritesEnable(arrowRightBtn.transform, false);
		} else {
			UC.SetAllSpritesEnable(arrowRightBtn.transform, true);
		}
	}
	
	public void Next(GameObject button) {
		if (curSelected < area.Length - 1) {
			SetSpringPanelTo(true);
		}
	}
	
	public void Back(GameObject button) {
		if (curSelected > 0) {
			SetSpringPanelTo(false);
		}
	}	
		
	public void Click(GameObject button) {
		int raceId;
		int.TryParse(button.name, out raceId);	

		// Rewinds and replays the timeline on the button's parent.
		UC.GetTimeLine(button.transform.parent).GotoAndStop(0);
		UC.GetTimeLine(button.transform.parent).Play(0);
	}
	
	public void PlaySelectedClicked(int idx) {
	}
	
	/// <summary>
	/// Reads area, so SetGlobalRaceMenu must have run. A saved selection at or beyond the page
	/// count falls back to page 0.
	/// </summary>
	public void Init() {
		UIEventListener.Get(arrowLeftBtn).onClick = Back;
		UIEventListener.Get(arrowRightBtn).onClick = Next;
			
		curSelected = SingletonClass<PlayerRunTimeData>.Singleton.SelectedTa;
		if (curSelected < area.Length) { 
			curCenteredName = area[curSelected].name;
		} else {
			curCenteredName = area[0].name;	
		}
		origCenteredName = curCenteredName;
		
        IsMouseDetect = true;
		
		SetSelectedLight();
		
		UC.GetTimeLine(transform).GotoAndStop(0);
		UC.GetTimeLine(transform).Play(0);
		firstIn = true;
	}
	
	public void SetNeedDownload(bool need, int index = 0) {
	}
	public void SetRecordTime(string time, int index = 0) {
	}
	
	/// <summary>
	/// Enables or disables the collider on each page root.
	/// </summary>
	void SetAreaCollider(bool isEnable) {
		for (int i = 0; i < area.Length; i++) {
			UC.GetBoxCollider(area[i].transform).enabled = isEnable;
		}
	}
	
	
	public void PlayTAStageUnLocking(int index) {
		// Clears the just-unlocked flag on the TA entry at index.
		SingletonClass<PlayerData2>.Singleton.TAs[index].IsJustUnlocked = false;
	}
	
	public void SetTAStageLock(int index, int CurStarNum, int LimitStarNum) {
	}
	public void SetTAStageUnLocked(int index) {
	}
	
	/// <summary>
	/// A true argument shows the open slot's sprites, labels and collider and hides the gray
	/// preparing sprite; false does the reverse. The "new" timeline is always rewound.
	/// </summary>
	private void DisableRaceUI(RaceUI rui, bool Disable)
	{
		rui.m_RacingGo.GetComponent<BoxCollider>().enabled = Disable;
		rui.m_RacingGo.transform.FindChild("Sence").GetComponent<UISprite>().enabled = Disable;
		rui.m_RacingGo.transform.FindChild("Frame").GetComponent<UISprite>().enabled = Disable;
		rui.m_RacingGo.transform.FindChild("base").GetComponent<UISprite>().enabled = Disable;
		rui.m_RacingGo.transform.FindChild("Title").GetComponent<UILabel>().enabled = Disable;
		rui.m_RacingGo.transform.FindChild("time").GetComponent<UILabel>().enabled = Disable;
		rui.m_RacingGo.transform.FindChild("time base").GetComponent<UISprite>().enabled = Disable;
		rui.m_RacingGo.transform.FindChild("*t_New").GetComponent<UITimeLine>().GotoAndStop(0);
		rui.m_RacingGo.transform.FindChild("Stage Name").FindChild("Sence").GetComponent<UILabel>().enabled = Disable;
		rui.m_RacingGo.transform.FindChild("Entry").GetComponent<UILabel>().enabled = Disable ;
		rui.m_RacingGo.transform.FindChild("Entry Title").GetComponent<UILabel>().enabled = Disable;
		rui.m_PreparingGo.GetComponent<UISprite>().enabled = !Disable;
	}

	
	/// <summary>
	/// Formats num with comma thousands groups by building zero-padded three-digit groups and then
	/// cutting the padding of the leading group. Example: 1234567 gives ",567", then ",234,567",
	/// then ",001,234,567" with digit 2, and Substring(3) yields "1,234,567". 0 yields "0".
	/// </summary>
	private string RegulerNumberExpression(int num)
	{
		int modul = 1000;
		int digit = 0;
		string regulerExpression = string.Empty;
	
		while(true)
		{
			string stringNum = (num % modul).ToString();
			
			digit = 0;
			while (stringNum.Length < 3)
			{
				stringNum = "0" + stringNum;
				++digit;
			}
			regulerExpression = "," + stringNum + regulerExpression;
			
			num /= modul;
			
			if(num == 0)
			{
				return regulerExpression.Substring(digit + 1, regulerExpression.Length - (digit + 1));
			}			
		}
	}
	
	
	public void SetGlobalRaceMenu()
	{
		// Order matters: old clones are removed before new pages are cloned from the base area.
		initializeBoxCollider();
		DestroyClonedAreas();
		List<RaceContent> raceContents = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.m_RaceContents;
		// Three slots per page, rounded up: 7 races give 3 pages, 3 give 1, and 0 still gives 1
		// because (-1)/3 truncates to 0.
		int maxRaceIndex = (raceContents.Count - 1) / 3 + 1;
		
		maxPage.ChangeSprite(maxRaceIndex);
		
		m_raceUI = new RaceUI[maxRaceIndex * 3];
		area = new GameObject[maxRaceIndex];

		for (int j = 0; j < area.Length; ++j) 
		{
			if (j == 0)
				area[0] = m_baseArea;
			else {
				GameObject go = (GameObject)Instantiate(m_baseArea, m_baseArea.transform.position, m_baseArea.transform.rotation);
				go.transform.parent = m_baseArea.transform.parent;
				go.transform.localScale = m_baseArea.transform.localScale;
				area[j] = go;
			}
			// These names are what the centering and selection logic match against.
			area[j].name = "Area_" + j;
			
			for(int i = 0 ; i < 3 ; ++i)
			{
				m_raceUI[j * 3 + i] = new RaceUI();
				Transform raceMenu = area[j].transform.FindChild("*t_0" + (i + 1));

				m_raceUI[j * 3 + i].m_PreparingGo = raceMenu.FindChild("gray").gameObject;
				m_raceUI[j * 3 + i].m_RacingGo = raceMenu.FindChild("open").gameObject;
				m_raceUI[j * 3 + i].m_NeedDownLoad = raceMenu.FindChild("Download").gameObject;
				
				raceMenu = m_raceUI[j * 3 + i].m_RacingGo.transform;

				m_raceUI[j * 3 + i].m_costIcon = raceMenu.FindChild("Expend").FindChild("Sign").GetComponent<UILabel>();
				m_raceUI[j * 3 + i].m_costValue = raceMenu.FindChild("Expend").FindChild("Number").GetComponent<UILabel>();
				m_raceUI[j * 3 + i].m_mode = raceMenu.FindChild("Mode icon").GetComponent<NGUISpriteChange>();
				
				m_raceUI[j * 3 + i].m_tl_New = raceMenu.FindChild("*t_New").GetComponent<UITimeLine>();
				m_raceUI[j * 3 + i].m_remainTime = raceMenu.FindChild("time").GetComponent<UILabel>();
				m_raceUI[j * 3 + i].m_Scene = raceMenu.FindChild("Sence").GetComponent<NGUISpriteChange>();
				
				m_raceUI[j * 3 + i].m_theBestAwardIcon = raceMenu.FindChild("Reward").FindChild("Sign").GetComponent<UILabel>();
				m_raceUI[j * 3 + i].m_theBestAwardValue = raceMenu.FindChild("Reward").FindChild("Number").GetComponent<UILabel>();
				m_raceUI[j * 3 + i].m_title = raceMenu.FindChild("Title").GetComponent<UILabel>();
				
				m_raceUI[j * 3 + i].m_SceneScript = raceMenu.FindChild("Stage Name").FindChild("Sence").GetComponent<UILabel>();
				m_raceUI[j * 3 + i].m_PlayerAmount = raceMenu.FindChild("Entry").GetComponent<UILabel>();
			}
		}
		
		// Lays out the new clones in the grid before they are filled.
		m_baseArea.transform.parent.GetComponent<UIGrid>().Reposition();
		
		for(int i = 0 ; i < maxRaceIndex * 3 ; ++i)
		{
			// Every slot starts hidden; slots past the end of the race list stay that way.
			DisableRaceUI(m_raceUI[i], false);

			if (i < raceContents.Count)
			{				
				bool isOld = false;
				// GetRemainTime sets isOld; only races that are not old are shown and filled.
				m_raceUI[i].m_remainTime.text = raceContents[i].GetRemainTime(ref isOld);
				DisableRaceUI(m_raceUI[i], !isOld);
				
				if(!isOld)
				{
					m_raceUI[i].m_Scene.ChangeSprite(raceContents[i].m_Race.m_Scene);
                    m_raceUI[i].m_SceneScript.text = SingletonClass<GameConfig>.Singleton.StageScene.m_info[raceContents[i].m_Race.m_Scene].m_stage_name_CS;
					// Example: scene 4 gives flag 1 and scene 2 gives flag 0; scenes 0 and 1 give
					// -1, and the download marker is hidden.
					int downloadFlagIndex = (raceContents[i].m_Race.m_Scene / 2) - 1;
					m_raceUI[i].m_NeedDownLoad.SetActive(downloadFlagIndex >= 0 ? SingletonClass<PlayerData2>.Singleton.DownloadFlags[downloadFlagIndex] == false : false);
					
					m_raceUI[i].m_tl_New.GotoAndStop(0);
					if(raceContents[i].m_IsNew)
						m_raceUI[i].m_tl_New.Play(0);
					
					m_raceUI[i].m_title.text = raceContents[i].m_Title;
					m_raceUI[i].m_mode.ChangeSprite((int)raceContents[i].m_Race.m_Mode);
	
					string displayedCostHead = string.Empty;
					string displayedCostTail = string.Empty;
					raceContents[i].SetTheShownCost(ref displayedCostHead, ref displayedCostTail);
					m_raceUI[i].m_costIcon.text = displayedCostHead;
					m_raceUI[i].m_costValue.text = displayedCostTail;
	
					string displayedRewardHead = string.Empty;
					string displayedRewardTail = string.Empty;
					// Only the first season reward is shown; with no rewards both labels are left
					// empty.
					if(raceContents[i].m_seasonGameRewards.Count > 0)
						raceContents[i].m_seasonGameRewards[0].SetTheShownBestAward(ref displayedRewardHead, ref displayedRewardTail);
					m_raceUI[i].m_theBestAwardIcon.text = displayedRewardHead;
					m_raceUI[i].m_theBestAwardValue.text = displayedRewardTail;
					
					m_raceUI[i].m_PlayerAmount.text = RegulerNumberExpression(raceContents[i].m_PlayerAmount);
				}
			}
		}
	}
}
