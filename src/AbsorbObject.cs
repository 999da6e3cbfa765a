using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The "absorb scene objects" suit perk: a trigger sphere around the player's bike (RaceCore
/// sizes it from the suit level). Money pickups that enter it are pulled towards the bike until
/// the bike's own pickup collider collects them.
/// </summary>
public class AbsorbObject : MonoBehaviour
{
	private const float m_speed = 40.0f;
	private List<ColliderTrigger> m_absorbing = new List<ColliderTrigger>();

	void OnTriggerEnter(Collider enter)
	{
		ColliderTrigger pickup = enter.gameObject.GetComponent<ColliderTrigger>();
		if (pickup != null && pickup.m_type == ColliderTriggerManager.Type.Money && !m_absorbing.Contains(pickup))
		{
			m_absorbing.Add(pickup);
		}
	}

	void Update()
	{
		for (int i = m_absorbing.Count - 1; i >= 0; --i)
		{
			// A collected pickup is switched off (and may come back at its start position later).
			if (m_absorbing[i] == null || !m_absorbing[i].gameObject.activeSelf)
			{
				m_absorbing.RemoveAt(i);
				continue;
			}
			Transform pickup = m_absorbing[i].transform;
			pickup.position = Vector3.MoveTowards(pickup.position, transform.position, m_speed * Time.deltaTime);
		}
	}
}
