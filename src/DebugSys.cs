using UnityEngine;

public class DebugSys : MonoBehaviour {
    private string  s_VersionNumber = "noversion";
	static private string s_strDebug = "DebugText";
	private TextMesh m_DebugMesh;
	private GameObject m_DebugObj;
	void Start () {
#if UNITY_DEBUG
		m_DebugObj = GameObject.Find(s_strDebug);
		if( m_DebugObj )
		{	m_DebugMesh = m_DebugObj.GetComponent<TextMesh>();
		}
#endif
	}
	
    public static void resetString()
    {
#if UNITY_DEBUG
			s_strDebug = "";
#endif
    }


      public static void addDebugString(string str)
    {
#if UNITY_DEBUG
        s_strDebug += str;
#endif
    }
    public void setMeshPosition(float x, float y, float z)
    {
#if UNITY_DEBUG
        if( m_DebugMesh )
		{	m_DebugObj.transform.position = new Vector3(x, y, z);
		}
#endif
    }

}
