// The game's tween that counts the NGUINumberAssign on its object from one number to another, missing from src; written from its callers.
using UnityEngine;

[RequireComponent(typeof(NGUINumberAssign))]
public class TweenNumber : MonoBehaviour
{
	public float from;
	public float to;
	public float duration = 1f;

	private float m_factor;
	private bool m_forward = true;

	/// <summary>
	/// The number shown now, rounded.
	/// </summary>
	public int Number { get { return Mathf.RoundToInt(Mathf.Lerp(from, to, m_factor)); } }

	public void ResetToBeginning()
	{
		m_factor = m_forward ? 0f : 1f;
	}

	/// <summary>
	/// Starts over from the beginning of the current direction.
	/// </summary>
	public void ReStart()
	{
		ResetToBeginning();
		enabled = true;
		Show();
	}

	public void Play(bool forward)
	{
		m_forward = forward;
		enabled = true;
	}

	void Update()
	{
		float step = (duration > 0f) ? Time.deltaTime / duration : 1f;
		m_factor = Mathf.Clamp01(m_factor + (m_forward ? step : -step));
		Show();
		if (m_factor == (m_forward ? 1f : 0f))
		{
			enabled = false;
		}
	}

	private void Show()
	{
		NGUINumberAssign number = GetComponent<NGUINumberAssign>();
		if (number)
		{
			number.AssignNumber(Number);
		}
	}
}
