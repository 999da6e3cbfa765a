using UnityEngine;

/// <summary>
/// Logs its lifecycle and tracks an init flag cleared on quit.
/// </summary>
public class SelectScene : MonoBehaviour {
	bool m_bInit;
	// Use this for initialization
	void Start () {
		Common.sysPrint("SelectScene Start");
		m_bInit = true;
	}
	
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnDestroy()
	{
		Common.sysPrint("SelectScene OnDestroy" );
	}
	
	void OnApplicationQuit(){
		Common.sysPrint("SelectScene OnApplicationQuit");
		
		release();
	}
	
	void release(){
		// The flag is cleared only once, however often this is called.
		if(m_bInit){
			m_bInit = false;
		}
	}
	
}
