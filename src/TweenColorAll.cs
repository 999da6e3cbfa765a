// The game's tween that fades the color of every NGUI widget under its object from one color to another, missing from src; written from its callers.
using UnityEngine;

public class TweenColorAll : MonoBehaviour
{
	public Color from = Color.white;
	public Color to = Color.white;
	public float duration = 1f;

	private float m_time;

	void OnEnable()
	{
		m_time = 0f;
	}

	void Update()
	{
		m_time += Time.deltaTime;
		float factor = (duration > 0f) ? Mathf.Clamp01(m_time / duration) : 1f;
		Color color = Color.Lerp(from, to, factor);
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
		{
			w.color = color;
		}
		if (factor >= 1f)
		{
			enabled = false;
		}
	}
}
