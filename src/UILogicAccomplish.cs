// The game's in-race achievement tip screen (new car, stage unlocked, quest done), missing from src; written from its callers.
using UnityEngine;

public class UILogicAccomplish : UILogicBase
{
	/// <summary>
	/// One tip per AccomplishTipType, in its order.
	/// </summary>
	[SerializeField]
	private GameObject[] m_tips = new GameObject[0];

	/// <summary>
	/// Shows or hides the tip of that type; a tip that shows plays its timeline from the start.
	/// </summary>
	public void ShowAccomplishTip(bool enable, AccomplishTipType type)
	{
		GameObject tip = m_tips[(int)type];
		tip.SetActive(enable);
		if (enable)
		{
			UC.TimeLine_GoToStop(tip.transform, 0);
			UC.TimeLine_play(tip.transform);
		}
	}
}
