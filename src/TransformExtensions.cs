// The game's Transform extension methods that the screens call (transform.GetTimeLine() and the like), missing from src; written from its callers, over UC's helpers.
using UnityEngine;

/// <summary>
/// Lets callers write transform.GetUILabel() and the like instead of UC.GetUILabel(transform). Each
/// method passes its Transform, plus any frame or overTime argument, straight to the UC helper of
/// the same name and returns that helper's result unchanged. These methods add no checks of their
/// own, so a missing component or a null Transform is handled only as far as UC handles it.
/// TimeLine_play's overTime defaults to 0.
/// </summary>
public static class TransformExtensions
{
	public static UITimeLine GetTimeLine(this Transform _tr)
	{
		return UC.GetTimeLine(_tr);
	}

	public static void TimeLine_GoToStop(this Transform _tr, int frame)
	{
		UC.TimeLine_GoToStop(_tr, frame);
	}

	public static void TimeLine_play(this Transform _tr, float _overTime = 0f)
	{
		UC.TimeLine_play(_tr, _overTime);
	}

	public static bool TimeLine_IsEnable(this Transform _tr)
	{
		return UC.TimeLine_IsEnable(_tr);
	}

	public static UILabel GetUILabel(this Transform _tr)
	{
		return UC.GetUILabel(_tr);
	}

	public static UISprite GetSprite(this Transform _tr)
	{
		return UC.GetSprite(_tr);
	}

	public static NGUISpriteChange GetSpriteChange(this Transform _tr)
	{
		return UC.GetSpriteChange(_tr);
	}

	public static TweenColorAll GetTweenColorAll(this Transform _tr)
	{
		return UC.GetTweenColorAll(_tr);
	}

	public static TimeLineJumpBehavior GetTimeLineJumpBehavior(this Transform _tr)
	{
		return UC.GetTimeLineJumpBehavior(_tr);
	}

	public static BoxCollider GetBoxCollider(this Transform _tr)
	{
		return UC.GetBoxCollider(_tr);
	}

	public static NGUINumberAssign GetNumberAssign(this Transform _tr)
	{
		return UC.GetNumberAssign(_tr);
	}
}
