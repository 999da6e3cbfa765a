using UnityEngine;

/// <summary>
/// Added to a bike by MotocyclePhysicsFlow when it lands after at least one air spin. For the
/// player (object 0) RaceData.m_isLanding is set while enabled, which widens ThirdPersonCamera's
/// field of view; it disables itself after the configured maximum duration.
/// </summary>
public class Landing : MonoBehaviour
{
	private float m_time = 0.0f;
	private bool m_isPlayer = false;

	void OnEnable()
	{
		m_time = 0.0f;
		MotocyclePhysicsFlow flow = GetComponent<MotocyclePhysicsFlow>();
		m_isPlayer = flow != null && flow.m_rectID == 0;
		if (m_isPlayer)
		{
			SingletonClass<RaceData>.Singleton.m_isLanding = true;
		}
	}

	void Update()
	{
		m_time += Time.deltaTime;
		if (m_time >= SingletonClass<GameConfig>.Singleton.Effect.m_landingStuff.m_maxDuration)
		{
			enabled = false;
		}
	}

	void OnDisable()
	{
		if (m_isPlayer)
		{
			SingletonClass<RaceData>.Singleton.m_isLanding = false;
		}
	}
}
