/*
 * Registers the trigger with the shared trigger manager, then on a qualifying collision during a
 * race hides itself and applies an effect chosen by its type. Start caches the event and input
 * managers from the race core and records the starting position and rotation. Entry only counts
 * while the race core is in its run state and the other collider is on one of two named layers.
 * Money adds a per-stage reward, Boost either starts a boost or adds one to the stock, and
 * NoviceGuide advances the in-game tutorial.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColliderTrigger : MonoBehaviour {
	public ColliderTriggerManager.Type m_type;

	EventMgr m_eventMgr;
	InputMgr m_inputMgr;

	public bool		m_once = true;
	public bool		m_delayReset = true;

	public Vector3	m_initPos;
	public Quaternion m_initRot;

	public float	m_inactiveTime;

	void Awake()
	{
		// The Contains check keeps this trigger from being listed twice in the manager's list.
		if(SingletonMonoBehaviour< ColliderTriggerManager>.Singleton.colliderItemList.Contains(this) == false)
		{
			SingletonMonoBehaviour<ColliderTriggerManager>.Singleton.colliderItemList.Add(this);
		}
	}

	void Start () 
	{
		m_eventMgr = SingletonMonoBehaviour<RaceCore>.GetSingleton().GetComponent<EventMgr>();
		m_inputMgr = SingletonMonoBehaviour<RaceCore>.Singleton.GetComponent<InputMgr>();

		// The pose at Start is kept in public fields, so other code can read where the trigger
		// began.
		m_initPos = transform.position;
		m_initRot = transform.rotation;
	}

	void OnTriggerEnter(Collider enter) {
		if(!SingletonMonoBehaviour<RaceCore>.Singleton.IsInRunState())
			return;

		// Colliders on any other layer return here, before any state changes.
		if(enter.gameObject.layer != LayerMask.NameToLayer("ColliderForSceneCollider")
			&& enter.gameObject.layer != LayerMask.NameToLayer("ColliderForStreetCar"))
			return;

		// With m_once the trigger is hidden and m_delayReset is cleared; with both flags false it
		// stays active and fires on every entry.
		if(m_once)
		{

			gameObject.SetActive(false);
			m_delayReset = false;
		}
		else if(m_delayReset)
		{
			// The hide time is stored along with the entry in the manager's inactive list.
			m_inactiveTime = Time.time;
			SingletonMonoBehaviour<ColliderTriggerManager>.Singleton.inactiveColliderItemList.Add(this);
			gameObject.SetActive(false);
		}


		switch(m_type)
		{
		case ColliderTriggerManager.Type.Money:
			// The reward stays 1 when no stage name matches the current scene; otherwise the first
			// match's rewardMoney is used.
			int reward = 1;
			List<StageSceneConfig.StageSceneInfo> sceneIfoList=SingletonClass<GameConfig>.Singleton.StageScene.m_info;
			string curSceneTag=SingletonClass<StageData>.Singleton.CurScene.m_name;
			for(int i=0;i<sceneIfoList.Count;i++)//軌道判斷
			{
				if(curSceneTag == sceneIfoList[i].m_stage_name)
				{
					reward=sceneIfoList[i].rewardMoney;
					break;
				}
			}

			SingletonClass<PlayerRunTimeData>.Singleton.TotalInGameMoneyReward += reward;

			// Sound
			SingletonMonoBehaviour<RaceCore>.Singleton.Sound.play("GetReward");
			// UI
			UIProxy.Inst.HUD_TweenCumulativeReward(reward);
			UIProxy.Inst.HUD_ShowCumulativeRewardFlowTip(reward);


			break;

		case ColliderTriggerManager.Type.Boost:
			// Zero is passed as the first argument here; with an MP expense of 20, goBoostStart
			// receives 100 / 20 = 5.
			if(PhysicsInterface.getBoostUIState(0) == 2) // Ready
			{
				// MP 開始遞減
				m_eventMgr.goBoostStart(0, 100.0f / PhysicsInterface.getBoostMPExpense(0));
				// Enforce Boost
				m_inputMgr.EnforcedBoost();
			}
			else
			{
				// When boost is not ready, the pickup adds one to the stored boost count and
				// refreshes the HUD counter.
				SingletonClass<PlayerData2>.Singleton.Item.BoostCount += 1;/*暫解*/
				// Sound
				SingletonMonoBehaviour<RaceCore>.Singleton.Sound.play("GetReward");
				// UI
				UIProxy.Inst.HUD_SetBoostNum(SingletonClass<PlayerData2>.Singleton.Item.BoostCount);/*暫解*/
				UIProxy.Inst.HUD_ShowReloadBoost(true);
			}
			
			// The combo counts up in Bump stages whichever boost branch ran.
			if(SingletonClass<StageData>.Singleton.m_endCondition == StoryMode.EndCheckType.Bump)
			{
				SingletonClass<RaceData>.Singleton.BumpCombo += 1;
			}
			break;

		case ColliderTriggerManager.Type.NoviceGuide:
			SingletonMonoBehaviour<Novice_Ingame>.Singleton.MoveIngameNoviceGuide(true);
			break;
		}

	}
}
