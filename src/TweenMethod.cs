// The game's easing helper for its own tweens, missing from src; written from its callers.
using UnityEngine;

public static class TweenMethod
{
	/// <summary>
	/// Maps a linear factor (clamped to 0..1) onto the curve that method names. steeperCurves uses
	/// cubic instead of quadratic curves. Methods other than the ease ones stay linear.
	/// </summary>
	public static float Tween(float factor, UITweener.Method method, bool steeperCurves)
	{
		float f = Mathf.Clamp01(factor);
		int power = steeperCurves ? 3 : 2;
		switch (method.ToString())
		{
			case "EaseIn":
				return Mathf.Pow(f, power);
			case "EaseOut":
				return 1f - Mathf.Pow(1f - f, power);
			case "EaseInOut":
				return (f < 0.5f) ? Mathf.Pow(2f * f, power) / 2f : 1f - Mathf.Pow(2f - 2f * f, power) / 2f;
		}
		return f;
	}
}
