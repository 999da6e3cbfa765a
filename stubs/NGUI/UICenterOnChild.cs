// Stands in for NGUI's UICenterOnChild: on the grid of a scroll view, finds the child nearest the center of the
// panel's clip range and springs the scroll view so that child is centered. It recenters whenever it is enabled.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;

	// The child last centered.
	public GameObject centeredObject;

	void OnEnable() { Recenter(); }

	public void Recenter()
	{
		UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (view == null) return;
		UIPanel panel = view.GetComponent<UIPanel>();
		float cx = (panel != null) ? panel.clipRange.x : 0f;
		float cy = (panel != null) ? panel.clipRange.y : 0f;
		Transform best = null;
		float bestDist = float.MaxValue, bestX = 0f, bestY = 0f;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			// The child's position in the panel's space (scale and rotation are not applied).
			float x = 0f, y = 0f;
			for (Transform t = child; t != null && t != view.transform; t = t.parent)
			{
				x += t.localPosition.x;
				y += t.localPosition.y;
			}
			float dist = (x - cx) * (x - cx) + (y - cy) * (y - cy);
			if (dist < bestDist) { best = child; bestDist = dist; bestX = x - cx; bestY = y - cy; }
		}
		if (best == null) return;
		centeredObject = best.gameObject;
		Vector3 pos = view.transform.localPosition;
		SpringPanel.Begin(view.gameObject, new Vector3(pos.x - bestX, pos.y - bestY, pos.z), springStrength);
	}
}
