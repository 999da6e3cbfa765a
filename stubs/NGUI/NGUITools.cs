// Stands in for NGUI's NGUITools: helpers over game objects.
using UnityEngine;

public static class NGUITools
{
	// The first T on the object itself or on one of its parents, else null.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}
