// The game's manager of the UI camera of UIGeneralUnit's panels, missing from src; written from its callers.
using UnityEngine;

/// <summary>
/// Added to the UIGeneralUnit object at boot. The panels book themselves here when they show or
/// hide; UIGeneralUnit's camera renders only while one of them is up.
/// </summary>
public class UIStartCameraManager : SingletonMonoBehaviour<UIStartCameraManager>
{
	public bool BookLoaingIsShowing;
	public bool BookHomeIsShowing;
	public bool BookMessageIsShowing;
	public bool BookAccomplishIsShowing;
	public bool BookStoryTellerIsShowing;

	void Update()
	{
		CheckShowing();
	}

	public void CheckShowing()
	{
		UIGeneralUnit unit = SingletonMonoBehaviour<UIGeneralUnit>.Singleton;
		if (unit && unit.MsgCamera)
		{
			unit.MsgCamera.enabled = BookLoaingIsShowing || BookHomeIsShowing || BookMessageIsShowing
				|| BookAccomplishIsShowing || BookStoryTellerIsShowing;
		}
	}
}
