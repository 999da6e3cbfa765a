using UnityEngine;

/// <summary>
/// The race camera (on the "Prefabs/Camera/Car1" prefab that RaceCore loads once the bikes
/// exist). It registers itself as RaceData.cameraController_ and has a ThirdPersonCamera follow
/// the player's bike (object 0). Shake2 shakes that camera, for example when a boost rams a
/// street car.
/// </summary>
public class CameraController : MonoBehaviour
{
	private ThirdPersonCamera m_camera = null;

	void Awake()
	{
		SingletonClass<RaceData>.Singleton.cameraController_ = this;
	}

	void Start()
	{
		m_camera = GetComponent<ThirdPersonCamera>();
		if (m_camera == null)
		{
			m_camera = gameObject.AddComponent<ThirdPersonCamera>();
		}
		m_camera.Initialize(SingletonClass<RaceData>.Singleton.CurObjs[0].transform);
	}

	void OnDestroy()
	{
		if (SingletonClass<RaceData>.Singleton.cameraController_ == this)
		{
			SingletonClass<RaceData>.Singleton.cameraController_ = null;
		}
	}

	public void Shake2(Vector3 amplitude, float duration)
	{
		if (m_camera != null)
		{
			m_camera.cameraShaker_.Shake2(amplitude, duration);
		}
	}
}
