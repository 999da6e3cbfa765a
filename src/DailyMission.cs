using UnityEngine;

/// <summary>
/// Menu state logic of the daily mission screen (MenuCore.State.DailyMission): shows the screen
/// and lets UILogicDailyMission fill it; claims run in UILogicDailyMission.
/// </summary>
public class DailyMission : MonoBehaviour
{
	void OnEnable()
	{
		SingletonMonoBehaviour<UIMenuUnit>.Singleton.DailyMission.SetActive(true);
		UIProxy.Inst.DAILY_MISSION_Init();
	}

	void OnDisable()
	{
		// The menu may already be gone during scene teardown or quit.
		if (SingletonMonoBehaviour<UIMenuUnit>.Singleton)
			SingletonMonoBehaviour<UIMenuUnit>.Singleton.DailyMission.SetActive(false);
	}
}
