// Stand-in for the wind-line effect script on the bike models (an outside effect script no
// registry serves): it keeps the speed it is given for the streaks' length.
using UnityEngine;

public class windline : MonoBehaviour
{
	public float m_velocity;

	public void setVelocity(float velocity)
	{
		m_velocity = velocity;
	}
}
