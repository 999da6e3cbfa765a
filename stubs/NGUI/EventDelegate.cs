// Stands in for NGUI's EventDelegate: a callback kept in a list (UIToggle.onChange, UIPopupList.onChange) and run when the value changes.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback call) { mCallback = call; }

	public void Execute()
	{
		if (mCallback != null) mCallback();
	}

	// Runs every callback of the list; a copy is walked, so a callback may change the list.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray()) del.Execute();
	}

	// Adds the callback unless the list already holds one equal to it (same method and target).
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		foreach (EventDelegate del in list)
			if (Equals(del.mCallback, callback)) return del;
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; i++)
		{
			if (Equals(list[i].mCallback, callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
