using UnityEngine;

/// <summary>
/// Camera shake that ThirdPersonCamera adds to the camera pose: Shake jitters the rotation by up
/// to amplitude degrees on each axis, Shake2 jitters the position by up to amplitude on each axis.
/// Both fade out linearly over their duration. Update advances them; rot_ and pos_ hold the
/// result (identity and zero when still).
/// </summary>
public class CameraShake
{
	public Quaternion rot_ = Quaternion.identity;
	public Vector3 pos_ = Vector3.zero;

	private float m_rotAmp = 0.0f;
	private float m_rotTime = 0.0f;
	private float m_rotDuration = 0.0f;
	private Vector3 m_posAmp = Vector3.zero;
	private float m_posTime = 0.0f;
	private float m_posDuration = 0.0f;

	public void Shake(float amplitude, float duration)
	{
		m_rotAmp = amplitude;
		m_rotDuration = duration;
		m_rotTime = duration;
	}

	public void Shake2(Vector3 amplitude, float duration)
	{
		m_posAmp = amplitude;
		m_posDuration = duration;
		m_posTime = duration;
	}

	public void Update(float deltaTime)
	{
		rot_ = Quaternion.identity;
		if (m_rotTime > 0.0f)
		{
			float a = m_rotAmp * m_rotTime / m_rotDuration;
			rot_ = Quaternion.Euler(Random.Range(-a, a), Random.Range(-a, a), Random.Range(-a, a));
			m_rotTime -= deltaTime;
		}

		pos_ = Vector3.zero;
		if (m_posTime > 0.0f)
		{
			float f = m_posTime / m_posDuration;
			pos_ = new Vector3(Random.Range(-m_posAmp.x, m_posAmp.x) * f, Random.Range(-m_posAmp.y, m_posAmp.y) * f, Random.Range(-m_posAmp.z, m_posAmp.z) * f);
			m_posTime -= deltaTime;
		}
	}
}
