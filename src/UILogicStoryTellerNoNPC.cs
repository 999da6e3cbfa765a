/*
 * Shows a simple dialogue window with name and sentence labels; Show activates it and restarts its
 * timeline from frame 0, and the skip button only hides it, broadcasting nothing.
 */
using UnityEngine;

public class UILogicStoryTellerNoNPC : UILogicBase
{
	[SerializeField]
	UITimeLine tl_ThisTimeline;
	[SerializeField]
	GameObject m_Continue;
	[SerializeField]
	UIEventListener m_eventSkip;
	[SerializeField]
	UILabel m_NpcName;
	[SerializeField]
	UILabel m_Sentence;
	
	void Start()
	{
		m_eventSkip.onClick = CloseTalkingWindow;
	}
	
	void Update()
	{
	}
	
	void CloseTalkingWindow(GameObject go)
	{
		tl_ThisTimeline.gameObject.SetActive(false);
	}
	
	void SetContents(string name, string sentence)
	{
		m_NpcName.text = name;
		m_Sentence.text = sentence;
	}
	
	public void Show(bool isShow)
	{
		tl_ThisTimeline.gameObject.SetActive(isShow);
		if (isShow)
		{
			tl_ThisTimeline.GotoAndStop(0);
			tl_ThisTimeline.Play();
		}
	}
}
