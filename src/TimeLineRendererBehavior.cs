// The game's timeline helper that shows or hides the renderers of an effect (not NGUI), missing from src; written from its callers.
using UnityEngine;

public class TimeLineRendererBehavior : MonoBehaviour
{
	public void SetRendererVisible()
	{
		SetVisible(true);
	}

	public void SetRendererUnVisible()
	{
		SetVisible(false);
	}

	private void SetVisible(bool visible)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
		{
			r.enabled = visible;
		}
	}
}
