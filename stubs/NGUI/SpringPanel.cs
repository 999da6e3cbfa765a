// Stands in for NGUI's SpringPanel: springs a panel's local position to a target, moving its clip range the other
// way so the clipped area stays in place. It turns itself off on arrival.
using System;
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	// Starts (or retargets) the spring on the panel object go.
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = before + (target - before) * (float)(1.0 - Math.Exp(-strength * Time.deltaTime));
		if ((target - after).magnitude < 0.01f)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.clipRange.x -= after.x - before.x;
			panel.clipRange.y -= after.y - before.y;
		}
	}
}
