/*
 * Runs an NPC dialogue window that steps through the current talk in PlayerRunTimeData, one
 * sentence per tap, showing the speaker's name, text and portrait. Show starts at the first
 * sentence and plays the window timeline. Skip, or a tap past the last sentence, closes the window
 * and clears the book-teller flag; during a race it also broadcasts "StoryTellingEnd".
 */
using UnityEngine;

public class UILogicStoryTellerNPC : UILogicBase
{
    [SerializeField]
    UITimeLine tl_ThisTimeline;
    [SerializeField]
    GameObject m_Continue;
    [SerializeField]
    UIEventListener m_eventSkip;
    [SerializeField]
    UIEventListener m_eventNextSentence;
    [SerializeField]
    UILabel m_NpcName;
    [SerializeField]
    UISprite[] m_NpcPictures;
    [SerializeField]
    UILabel m_Sentence;
    /// <summary>
    /// Portrait now on screen, kept so the next sentence can hide it before showing another.
    /// </summary>
    public  UISprite m_CurrNpcPicture;

    private bool m_IsWindowClosed;
    /// <summary>
    /// Index of the sentence on screen; -1 before the first.
    /// </summary>
    private int m_SentenceOrder = -1;

    void Start()
    {
        m_eventSkip.onClick = CloseTalkingWindow;
        m_eventNextSentence.onClick = NextSentence;
    }

    void Update()
    {
    }

    void CloseTalkingWindow(GameObject go)
    {
        SingletonMonoBehaviour<UIStartCameraManager>.Singleton.BookStoryTellerIsShowing = false;
        tl_ThisTimeline.gameObject.SetActive(false);
        m_IsWindowClosed = true;

        if (SingletonClass<GameMgr>.Singleton.GameState == GameMgr.State.Race)
        {
            Messenger.Broadcast("StoryTellingEnd");
        }

		// The novice guide is hidden only if both menu singletons exist and the guide is active.
		if (null != SingletonMonoBehaviour<UIMenuUnit>.Singleton &&
			null != SingletonMonoBehaviour<MenuCore>.Singleton &&
			SingletonMonoBehaviour<UIMenuUnit>.Singleton.NoviceGuide.activeSelf) {
			SingletonMonoBehaviour<UIMenuUnit>.Singleton.NoviceGuide.SetActive(false);
		}
    }

    void NextSentence(GameObject go)
    {
        m_SentenceOrder++;
        // Moving past the last sentence closes the window; with 3 sentences, index 3 closes it.
        if (m_SentenceOrder > SingletonClass<PlayerRunTimeData>.Singleton.CurrentTalk.m_NpcTalking.Length - 1)
        {
            CloseTalkingWindow(null);
            return;
        }

        StoryTellingConfig.CNpcTalking currSentence = SingletonClass<PlayerRunTimeData>.Singleton.CurrentTalk.m_NpcTalking[m_SentenceOrder];
        SetContents(currSentence.m_NpcName, currSentence.m_Message, currSentence.m_NpcID, currSentence.m_IsHideNpc);
    }

    void SetContents(string name, string sentence, int NpcID, bool isHide)
    {
        m_NpcName.text = name;
        m_Sentence.text = sentence;
        // A negative NpcID hides the current portrait and keeps it as the current one.
        if (NpcID < 0)
        {
            m_CurrNpcPicture.gameObject.SetActive(false);
        }
        else
        {
            m_CurrNpcPicture.gameObject.SetActive(false);
            m_CurrNpcPicture = m_NpcPictures[NpcID];
            m_CurrNpcPicture.gameObject.SetActive(true);
        }

        if (isHide)
        {
            // A hidden speaker shows as a black silhouette.
            m_CurrNpcPicture.color = new Color(0f, 0f, 0f);
        }
        else
        {
            m_CurrNpcPicture.color = new Color(255f, 255f, 255f);
        }
    }

    public void Show(bool isShow)
    {
        tl_ThisTimeline.gameObject.SetActive(isShow);
        if (isShow)
        {
            m_IsWindowClosed = false;
            m_SentenceOrder = -1;
            NextSentence(null);
            // An empty talk closes the window inside NextSentence, so the timeline is not played.
            if (!m_IsWindowClosed)
            {
                tl_ThisTimeline.GotoAndStop(0);
                tl_ThisTimeline.Play();
            }
        }
    }

    public void SkipEnable(bool enable)
    {
        m_eventSkip.gameObject.SetActive(enable);
    }
}
