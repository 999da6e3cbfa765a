/*
 * Runs a cutscene's dialog sequence and a persistent UI root that holds the loading, heading,
 * message and accomplishment panels. CutScene binds its buttons and background to a click handler
 * that broadcasts "Novice_Menu_GoToNextScene". GotoNextDialog steps through m_DialogEvents one at
 * a time and rebinds the clicks for each dialog. UIGeneralUnit is a singleton that survives scene
 * loads. Its Show methods toggle panels and copy each visibility into a matching flag on the
 * UIStartCameraManager singleton, and UIManagerTV reads its cursor sprites, message camera and
 * bases to move and click the virtual cursor.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CutScene
{
    [SerializeField]
    public GameObject m_Scene;

    [SerializeField]
    public DialogEvent[] m_DialogEvents;

    [SerializeField]
    public GameObject m_Btn;

    [SerializeField]
    public GameObject m_Btn2;

    [SerializeField]
    public GameObject m_Background;

    /// <summary>
    /// Index into m_DialogEvents of the current dialog; it starts at 0, only GotoNextDialog
    /// increments it, and it never goes past the last index.
    /// </summary>
    private int m_DialogsIdx;

    /// <summary>
    /// The GameObject argument is ignored; the signature matches the click delegate so this method
    /// can be assigned to onClick.
    /// </summary>
    private void GotoNextScene(GameObject go)
    {
        Messenger.Broadcast("Novice_Menu_GoToNextScene");
    }

    /// <summary>
    /// Every call first resets all three click targets to UC.Wait, so no earlier GotoNextScene
    /// binding survives; m_Btn2 is optional and skipped when null. Only with isInit does it bind
    /// GotoNextScene, chosen by the first dialog's button type; with no dialog events the
    /// background advances instead. Any other button type leaves everything on UC.Wait.
    /// </summary>
    public void InitializeBtnAttach(bool isInit)
    {
        UIEventListener.Get(m_Btn).onClick = UC.Wait;
        if (m_Btn2 != null)
        {
            UIEventListener.Get(m_Btn2).onClick = UC.Wait;
        }
        UIEventListener.Get(m_Background).onClick = UC.Wait;

        if (isInit)
        {
            if (m_DialogEvents.Length == 0)
            {
                UIEventListener.Get(m_Background).onClick = GotoNextScene;
            }
            else if (DialogEvent.ButtonType.SpecifyBtn == m_DialogEvents[0].m_BtnType)
            {
                UIEventListener.Get(m_Btn).onClick = GotoNextScene;
                if (m_Btn2 != null)
                {
                    UIEventListener.Get(m_Btn2).onClick = GotoNextScene;
                }
            }
            else if (DialogEvent.ButtonType.BackgroundBtn == m_DialogEvents[0].m_BtnType)
            {
                UIEventListener.Get(m_Background).onClick = GotoNextScene;
            }
        }
    }

    /// <summary>
    /// Returns true only when a following dialog was shown. Example with three events: at index 0
    /// it hides dialog 0, shows dialog 1, binds its buttons and returns true; at index 2 it hides
    /// dialog 2 and returns false without moving the index, leaving no dialog visible and every
    /// click on UC.Wait.
    /// </summary>
    public bool GotoNextDialog()
    {
        UIEventListener.Get(m_Btn).onClick = UC.Wait;
        if (m_Btn2 != null)
        {
            UIEventListener.Get(m_Btn2).onClick = UC.Wait;
        }
        UIEventListener.Get(m_Background).onClick = UC.Wait;
        // 讓下一個
        if (m_DialogEvents.Length == 0)
        {
            return false;
        }
        // The current dialog is hidden before the last-entry check, so the final dialog is also
        // closed when false is returned.
        m_DialogEvents[m_DialogsIdx].m_Dialog.SetActive(false);
        // 最後一個
        if (m_DialogsIdx + 1 == m_DialogEvents.Length)
        {
            return false;
        }
        m_DialogsIdx++;
        m_DialogEvents[m_DialogsIdx].m_Dialog.SetActive(true);
        // 可以有兩個按鈕
        if (DialogEvent.ButtonType.SpecifyBtn == m_DialogEvents[m_DialogsIdx].m_BtnType)
        {
            // SpecifyBtn also activates the buttons; BackgroundBtn binds the background but leaves
            // the buttons' active state as it was.
            m_Btn.SetActive(true);
            UIEventListener.Get(m_Btn).onClick = GotoNextScene;
            if (m_Btn2 != null)
            {
                m_Btn2.SetActive(true);
                UIEventListener.Get(m_Btn2).onClick = GotoNextScene;
            }
        }
        else if (DialogEvent.ButtonType.BackgroundBtn == m_DialogEvents[m_DialogsIdx].m_BtnType)
        {
            UIEventListener.Get(m_Background).onClick = GotoNextScene;
        }
        return true;

    }
    /// <summary>
    /// Returns the broadcast message of the dialog at m_DialogsIdx, or an empty string when there
    /// are no events; after GotoNextDialog returns false this is still the last dialog's message.
    /// </summary>
    public string GetCurDialogEventMsg()
    {
        if (m_DialogEvents.Length == 0)
        {
            return string.Empty;
        }
        return m_DialogEvents[m_DialogsIdx].m_BroadcastMessage;
    }
}

/// <summary>
/// Singleton UI root holding the serialized panels and widgets that other code reads through the
/// getters below.
/// </summary>
public class UIGeneralUnit : SingletonMonoBehaviour<UIGeneralUnit>
{
    [SerializeField]
    private GameObject m_loadingBase;
    [SerializeField]
    private GameObject m_MsgBase;
    [SerializeField]
    private GameObject m_StoryTellerWindow;
    [SerializeField]
    private Camera m_camera;
    [SerializeField]
    private GameObject m_heading;
    [SerializeField]
    private GameObject m_loading;
    [SerializeField]
    private GameObject m_AccomplishTip;
    [SerializeField]
    private UISprite cursorInMsg;
    [SerializeField]
    private UISprite cursorInUI;     //放在開始點了以後那個介面（只有使用搖桿高亮），MenuLogic
    [SerializeField]
    private UISprite m_headingLoadingBar;
    [SerializeField]
    private UILabel m_headingLoadingBarPersent;
    [SerializeField]
    private UILabel m_headingLoadingTips;

    [SerializeField]
    private GameObject m_startButton;

    [SerializeField]
    private Font font;

    public GameObject Loading
    {
        get { return m_loading; }
    }
    public GameObject MsgBase
    {
        get { return m_MsgBase; }
    }
    public GameObject Base
    {
        get { return m_loadingBase; }
    }
    public GameObject Heading
    {
        get { return m_heading; }
    }
    public Camera MsgCamera
    {
        get { return m_camera; }
    }
    public UISprite CursorInMsg
    {
        get { return cursorInMsg; }
    }
    public UISprite CursorInUI
    {
        get { return cursorInUI; }
    }
    public GameObject StoryTellerWindow
    {
        get { return m_StoryTellerWindow; }
    }
    public Font labelFont
    {
        get { return font; }
    }
    public UISprite HeadingLoadingBar
    {
        get { return m_headingLoadingBar; }
    }
    public UILabel HeadingLoadingBarPersent
    {
        get { return m_headingLoadingBarPersent; }
    }
    public UILabel HeadingLoadingTips
    {
        get { return m_headingLoadingTips; }
    }
    /// <summary>
    /// DontDestroyOnLoad keeps this object and all its panels across scene changes; the font swap
    /// runs once, at Start, over the labels under this transform.
    /// </summary>
    void Start()
    {
        // 整個UIGeneralUnit下的label換字體（TA提供的圖形字體）
        DontDestroyOnLoad(this.gameObject);
        UC.SetAllLabelFontFromArialTo(transform, SingletonMonoBehaviour<UIGeneralUnit>.Singleton.labelFont);
    }
    public void Update()
    {

    }

    /// <summary>
    /// Base is the shared parent, so showing loading also turns the heading off; hiding only
    /// deactivates Base, leaving Loading and Heading as they were for the next show.
    /// </summary>
    public void ShowLoading(bool _isShow)
    {
        Base.SetActive(_isShow);
        SingletonMonoBehaviour<UIStartCameraManager>.Singleton.BookLoaingIsShowing = _isShow;

        if (_isShow)
        {
            Loading.SetActive(true);
            Heading.SetActive(false);
        }
        else
        {
            Base.SetActive(false);
        }
    }
    /// <summary>
    /// num picks one tip from taTips, payTips and gameTips laid end to end. Example with 3, 2 and
    /// 10 entries: num 1 shows taTips[1], num 4 gives index 4 − 3 = 1 in payTips, and num 7 gives 7
    /// − 3 − 2 = 2 in gameTips. A num at or past the total leaves every tip image off and sets no
    /// label. num must be non-negative.
    /// </summary>
    public void ShowGameTipsLoading(bool _isShow, int num)
    {
        Base.SetActive(_isShow);
        SingletonMonoBehaviour<UIStartCameraManager>.Singleton.BookLoaingIsShowing = _isShow;

        if (_isShow)
        {
            // Every tip image is switched off first, so only the ones chosen below for this num
            // stay visible.
            UIProxy.Inst.GameLoading_SetLoadingActive(true);
            UIProxy.Inst.GameLoading_SetGameTipBaseActive(true);
            UIProxy.Inst.GameLoading_SetTABaseActive(false);
            UIProxy.Inst.GameLoading_SetStoryBaseActive(false);
            UIProxy.Inst.GameLoading_SetHeadingActive(false);
            UIProxy.Inst.GameLoading_SetGameTipImage01Active(false);
            UIProxy.Inst.GameLoading_SetGameTipImage02Active(false);
            UIProxy.Inst.GameLoading_SetGameTipImage03Active(false, 0);
            UIProxy.Inst.GameLoading_SetGameTipImage01TVActive(false);
            UIProxy.Inst.GameLoading_SetGameTipImage02TVActive(false);
            UIProxy.Inst.GameLoading_SetGameTipImage03TVActive(false);
            int index = 0;               //用来控制第二类tips数组中的哪条插入tips那个文字之中
            if (num < SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length)
            {
                UIProxy.Inst.GameLoading_SetGameTipLabel("操作说明", SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips[num].tip);

                // Only the first three taTips entries switch on GameTipImage03, each with its own
                // argument; the other taTips entries leave it off.
                if (num == 0)
                {
                    UIProxy.Inst.GameLoading_SetGameTipImage03Active(true, 0);     //手柄按键图片

                }
                else if (num == 1)
                {
                    UIProxy.Inst.GameLoading_SetGameTipImage03Active(true, 3);     //手柄按键图片

                }
                else if (num == 2)
                {
                    UIProxy.Inst.GameLoading_SetGameTipImage03Active(true, 2);     //手柄按键图片

                }

            }
            else if (num >= SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length && num < SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.payTips.Length + SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length)
            {
                index = num - SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length;
                UIProxy.Inst.GameLoading_SetGameTipLabel("温馨提示", SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.payTips[index].tip);

            }
            else if (num >= SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.payTips.Length + SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length && num < SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.payTips.Length + SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length + SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.gameTips.Length)
            {
                index = num - SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length - SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.payTips.Length;
                UIProxy.Inst.GameLoading_SetGameTipLabel("游戏提示", SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.gameTips[index].tip);
                // Only the gameTips entry at index 5 also shows images 01 and 02.
                if (index == 5)
                {
                    UIProxy.Inst.GameLoading_SetGameTipImage01Active(true);
                    UIProxy.Inst.GameLoading_SetGameTipImage02Active(true);
                }

            }
        }
    }
    /// <summary>
    /// Works like ShowLoading: showing turns Heading on and Loading off under Base. The flag set
    /// here is BookHomeIsShowing, not BookLoaingIsShowing.
    /// </summary>
    public void ShowHeading(bool _isShow)
    {
        SingletonMonoBehaviour<UIStartCameraManager>.Singleton.BookHomeIsShowing = _isShow;
        if (_isShow)
        {
            Heading.SetActive(true);
            Loading.SetActive(false);
        }
        else
        {
            Base.SetActive(false);
        }
        Base.SetActive(_isShow);
    }
    /// <summary>
    /// This method and ShowAccomplishTip each toggle only their own panel and its matching
    /// UIStartCameraManager flag.
    /// </summary>
    public void ShowMsg(bool _isShow)
    {
        m_MsgBase.SetActive(_isShow);
        SingletonMonoBehaviour<UIStartCameraManager>.Singleton.BookMessageIsShowing = _isShow;
    }
    public void ShowAccomplishTip(bool _isShow)
    {
        m_AccomplishTip.SetActive(_isShow);
        SingletonMonoBehaviour<UIStartCameraManager>.Singleton.BookAccomplishIsShowing = _isShow;
    }

    /// <summary>
    /// fillAmount is a 0–1 fraction, so pass 0.5 for a half-filled bar, not 50.
    /// </summary>
    public void SetLoadingBarValue(float persent)
    {
        m_headingLoadingBar.fillAmount = persent;
    }
    /// <summary>
    /// Only replaces the heading tips text; neither setter here updates HeadingLoadingBarPersent.
    /// </summary>
    public void SetLoadingTips(string tip)
    {
        m_headingLoadingTips.text = tip;
    }
}
