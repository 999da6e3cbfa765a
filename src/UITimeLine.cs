// The game's own frame timeline for the screens (not NGUI), missing from src; written from its callers.
using UnityEngine;

/// <summary>
/// Frame timeline in the manner of a Flash movie clip. NowFrame runs from 0 to FrameLength - 1 at
/// m_framesPerSecond while the component is enabled; on the last frame it disables itself, so
/// `enabled` reads true exactly while the timeline plays.
/// </summary>
public class UITimeLine : MonoBehaviour
{
	[SerializeField]
	private int m_frameLength = 1;
	[SerializeField]
	private float m_framesPerSecond = 30f;

	private int m_nowFrame;
	private float m_time;

	public int NowFrame { get { return m_nowFrame; } }
	public int FrameLength { get { return m_frameLength; } }

	public void GotoAndStop(int frame)
	{
		m_nowFrame = Mathf.Clamp(frame, 0, m_frameLength - 1);
		m_time = 0f;
		enabled = false;
	}

	public void GotoAndPlay(int frame)
	{
		GotoAndStop(frame);
		Play();
	}

	/// <summary>
	/// Plays on from the current frame. _overTime is time already elapsed, in seconds. Calling it
	/// again while playing keeps the progress made so far.
	/// </summary>
	public void Play(float _overTime = 0f)
	{
		if (!enabled)
		{
			m_time = 0f;
			enabled = true;
		}
		Advance(_overTime);
	}

	public void Stop()
	{
		enabled = false;
	}

	void Update()
	{
		Advance(Time.deltaTime);
	}

	private void Advance(float sec)
	{
		m_time += sec;
		float frameTime = 1f / m_framesPerSecond;
		while (m_time >= frameTime && m_nowFrame < m_frameLength - 1)
		{
			m_time -= frameTime;
			m_nowFrame++;
		}
		if (m_nowFrame >= m_frameLength - 1)
		{
			enabled = false;
		}
	}
}
