/*
 * Shows the stages of the current story area as horizontally scrolled pages and turns a short tap
 * on a stage cell into a "ChallengeMenuStageSelected" broadcast with that stage's index. Init
 * wires the arrow buttons, starts the intro timeline and sets a half-second input delay. Every
 * frame, Update first refreshes each stage's cooldown fill from PlayerData2, then handles page
 * centering and mouse taps. CurSelected, waitTime and the two centered-name fields are shared by
 * the paging methods and Update. UpdateData fills one stage cell, or every cell of an area, from
 * ChallengeConfig and the player's saved progress.
 */
using UnityEngine;

public class UILogicChallengeMenuStage : UILogicBase {

    [System.Serializable]
    public class TextColor {
        public string mStageType;
        public Color mTop;
        public Color mBottom;
    }

    [System.Serializable]
    public class MotorLevelColors
    {
        public Color S;
        public Color A;
        public Color B;
        public Color C;
        public Color D;
        public Color E;
    }

    public enum TypeText{
        CountDown,
        Distance,
        Overtake,
        Rank
    }

    /// <summary>
    /// Largest distance in screen pixels between mouse down and mouse up that still counts as a tap
    /// and not a drag.
    /// </summary>
    [SerializeField] private int  mClickArea = 50;
    [SerializeField]
    private MotorLevelColors mMotorLevelColors;
    [SerializeField]
    private UITimeLine mAllIn;
    [SerializeField]
    private ChallengeMenuStageData[] mStageDatas;
    [SerializeField]
    private UIPanel mPanel;
    [SerializeField]
    private UIScrollView mDrag;
    [SerializeField]
    private UICenterOnChild mCenterOnChild;
    [SerializeField]
    private UIGrid mUIGrid;
    [SerializeField]
    private GameObject arrowLeftBtn;
    [SerializeField]
    private GameObject arrowRightBtn;
    [SerializeField]
    private GameObject[] area;
    [SerializeField]
    private GameObject[] selectedLight;
    [SerializeField]
    private UISprite teachingIcon;
    /// <summary>
    /// Together with curCenteredName, tracks which page the scroll view is centered on, so Update
    /// can tell when centering has moved to another page.
    /// </summary>
    private string origCenteredName;
    private string curCenteredName;
    int curSelected;
    float waitTime;
    bool firstIn;
    private PlayerStage m_stageDate;
    [SerializeField]
    private UISprite[] recoverMoneyStageTime;

    private int CurSelected {
        get { return curSelected; }
        // Every assignment goes through NGUIMath.ClampIndex, so the page index stays within the
        // bounds of area even when SetSpringPanelTo steps past either end.
        set { curSelected = NGUIMath.ClampIndex(value, area.Length); }
    }
    public bool IsMove{get;set;}
    private bool IsMouseDetect{get;set;}
	private bool m_isFeedBackToNovice_Menu = false;

    private Vector3 mousePos = Vector3.zero;
    private Touch touch = new Touch();
    Transform clickedStage;
    RaycastHit hit;
    Ray ray;

    void Update() {		
        // For each stage of the current area, the cooldown fraction is remaining time divided by
        // total cooldown; a stage with a cooldown that has run out gets 0, which shows a full bar,
        // and a stage without a cooldown gets -1, which hides the bar.
        for (int i = 0; i < ChallengeConfig.StageNumPerStoryArea; ++i)
        {
            int idx = SingletonClass<PlayerRunTimeData>.Singleton.CurStoryArea * ChallengeConfig.StageNumPerStoryArea + i;
            m_stageDate = SingletonClass<PlayerData2>.Singleton.Storys[idx];
            if (m_stageDate.m_requiringCDSecondTime > 0 && m_stageDate.m_tillTheEndOfCDTime > System.DateTime.Now)
            {
                System.TimeSpan timeSpan = m_stageDate.m_tillTheEndOfCDTime - System.DateTime.Now;
                SetCDTime(i, timeSpan.TotalSeconds / m_stageDate.m_requiringCDSecondTime);
            }
		    else if(m_stageDate.m_requiringCDSecondTime > 0){
				SetCDTime(i, 0);
		    }
            else
            {
                SetCDTime(i, -1);
            }
        }
		// Unlike the end-of-intro check in the area menu, this fires once the intro reaches frame
		// 7, not its last frame.
		if (mAllIn.NowFrame >= 7 && m_isFeedBackToNovice_Menu == false)
		{
			Messenger.Broadcast<bool>("Novice_Menu_SetCanShowNextScene", true);
			m_isFeedBackToNovice_Menu = true;
		}

        // Taps are only taken when no window is popping up, the novice flag
        // IsNeverNoviceGuide_Menu is false and the folding menu is closed.
        IsMouseDetect = SingletonMonoBehaviour<UIMenuUnit>.Singleton.AnyWindowPoppingUp() == false
                        && SingletonClass<PlayerData2>.Singleton.IsNeverNoviceGuide_Menu == false
                        && UIProxy.Inst.TOP_GetIsOpenFoldingMenu() == false;

        // While waitTime is positive, everything below is skipped, including re-enabling the drag;
        // SetSpringPanelTo and Init set it to 0.5 seconds.
        if (waitTime > 0) {
            waitTime -= Time.deltaTime;
            return;
        }
        // Runs once after Init, after the intro timeline has disabled itself, so the arrows match
        // the starting page.
        if (firstIn && mAllIn.enabled == false)
        {
            firstIn = false;
            CheckRLButton();
        }
        if (mCenterOnChild.centeredObject != null) {
            mCenterOnChild.enabled = true;
            mDrag.enabled = true;
            // After a change, origCenteredName holds the previous current name, so
            // SetSelectedLight runs for two frames in a row; after that both names equal the
            // centered object's name and this block stops.
            if (origCenteredName != mCenterOnChild.centeredObject.name) {
                origCenteredName = curCenteredName;
                curCenteredName = mCenterOnChild.centeredObject.name;
                SetSelectedLight();
            }
        }
        


        // While the spring animation is moving the panel, or taps are blocked, any press animation
        // goes back to frame 0 and no tap is processed.
        if (mPanel.transform.GetComponent<SpringPanel>().enabled == true || IsMouseDetect == false)
        {
            SetClickedStagePlay(false);
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            mousePos = Input.mousePosition;
            clickedStage = ClickStage(mousePos);
            SetClickedStagePlay(true);
        }
        if (Input.GetMouseButtonUp(0))
        {
            SetClickedStagePlay(false);
            // Example: a press at (100,100) released at (130,140) is 50 pixels away, which counts
            // as a tap with the default mClickArea of 50. The cast truncates, so 50.9 also passes.
            if ((int)Vector3.Distance(mousePos, Input.mousePosition) <= mClickArea)
            {
                // The stage is looked up again at the press position and not at the release
                // position, so a tap resolves to the cell that was pressed.
                clickedStage = ClickStage(mousePos);
                CheckSelect(clickedStage);
                mousePos = Vector3.zero;
            }
            clickedStage = null;
        }
    }

    private void SetClickedStagePlay(bool isPlay)
    {
        // Cells whose "Download" child is active get no press animation.
        if (clickedStage != null && clickedStage.Find("Download").gameObject.activeSelf ==false)
        {
            UC.GetTimeLine(clickedStage.parent).GotoAndStop(0);
            if (isPlay)
            {
                UC.GetTimeLine(clickedStage.parent).Play();
            }
        }
    }

    void CheckSelect(Transform clickerStage){
		
        if(clickedStage != null && clickedStage.parent != null) {
            int idx;
            // Drops the first three characters of the cell parent's name and parses the rest as a
            // 1-based slot number; if parsing fails, idx stays 0. Example: a trailing "2" on page
            // 1 gives 1 * StageNumPerStoryPage + 1.
            int.TryParse(clickerStage.parent.name.Remove(0, 3), out idx);
            Debuger.Log(" idx : " + idx);
            Messenger.Broadcast<int>("ChallengeMenuStageSelected", CurSelected * ChallengeConfig.StageNumPerStoryPage + idx - 1);
        }
    }
    Transform  ClickTVStage(Vector3 pos)
    {
        ray = SingletonMonoBehaviour<UIMenuUnit>.Singleton.UICamera.ScreenPointToRay(SingletonMonoBehaviour<UIMenuUnit>.Singleton.UICamera.WorldToScreenPoint(pos));
        for(int i = 0 ; i < mStageDatas[CurSelected].mStageCells.Length; i++)
        {
            if (UC.GetBoxCollider(mStageDatas[CurSelected].mStageCells[i].mStars[0].transform.parent).Raycast(ray, out hit, 200f))
            {
                Transform tf  =  hit.collider.GetComponent<Transform>();
                return tf;
            }
        }
        return null;
    }
    Transform ClickStage(Vector3 pos) {
        // Only the cells of the current page are tested. Each ray is cast against the box collider
        // on the parent of the cell's first star, up to 200 units, and the first hit wins.
        ray = SingletonMonoBehaviour<UIMenuUnit>.Singleton.UICamera.ScreenPointToRay(pos);
        for(int i = 0 ; i < mStageDatas[CurSelected].mStageCells.Length; i++)
        {
            if (UC.GetBoxCollider(mStageDatas[CurSelected].mStageCells[i].mStars[0].transform.parent).Raycast(ray, out hit, 200f))
            {
                Transform tf  =  hit.collider.GetComponent<Transform>();
                return tf;
            }
        }
        return null;
    }

    void SetSpringPanelTo(bool isNext) {
        // Pauses Update's input and centering logic for half a second while SpringPanel moves the
        // grid.
        waitTime = 0.5f;
        origCenteredName = area[CurSelected].name;
        CurSelected += isNext ? 1 : -1;
        SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonMove");
        // The grid scrolls left by one cell width for each page. Example: with cellWidth 800, page
        // 2 targets x = -1600, and y and z stay as they are.
        Vector3 pos = new Vector3(  // Update with new pos
            -1 * mUIGrid.cellWidth * CurSelected,
            mDrag.transform.localPosition.y,
            mDrag.transform.localPosition.z);
        SpringPanel.Begin(mDrag.gameObject, pos, mCenterOnChild.springStrength);
        curCenteredName = area[CurSelected].name;
        // Both stay off until Update finds a centered object again after waitTime ends.
        mCenterOnChild.enabled = false;
        mDrag.enabled = false;
    }
    /// <summary>
    /// Same as the bool overload but jumps to an absolute page. The clamp in CurSelected keeps an
    /// out-of-range value inside area.
    /// </summary>
    public void SetSpringPanelTo(int next) {
        waitTime = 0.5f;
        origCenteredName = area[CurSelected].name;
        CurSelected = next;
        SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonMove");
        Vector3 pos = new Vector3(  // Update with new pos
            -1 * mUIGrid.cellWidth * CurSelected,
            mDrag.transform.localPosition.y,
            mDrag.transform.localPosition.z);
        SpringPanel.Begin(mDrag.gameObject, pos, mCenterOnChild.springStrength);
        curCenteredName = area[CurSelected].name;
        mCenterOnChild.enabled = false;
        mDrag.enabled = false;
    }

    void SetSelectedLight(){
        // Turns every light to sprite 0, then lights the one whose area name matches
        // curCenteredName. The sound plays only if that changes CurSelected. selectedLight needs
        // at least as many entries as area.
        for (int i = 0; i < area.Length; i++ ){
            UC.GetSpriteChange(selectedLight[i].transform).ChangeSprite(0);
            if(area[i].name == curCenteredName) {
                UC.GetSpriteChange(selectedLight[i].transform).ChangeSprite(1);
                if(CurSelected != i) {
                    SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonMove");
                }
                CurSelected = i;
                CheckRLButton();
            }
            IsMove = true;
        }
    }
    public void Init(){
        UIEventListener.Get(arrowLeftBtn).onClick = Back;
        UIEventListener.Get(arrowRightBtn).onClick = Next;

        waitTime = 0.5f;
        IsMove = false;
        IsMouseDetect = true;
        mAllIn.GotoAndStop(0);
        mAllIn.Play();
        firstIn = true;

        // Passes the negation of the novice flag, so colliders are disabled while that flag is
        // false.
        DisableAllCollider(!SingletonClass<PlayerData2>.Singleton.IsNeverNoviceGuide_Menu);
    }

    void CheckRLButton(){
        if(CurSelected == 0)
        {
            // The left arrow's sprites are hidden on the first page and the right arrow's on the
            // last; the Next and Back guards keep stepping inside those same bounds.
            UC.SetAllSpritesEnable(arrowLeftBtn.transform, false);
        } else {
            UC.SetAllSpritesEnable(arrowLeftBtn.transform, true);
        }
        if(CurSelected == area.Length - 1) {
            UC.SetAllSpritesEnable(arrowRightBtn.transform, false);
        } else {
            UC.SetAllSpritesEnable(arrowRightBtn.transform, true);
        }
    }
    public void Next(GameObject button) {
        if(CurSelected < area.Length - 1) {
            SetSpringPanelTo(true);
        }
    }
    public void Back(GameObject button) {
        if(CurSelected > 0) {
            SetSpringPanelTo(false);
        }
    }
    public void SetCDTime(int idx, double percentage)
    {
        int index = idx; 
        if (0 <= percentage)
        {
            if (recoverMoneyStageTime[index].transform.parent.gameObject.activeSelf == false)
            {
                recoverMoneyStageTime[index].transform.parent.gameObject.SetActive(true);
            }
            // The fill shows elapsed cooldown. Example: 30 of 120 seconds left gives 0.25 and a
            // fill of 0.75; 0 gives a full bar.
            recoverMoneyStageTime[index].fillAmount = 1- (float)percentage;
            
        }
        else
        {
            // Any negative value hides the bar's parent and clears the fill.
            if (recoverMoneyStageTime[index].transform.parent.gameObject.activeSelf)
            {
                recoverMoneyStageTime[index].transform.parent.gameObject.SetActive(false);
            }
            recoverMoneyStageTime[index].fillAmount = 0;
        }
    }

    public void PlayCellClicked(int idx){
    }
    public void UpdateData(int season, ref ChallengeConfig _data, int _idx = -1){
        // A negative _idx refreshes every stage of the season by recursing over the global indices
        // season * StageNumPerStoryArea up to the next season's first index minus one.
        if (_idx < 0){
            for ( int i = 0; i < ChallengeConfig.StageNumPerStoryArea; ++i){            
                UpdateData(season, ref _data, i + ChallengeConfig.StageNumPerStoryArea * season);
            }
        }else{
            // Splits the global stage index into page and cell within the area. Example, if there
            // were 12 stages per area and 4 per page: _idx 17 gives 17 % 12 = 5, so page 1 and
            // cell 1.
            int idx = _idx % ChallengeConfig.StageNumPerStoryArea / ChallengeConfig.StageNumPerStoryPage;
            int idx2 = _idx % ChallengeConfig.StageNumPerStoryArea % ChallengeConfig.StageNumPerStoryPage;
            ChallengeMenuStageData.StageCell sc = mStageDatas[idx].mStageCells[idx2];
            ChallengeConfig.Stage stage = _data.stage[_idx];

            sc.mClick.GotoAndStop(0);
            if (stage.type == ChallengeType.Boss) {
                sc.mBossPic.gameObject.SetActive(true);
                sc.mBossPic.ChangeSprite(stage.bossIdx);
            } else {
                sc.mBossPic.gameObject.SetActive(false);
            }

            for (int i = 0; i < sc.mStars.Length; ++i)
            {                
                // Stars below the player's saved star count for this stage use sprite 0, and the
                // rest use sprite 1.
                if (i < SingletonClass<PlayerData2>.Singleton.Storys[_idx].Star) {
                    UC.GetSpriteChange(sc.mStars[i].transform).ChangeSprite(0);
                } else {
                    UC.GetSpriteChange(sc.mStars[i].transform).ChangeSprite(1);
                }
            }
            Color conditionColor = Color.white;
            if (stage.motorLimit.type == MotorLimitType.MotorAppointed)
            {
                // motorIndex is 1-based in the vehicle region table, so this reads entry
                // motorIndex - 1.
                conditionColor = GetMotorLimitColor(SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.region[stage.motorLimit.motorIndex - 1].carLevel);
                sc.mConditionLabel.text = SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.region[stage.motorLimit.motorIndex - 1].chineseName;
            }
            else
            {
                if (stage.motorLimit.type == MotorLimitType.LevelBelow)
                {
                    
                    // A level of 0 shows a fixed text; other levels are put into the label text.
                    // Either way, the color below comes from the level.
                    if (stage.motorLimit.level == 0)
                    {
                        sc.mConditionLabel.text = "无限制";
                    }
                    else
                    {
                        sc.mConditionLabel.text = "等级" + stage.motorLimit.level.ToString() + "以下";
                    }
                }
                else if (stage.motorLimit.type == MotorLimitType.LevelAppointed)
                {
                    sc.mConditionLabel.text = "等级" + stage.motorLimit.level.ToString();
                }

                conditionColor = GetMotorLimitColor(stage.motorLimit.level);
            }
            
            sc.mConditionLabel.color = conditionColor;
            sc.mConditionCar.color = conditionColor;
            // Each scene has two sprite and name slots, one for each direction. Example: scene 3
            // with direction 1 uses index 7.
            int sceneIndex = (int)stage.scene * 2 + ((int)stage.direction);
            sc.mType.ChangeSprite((int)stage.type);
            sc.mScene.ChangeSprite(sceneIndex);
            sc.m_SceneName.text = SingletonClass<GameConfig>.Singleton.StageScene.m_info[sceneIndex].m_stage_name_CS;

            // Scene 0 never shows the download marker; every other scene checks DownloadFlags at
            // scene - 1.
            if ((int)stage.scene == 0
                || SingletonClass<PlayerData2>.Singleton.DownloadFlags[(int)stage.scene - 1])
            {
                sc.mDownload.SetActive(false);
            }
            else
            {
                sc.mDownload.SetActive(true);
            }
            // Shows the stage number counted from 1, so global index 0 reads as stage 1.
            UC.GetUILabel(sc.mBossPic.transform.parent.Find("base").Find("Label")).text = "第" + (_idx + 1).ToString() + "关";
        }
    }

    Color GetMotorLimitColor(CarLevelType type)
    {
        switch (type)
        {
            case CarLevelType.S:
                return mMotorLevelColors.S;
            case CarLevelType.A:
                return mMotorLevelColors.A;
            case CarLevelType.B:
                return mMotorLevelColors.B;
            case CarLevelType.C:
                return mMotorLevelColors.C;
            case CarLevelType.D:
                return mMotorLevelColors.D;
            case CarLevelType.E:
                return mMotorLevelColors.E;
        }
        // Any level without a case above falls back to white.
        return Color.white;
    }
    public int GetSelectedIdx(){
        return CurSelected;
    }

    TypeText ChallengeTypeToTypeText(ChallengeType type){
        switch (type){
            case ChallengeType.CountDown : return TypeText.CountDown;
            case ChallengeType.Distance : return TypeText.Distance;
            case ChallengeType.Overtake : return TypeText.Overtake;
            case ChallengeType.Rank : return TypeText.Rank;
        }
        return TypeText.CountDown;
    }
    public void Recenter(){
        mCenterOnChild.Recenter();
    }
    public void ShowTeachingIcon(bool isShow){
        teachingIcon.enabled = isShow;
    }


    void OnEnable(){
        base.OnEnable();
        // Repeats Update's cooldown refresh so the bars are correct on the first frame after the
        // menu is enabled.
        for (int i = 0; i < ChallengeConfig.StageNumPerStoryArea; ++i)
        {
            int idx = SingletonClass<PlayerRunTimeData>.Singleton.CurStoryArea * ChallengeConfig.StageNumPerStoryArea + i;
            m_stageDate = SingletonClass<PlayerData2>.Singleton.Storys[idx];
            if (m_stageDate.m_requiringCDSecondTime > 0 && m_stageDate.m_tillTheEndOfCDTime > System.DateTime.Now)
            {
                System.TimeSpan timeSpan = m_stageDate.m_tillTheEndOfCDTime - System.DateTime.Now;
                SetCDTime(i, timeSpan.TotalSeconds / m_stageDate.m_requiringCDSecondTime);
            }
		    else if(m_stageDate.m_requiringCDSecondTime > 0){
				SetCDTime(i, 0);
		    }
            else
            {
                SetCDTime(i, -1);
            }
        }
    }
    void OnDisable(){
        base.OnDisable();
    }
}
