/*
 * Keeps lists of ColliderTrigger objects and shows or hides them by trigger type. Each frame it
 * also turns back on any trigger in the inactive list that has been off for more than two seconds,
 * putting it back at its saved position and rotation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ColliderTriggerManager : SingletonMonoBehaviour<ColliderTriggerManager>
{
	public enum Type
	{
		Money,
		Boost,
		NoviceGuide
	}
	
	public List<ColliderTrigger> colliderItemList = new List<ColliderTrigger>();
	
	public List<ColliderTrigger> inactiveColliderItemList = new List<ColliderTrigger>();

	public void Clear()
	{
		colliderItemList.Clear();
		inactiveColliderItemList.Clear();
	}
	
	public void RandomEnableNum(Type type)
	{
		// Int32.MaxValue is above any list count, so the trimming loop in RandomEnable does not
		// run.
		RandomEnable(type, Int32.MaxValue);
	}
	
	/// <summary>
	/// Hides randomly chosen triggers of the given type until at most num of them remain in
	/// checkList. It never turns a trigger on. With five Money triggers and num 2, three are
	/// deactivated.
	/// </summary>
	public void RandomEnable(Type type, int num)
	{
		List<int> checkList = new List<int>();
		if (colliderItemList.Count == 0)
		{
			return;
		}
		for (int i = 0; i < colliderItemList.Count; ++i)
		{
			if (colliderItemList[i].m_type == type)
			{
				checkList.Add(i);
			}
		}
		
		if (checkList.Count == 0)
		{
			return;
		}
		
		while (checkList.Count > num)
		{
			int index = UnityEngine.Random.Range(0, checkList.Count - 1);
			colliderItemList[checkList[index]].gameObject.SetActive(false);
			checkList.RemoveAt(index);
		}
		
	}
	
		
	public void ResetEnable(Type type, bool enable)
	{
		if (colliderItemList.Count == 0)
		{
			return;
		}
		for (int i = 0; i < colliderItemList.Count; ++i)
		{
			if (colliderItemList[i].m_type == type)
			{
				colliderItemList[i].gameObject.SetActive(enable);
			}
		}

	}
	
	void Update()
	{
		DelayResetInactiveCollider();
	}

	private void DelayResetInactiveCollider()
	{
		if (inactiveColliderItemList.Count == 0)
		{
			return;
		}
		for (int i = 0; i < inactiveColliderItemList.Count; ++i)
		{
			// Time.time minus the stored m_inactiveTime gives the seconds since the trigger went
			// inactive. After two seconds the trigger is shown again in its initial pose and
			// removed from the list.
			if (Time.time - inactiveColliderItemList[i].m_inactiveTime > 2f)
			{
				inactiveColliderItemList[i].gameObject.SetActive(true);
				inactiveColliderItemList[i].gameObject.transform.position = inactiveColliderItemList[i].m_initPos;
				inactiveColliderItemList[i].gameObject.transform.rotation = inactiveColliderItemList[i].m_initRot;
				inactiveColliderItemList.RemoveAt(i);
			}
		}
	}
}
