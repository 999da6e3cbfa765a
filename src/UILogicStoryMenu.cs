/*
 * Drives a paged story-stage carousel. area holds one page per stage inside a scroll view that has
 * a grid and center-on-child. The arrow buttons spring the panel to a neighbouring page, and
 * Update picks up user drags when the centered object's name changes. Both paths end in SetPage,
 * which updates curSelected, the page number, the arrows and the action button shown. UpdateData
 * fills each page's StoryMenuData from a ChallengeConfig and the player's stars.
 */
using UnityEngine;

public class UILogicStoryMenu : UILogicBase {
	/// <summary>
	/// One page per stage; an index into this array is the stage index used by UpdateData and
	/// curSelected.
	/// </summary>
	[SerializeField]
	GameObject[] area;
	[SerializeField]
	UIPanel mPanel;
	[SerializeField]
	GameObject arrowLeftBtn;
	[SerializeField]
	GameObject arrowRightBtn;
	/// <summary>
	/// Action buttons matched to lock type by index: 0 unlock, 1 download, 2 race, as bound in
	/// Init.
	/// </summary>
	[SerializeField]
	GameObject[] Btns;
	[SerializeField]
	NGUINumberAssign mPage;

	UIScrollView mDrag;
	/// <summary>
	/// Found once from the parents of area[0] and cached; Grid and CenterOnChild work the same way.
	/// </summary>
	UIScrollView Drag {
		get {
			if(mDrag == null)
				mDrag = NGUITools.FindInParents<UIScrollView>(area[0]);
			return mDrag;
		}
	}

	UICenterOnChild mCenterOnChild;
	UICenterOnChild CenterOnChild {
		get {
			if(mCenterOnChild == null)
				mCenterOnChild = NGUITools.FindInParents<UICenterOnChild>(area[0]);
			return mCenterOnChild;
		}
	}

	UIGrid mUIGrid;
	UIGrid Grid {
		get{
			if(mUIGrid == null)
				mUIGrid = NGUITools.FindInParents<UIGrid>(area[0]);
			return mUIGrid;
		}
	}

	string origCenteredName;
	string curCenteredName;
	int curSelected = 0;
    /// <summary>
    /// Seconds left before Update resumes tracking the centered page after a programmatic move.
    /// </summary>
    float waitTime;
	void OnEnable() {
		base.OnEnable();
	}

	void OnDisable() {
		base.OnDisable ();
	}

	void Start () {
	}
	
	void OnDestroy () {
	}

	void Update () {
        // While a spring move runs, centering and dragging stay off and nothing is tracked.
        if (waitTime > 0) waitTime -= Time.deltaTime;
        else
        {
            if (CenterOnChild.centeredObject != null)
            {
                CenterOnChild.enabled = true;
				Drag.enabled = true;
                // After a drag from A to B, the first pass sets orig to A and current to B; the
                // next sets orig to B; then they match, so SetPage runs twice.
                if (origCenteredName != CenterOnChild.centeredObject.name)
                {
                    origCenteredName = curCenteredName;
                    curCenteredName = CenterOnChild.centeredObject.name;
                    SetPage();
                }
            }
        }
	}

	void SetSpringPanelTo(bool isNext)
	{
        // Centering and dragging stay off for 0.5 s so only the spring moves the panel, until
        // Update turns them back on.
        waitTime = 0.5f;
		origCenteredName = area[curSelected].name;
		curSelected += (isNext) ? 1 : -1;
        SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonMove");
        // Target x is one cell width per page to the left, e.g. cellWidth 400 and page 2 give
        // -800; y and z are kept.
        Vector3 offset = new Vector3(-1f * Grid.cellWidth * curSelected, Drag.transform.localPosition.y, Drag.transform.localPosition.z);
        SpringPanel.Begin(Drag.gameObject, offset, CenterOnChild.springStrength);
        curCenteredName = area[curSelected].name;
        CenterOnChild.enabled = false;
        Drag.enabled = false;
        SetPage();
	}
	
	public void SetSpringPanelTo(int next)
	{
        waitTime = 0.5f;
		origCenteredName = area[curSelected].name;
		// next must be a valid area index; no range check is done here.
		curSelected = next;
        SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonMove");
		Vector3 offset = new Vector3(-1f * Grid.cellWidth * curSelected, Drag.transform.localPosition.y, Drag.transform.localPosition.z);
		SpringPanel.Begin(Drag.gameObject, offset, CenterOnChild.springStrength);
		curCenteredName = area[curSelected].name;
		CenterOnChild.enabled = false;
		Drag.enabled = false;
        SetPage();
	}

	public void Next(GameObject button){
		// Moves only when a page exists past the current one; Back guards the start the same way.
		if (curSelected < area.Length - 1) {
			SetSpringPanelTo(true);
		}
	}

	public void Back(GameObject button){
		if (curSelected > 0) {
			SetSpringPanelTo(false);
		}
	}

	void UnlockSelected(GameObject button){
		//点击解锁
		Messenger.Broadcast("StoryUnlockSelected");
	}
	
	void DownkSelected(GameObject button){
		Messenger.Broadcast("StoryDownkSelected");
	}

	void RaceSelected(GameObject button){
		Messenger.Broadcast("StoryRaceSelected");
	}

	public void UpdateData(ref ChallengeConfig _data, int _idx = -1) {
		if(_idx < 0){
			// A negative index refreshes every stage in turn; area and Storys need at least as
			// many entries as stage.
			for(int i = 0;i< _data.stage.Length;i++){
				UpdateData(ref _data, i);
			}
		}else{

			GetStoryMenuData(area[_idx]).challengeType = _data.stage[_idx].type;
			GetStoryMenuData(area[_idx]).SetStars(SingletonClass<PlayerData2>.Singleton.Storys[_idx].Star);
			// The stage state's integer value is read as a lock message and picks which page
			// content gets filled.
			StoryMenuData.LockMessage type = (StoryMenuData.LockMessage)_data.stage[_idx].state;
			GetStoryMenuData(area[_idx]).ShowLockMsgType(type);
			switch(type){
			case StoryMenuData.LockMessage.NeedMoreStars://需要更多星星
				// Shows the pass condition with current stars and the limit, e.g. "7" and "/9" for
				// 7 of 9 stars.
				GetStoryMenuData(area[_idx]).SetLockMessage(_data.stage[_idx].conditions.passCondition, 
				                                                     _data.currentStars.ToString(), 
				                                                     "/"+_data.stage[_idx].limitStarsNum.ToString());
				break;
			case StoryMenuData.LockMessage.NeedDownload://需要下载
				break;
			case StoryMenuData.LockMessage.None:
				SetStoryMsg(_idx, ref _data);
				break;
			}
      }
	}

	public void Init(){
		UIEventListener.Get(arrowLeftBtn).onClick = Back;
		UIEventListener.Get(arrowRightBtn).onClick = Next;
		UIEventListener.Get(Btns[0]).onClick = UnlockSelected;
		UIEventListener.Get(Btns[1]).onClick = DownkSelected;
		UIEventListener.Get(Btns[2]).onClick = RaceSelected;
		curSelected = 0;
		curCenteredName = area[0].name;
		origCenteredName = curCenteredName;

		UC.GetTimeLine(transform).GotoAndStop(0);
		UC.GetTimeLine(transform).Play();

		mPage.AssignNumber(1);
		SetButton(StoryMenuData.LockMessage.None);

		ChenkRLButton();
	}

	void ChenkRLButton() {
		// Each end hides its "Arrows" child; with a single page, both hide.
		if (curSelected == 0) {
			arrowLeftBtn.transform.Find("Arrows").gameObject.SetActive(false);
		}else{
			arrowLeftBtn.transform.Find("Arrows").gameObject.SetActive(true);
		}

		if (curSelected == area.Length - 1) {
			arrowRightBtn.transform.Find("Arrows").gameObject.SetActive(false);
		}else{
			arrowRightBtn.transform.Find("Arrows").gameObject.SetActive(true);
		}
	}

	void SetStoryMsg(int _idx, ref ChallengeConfig _data){
		// Fills goal, reward number and reward type for tiers 1 to 3.
		GetStoryMenuData(area[_idx]).SetGoalMsg(1, _data.stage[_idx].conditions.oneStar.conditionMsg);
		GetStoryMenuData(area[_idx]).SetRewardMsg(1, _data.stage[_idx].conditions.oneStar.rewardNum.ToString());
		GetStoryMenuData(area[_idx]).SetRewardType(1, _data.stage[_idx].conditions.oneStar.typeOfPrice);
		GetStoryMenuData(area[_idx]).SetGoalMsg(2, _data.stage[_idx].conditions.twoStar.conditionMsg);
		GetStoryMenuData(area[_idx]).SetRewardMsg(2, _data.stage[_idx].conditions.twoStar.rewardNum.ToString());
		GetStoryMenuData(area[_idx]).SetRewardType(2, _data.stage[_idx].conditions.twoStar.typeOfPrice);
		GetStoryMenuData(area[_idx]).SetGoalMsg(3, _data.stage[_idx].conditions.threeStar.conditionMsg);
		GetStoryMenuData(area[_idx]).SetRewardMsg(3, _data.stage[_idx].conditions.threeStar.rewardNum.ToString());
		GetStoryMenuData(area[_idx]).SetRewardType(3, _data.stage[_idx].conditions.threeStar.typeOfPrice);
	}

	public void SetButton(StoryMenuData.LockMessage type){
		for (int i = 0; i < Btns.Length; i++) {
			// Only the button whose index equals the type's integer value is shown; a value
			// outside 0 to 2 hides all three.
			if((int)type == i){
				Btns[i].SetActive(true);
			}else{
				Btns[i].SetActive(false);
			}
		}
	}

	void SetPage()
	{
		for (int i = 0; i < area.Length; i++)
		{
			// If no page name matches, curSelected stays as it was; the move sound plays only when
			// the index changes.
			if (area[i].name == curCenteredName)
			{
				if (curSelected != i) SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonMove");
				curSelected = i;
				ChenkRLButton();
				break;
			}
		}
		mPage.AssignNumber(curSelected + 1 );
		SetButton(GetStoryMenuData(area[curSelected]).LockMsgTyp);
	}

	public StoryMenuData GetStoryMenuData(GameObject _gObj){
		if (_gObj) return _gObj.transform.GetComponent<StoryMenuData>();
		return null;
	}

	public UILogicRaceAreaData GetUILogicRaceAreaData(Transform _tr){
		if (_tr) return _tr.GetComponent<UILogicRaceAreaData>();
		return null;
	}

	public SpringPanel GetSpringPanel(Transform _tr){
		if (_tr) return _tr.GetComponent<SpringPanel>();
		return null;
	}

	public UICenterOnChild GetUICenterOnChild(Transform _tr){
		// Takes the first UICenterOnChild on the transform.
		if(_tr) return _tr.GetComponents<UICenterOnChild>()[0];
		return null;
	}

	public UIScrollView GetUIDraggablePanel(GameObject _gObj){
		if (_gObj) return NGUITools.FindInParents<UIScrollView>(_gObj);
		// Logs only when a null object is passed.
		Debuger.LogWarning((object)(this.GetType()+ " requires "+typeof(UIScrollView)+" on a parent object in order to work"), (Object)this);
		return null;
	}

	public int GetCurSelected() {
		return curSelected;
	}
}
