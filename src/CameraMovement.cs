// The game's menu camera mover (between the rider view, the bike view and the profile view), missing from src; written from its caller MenuCore.
using UnityEngine;

/// <summary>
/// Moves the main camera, in its parent's space, between fixed poses. Play puts the camera on
/// the way's start pose at once, then after delay moves it to the end pose over sec seconds; a
/// sec of 0 leaves it on the start pose.
/// </summary>
public class CameraMovement : MonoBehaviour
{
	public enum CamMoveWay
	{
		RIDER_TO_MOTOR,
		MOTOR_TO_RIDER,
		TO_INFO
	}

	[SerializeField]
	private Vector3 m_riderPos = new Vector3(0f, 1.3f, -2.2f);
	[SerializeField]
	private Vector3 m_riderAngles = new Vector3(5f, 0f, 0f);
	[SerializeField]
	private Vector3 m_motorPos = new Vector3(0f, 1.0f, -4.0f);
	[SerializeField]
	private Vector3 m_motorAngles = new Vector3(8f, 0f, 0f);
	[SerializeField]
	private Vector3 m_infoPos = new Vector3(1.0f, 1.3f, -2.5f);
	[SerializeField]
	private Vector3 m_infoAngles = new Vector3(5f, -20f, 0f);

	private bool m_isMoving;
	private float m_time;
	private float m_delay;
	private float m_sec;
	private Vector3 m_fromPos;
	private Quaternion m_fromRot;
	private Vector3 m_toPos;
	private Quaternion m_toRot;

	public void Play(CamMoveWay way, float delay, float sec)
	{
		Camera cam = Camera.main;
		if (cam == null)
		{
			return;
		}
		switch (way)
		{
			case CamMoveWay.RIDER_TO_MOTOR:
				SetWay(m_riderPos, Quaternion.Euler(m_riderAngles), m_motorPos, Quaternion.Euler(m_motorAngles));
				break;
			case CamMoveWay.MOTOR_TO_RIDER:
				SetWay(m_motorPos, Quaternion.Euler(m_motorAngles), m_riderPos, Quaternion.Euler(m_riderAngles));
				break;
			default:
				SetWay(cam.transform.localPosition, cam.transform.localRotation, m_infoPos, Quaternion.Euler(m_infoAngles));
				break;
		}
		cam.transform.localPosition = m_fromPos;
		cam.transform.localRotation = m_fromRot;
		m_time = 0f;
		m_delay = delay;
		m_sec = sec;
		m_isMoving = sec > 0f;
	}

	/// <summary>
	/// Ends the move; the camera stays where it is.
	/// </summary>
	public void Stop()
	{
		m_isMoving = false;
	}

	void Update()
	{
		Camera cam = Camera.main;
		if (!m_isMoving || cam == null)
		{
			return;
		}
		m_time += Time.deltaTime;
		float factor = Mathf.Clamp01((m_time - m_delay) / m_sec);
		cam.transform.localPosition = Vector3.Lerp(m_fromPos, m_toPos, factor);
		cam.transform.localRotation = Quaternion.Slerp(m_fromRot, m_toRot, factor);
		if (factor >= 1f)
		{
			m_isMoving = false;
		}
	}

	private void SetWay(Vector3 fromPos, Quaternion fromRot, Vector3 toPos, Quaternion toRot)
	{
		m_fromPos = fromPos;
		m_fromRot = fromRot;
		m_toPos = toPos;
		m_toRot = toRot;
	}
}
