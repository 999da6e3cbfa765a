/*
 * Drives the remodel-factory screen of the plaza, where the player browses vehicles and rider
 * outfits, buys items, upgrades and repaints vehicles, and rents a vehicle with tickets. It keeps
 * no game state of its own. Callers push display data in through its public setters (item rows,
 * prices, ability bars, timers, lock messages), and each button click is turned into a named
 * Messenger broadcast for other code to act on. Init must run once to wire the fixed buttons, and
 * several methods swap a button's click handler as the page changes, so the bound handler always
 * matches the page on screen. The rent methods are the exception: they read and write PlayerData2
 * directly, deduct tickets, and set the rented motor's status and levels.
 */
using UnityEngine;

/// <summary>
/// Inherits Awake, OnEnable and OnDisable from UILogicBase and calls each base version before doing
/// its own work.
/// </summary>
public class UILogicRemodelFactory : UILogicBase
{
    // 車體變色button中，原始與點下的顏色
    [System.Serializable]
    private class ItemColors
    {
        /// <summary>
        /// One colour set for an item-list row; the name and number text each have two label
        /// colours and two effect colours, passed on by SetItemSelected.
        /// </summary>
        [SerializeField] public Color mBackgroundColor = Color.black;

        [SerializeField] public Color mOrigNameColor1 = Color.black;
        [SerializeField] public Color mOrigNameColor2 = Color.black;
        [SerializeField] public Color mOrigNameEffectColor1 = Color.black;
        [SerializeField] public Color mOrigNameEffectColor2 = Color.black;

        [SerializeField] public Color mOrigNumberColor1 = Color.black;
        [SerializeField] public Color mOrigNumberColor2 = Color.white;
        [SerializeField] public Color mOrigNumberEffectColor1 = Color.yellow;
        [SerializeField] public Color mOrigNumberEffectColor2 = Color.black;
        
    }


    // 車體變色button中，原始與點下的顏色
    [SerializeField] private ItemColors mOrigColor;
    /// <summary>
    /// SetItemSelected uses mPressedColor for the selected row and mOrigColor for every other row.
    /// </summary>
    [SerializeField] private ItemColors mPressedColor;

    // 車 人物切換
    [SerializeField] private GameObject mCarBtn;
    /// <summary>
    /// Clicks on these two are bound in Init to ChangeToCar and ChangeToChar, which only broadcast;
    /// the page switch itself happens elsewhere.
    /// </summary>
    [SerializeField] private GameObject mCharBtn;

    // 人物頁面與箭頭
    [SerializeField] private TimeLineJumpBehavior mCharPage;
    /// <summary>
    /// Three buttons, indexed 0 to 2 by CharPage1 to CharPage3; the array must hold at least three
    /// entries.
    /// </summary>
    [SerializeField] private GameObject[] mCharPageBtn;

    // 車頁面與箭頭
    [SerializeField] private GameObject[] mCarPageBtn;
    /// <summary>
    /// Two page buttons for the car page, indexed 0 and 1 by CarPage1 and CarPage2.
    /// </summary>
    [SerializeField] private TimeLineJumpBehavior mCarPage;

    // 車子噴漆顏色按鈕
    [SerializeField] private GameObject[] mCarColor;
    /// <summary>
    /// Parallel to mCarColor: SetPaintngColor and PaintngColorPress use the same index in both
    /// arrays, so the pressed array must be at least as long for any index used.
    /// </summary>
    [SerializeField] private GameObject[] mCarColorPressed;
    /// <summary>
    /// Its click goes to CarUpgrade in Init, and ShowChangeColorBtn plays or rewinds its parent's
    /// timeline.
    /// </summary>
    [SerializeField] private GameObject mCarChangeColor;
    [SerializeField] private GameObject mCarUpgrade;
    [SerializeField] private GameObject mCarUpgradeLast;
    [SerializeField] private GameObject mCarUpgradeGray;
    [SerializeField] private GameObject mCarUpgradeMAX;
    /// <summary>
    /// Only its world position is read, by GetUpgradeButtonPosition.
    /// </summary>
    [SerializeField] private Transform mCarUpgradePos;

    // lv按鈕
    [SerializeField] private GameObject mCarOnceUpgradeToMax; // lv to max，時尚用裝飾 or 車強化
    /// <summary>
    /// Filled by SetLvUpgradeToMaxBtn with the diamond price when the button is enabled.
    /// </summary>
    [SerializeField] private UILabel mCarOnceUpgradeToMaxPrice; // lv to max後buy的價錢

    // 項目列表
    [SerializeField] private GameObject mItemCtr;
    /// <summary>
    /// ReSetPlane moves this panel and shifts its clip range.
    /// </summary>
    [SerializeField] private UIPanel mItemsPanel;

    // 上下頁按鈕
    [SerializeField] private GameObject mBtnNext;
    [SerializeField] private GameObject mBtnBack;

    // 下一步按鈕
    [SerializeField] private GameObject mBtnNextState;

    // 購買按鈕
    [SerializeField] private GameObject mBtnBuy;
    /// <summary>
    /// Gift-buy button; SetActiveBuyButton shows its parent or the parent of mBtnBuy, never both.
    /// </summary>
    [SerializeField] private GameObject mBtnLimitBuy;
    /// <summary>
    /// Shared by SetActiveGiftCantBuyButton and SetActiveGPCantBuyButton, which differ only in the
    /// sprite index they choose.
    /// </summary>
    [SerializeField] private GameObject mBtnGiftCantBuy;

    // 車子名字
    [SerializeField] private UILabel m_carName;

    //就是數據儀表板
    [System.Serializable]
    private class MotorAbility
    {
        /// <summary>
        /// Holds the three bars; SetMotorAbility is given one of these cells.
        /// </summary>
        public MotorAbilityCell maxSpeed;
        public MotorAbilityCell accelerated;
        public MotorAbilityCell handling;
    }
    //數據的變動文字，是否顯示特效
    [System.Serializable]
    private class MotorAbilityCell
    {
        /// <summary>
        /// One ability bar. The gray, normal and dark objects each need children named "1" up to
        /// ABILITY_CELL_NUM, one per bar segment. brightEffect is copied onto newly lit normal
        /// segments, brightEffectUbuy onto gray segments of a vehicle not yet bought.
        /// </summary>
        public UITimeLine   brightEffect;
        public GameObject   brightEffectUbuy;
        public GameObject   brightPos;
        public GameObject   normal;
        public GameObject   dark;
        public GameObject   gray;
        public UILabel      value;
        public UILabel      valueAddition;
    }
    /// <summary>
    /// Segment count of every ability bar. It sets the loop bound in both fill methods and the
    /// upper limit that IsLegalAbilityValue accepts, so changing it requires that many named
    /// children under each bar.
    /// </summary>
    static public int ABILITY_CELL_NUM = 25;
    //數據儀表板
    [SerializeField] private MotorAbility m_motorAbility;

    // 車等級
    [SerializeField] private UILabel m_carUpgradeLevel;

    // 頁數文字
    [SerializeField] private NGUINumberAssign curPageNum;
    /// <summary>
    /// Both page-number displays are set only by SetCurPageNum and SetMaxPageNum.
    /// </summary>
    [SerializeField] private NGUINumberAssign maxPageNum;

    // 車子等級圖示
    [SerializeField] private NGUISpriteChange carLevel;

    // 滑鼠拖曳車子視角
    [SerializeField] private GameObject mViewRider;
    [SerializeField] private GameObject mViewMotor;
    [SerializeField] private GameObject mViewMotorCenter;
    /// <summary>
    /// Only handed out through GetTouchRegion.
    /// </summary>
    [SerializeField] private GameObject mTouchRegion;

    //鎖頭 & 鎖頭文字
    [SerializeField] private UITimeLine tl_Locking;
    /// <summary>
    /// ShowLockMsg writes the remaining star count here, and PlayUnLockEffect writes
    /// "current/needed".
    /// </summary>
    [SerializeField] private UILabel m_LockingLabel_needStar;

    // 優惠時間的鐘
    [SerializeField] private NGUINumberAssign m_Hour;
    [SerializeField] private NGUINumberAssign m_Minute;
    /// <summary>
    /// Set by SetTime; zero for all three hides the clock's parent.
    /// </summary>
    [SerializeField] private NGUINumberAssign m_Second;

    [SerializeField] private GameObject m_AfterRentBtn;
    [SerializeField] private GameObject m_BeforeRentBtn;
    [SerializeField] private UILabel m_RentCostLabel;
    /// <summary>
    /// ShowRemainRentTime writes a mm:ss string here.
    /// </summary>
    [SerializeField] private UILabel m_RemainRentTime;

    //右方懸浮「請選擇商品」提示動畫
    [SerializeField] private UITimeLine tl_BuyPlease;

    //人物頁「獲取」提示
    [SerializeField]
    private GameObject m_get_Rider_tip;

    // 變裝基本item
    [SerializeField]
    private GameObject m_baseRiderItem;

    //是否顯示商品滑動時自動更新的商品倒數計時
    public bool mIsViewMotor;
    /// <summary>
    /// Set only through SetUpdateGiftTimer; SetActiveBuyButton turns it on when the gift-buy button
    /// first appears while active.
    /// </summary>
    private bool m_UpdateGiftTimer;

    //戰鬥力
    [SerializeField] private UILabel m_戰鬥力;
    [SerializeField] private UISprite m_ToNextPowerArrow;
    /// <summary>
    /// 設定戰鬥力顯示值 fills this and shows m_ToNextPowerArrow only when the next value differs from the
    /// current one.
    /// </summary>
    [SerializeField] private UILabel m_NextCombatPower;

    /// <summary>
    /// Static, so the count of duplicated rider rows is shared across instances and survives until
    /// OnDestroy sets it back to zero. DuplicateRiderItem compares against it to avoid cloning the
    /// rows twice.
    /// </summary>
    static int m_riderItemNum = 0;

    void Awake()
    {
        // Runs the base setup first, then hides the buy, next, upgrade and colour buttons and the
        // buy prompt, so nothing is clickable before the controller fills them in.
        base.Awake();
        // With gift and discount both false this takes the plain-price branch of
        // SetActiveBuyButton, which deactivates mBtnBuy, binds it to None and stops its timeline.
        SetActiveBuyButton(false, false, false, TypeOfPrice.Gold, 0, 0);
        SetActiveNextStateButton(false);
        ShowUpgradeButton(false);
        ShowChangeColorBtn(false);
        tl_BuyPlease.gameObject.SetActive(false);
    }

    [SerializeField] private UIScrollView mScrollView;
    [SerializeField] private UICenterOnChild mCenterOnChild;
    /// <summary>
    /// Realtime timestamp of the last press on the motor view; MotorView compares the release time
    /// against it.
    /// </summary>
    private float clickMotorViewTime;
    [SerializeField] private UIGrid mUIGrid;

    /// <summary>
    /// Must be called before the screen is used, because it binds the fixed buttons; Awake binds
    /// none of them. It ends by rewinding this object's timeline and jumping to plaza page 0.
    /// </summary>
    public void Init()
    {
        // 按鈕點擊事件加入
        UIEventListener.Get(mBtnNext).onClick = new UIEventListener.VoidDelegate(Next);
        UIEventListener.Get(mBtnBack).onClick = new UIEventListener.VoidDelegate(Back);


        UIEventListener.Get(mCarBtn).onClick = new UIEventListener.VoidDelegate(ChangeToCar);
        UIEventListener.Get(mCharBtn).onClick = new UIEventListener.VoidDelegate(ChangeToChar);


        UIEventListener.Get(mCarOnceUpgradeToMax).onClick = new UIEventListener.VoidDelegate(LvUpgradeToMax);
        UIEventListener.Get(mCarChangeColor).onClick = new UIEventListener.VoidDelegate(CarUpgrade);

        // Both motor-view objects report press and release to MotorView, which tells a quick tap
        // apart from a hold.
        UIEventListener.Get(mViewMotor).onPress = new UIEventListener.BoolDelegate(MotorView);
        UIEventListener.Get(mViewMotorCenter).onPress = new UIEventListener.BoolDelegate(MotorView);
        // Clicking the rider view goes to the same handler as the rider tab button.
        UIEventListener.Get(mViewRider).onClick = new UIEventListener.VoidDelegate(ChangeToChar);

        UC.TimeLine_GoToStop(transform, 0);
        ChangePlazaPageTo(0);
    }

    void OnEnable()
    {
        base.OnEnable();

        Messenger.AddListener<bool>("SetRentStatus", new Callback<bool>(SetRentStatus));
        // The value passed is the negation of the PlayerData2 flag, so it is true while that flag
        // is false.
        DisableAllCollider(!SingletonClass<PlayerData2>.Singleton.IsNeverNoviceGuide_Menu);
    }

    void OnDisable()
    {
        base.OnDisable();
        // Removing the listener on disable means a "SetRentStatus" broadcast reaches this object
        // only while it is enabled. Removal works with a new delegate because C# delegates to the
        // same instance method compare equal.
        Messenger.RemoveListener<bool>("SetRentStatus", new Callback<bool>(SetRentStatus));
    }
    
    void OnDestroy()
    {
        // Resets the shared static count so the next instance clones its rider rows again.
        m_riderItemNum = 0;
    }

    //重新設置目標index位置的ui
    public void SetScrollViewCenterTo(int targetIndex, float shift)
    {
        // The target y is cellHeight × (targetIndex + shift); x and z keep their current values.
        // For example, cellHeight 100, targetIndex 3 and shift 0.5 give y = 350. SpringPanel then
        // moves the view there at the centring strength of mCenterOnChild.
        Vector3 newPos = new Vector3(mScrollView.transform.localPosition.x,
            +1.0f * mUIGrid.cellHeight * (targetIndex)
            + shift * mUIGrid.cellHeight,
            mScrollView.transform.localPosition.z);
        SpringPanel.Begin(mScrollView.gameObject, newPos, mCenterOnChild.springStrength);
    }   

    //選擇車子頁面的左右切換箭頭是否可用
    public void ShowSelectMotorArrow(bool isActive)
    {
        
        // Turns the arrows' colliders and their arrow and glow sprites on or off together. Every
        // child path must exist, or the lookup chain throws.
        mBtnNext.GetComponent<BoxCollider>().enabled = isActive;
        mBtnNext.transform.FindChild("Normal_R").FindChild("Arrows").GetComponent<UISprite>().enabled = isActive;
        mBtnNext.transform.FindChild("Normal_R").FindChild("Glory02").GetComponent<UISprite>().enabled = isActive;
        mBtnNext.transform.FindChild("Normal02_R").FindChild("Arrows").GetComponent<UISprite>().enabled = isActive;
        mBtnNext.transform.FindChild("Normal02_R").FindChild("Glory02").GetComponent<UISprite>().enabled = isActive;
        mBtnBack.GetComponent<BoxCollider>().enabled = isActive;
        mBtnBack.transform.FindChild("Normal_L").FindChild("Arrows").GetComponent<UISprite>().enabled = isActive;
        mBtnBack.transform.FindChild("Normal_L").FindChild("Glory02").GetComponent<UISprite>().enabled = isActive;
        mBtnBack.transform.FindChild("Normal02_L").FindChild("Arrows").GetComponent<UISprite>().enabled = isActive;
        mBtnBack.transform.FindChild("Normal02_L").FindChild("Glory02").GetComponent<UISprite>().enabled = isActive;
    }

    public void 設定戰鬥力顯示值(int 值,int nextValue)
    {
        m_戰鬥力.text = 值.ToString();
        // When the values are equal, the arrow is hidden and the next-value label is cleared
        // rather than showing a duplicate number.
        if (nextValue != 值)
        {
            m_ToNextPowerArrow.enabled = true;
            m_NextCombatPower.text = nextValue.ToString();
        }
        else
        {
            m_ToNextPowerArrow.enabled = false;
            m_NextCombatPower.text = string.Empty;
        }
    }


    public void SetCarUpgradeLevel(string text)
    {
        m_carUpgradeLevel.text = text;
    }

    public void ShowLockMsg(bool isShow, string mainMsg, int curStar, int needStar)
    {
        // Hiding only deactivates the lock object; mainMsg is not written anywhere here.
        tl_Locking.gameObject.SetActive(isShow);
        if (isShow)
        {
            // Shows how many stars are still missing: needStar 10 and curStar 7 display 3.
            m_LockingLabel_needStar.text = (needStar - curStar).ToString();
            // Rewinding to frame 0 before Play restarts the lock animation even if it was already
            // running.
            tl_Locking.GotoAndStop(0);
            tl_Locking.Play();
        }
    }

    public GameObject GetViewMotor()
    {
        return mViewMotorCenter;
    }

    public GameObject GetTouchRegion()
    {
        return mTouchRegion;
    }


    public void SetCurPageNum(int num)
    {
        curPageNum.AssignNumber(num);
    }

    public void SetMaxPageNum(int num)
    {
        maxPageNum.AssignNumber(num);
    }
    
    //車子名字
    public void SetCarName(string name)
    {
        m_carName.text = name;
    }

    /// <summary>
    /// The body is empty, so calls have no effect; bars are set through the SetMotor…Ability
    /// methods.
    /// </summary>
    public void SetCarAbility(CarAbilityType type, float val, float addition)
    {
    }

    //原廠車最大速度桿
    //hadBuy:是否購買
    //isLvUp:車子是否強化過出現增益移動(特效)
    //max:淡色桿長
    //normal:實心桿長
    //addition:增補的桿長(灰色橫桿)
    //value:數字值
    //valueAdd:數字增補
    public void SetMotorMaxSpeedAbility(bool hadBuy, bool isLvUp, int max, int normal, int addition, int value, int valueAdd)
    {
        // All three public bar setters only choose the cell and pass their arguments through to
        // SetMotorAbility.
        SetMotorAbility(hadBuy, isLvUp, m_motorAbility.maxSpeed, max, normal, addition, value, valueAdd);
    }

    //原廠車爬坡加速力桿
    public void SetMotorAcceleratedAbility(bool hadBuy, bool isLvUp, int max, int normal, int addition, int value, int valueAdd)
    {
        SetMotorAbility(hadBuy, isLvUp, m_motorAbility.accelerated, max, normal, addition, value, valueAdd);
    }

    //原廠車操控力桿
    public void SetMotorHandlingAbility(bool hadBuy, bool isLvUp, int max, int normal, int addition, int value, int valueAdd)
    {
        SetMotorAbility(hadBuy, isLvUp, m_motorAbility.handling, max, normal, addition, value, valueAdd);
    }
    
    // 設定引擎動力格數
    // 改成用購買判定，當未購買時只有附加物數值所製造出來的menu顯示，購買時顯示發光格
    private void SetMotorAbility(bool hadBuy, bool isLvUp, MotorAbilityCell cell ,int max,int normal, int addition, int value,int valueAdd) 
    {
        
        // Each bar length is validated separately; a value outside 1 to ABILITY_CELL_NUM logs an
        // error and leaves that bar as it was, while the number labels below are still updated.
        // Example with max 20, normal 12, addition 15 and hadBuy false: gray segments 1–20 are on,
        // with blinking frames on gray 13–20; normal segments 1–12 are on; dark segments 1–15 are
        // on.
        if (IsLegalAbilityValue(max))
        {
            // Lights gray segments up to max first. The not-bought pass that follows only toggles
            // effect children on those same gray segments, so this order keeps the segment objects
            // themselves active.
            SetChildrenActiveForMotorAbility(false, max, cell.gray.transform, cell.brightEffect);
            SetChildrenActiveForMotorAbilityHaventBuy(hadBuy, cell.gray.transform, max, normal, cell.brightEffectUbuy);
        }
        if (IsLegalAbilityValue(normal))
        {
            // isLvUp is passed only for the normal bar, so only its newly lit segments get the
            // brightEffect copy; gray and dark pass false.
            SetChildrenActiveForMotorAbility(isLvUp, normal, cell.normal.transform, cell.brightEffect);
        }
        if (IsLegalAbilityValue(addition))
        {
            SetChildrenActiveForMotorAbility(false, addition, cell.dark.transform, cell.brightEffect);
        }
        cell.value.text = value.ToString();
        // A positive addition shows as "+N" (for example 3 becomes "+3"); zero or a negative value
        // clears the label.
        cell.valueAddition.text = valueAdd > 0 ? "+" + valueAdd.ToString() : string.Empty;
    }

    //還沒購買的車子，會有發光閃爍外框
    private void SetChildrenActiveForMotorAbilityHaventBuy(bool hadBuy, Transform tr, int max,int normal, GameObject haventBuyeffect)
    {
        // Segments strictly above normal and up to max are those the vehicle could gain; only
        // there does the not-bought effect appear.
        for (int i = 1; i <= ABILITY_CELL_NUM; i++)
        {
            // Each segment is looked up by its number as a child name; a missing child makes
            // .gameObject throw.
            GameObject ob = tr.Find(i.ToString()).gameObject;
            //啟動這個子物件
            if (i > normal && i <= max)
            {
                //代表這個child已經有特效了，因此只要啟動特效.
                if (ob.transform.childCount > 0)
                {
                    // The segment's first child is taken to be a previously created effect; it is
                    // shown when not bought and hidden when bought.
                    GameObject effectOb = ob.transform.GetChild(0).gameObject;
                    effectOb.SetActive(!hadBuy);
                    if (!hadBuy)
                    {
                        // Restarting the alpha tween makes the reused effect blink from the start,
                        // the same as a newly created one.
                        effectOb.GetComponentInChildren<TweenAlpha>().ReStart();
                    }
                }
                else
                {
                   //從空白狀態下啟動特效. 當一個child啟動時，需要啟動
                    if (!hadBuy)
                    {
                        // An effect is created only when the segment has no child and the vehicle
                        // is not bought, so repeated calls reuse the existing child rather than
                        // stacking copies.
                        GameObject newOb = Instantiate(haventBuyeffect) as GameObject;
                        newOb.SetActive(true);
                        newOb.transform.parent = ob.transform;
                        newOb.transform.localPosition = Vector3.zero;
                        // Zero local position and unit scale make the copy sit on the segment,
                        // after being reparented from wherever Instantiate placed it.
                        newOb.transform.localScale = Vector3.one;
                    }
                }
            }
            else
            {
                //當這個child啟動時，需要關掉.
                if (ob.transform.childCount > 0 && ob.transform.childCount > 0)
                {
                    // Outside the (normal, max] range, an existing effect is hidden but kept for
                    // later reuse.
                    ob.transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }
    }

    //數值與主跟附加不符的格子，需要關掉，符合數值要啟動
    void SetChildrenActiveForMotorAbility(bool isShowEffect , int value, Transform tr, UITimeLine effect)
    {
        // Segments 1 to value are switched on and the rest off, so the bar length equals value.
        for (int i = 1; i <= ABILITY_CELL_NUM; i++)
        {
            GameObject ob = tr.Find(i.ToString()).gameObject;
            if (i <= value)
            {
                //啟動這個子物件
                {
                    //啟動特效
                    if (isShowEffect && !ob.activeSelf)
                    {
                        ob.SetActive(true);
                        GameObject newOb = Instantiate(effect.gameObject) as GameObject;
                        newOb.transform.parent = ob.transform;
                        // The copy's own timeline is rewound and played so its animation starts
                        // fresh on this segment.
                        UITimeLine newTimeline = UC.GetTimeLine(newOb.transform);
                        newTimeline.GotoAndStop(0);
                        newTimeline.Play();
                    }
                    ob.SetActive(true);
                }
            }
            else
            {

                //當這個child啟動時，需要關掉.
                {
                    ob.SetActive(false);
                }
            }
        }
    }

    private bool IsLegalAbilityValue(int value)
    {
        // Zero is rejected along with anything above ABILITY_CELL_NUM, so a bar can never be set
        // empty through SetMotorAbility.
        if(value >= 1 && value <= ABILITY_CELL_NUM)
        {
            return true;
        }
        else
        {
            Debug.LogError("UI Display Error");
            return false;
        }
    }


    public void SetLvUpgradeToMaxBtn(bool enable, int price)
    {
        // The button's parent carries the timeline; both branches rewind it, and only enabling
        // plays it and writes the price.
        UITimeLine tl = mCarOnceUpgradeToMax.transform.parent.GetTimeLine();
        if (enable)
        {
            tl.GotoAndStop(0);
            tl.Play();
            // The price is always shown with the diamond prefix, whatever currency the caller has
            // in mind.
            mCarOnceUpgradeToMaxPrice.text = UC.PriceTypeToLabelEmotionString(TypeOfPrice.Diamond)+price;
        }
        else
        {
            tl.GotoAndStop(0);
        }
    }

    /// <summary>
    /// 強化車子等級到MAX
    /// </summary>
    /// <param name="button"></param>
    public void LvUpgradeToMax(GameObject button)
    {
        // The upgrade-to-max, vehicle and rider handlers only broadcast; the listeners decide what
        // happens.
        Messenger.Broadcast("ClickLvUpgradeToMax");
    }
    /// <summary>
    /// 機車換車!
    /// </summary>
    /// <param name="button"></param>
    public void ChangeToCar(GameObject button)
    {
        Messenger.Broadcast("ClickPlazaChangeToCar");
    }

    public void ChangeToChar(GameObject button)
    {
        Messenger.Broadcast("ClickPlazaChangeToChar");
    }

    /// <summary>
    /// 車子新款/二手切換 頁面按鈕按下
    /// </summary>
    /// <param name="button"></param>
    public void CarPage1(GameObject button)
    {
        // After page 1 is chosen, its own button is rebound to UC.Wait and the other button to
        // CarPage2, so pressing page 1 again doesn't rebroadcast. CarPage2 mirrors this.
        UIEventListener.Get(mCarPageBtn[0]).onClick = new UIEventListener.VoidDelegate(UC.Wait);
        UIEventListener.Get(mCarPageBtn[1]).onClick = new UIEventListener.VoidDelegate(CarPage2);
        Messenger.Broadcast("ClickPlazaCarPage1");
    }
    private void CarPage2(GameObject button)
    {
        UIEventListener.Get(mCarPageBtn[0]).onClick = new UIEventListener.VoidDelegate(CarPage1);
        UIEventListener.Get(mCarPageBtn[1]).onClick = new UIEventListener.VoidDelegate(UC.Wait);
        Messenger.Broadcast("ClickPlazaCarPage2");
    }

    /// <summary>
    /// 切換車子/人物 頁面
    /// </summary>
    /// <param name="idx"></param>
    public void ChangePlazaPageTo(int idx)
    {
        // The car page timeline is rewound on every plaza page change, then the root jump
        // behaviour moves to idx.
        UC.TimeLine_GoToStop(mCarPage.transform, 0);
        UC.GetTimeLineJumpBehavior(transform).JumpOther(idx);
        if(idx==0)
        {
            // On page 0 the "get rider" tip is visible only while entry 4 of PlayerData2.Suits is
            // false.
            m_get_Rider_tip.SetActive(!SingletonClass<PlayerData2>.Singleton.Suits[4]);
        }
    }

    /// <summary>
    /// 車子頁面切換
    /// </summary>
    /// <param name="idx"></param>
    public void SetCarPage(int idx)
    {
        mCarPage.JumpOther(idx);
        // The paint swatches are clickable only on car page 1; on any other page they are bound to
        // UC.Wait.
        EnablePaintngColorClick(idx == 1);
    }
    /// <summary>
    /// 人物新裝/背影/側面 頁面按鈕按下
    /// </summary>
    /// <param name="button"></param>
    public void CharPage1(GameObject button)
    {
        // Each CharPage method jumps to its page, rebinds its own button to UC.Wait and the other
        // two to their page methods, then broadcasts the matching page message.
        mCharPage.JumpOther(0);
        UIEventListener.Get(mCharPageBtn[0]).onClick = new UIEventListener.VoidDelegate(UC.Wait);
        UIEventListener.Get(mCharPageBtn[1]).onClick = new UIEventListener.VoidDelegate(CharPage2);
        UIEventListener.Get(mCharPageBtn[2]).onClick = new UIEventListener.VoidDelegate(CharPage3);
        Messenger.Broadcast("ClickPlazaPage1");
    }
    private void CharPage2(GameObject button)
    {
        mCharPage.JumpOther(1);
        UIEventListener.Get(mCharPageBtn[0]).onClick = new UIEventListener.VoidDelegate(CharPage1);
        UIEventListener.Get(mCharPageBtn[1]).onClick = new UIEventListener.VoidDelegate(UC.Wait);
        UIEventListener.Get(mCharPageBtn[2]).onClick = new UIEventListener.VoidDelegate(CharPage3);
        Messenger.Broadcast("ClickPlazaPage2");
    }
    private void CharPage3(GameObject button)
    {
        mCharPage.JumpOther(2);
        UIEventListener.Get(mCharPageBtn[0]).onClick = new UIEventListener.VoidDelegate(CharPage1);
        UIEventListener.Get(mCharPageBtn[1]).onClick = new UIEventListener.VoidDelegate(CharPage2);
        UIEventListener.Get(mCharPageBtn[2]).onClick = new UIEventListener.VoidDelegate(UC.Wait);
        Messenger.Broadcast("ClickPlazaPage3");
    }

    /// <summary>
    /// 當人物皮膚LIST滑動結束時，再撥放文字Enter特效動畫
    /// </summary>
    public void CharPageListEnter()
    {
        // This and CarNameEnter restart this object's timeline from frames 8 and 9; those frame
        // numbers must match the timeline's layout.
        UC.GetTimeLine(transform).GotoAndPlay(8);
    }

    /// <summary>
    ///當車子品牌滑動結束時，再撥放品牌文字Enter特效動畫
    /// </summary>
    public void CarNameEnter()
    {
        UC.GetTimeLine(transform).GotoAndPlay(9);
    }

    /// <summary>
    /// 項目列表說明敘述塗層文字設定
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="str"></param>
    public void SetItemExplanation(int idx, string str)
    {
        // Leaves the row's active state on, because GetItemUi defaults isActive to true, so a
        // hidden row is shown again by this call.
        UILogicFormData ui = GetItemUi(idx);
        if (ui != null)
        {
            ui.SetExplanation(str);
        }
    }

    /// <summary>
    /// 項目列表項目資訊設定
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="item"></param>
    /// <param name="isShow"></param>
    public void SetItem(int idx, Item item, bool isShow)
    {
        // When isShow is false the row is only deactivated and its contents are left as they were;
        // a null item likewise skips the fill.
        UILogicFormData ui = GetItemUi(idx, isShow);
        if (isShow && ui != null && item != null)
        {
            ui.SetName(item.name);
            ui.SetExplanation(item.explanation);
            ui.SetPrice(item.priceType, item.price);
            // The row's buy button sends its parent's name through BuyItem, and a click on the row
            // itself sends the row's own name through TryItem.
            UIEventListener.Get(ui.mBtn.gameObject).onClick = new UIEventListener.VoidDelegate(BuyItem);
            UIEventListener.Get(ui.gameObject).onClick = new UIEventListener.VoidDelegate(TryItem);
        }
    }

    /// <summary>
    /// 項目列表項目資訊設定
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="item"></param>
    /// <param name="isShow"></param>
    public void SetItem(int idx, ColorItem item, bool isShow)
    {
        UILogicFormData ui = GetItemUi(idx, isShow);
        if (isShow && ui != null && item != null)
        {
            ui.SetName(item.name);
            ui.SetPrice(item.priceType, item.price);
            // Colour rows set no explanation, and the whole row, not an inner button, is bound to
            // BuyItem.
            UIEventListener.Get(ui.gameObject).onClick = new UIEventListener.VoidDelegate(BuyItem);
        }
    }

    /// <summary>
    /// 項目列表項目資訊-價錢設定
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="type"></param>
    /// <param name="num"></param>
    public void ShowPrice(int idx, TypeOfPrice type = TypeOfPrice.Gold, int num = 0)
    {
        // Like the other index-based setters, this does nothing when no row has the expected name,
        // and it re-activates the row it finds.
        UILogicFormData ui = GetItemUi(idx);
        if (ui != null)
        {
            ui.SetPrice(type, num);

        }
    }

    /// <summary>
    /// 項目列表項目穿著狀態描述
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="_isEquipped"></param>
    public void SetEquipped(int idx, bool _isEquipped)
    {
        UILogicFormData ui = GetItemUi(idx);
        if (ui != null)
        {
            ui.SetEquipped(_isEquipped);
        }
    }

    /// <summary>
    /// 項目列表項目選擇狀態設定
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="_isSelected"></param>
    public void SetItemSelected(int idx, bool _isSelected)
    {
        UILogicFormData ui = GetItemUi(idx);
        if (ui != null)
        {
            // The same field layout is read from whichever colour set applies, so the selected and
            // unselected states differ only in inspector values.
            ItemColors c = _isSelected ? mPressedColor : mOrigColor;
            // The number colours are passed as colour 1, effect 1, colour 2, effect 2, an order
            // different from the name colours; the parameter order of
            // UILogicFormData.SetItemSelected depends on this.
            ui.SetItemSelected(
                _isSelected,
                c.mBackgroundColor,
                c.mOrigNameColor1, c.mOrigNameColor2, c.mOrigNameEffectColor1, c.mOrigNameEffectColor2,
                c.mOrigNumberColor1, c.mOrigNumberEffectColor1, c.mOrigNumberColor2, c.mOrigNumberEffectColor2
                );
        }
    }

    /// <summary>
    /// 項目列表項目強化狀態設定
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="curLv"></param>
    /// <param name="maxLv"></param>
    public void SetItemLv(int idx, int curLv, int maxLv)
    {
        UILogicFormData ui = GetItemUi(idx);
        if (ui != null)
        {
            ui.SetLv(curLv, maxLv);
        }
    }

    /// <summary>
    /// 項目列表項目右方按鈕設定
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="state"></param>
    public void ShowBuyBtn(int idx, UILogicFormData.ItemListBtnState state)
    {
        UILogicFormData ui = GetItemUi(idx);
        if (ui != null)
        {
            ui.SetItemListBtn(state);
        }
    }

    /// <summary>
    /// Does the same as ShowBuyBtn.
    /// </summary>
    public void SetRiderBtn(int idx, UILogicFormData.ItemListBtnState state)
    {
        UILogicFormData ui = GetItemUi(idx);
        if (ui != null)
        {
            ui.SetItemListBtn(state);
        }
    }

    /// <summary>
    /// 取得項目列表項目的UI物件
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="isActive"></param>
    /// <returns></returns>
    UILogicFormData GetItemUi(int idx, bool isActive = true)
    {
        // Rows are named "00" plus the index padded to two digits: idx 5 becomes "0005" and idx 12
        // becomes "0012". From 100 up no padding is added, giving for example "00100".
        string headStr = "00";
        Transform t = mItemCtr.transform.FindChild(headStr + (idx < 10 ? "0" : string.Empty) + idx);
        if (t == null) return null;
        // Looking up a row also sets its active state, so each caller either shows the row or,
        // through SetItem with isShow false, hides it.
        t.gameObject.SetActive(isActive);
        // Returns null when the row exists but has no UILogicFormData component, and callers check
        // for that.
        UILogicFormData ui = t.GetComponent<UILogicFormData>();
        return ui;
    }

    /// <summary>
    /// Empty body; calling it has no effect.
    /// </summary>
    public void RefreshPlane(UIWidget[] w = null)
    {
    }

    //從物品列表最頭部重新設置並且Reposition，同時重新計算物品列表過濾顯示與不顯示的範圍.
    //這組指令用於其他系統重新開啟物品列表時使用.
    public void ReSetPlane()
    {
        Vector4 range = mItemsPanel.clipRange;

        // An active SpringPanel would keep moving the panel toward its old target, so it is
        // stopped before the position is reset.
        SpringPanel sp = mItemsPanel.transform.GetComponent<SpringPanel>();
        if (sp != null)
            sp.enabled = false;

        // Adding the panel's y offset to the clip centre, then zeroing the position, keeps the
        // clip window in the same place on screen while the content returns to the top. For
        // example, a panel at y −200 with clip y 200 ends at y 0 with clip y 0.
        range.y += mItemsPanel.transform.localPosition.y;
        mItemsPanel.clipRange = range;
        mItemsPanel.transform.localPosition = Vector3.zero;
        // Repositioning the grid after the reset lays the rows out again from the top.
        mUIGrid.Reposition();
    }

    /// <summary>
    /// 項目列表物品解鎖方法
    /// </summary>
    /// <param name="isLock"></param>
    /// <param name="mainMsg"></param>
    /// <param name="curStar"></param>
    /// <param name="needStar"></param>
    public void SetLock(bool isLock, string mainMsg = "", int curStar = 0, int needStar = 0)
    {
        // mainMsg is forwarded, but ShowLockMsg does not display it.
        ShowLockMsg(isLock, mainMsg, curStar, needStar);
    }

    /// <summary>
    /// 物品解鎖特效
    /// </summary>
    /// <param name="mainMsg"></param>
    /// <param name="curStar"></param>
    /// <param name="needStar"></param>
    public void PlayUnLockEffect(string mainMsg, int curStar, int needStar)
    {
        tl_Locking.gameObject.SetActive(true);
        // Jumps the lock object to its second state (index 1) and shows progress as
        // "curStar/needStar", for example "7/10".
        UC.GetTimeLineJumpBehavior(tl_Locking.gameObject.transform).JumpOther(1);
        m_LockingLabel_needStar.text = curStar.ToString()+"/"+needStar;
    }

    public void SetUpdateGiftTimer(bool isUpdate)
    {
        m_UpdateGiftTimer = isUpdate;
    }

    public void SetTime(int H, int M, int S)
    {
        // A zero time hides the clock's parent together with its "Left" sibling; any non-zero part
        // shows both and writes all three numbers.
        if (H == 0 && M == 0 && S == 0)
        {
            m_Hour.transform.parent.gameObject.SetActive(false);
            m_Hour.transform.parent.Find("Left").gameObject.SetActive(false);
        }
        else
        {
            m_Hour.transform.parent.gameObject.SetActive(true);
            m_Hour.transform.parent.Find("Left").gameObject.SetActive(true);
            m_Hour.AssignNumber(H);
            m_Minute.AssignNumber(M);
            m_Second.AssignNumber(S);
        }
    }

    /// <summary>
    /// 還原馬達動畫變數
    /// </summary>
    public void resetMotorViewBtn()
    {
        mIsViewMotor = false;
    }

    /// <summary>
    /// 設定不可購買狀態按鈕啟動與否
    /// </summary>
    /// <param name="isActive"></param>
    public void SetActiveGiftCantBuyButton(bool isActive)
    {
        // Both can't-buy methods share one button and differ only in the sprite index, 0 here and
        // 1 in the next method.
        mBtnGiftCantBuy.transform.parent.gameObject.SetActive(isActive);
        if (isActive)
        {
            UC.GetSpriteChange(mBtnGiftCantBuy.transform.Find("Sprite")).ChangeSprite(0);
            UC.GetTimeLine(mBtnGiftCantBuy.transform.parent).GotoAndStop(0);
            UC.GetTimeLine(mBtnGiftCantBuy.transform.parent).Play();
        }
        else
        {
            UC.GetTimeLine(mBtnGiftCantBuy.transform.parent).Stop();
        }
    }
    public void SetActiveGPCantBuyButton(bool isActive)
    {
        mBtnGiftCantBuy.transform.parent.gameObject.SetActive(isActive);
        if (isActive)
        {
            UC.GetSpriteChange(mBtnGiftCantBuy.transform.Find("Sprite")).ChangeSprite(1);
            UC.GetTimeLine(mBtnGiftCantBuy.transform.parent).GotoAndStop(0);
            UC.GetTimeLine(mBtnGiftCantBuy.transform.parent).Play();
        }
        else
        {
            UC.GetTimeLine(mBtnGiftCantBuy.transform.parent).Stop();
        }
    }

    /// <summary>
    /// 項目列表右側購買按鈕設定
    /// </summary>
    /// <param name="isActive"></param>
    public void SetActiveBuyButton(bool isUsingGiftBuy, bool isUsingDiscountBuy, bool isActive, TypeOfPrice type = TypeOfPrice.Gold, int num1 = 0, int num2 = 0)
    {

        // b becomes false only when the gift-buy button was hidden and is now being shown. In that
        // case the clock is reset and its timeline and handler are set up; if the gift button was
        // already showing, only its price label is refreshed.
        bool b = true;
        if(!mBtnLimitBuy.transform.parent.gameObject.activeSelf && isUsingGiftBuy)
        {
            //原本未啟動，但是傳進來是啟動的.
            b = false;
        }

        mBtnLimitBuy.transform.parent.gameObject.SetActive(isUsingGiftBuy);
        // Exactly one of the gift-buy parent and the normal buy parent stays active after this
        // call.
        mBtnBuy.transform.parent.gameObject.SetActive(!isUsingGiftBuy);

        // The "please choose an item" prompt follows isActive on every call, whichever branch
        // runs.
        ShowBuyTip(isActive);

        if (isUsingGiftBuy)
        {
            if (b)
            {
                Transform price01 = mBtnLimitBuy.transform.Find("Number");
                UC.GetUILabel(price01).text = UC.PriceTypeToLabelEmotionString(type) + num1.ToString();
            }
            else
            {
                // Hides the countdown until a caller supplies a real time through SetTime.
                SetTime(0, 0, 0);
                if (isActive)
                {
                    SetUpdateGiftTimer(true);
                    UC.GetTimeLine(mBtnLimitBuy.transform.parent).GotoAndStop(0);
                    UC.GetTimeLine(mBtnLimitBuy.transform.parent).Play();
                    UIEventListener.Get(mBtnLimitBuy).onClick = new UIEventListener.VoidDelegate(ShowGiftMenu);
                    Transform price01 = mBtnLimitBuy.transform.Find("Number");
                    UC.GetUILabel(price01).text = UC.PriceTypeToLabelEmotionString(type) + num1.ToString();
                }
                else
                {
                    UIEventListener.Get(mBtnLimitBuy).onClick = new UIEventListener.VoidDelegate(None);
                    UC.GetTimeLine(mBtnLimitBuy.transform.parent).Stop();
                }
            }
        }
        else if (isUsingDiscountBuy)
        {
            //物品資料打折時的顯示UI.
            mBtnBuy.transform.Find("Coin Normal Price").gameObject.SetActive(false);
            mBtnBuy.transform.Find("Diamond Discount Price").gameObject.SetActive(false);
            mBtnBuy.transform.Find("Discount Price").gameObject.SetActive(true);

            // When the button is already visible and stays active, only the labels change, so its
            // entry animation does not replay on every refresh.
            if (mBtnBuy.activeInHierarchy && isActive)//已經啟動
            {
                // Price02 receives num1 and Price01 receives num2.
                Transform price02 = mBtnBuy.transform.Find("Discount Price/Price02");
                UC.GetUILabel(price02).text = UC.PriceTypeToLabelEmotionString(type) + num1.ToString();
                Transform price01 = mBtnBuy.transform.Find("Discount Price/Price01");
                UC.GetUILabel(price01).text = UC.PriceTypeToLabelEmotionString(type) + num2.ToString();
            }
            else//尚未啟動
            {
                // Reaching this branch means the button was hidden or is being hidden; activating
                // it replays the timeline from frame 0 and rebinds Buy, while deactivating binds
                // None and stops the timeline.
                mBtnBuy.SetActive(isActive);
                if (isActive)
                {
                    UC.GetTimeLine(mBtnBuy.transform.parent).GotoAndStop(0);
                    UC.GetTimeLine(mBtnBuy.transform.parent).Play();
                    UIEventListener.Get(mBtnBuy).onClick = new UIEventListener.VoidDelegate(Buy);
                    Transform price02 = mBtnBuy.transform.Find("Discount Price/Price02");
                    UC.GetUILabel(price02).text = UC.PriceTypeToLabelEmotionString(type) + num1.ToString();
                    Transform price01 = mBtnBuy.transform.Find("Discount Price/Price01");
                    UC.GetUILabel(price01).text = UC.PriceTypeToLabelEmotionString(type) + num2.ToString();
                }
                else
                {
                    UIEventListener.Get(mBtnBuy).onClick = new UIEventListener.VoidDelegate(None);
                    UC.GetTimeLine(mBtnBuy.transform.parent).Stop();
                }
            }
        }
        else
        {

            //一般購買時的UI顯示.

            Transform tarFather;
            Transform price01;
            Transform price02 = null;

            // Diamond prices use the "Diamond Discount Price" group, with num1 written to its
            // Price02 child and num2 to Price01, the same mapping as the discount branch. Other
            // currencies use the single "Price" child of "Coin Normal Price", and num2 is dropped.
            if (type == TypeOfPrice.Diamond)
            {
                mBtnBuy.transform.Find("Coin Normal Price").gameObject.SetActive(false);
                tarFather = mBtnBuy.transform.Find("Diamond Discount Price");
                price01 = tarFather.Find("Price02");
                price02 = tarFather.Find("Price01");
            }
            else
            {
                tarFather = mBtnBuy.transform.Find("Coin Normal Price");
                mBtnBuy.transform.Find("Diamond Discount Price").gameObject.SetActive(false);
                price01 = tarFather.Find("Price");
            }
                    
            tarFather.gameObject.SetActive(true);
            // The discount group is always hidden in plain-price mode, so only the chosen price
            // group shows.
            mBtnBuy.transform.Find("Discount Price").gameObject.SetActive(false);


            if (mBtnBuy.activeInHierarchy && isActive)//已經啟動
            {
                UC.GetUILabel(price01).text = UC.PriceTypeToLabelEmotionString(type) + num1.ToString();
                if(price02!= null)
                    UC.GetUILabel(price02).text = UC.PriceTypeToLabelEmotionString(type) + num2.ToString();
            }
            else//尚未啟動
            {
                mBtnBuy.SetActive(isActive);
                if (isActive)
                {
                    
                    UC.GetTimeLine(mBtnBuy.transform.parent).GotoAndStop(0);
                    UC.GetTimeLine(mBtnBuy.transform.parent).Play();
                    UIEventListener.Get(mBtnBuy).onClick = new UIEventListener.VoidDelegate(Buy);
                    
                    UC.GetUILabel(price01).text = UC.PriceTypeToLabelEmotionString(type) + num1.ToString();
                    if (price02 != null)
                        UC.GetUILabel(price02).text = UC.PriceTypeToLabelEmotionString(type) + num2.ToString();
                }
                else
                {
                    UIEventListener.Get(mBtnBuy).onClick = new UIEventListener.VoidDelegate(None);
                    UC.GetTimeLine(mBtnBuy.transform.parent).Stop();
                }
            }
        }
    }

    /// <summary>
    /// 項目列表下方下一步按鈕設定
    /// </summary>
    /// <param name="enable"></param>
    public void InNextStateButton(bool enable)
    {
        // Always rewinds to frame 0, so passing false leaves the button at the first frame of its
        // timeline.
        UC.GetTimeLine(mBtnNextState.transform.parent).GotoAndStop(0);
        if (enable)
        {
            UC.GetTimeLine(mBtnNextState.transform.parent).Play();
        }
    }

    /// <summary>
    /// 項目列表下一步按鈕設置
    /// </summary>
    /// <param name="isActive"></param>
    public void SetActiveNextStateButton(bool isActive)
    {
        if (isActive)
        {
            // Showing turns on the sprites and the effect renderer and binds NextState; hiding
            // clears the click handler entirely rather than binding a placeholder.
            mBtnNextState.transform.Find("Normal").GetSprite().enabled = true;
            mBtnNextState.transform.Find("Sprite").GetSprite().enabled = true;
            mBtnNextState.transform.Find("Normal").GetSpriteChange().ChangeSprite(0);
            mBtnNextState.transform.Find("Button_EF01").GetComponent<TimeLineRendererBehavior>().SetRendererVisible();
            mBtnNextState.transform.Find("Glow").GetSprite().enabled = true;
            UIEventListener.Get(mBtnNextState).onClick = new UIEventListener.VoidDelegate(NextState);
        }
        else
        {
            mBtnNextState.transform.Find("Normal").GetSprite().enabled = false;
            mBtnNextState.transform.Find("Sprite").GetSprite().enabled = false;
            mBtnNextState.transform.Find("Button_EF01").GetComponent<TimeLineRendererBehavior>().SetRendererUnVisible();
            mBtnNextState.transform.Find("Glow").GetSprite().enabled = false;
            UIEventListener.Get(mBtnNextState).onClick = null;
        }
    }

    /// <summary>
    /// 項目列表下方物品強化按鈕設定
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowUpgradeButton(bool isShow)
    {
        if (isShow)
        {
            UC.GetTimeLine(mCarUpgrade.transform.parent).GotoAndStop(0);
            UC.GetTimeLine(mCarUpgrade.transform.parent).Play();
            // Both the Normal and Max children forward clicks to CarUpgrade while shown; when
            // hidden both are rebound to UC.Wait.
            UIEventListener.Get(mCarUpgrade.transform.Find("Normal").gameObject).onClick = new UIEventListener.VoidDelegate(CarUpgrade);
            UIEventListener.Get(mCarUpgrade.transform.Find("Max").gameObject).onClick = new UIEventListener.VoidDelegate(CarUpgrade);
        }
        else
        {
            UIEventListener.Get(mCarUpgrade.transform.Find("Normal").gameObject).onClick = new UIEventListener.VoidDelegate(UC.Wait);
            UIEventListener.Get(mCarUpgrade.transform.Find("Max").gameObject).onClick = new UIEventListener.VoidDelegate(UC.Wait);
            UC.GetTimeLine(mCarUpgrade.transform.parent).GotoAndStop(0);
        }
    }

    /// <summary>
    /// 賽車鎖住後在強化按鈕上顯示文字"PrototypeOnly"
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowUpgradeLast(bool isShow)
    {
        mCarUpgradeLast.SetActive(isShow);
    }
    //強化按鈕滿等顯示
    public void ShowUpgradeMAX(bool isShow)
    {
        if (isShow)
        {
            UC.GetTimeLine(mCarUpgradeMAX.transform.parent).GotoAndStop(0);
            UC.GetTimeLine(mCarUpgradeMAX.transform.parent).Play();
        }
        else
        {
            UC.GetTimeLine(mCarUpgradeMAX.transform.parent).GotoAndStop(0);
        }
    }

    public void ShowChangeColorBtn(bool isShow)
    {
        if (isShow)
        {
            UC.GetTimeLine(mCarChangeColor.transform.parent).GotoAndStop(0);
            UC.GetTimeLine(mCarChangeColor.transform.parent).Play();
        }
        else
        {
            UC.GetTimeLine(mCarChangeColor.transform.parent).GotoAndStop(0);
        }
    }

    public void SetUpgradeButtonPrice(string name = "", TypeOfPrice type = TypeOfPrice.Gold, int num = 0)
    {
        // Only the two exact name strings are acted on, and any other value, including the default
        // empty string, changes nothing. The first string prices both the Normal and Max states of
        // the upgrade button. The second prices both money labels of the colour button and also
        // writes name into its label.
        if (name == "强化升级")
        {
            UC.GetUILabel(mCarUpgrade.transform.Find("Normal/Money")).text = UC.PriceTypeToLabelEmotionString(type) + num.ToString();
            UC.GetUILabel(mCarUpgrade.transform.Find("Max/Money")).text = UC.PriceTypeToLabelEmotionString(type) + num.ToString();
        }
        else if (name == "更换喷漆")
        {
            UC.GetUILabel(mCarChangeColor.transform.Find("Money1")).text = UC.PriceTypeToLabelEmotionString(type) + num.ToString();
            UC.GetUILabel(mCarChangeColor.transform.Find("Money2")).text = UC.PriceTypeToLabelEmotionString(type) + num.ToString();
            UC.GetUILabel(mCarChangeColor.transform.Find("Button_Green").Find("Label1")).text = name;
        }
    }

    public GameObject GetCarButton()
    {
        return mCarBtn;
    }
    public GameObject GetCharacterButton()
    {
        return mCharBtn;
    }

    /// <summary>
    /// 取得時間線切換按鈕
    /// </summary>
    /// <returns></returns>
    public TimeLineJumpBehavior GetJumpBehavior()
    {
        // Returns the same root jump behaviour that ChangePlazaPageTo drives.
        return UC.GetTimeLineJumpBehavior(transform);
    }
    /// <summary>
    /// 設定車子噴漆顏色數量
    /// </summary>
    /// <param name="num"></param>
    public void SetPaintngNum(int num)
    {
        //顯示上限
        for (int i = 0; i < mCarColor.Length; ++i)
        {
            // The first num swatches are shown and the rest hidden; num 0 or less hides all of
            // them, and num at or above the array length shows all.
            mCarColor[i].SetActive(i < num);
        }
    }
    /// <summary>
    /// 設定車子可用噴漆顏色
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="color"></param>
    public void SetPaintngColor(int idx, Color color)
    {
        //車子噴漆顏色
        mCarColor[idx].transform.GetSprite().color = color;
        HSBColor hsb = new HSBColor(color);
        // Halving the saturation, setting brightness to 1 and alpha to 0.7 gives a pale,
        // semi-transparent start colour that tweens to the full colour. For example, pure red
        // starts as a light pink at 70% opacity.
        hsb.s *= 0.5f;
        hsb.b = 1;
        hsb.a = 0.7f;
        mCarColorPressed[idx].transform.GetTweenColorAll().from = hsb.ToColor();
        mCarColorPressed[idx].transform.GetTweenColorAll().to = color;
    }

    private void CarUpgrade(GameObject button)
    {
        Messenger.Broadcast("ClickPlazaCarUpgrade");
    }
    private void PaintngColor0(GameObject button)
    {
        Debuger.Log("PaintngColor0");
        // Each swatch handler sends its own fixed index with the same message name, so the
        // listener tells swatches apart by that index.
        Messenger.Broadcast<int>("ClickPlazaPaintngColor", 0);
    }
    private void PaintngColor1(GameObject button)
    {
        Messenger.Broadcast<int>("ClickPlazaPaintngColor", 1);
    }
    private void PaintngColor2(GameObject button)
    {
        Messenger.Broadcast<int>("ClickPlazaPaintngColor", 2);
    }
    private void PaintngColor3(GameObject button)
    {
        Messenger.Broadcast<int>("ClickPlazaPaintngColor", 3);
    }
    private void PaintngColor4(GameObject button)
    {
        Messenger.Broadcast<int>("ClickPlazaPaintngColor", 4);
    }

    /// <summary>
    /// 文字時間線控管，將選擇的物品數值列出
    /// </summary>
    /// <param name="idx"></param>
    public void PaintngColorPress(int idx = -1)
    {
        // Every pressed timeline is rewound and only the one at idx plays; the default −1 matches
        // no index, so it just clears all highlights.
        for (int i = 0; i < mCarColorPressed.Length; ++i)
        {
            mCarColorPressed[i].transform.GetTimeLine().GotoAndStop(0);
            if (i == idx)
            {
                mCarColorPressed[i].transform.GetTimeLine().Play();
            }
        }
    }

    /// <summary>
    /// 下一步按鈕按下特效撥放
    /// </summary>
    public void PressedNextButton()
    {
        mBtnNextState.transform.parent.GetTimeLine().Play();
    }

    private void Next(GameObject button)
    {
        Messenger.Broadcast("ClickPlazaNext");
    }
    private void Back(GameObject button)
    {
        Messenger.Broadcast("ClickPlazaBack");
    }
    private void NextState(GameObject button)
    {
        Messenger.Broadcast("ClickPlazaNextState");
    }

    //當不滿足購買下一步驟的條件時
    private void ShowBuyTip(GameObject button)
    {
        Messenger.Broadcast("ClickPlazaNextGrayState");
    }

    //顯示資料頁面指定的動畫
    public void ShowBuyTip(bool canShow)
    {
        tl_BuyPlease.gameObject.SetActive(canShow);
        if (canShow)
        {
            tl_BuyPlease.GotoAndStop(0);
            tl_BuyPlease.Play();
        }
    }


    private void Buy(GameObject button)
    {
        Messenger.Broadcast("ClickPlazaBuy");
    }
    private void ShowGiftMenu(GameObject button)
    {
        Messenger.Broadcast("ClickPlazaBuyGiftPackage");
    }
    private void BuyItem(GameObject button)
    {
        // Sends the name of the clicked object's parent, so the listener gets whatever name that
        // parent has, not the button's own name.
        Messenger.Broadcast<string>("ClickPlazaBuyItem", button.transform.parent.name);
    }
    private void TryItem(GameObject button)
    {
        Messenger.Broadcast<string>("ClickPlazaTryItem", button.name);
    }
    private void UseItem(GameObject button)
    {
        Messenger.Broadcast<string>("ClickPlazaUseItem", button.name);
    }
    private void MotorView(GameObject go, bool state)
    {
        if (state)
        {
            // mIsViewMotor stays true for the whole press, and the press time is kept so the
            // release can be measured.
            clickMotorViewTime = Time.realtimeSinceStartup;
            mIsViewMotor = true;
        }
        else
        {
            // A release within 0.3 s of the press counts as a tap and broadcasts "ClickMotorView";
            // a longer hold is treated as a drag and broadcasts nothing.
            if (Time.realtimeSinceStartup - clickMotorViewTime <= 0.3f)
            {
                //如果是單擊，則為換視角
                Messenger.Broadcast("ClickMotorView");
            }
            mIsViewMotor = false;
        }
    }
    private void None(GameObject button)
    {
    }

    private void EnablePaintngColorClick(bool enable)
    {
        if (enable)
        {
            // Only the first four swatches are bound here, so mCarColor must have at least four
            // entries in both branches.
            UIEventListener.Get(mCarColor[0]).onClick = new UIEventListener.VoidDelegate(PaintngColor0);
            UIEventListener.Get(mCarColor[1]).onClick = new UIEventListener.VoidDelegate(PaintngColor1);
            UIEventListener.Get(mCarColor[2]).onClick = new UIEventListener.VoidDelegate(PaintngColor2);
            UIEventListener.Get(mCarColor[3]).onClick = new UIEventListener.VoidDelegate(PaintngColor3);
        }
        else
        {
            UIEventListener.Get(mCarColor[0]).onClick = new UIEventListener.VoidDelegate(UC.Wait);
            UIEventListener.Get(mCarColor[1]).onClick = new UIEventListener.VoidDelegate(UC.Wait);
            UIEventListener.Get(mCarColor[2]).onClick = new UIEventListener.VoidDelegate(UC.Wait);
            UIEventListener.Get(mCarColor[3]).onClick = new UIEventListener.VoidDelegate(UC.Wait);
        }
    }
    /// <summary>
    /// 設定車子等級圖片
    /// </summary>
    /// <param name="type"></param>
    public void SetCarLevel(CarLevelType type)
    {
        if (carLevel != null)
        {
            // The enum value is used directly as the sprite index; a null carLevel is skipped.
            carLevel.ChangeSprite((int)type);
        }
    }
    /// <summary>
    /// 取得下一步按鈕的位置，讓價錢氣球來狂跳
    /// </summary>
    /// <returns></returns>
    public Vector3 GetNextStageButtonPosition()
    {
        return mBtnNextState.transform.position;
    }
    /// <summary>
    /// 取得強化按鈕的位置，讓價錢氣球來狂跳
    /// </summary>
    /// <returns></returns>
    public Vector3 GetUpgradeButtonPosition()
    {
        return mCarUpgradePos.transform.position;
    }

    // UILogicRemodelFactoryRent

    /// <summary>
    /// 試騎時間票是否足夠租借與切畫面.
    /// </summary>
    /// <param name="go"></param>
    void CheckRentCondition(GameObject go)
    {
        SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");

        int m_currViewingMotor = SingletonClass<PlayerRunTimeData>.Singleton.m_currViewingMotor;
        // The rent settings come from the plaza vehicle whose id SetRentBtnOn stored as the
        // current viewing motor, so that call must come before a rent click.
        var rentTicketRegion = SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(m_currViewingMotor).RentCarTicket;

        if (SingletonClass<PlayerData2>.Singleton.RentMotorTicket >= rentTicketRegion.costOfTicket)
        {
            // timeLimit is in seconds, as the AddSeconds call in SetRentStatus shows, and
            // timeLimit / 1800 × 30 equals timeLimit / 60, the time in minutes. For example, 3600
            // s shows as 60. The cost is shown as "X" followed by the ticket count.
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_ON_CONFIRM_RENT_MOTOR, (rentTicketRegion.timeLimit / 1800.0f * 30.0f).ToString(),"X" + rentTicketRegion.costOfTicket.ToString());
            // The prompt's confirm callback is static, so whichever method is assigned last
            // receives the next confirm.
            UILogicPromptMsg.OnConfirm = CostRentMotorTicket;
        }
        else
        {
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_RENTMOTORTICKET_NOT_ENOUGH);
            UILogicPromptMsg.OnConfirm = OnConfirmNotEnoughTicket;
        }
    }

    void OnConfirmNotEnoughTicket(bool isConfirm)
    {
        // Clears the static callback before hiding the prompt, so a later prompt does not call
        // into this method.
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH);
    }

    /// <summary>
    /// 扣除試騎時間票，刪除確認消息就啟動試騎
    /// </summary>
    /// <param name="isCost"></param>
    void CostRentMotorTicket(bool isCost)
    {
        if (isCost)
        {
            int m_currViewingMotor = SingletonClass<PlayerRunTimeData>.Singleton.m_currViewingMotor;
            var rentTicketRegion = SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(m_currViewingMotor).RentCarTicket;
            // The tickets are deducted here, before SetRentStatus marks the motor as rented;
            // cancelling skips both steps but still hides the prompt.
            SingletonClass<PlayerData2>.Singleton.RentMotorTicket -= rentTicketRegion.costOfTicket;
            SetRentStatus(true);
        }

        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH);
    }

    void SetRentStatus(bool isSet)
    {
        if(isSet)
        {
            int m_currViewingMotor = SingletonClass<PlayerRunTimeData>.Singleton.m_currViewingMotor;
            var rentTicketRegion = SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(m_currViewingMotor).RentCarTicket;
            
            // The player's motor at the current index is marked as being rented, with a deadline
            // of now plus timeLimit seconds.
            SingletonClass<PlayerData2>.Singleton.Motors[m_currViewingMotor].Status = PlayerMotor.State.InRenting;
            SingletonClass<PlayerData2>.Singleton.Motors[m_currViewingMotor].RentDeadLine = System.DateTime.Now.AddSeconds(SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(m_currViewingMotor).RentCarTicket.timeLimit);

            // The rent ticket's float ability values are cast to int, which truncates them, and
            // replace the motor's three levels for the rent period.
            SingletonClass<PlayerData2>.Singleton.Motors[m_currViewingMotor].AccelerationLV = (int)rentTicketRegion.acceleration;
            SingletonClass<PlayerData2>.Singleton.Motors[m_currViewingMotor].SpeedLV = (int)rentTicketRegion.maxSpeed;
            SingletonClass<PlayerData2>.Singleton.Motors[m_currViewingMotor].HandleLV = (int)rentTicketRegion.handle;

            SingletonClass<GamePlayRecorder>.Singleton.RecordRentMotorCount(m_currViewingMotor, 1);
            SingletonClass<GamePlayRecorder>.Singleton.RecordRentMotorTicketCount(m_currViewingMotor, rentTicketRegion.costOfTicket);

            // After the stats are recorded, this broadcast lets other UI swap the rent buttons.
            // The same status change can also arrive from outside through the "SetRentStatus"
            // message while this object is enabled.
            Messenger.Broadcast("ChangeRentBtnUIs");
        }
    }

    /// <summary>
    /// 租賃時間票的按鈕開與關
    /// </summary>
    /// <param name="bActive0"></param>
    /// <param name="bActive1"></param>
    /// <param name="CurMotor"></param>
    public void SetRentBtnOn(bool bActive0, bool bActive1, int CurMotor)
    {
        m_BeforeRentBtn.SetActive(bActive0);
        m_AfterRentBtn.SetActive(bActive1);

        // Stores CurMotor globally; CheckRentCondition, CostRentMotorTicket and SetRentStatus all
        // read this value.
        SingletonClass<PlayerRunTimeData>.Singleton.m_currViewingMotor = CurMotor;

        if (bActive0)
        {
            int m_currViewingMotor = SingletonClass<PlayerRunTimeData>.Singleton.m_currViewingMotor;
            var rentTicketRegion = SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(m_currViewingMotor).RentCarTicket;
            m_RentCostLabel.text = "X"+rentTicketRegion.costOfTicket.ToString();
            // The rent click is bound only when the before-rent button is shown, and it opens the
            // ticket check.
            UIEventListener.Get(m_BeforeRentBtn).onClick = CheckRentCondition;//點擊租賃按鈕的事件
        }

        //set show left time
        SingletonMonoBehaviour<SRMobile>.Singleton.GetComponent<RentMotorManager>().m_IsShowTime = bActive1;
    }

    /// <summary>
    /// 試騎計時器時間表示
    /// </summary>
    /// <param name="H"></param>
    /// <param name="M"></param>
    /// <param name="S"></param>
    public void ShowRemainRentTime(int H, int M, int S)
    {
        // Minutes and seconds are padded to two digits: M 5 and S 7 display "05:07".
        string mins = M >= 10 ? M.ToString() : "0" + M.ToString();
        string secs = S >= 10 ? S.ToString() : "0" + S.ToString();
        m_RemainRentTime.text = mins + ":" + secs;
    }

    /// <summary>
    /// 根據變裝種類來分配頁面數量
    /// </summary>
    /// <param name="times"></param>
    public void DuplicateRiderItem(int times)
    {
        // Calling again with the same count does nothing, which prevents a second set of clones.
        if (m_riderItemNum == times) return;
        else
        {
            m_riderItemNum = times;
            Transform parent = m_baseRiderItem.transform.parent;                       
            // Creates times − 1 copies, because the base item counts as the first row. The clones
            // are numbered from 2 so their names match GetItemUi's format; for example, times 3
            // adds rows named "0002" and "0003".
            for (int i = 1; i < times; i++)
            {
                GameObject newItem = Instantiate(m_baseRiderItem) as GameObject;
                string itemIndex = "00" + ((i + 1) < 10 ? "0" : string.Empty) + (i + 1).ToString();
                newItem.name = itemIndex;
                newItem.transform.parent = parent;
                // The position is zeroed and the scale reset after reparenting; the parent's grid
                // can then lay the rows out.
                newItem.transform.transform.localPosition = new Vector3(0, 0, 0);
                newItem.transform.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }

}
