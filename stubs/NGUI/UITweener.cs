// Stands in for NGUI's UITweener: the base of the tweens. While enabled it moves its factor from 0 to 1 (or back)
// over duration seconds of game time, hands it to OnUpdate, and turns itself off at the end.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
	}

	public float duration = 1f;

	float mFactor;
	bool mForward = true;

	// Applies the tween at factor (0 = from, 1 = to).
	protected abstract void OnUpdate(float factor, bool isFinished);

	void Update()
	{
		float step = (duration > 0f) ? Time.deltaTime / duration : 1f;
		mFactor += mForward ? step : -step;
		bool finished = mForward ? mFactor >= 1f : mFactor <= 0f;
		if (mFactor > 1f) mFactor = 1f;
		if (mFactor < 0f) mFactor = 0f;
		OnUpdate(mFactor, finished);
		if (finished) enabled = false;
	}

	// Plays towards to (true) or back towards from (false) from where it stands.
	public void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
	}

	// Puts the tween back at the start of its direction without playing it.
	public void ResetToBeginning()
	{
		mFactor = mForward ? 0f : 1f;
		OnUpdate(mFactor, false);
	}

	// Plays forward again from the start (from).
	public void ReStart()
	{
		mForward = true;
		ResetToBeginning();
		enabled = true;
	}
}
