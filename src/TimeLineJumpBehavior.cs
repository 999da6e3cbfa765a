// The game's timeline state switcher for the screens (not NGUI), missing from src; written from its callers.
using UnityEngine;

/// <summary>
/// A screen element with several states, one UITimeLine per state. Jumping to a state stops the
/// others and plays that state's timeline from its first frame.
/// </summary>
public class TimeLineJumpBehavior : MonoBehaviour
{
	[SerializeField]
	private UITimeLine[] m_timeLines = new UITimeLine[0];
	[SerializeField]
	private int m_initIndex;

	/// <summary>
	/// The state JumpInit goes to.
	/// </summary>
	public int InitIndex { set { m_initIndex = value; } }

	public void JumpOther(int idx, float _overTime = 0f)
	{
		for (int i = 0; i < m_timeLines.Length; i++)
		{
			if (i != idx)
			{
				m_timeLines[i].Stop();
			}
		}
		m_timeLines[idx].GotoAndStop(0);
		m_timeLines[idx].Play(_overTime);
	}

	public void JumpInit(float _overTime)
	{
		JumpOther(m_initIndex, _overTime);
	}
}
