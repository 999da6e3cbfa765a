// Stands in for NGUI's UIToggle: a checkbox or, with a group, a radio button. A click flips it; onChange runs with current set.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	static List<UIToggle> mList = new List<UIToggle>();

	// The toggle whose onChange is running.
	public static UIToggle current;

	// Toggles sharing a group other than 0 are radio buttons: turning one on turns the others off.
	public int group;
	// The state at Start.
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mValue;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mValue : startsActive; }
		set
		{
			if (!mStarted) { startsActive = value; return; }
			if (mValue == value) return;
			mValue = value;
			if (value && group != 0)
			{
				foreach (UIToggle other in mList.ToArray())
					if (other != null && other != this && other.group == group) other.value = false;
			}
			UIToggle prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	void Awake() { mList.Add(this); }
	void OnDestroy() { mList.Remove(this); }

	void Start()
	{
		mValue = startsActive;
		mStarted = true;
	}

	void OnClick()
	{
		if (group != 0 && value) return;
		value = !value;
	}
}
