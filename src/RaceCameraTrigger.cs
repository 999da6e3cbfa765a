/*
 * When an object with AIKDTrigger entries enters, each entry for the current lap with valid IDs
 * updates AI keep-distance settings, and optionally behavior speed.
 */
using UnityEngine;

public class RaceCameraTrigger : MonoBehaviour {
	
	void OnTriggerEnter (Collider enter) {
		AIKDTrigger trigger = enter.gameObject.GetComponent<AIKDTrigger>();

        float scale = 1.0f;
        if (SingletonMonoBehaviour<AIDegreeTrigger>.Singleton != null)
        {
            scale = SingletonMonoBehaviour<AIDegreeTrigger>.Singleton.m_scale;
        }

		if(trigger != null)
		{
			foreach (AIKDTrigger.KDData data in trigger.m_KDPara) {
				
				// Skips entries whose IDs fall outside the stage's object count.
				if(data.selfID >= SingletonClass<StageData>.Singleton.m_totalObjNum || data.targetID >= SingletonClass<StageData>.Singleton.m_totalObjNum)
					continue;
				
				if (data.lap == SingletonClass<RaceData>.Singleton.m_curLap) {
					
					// Speeds are multiplied by 0.278 and by AIDegreeTrigger's scale, which is 1 if
					// there is none; for example, maxSpeed 100 at scale 1 becomes 27.8.
					AIInterface.changeAIKeepDistance (data.selfID, data.targetID, data.dis, data.maxSpeed * 0.278f * scale, data.minSpeed * 0.278f * scale);
					
					if(data.hasSetVehicleSpeed){
                        AIInterface.setBehaviorSpeed(data.selfID, data.minSpeed * 0.278f * scale, data.maxSpeed * 0.278f * scale, data.minSpeed * 0.278f * scale);
					}
					
				}
			}
		}
	}
}
