/*
 * Tracks which of two boxes' child "Label" is the current output target. It starts with BC1's, and
 * clicking either box switches to that box's label.
 */
using UnityEngine;

public class TextBoxSelector : MonoBehaviour 
{
	[SerializeField]
	GameObject BC1 = null;
	[SerializeField]
	GameObject BC2 = null;

	UILabel m_curLabel = null;

	void Awake()
	{
		m_curLabel = UC.GetUILabel(BC1.transform.FindChild("Label"));
		
		UIEventListener.Get(BC1).onClick = SetTo1;
		UIEventListener.Get(BC2).onClick = SetTo2;

	}

	// Update is called once per frame
	void Update () 
	{
	
	}

	void SetTo1(GameObject go)
	{
		m_curLabel = UC.GetUILabel(BC1.transform.FindChild("Label"));
	}

	void SetTo2(GameObject go)
	{
		m_curLabel = UC.GetUILabel(BC2.transform.FindChild("Label"));
	}
	
	/// <summary>
	/// Callers write to the label picked by the most recent click, or BC1's if neither box was
	/// clicked.
	/// </summary>
	public UILabel GetCurLabel()
	{
		return m_curLabel;
	}
}
