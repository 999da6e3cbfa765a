/*
 * Serves the TV settings screen: it broadcasts "AnyKeyDown" on any key press, and shows, restarts
 * or reports the end of the operating explanation timeline in m_All.
 */
using UnityEngine;

public class UILogicSettingTVPage : UILogicBase 
{
    [SerializeField]
    UITimeLine m_All;

    void Start()
    {
    }

    void Update()
    {
        if (Input.anyKeyDown)
        {
            Messenger.Broadcast<bool>("AnyKeyDown", true);
        }
    }

    void OnEnable()
    {
        base.OnEnable();
    }

    void OnDisable()
    {
        base.OnDisable();
    }

    public bool IsOperatingExplanationOnTVTimelineEnd()
    {
        // True only on the last frame, e.g. frame 119 of a 120-frame timeline.
        return m_All.NowFrame == m_All.FrameLength - 1;
    }

    public void ShowOperatingExplanationOnTV(bool _isShow, int _jumpShift = 0)
    {
        m_All.gameObject.SetActive(_isShow);

        if (_isShow)
        {
            m_All.Play();
        }
    }
    
    public void Init()
    {
        m_All.GotoAndStop(0);
        m_All.Play();
    }
}
