/*
 * Runs a four-area selection menu. Init wires each area's click to broadcast that area's index on
 * "ChallengeMenuAreaSelected", then restarts the intro timeline. The first click swaps every
 * area's handler to UC.Wait, so only one selection is sent until ButtonsActive is called again.
 * Update sends one notification when the intro reaches its last frame. The Set methods let a
 * caller change the star count, lock overlay and frame sprite of a single area, chosen by index.
 */
using UnityEngine;

public class UILogicChallengeMenuArea : UILogicBase {
    [System.Serializable]
    public class ChallengeMenuArea {
        public GameObject mArea;
        public GameObject mLock;
        public UISprite mStar;
        public UILabel mStarNum;
        public UILabel mNeedMoreStars;
        public GameObject mLockMask;
        public NGUISpriteChange m_frame;
    }

    [SerializeField]
    private UITimeLine mAllIn;
    [SerializeField]
    private ChallengeMenuArea[] mChallengeMenuArea;
	/// <summary>
	/// Latches the end-of-intro broadcast so Update sends it once for each component instance;
	/// nothing in this class sets it back to false.
	/// </summary>
	private bool m_isFeedBackToNovice_Menu = false;
	
	void Update()
	{
		if (mAllIn.NowFrame == mAllIn.FrameLength - 1 && m_isFeedBackToNovice_Menu == false)
		{
			Messenger.Broadcast<bool>("Novice_Menu_SetCanShowNextScene", true);
			m_isFeedBackToNovice_Menu = true;
		}
	}
	
    public void Init(){
        ButtonsActive();
        // Rewinding to frame 0 before Play restarts the intro from its start, which is the
        // timeline Update watches for its last frame.
        mAllIn.GotoAndStop(0);
        mAllIn.Play();
    }


    public void ButtonsActive(){
        // Indexes 0 to 3 directly, so mChallengeMenuArea needs at least four entries.
        UIEventListener.Get(mChallengeMenuArea[0].mArea).onClick = Season1;
        UIEventListener.Get(mChallengeMenuArea[1].mArea).onClick = Season2;
        UIEventListener.Get(mChallengeMenuArea[2].mArea).onClick = Season3;
        UIEventListener.Get(mChallengeMenuArea[3].mArea).onClick = Season4;
    }

    void Season1(GameObject button){
        Broadcast(0);
        ButtonsInactive();
    }
    void Season2(GameObject button){
        Broadcast(1);
        ButtonsInactive();
    }
    void Season3(GameObject button){
        Broadcast(2);
        ButtonsInactive();
    }
    void Season4(GameObject button){
        Broadcast(3);
        ButtonsInactive();
    }
    public void ButtonsInactive(){
        for (int i = 0; i < mChallengeMenuArea.Length;i++ ){
            // UC.Wait replaces every area's handler, including the clicked one, so repeated clicks
            // cannot broadcast a second selection.
            UIEventListener.Get(mChallengeMenuArea[i].mArea).onClick = UC.Wait;
        }
    }
    public void SetStarNum(bool isShow,int season, string numStr){
        mChallengeMenuArea[season].mStarNum.gameObject.SetActive(isShow);
        mChallengeMenuArea[season].mStar.gameObject.SetActive(isShow);
        // An empty numStr keeps the previous label text while the visibility above still applies.
        if (numStr != string.Empty){
            mChallengeMenuArea[season].mStarNum.text = numStr;
        }
    }
    public void SetLock(int season ,bool _lock, string limit,bool showUnlock = false){
        mChallengeMenuArea[season].mLock.SetActive(_lock);
        if (_lock == true ){
            UC.GetTimeLine(mChallengeMenuArea[season].mLock.transform).GotoAndStop(0);
            UC.GetUILabel(mChallengeMenuArea[season].mLock.transform.Find("Label") ).text = limit;
        }
        // This runs whatever _lock is; when _lock is false the lock object was already deactivated
        // above.
        if (showUnlock == true){
            UC.GetTimeLine(mChallengeMenuArea[season].mLock.transform).Play();
        }
    }
    public void SetFrameType(int season, int type){
        mChallengeMenuArea[season].m_frame.ChangeSprite(type);
    }
    void Broadcast(int idx){
        Messenger.Broadcast<int>("ChallengeMenuAreaSelected",idx);
    }
    void OnEnable(){
        base.OnEnable();
    }
    void OnDisable(){
        base.OnDisable();
    }
}
