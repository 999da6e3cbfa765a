// Stands in for NGUI's TweenAlpha: tweens the alpha of the widget on its object.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.alpha = from + (to - from) * factor;
	}
}
