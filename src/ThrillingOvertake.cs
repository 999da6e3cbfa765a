using UnityEngine;

/// <summary>
/// Added to the player's bike by RaceData.overtakeStreetCar when a street car is passed close by.
/// While enabled, RaceData.m_isThrillingOvertake is set, which widens ThirdPersonCamera's field
/// of view; it disables itself after the configured duration. SetTime restarts the duration.
/// </summary>
public class ThrillingOvertake : MonoBehaviour
{
	private float m_time = 0.0f;

	void OnEnable()
	{
		m_time = 0.0f;
		SingletonClass<RaceData>.Singleton.m_isThrillingOvertake = true;
	}

	void Update()
	{
		m_time += Time.deltaTime;
		if (m_time >= SingletonClass<GameConfig>.Singleton.Effect.m_thrillingOvertake.m_duration)
		{
			enabled = false;
		}
	}

	void OnDisable()
	{
		SingletonClass<RaceData>.Singleton.m_isThrillingOvertake = false;
	}

	public void SetTime()
	{
		m_time = 0.0f;
	}
}
