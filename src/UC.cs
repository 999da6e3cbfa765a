/*
 * Static helpers for NGUI-based screens. They fetch components from a Transform, drive timelines,
 * labels and sprites through those lookups, format price prefixes and times as text, and give a
 * clock shifted from UTC. Most getters return null for a null or destroyed Transform, and the
 * wrappers built on them do nothing when the component is missing. The only state is the fixed
 * shift read by GetLocalTime.
 */
using System;
using UnityEngine;

public class UC : MonoBehaviour
{
	/// <summary>
	/// Added to UTC by GetLocalTime; fixed at eight hours and not changed anywhere in this class.
	/// </summary>
	private static TimeSpan localTimeShift_ = TimeSpan.FromHours(8.0);

	public static string PriceTypeToLabelEmotionString(TypeOfPrice type, int size = 0)
	{
		// Any nonzero size, negative included, selects the doubled prefix; a type matched by
		// neither switch falls through to the empty string.
		if (size == 0)
		{
			switch (type)
			{
			case TypeOfPrice.Cash:
				return "R:";
			case TypeOfPrice.Gold:
				return "C:";
			case TypeOfPrice.Diamond:
				return "D:";
			}
		}
		else
		{
			switch (type)
			{
			case TypeOfPrice.Cash:
				return "RR:";
			case TypeOfPrice.Gold:
				return "CC:";
			case TypeOfPrice.Diamond:
				return "DD:";
			}
		}
		return string.Empty;
	}

	public static string GetRMBString()
	{
		return "￥";
	}

	public static string TimeSecToMinAndSec(float _sec)
	{
		// Truncates to whole seconds first, then splits into minutes and a two-digit seconds part:
		// 125.7 becomes 125, so 2 minutes and 5 seconds, giving "2:05". Minutes are not capped, so
		// 3725 gives "62:05".
		int num = (int)_sec / 60;
		int num2 = (int)_sec - 60 * num;
		return num + ":" + ((num2 <= 9) ? ("0" + num2).ToString() : num2.ToString());
	}

	public static UITimeLine GetTimeLine(Transform _tr)
	{
		// Unity's bool conversion is false for both a null and a destroyed Transform, so either
		// case returns null instead of throwing.
		if (_tr)
		{
			return _tr.GetComponent<UITimeLine>();
		}
		return null;
	}

	public static void TimeLine_GoToStop(Transform _tr, int frame)
	{
		UITimeLine timeLine = UC.GetTimeLine(_tr);
		if (timeLine)
		{
			timeLine.GotoAndStop(frame);
		}
	}

	public static void TimeLine_play(Transform _tr, float _overTime = 0f)
	{
		UITimeLine timeLine = UC.GetTimeLine(_tr);
		if (timeLine)
		{
			timeLine.Play(_overTime);
		}
	}

	public static bool TimeLine_IsEnable(Transform _tr)
	{
		UITimeLine timeLine = UC.GetTimeLine(_tr);
		return timeLine && timeLine.enabled;
	}

	public static UILabel GetUILabel(Transform _tr)
	{
		// GetComponent is called on _tr with no check first, so the caller must pass a live
		// Transform.
		UILabel component = _tr.GetComponent<UILabel>();
		if (component)
		{
			return component;
		}
		return null;
	}

	public static void SetUILabelText(Transform _tr, string _text)
	{
		UILabel uILabel = UC.GetUILabel(_tr);
		if (uILabel)
		{
			uILabel.text = _text;
		}
	}

	public static UISprite GetSprite(Transform _tr)
	{
		if (_tr)
		{
			return _tr.GetComponent<UISprite>();
		}
		return null;
	}

	public static TweenAlpha GetTweenAlpha(Transform _tr)
	{
		if (_tr)
		{
			return _tr.GetComponent<TweenAlpha>();
		}
		return null;
	}

	public static void SetAllSpritesEnable(Transform _tr, bool enable)
	{
		if (_tr)
		{
			// Covers the root's own UISprite and those on active descendants; no include-inactive
			// flag is passed, so inactive children are skipped.
			UISprite[] componentsInChildren = _tr.GetComponentsInChildren<UISprite>();
			foreach (UISprite uISprite in componentsInChildren)
			{
				uISprite.enabled = enable;
			}
		}
	}

	public static TweenColorAllTo GetTweenColorAllTo(Transform _tr)
	{
		if (_tr)
		{
			return _tr.GetComponent<TweenColorAllTo>();
		}
		return null;
	}

	public static TweenColorAll GetTweenColorAll(Transform _tr)
	{
		if (_tr)
		{
			return _tr.GetComponent<TweenColorAll>();
		}
		return null;
	}

	public static UIWidget GetUIWidget(Transform _tr)
	{
		if (_tr)
		{
			return _tr.GetComponent<UIWidget>();
		}
		return null;
	}

	public static UIWidget[] GetUIWidgets(Transform _tr)
	{
		if (_tr)
		{
			return _tr.GetComponentsInChildren<UIWidget>();
		}
		return null;
	}

	public static NGUISpriteChange GetSpriteChange(Transform _tr)
	{
		if (_tr)
		{
			return _tr.GetComponent<NGUISpriteChange>();
		}
		return null;
	}

	public static BoxCollider GetBoxCollider(Transform _tr)
	{
		if (_tr)
		{
			return _tr.GetComponent<BoxCollider>();
		}
		return null;
	}

	public static UIPlayTween GetButtonTween(Transform _tr)
	{
		if (_tr)
		{
			return _tr.GetComponent<UIPlayTween>();
		}
		return null;
	}

	public static NGUINumberAssign GetNumberAssign(Transform _tr)
	{
		if (_tr)
		{
			return _tr.GetComponent<NGUINumberAssign>();
		}
		return null;
	}

	public static TimeLineJumpBehavior GetTimeLineJumpBehavior(Transform _tr)
	{
		// Unity overloads != for its objects, so a destroyed Transform counts as null here just as
		// with the bool checks above.
		if (_tr != null)
		{
			return _tr.GetComponent<TimeLineJumpBehavior>();
		}
		return null;
	}

	public static void Wait(GameObject button)
	{
		Debuger.Log("Wait");
	}

	/// <summary>
	/// Adds the shift to the current UTC time, so the result does not depend on the device's own time
	/// zone.
	/// </summary>
	public static DateTime GetLocalTime()
	{
		return DateTime.UtcNow.Add(UC.localTimeShift_);
	}

	public static void SetAllLabelFontFromArialTo(Transform tr, Font fontTo)
	{
		if (tr == null || fontTo == null)
		{
			Debug.LogError("SetAllLabelFontFromArialTo fail");
			return;
		}
		// Passing true also reaches labels on inactive children.
		UILabel[] componentsInChildren = tr.GetComponentsInChildren<UILabel>(true);
		foreach (UILabel uILabel in componentsInChildren)
		{
			// Labels that use a bitmap font are left alone.
			if (!(uILabel.bitmapFont != null))
			{
				if (uILabel.bitmapFont == null && uILabel.trueTypeFont == null)
				{
					uILabel.trueTypeFont = fontTo;
				}
				else
				{
					// trueTypeFont is non-null here, because bitmapFont is null and the two were
					// not both null; any font name equal to "Arial" triggers the swap.
					for (int j = 0; j < uILabel.trueTypeFont.fontNames.Length; j++)
					{
						if (uILabel.trueTypeFont.fontNames[j] == "Arial")
						{
							uILabel.trueTypeFont = fontTo;
						}
					}
				}
			}
		}
	}
}
