using UnityEngine;

public class SoundMgr : MonoBehaviour {
	static GameObject m_mgrObj;
	static AudioClip m_curBGMAudio;
	static AudioSource m_curBGMSource;
	static bool _initBGM = true;
	// Use this for initialization
	void Start () {
		// The static flag makes only the first Start build the persistent sound object, so later
		// scene loads reuse it.
		if(_initBGM){
			_initBGM = false;
			m_mgrObj = new GameObject("soundObj");
			DontDestroyOnLoad(m_mgrObj);
			// for bgm
			m_curBGMSource = m_mgrObj.AddComponent<AudioSource>();
			// The clip is assigned but not played here.
			m_curBGMSource.clip = SingletonMonoBehaviour<SoundDB>.Instance.GetSound("BGM_Boss01");
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnDestroy(){
	}
	
	void OnApplicationQuit(){
	}
}
