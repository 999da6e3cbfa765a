// The game's manager of the UI cameras during a race, missing from src; written from its callers.
using UnityEngine;

/// <summary>
/// Added by RaceCore. The race's result, pause and rank-up panels book themselves here when they
/// show or hide (through UIProxy). CheckShowing, run when the race starts, settles the cameras
/// after the loading page has closed.
/// </summary>
public class UIInGameCameraManager : SingletonMonoBehaviour<UIInGameCameraManager>
{
	public bool BookEndIsShowing;
	public bool BookFailIsShowing;
	public bool BookPauseIsShowing;
	public bool BookResultIsShowing;
	public bool BookOperatingIsShowing;
	public bool BookRankUpIsShowing;
	public bool BookResultIsExit;

	public void CheckShowing()
	{
		UIStartCameraManager start = SingletonMonoBehaviour<UIStartCameraManager>.Singleton;
		if (start)
		{
			start.CheckShowing();
		}
	}
}
