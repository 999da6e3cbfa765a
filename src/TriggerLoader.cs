/*
 * In Story mode, instantiates the trigger prefab indexed by the current stage, and does nothing if
 * that index is out of range or empty.
 */
using UnityEngine;

public class TriggerLoader : MonoBehaviour {
	
	public GameObject[] m_trigger;
	
	void Start () {
		if (SRConfig.getInstance().CurPlayMode == Common.PlayMode.Story) {
			int curStage = SRConfig.getInstance().CurStage;
			if (curStage < m_trigger.Length && m_trigger[curStage] != null) {
				Instantiate(m_trigger[curStage]);
			}
		}
	}
}
