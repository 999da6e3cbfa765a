// The game's tween that fades every NGUI widget under its object from its own color to one color, missing from src; written from its callers.
using UnityEngine;

public class TweenColorAllTo : MonoBehaviour
{
	public Color to = Color.white;
	public float duration = 1f;

	private float m_time;
	private UIWidget[] m_widgets;
	private Color[] m_from;

	void OnEnable()
	{
		m_time = 0f;
		m_widgets = GetComponentsInChildren<UIWidget>(true);
		m_from = new Color[m_widgets.Length];
		for (int i = 0; i < m_widgets.Length; i++)
		{
			m_from[i] = m_widgets[i].color;
		}
	}

	void Update()
	{
		m_time += Time.deltaTime;
		float factor = (duration > 0f) ? Mathf.Clamp01(m_time / duration) : 1f;
		for (int i = 0; i < m_widgets.Length; i++)
		{
			m_widgets[i].color = Color.Lerp(m_from[i], to, factor);
		}
		if (factor >= 1f)
		{
			enabled = false;
		}
	}
}
