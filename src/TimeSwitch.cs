// The game's one-shot timer of MenuCore's delayed state change, missing from src; written from its caller.
using UnityEngine;

public class TimeSwitch
{
	private float m_arriveTime;

	/// <summary>
	/// Arrives delay seconds (game time) from now.
	/// </summary>
	public void StartOnce(float delay)
	{
		m_arriveTime = Time.time + delay;
	}

	public bool IsArrived()
	{
		return Time.time >= m_arriveTime;
	}
}
