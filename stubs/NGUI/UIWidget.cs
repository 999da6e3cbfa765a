// Stands in for NGUI's UIWidget: the base of what NGUI draws. Nothing is drawn here; color and the rest are held.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public bool autoResizeBoxCollider;

	public float alpha
	{
		get { return color.a; }
		set { color = new Color(color.r, color.g, color.b, value); }
	}

	public Transform cachedTransform { get { return transform; } }

	// Nothing is drawn, so there is nothing to rebuild.
	public void MarkAsChanged() { }
}
