/*
 * Draws a red debug overlay on each GUI pass. It lists build and account details taken from
 * several singletons, a revision string read once in Start, and a fixed set of integer flags.
 * Start loads the revision text asset and sets two of the flags to 1. OnGUI only reads these
 * fields and the singletons, so it shows whatever those singletons hold on each pass.
 */
using System;

using UnityEngine;

public class DebugInfoHud : MonoBehaviour
{
    /// <summary>
    /// These flags are printed as 0 or 1, and only the two set in Start are ever non-zero in this
    /// class.
    /// </summary>
    int SRMOBILE_DEBUG = 0;
    int ChinaTelecom = 0;
    int ChinaMobile = 0;
    int ChinaUnicomIn = 0;
    int ChinaUnicomOut = 0;
    int ChinaEGameIn = 0;
    int ChinaEGameOut = 0;
    int ChinaCMGameIn = 0;
    int ChinaCMGameOut = 0;
    int XiaoMi = 0;
    int ALiTV = 0;

    string version = string.Empty;

    void Start() 
    {
        TextAsset versionText = Resources.Load("Revision", typeof(TextAsset)) as TextAsset;

        if (versionText != null)
        {
            version = versionText.text;
            if (version != string.Empty)
            {
                // Only the first line is kept: "1234\r\nextra" is cut to "1234\r" at the newline,
                // then TrimEnd drops the carriage return, giving "1234".
                int idx = (int)version.IndexOf("\n");

                if (idx != -1) // read first line only
                {
                    version = version.Substring(0, idx).TrimEnd('\r');
                }
            }
        }

        ChinaUnicomOut = 1;
        ChinaEGameOut = 1;
    }

    void OnGUI()
    {
		// A new style is built on every OnGUI call, and Unity may make several such calls per
		// frame.
		GUIStyle tGUIStyle	= new GUIStyle();
		
		tGUIStyle.normal.textColor	= Color.red;

		tGUIStyle.fontSize	= 20;

        GUILayout.Label("Ver : " + SingletonMonoBehaviour<SRMobile>.Singleton.Version, tGUIStyle);
        GUILayout.Label("AgentId : " + SingletonMonoBehaviour<SRMobile>.Singleton.m_agentID, tGUIStyle);
        GUILayout.Label("SVN : " + version, tGUIStyle);
        GUILayout.Label("IsAutoTest = " + SingletonMonoBehaviour<DebugConfig>.Singleton.IsEnableAutoTest(), tGUIStyle);
        GUILayout.Label("LastPayDate = " + SingletonClass<PlayerData2>.Singleton.PayMoney.LastPayDate.Date.ToString("yyyyMMdd"),tGUIStyle);
        GUILayout.Label("Quota = " + SingletonClass<PlayerData2>.Singleton.PayMoney.RemainQuota, tGUIStyle);

        GUILayout.Label("DEF_SRMOBILE_DEBUG = " + SRMOBILE_DEBUG, tGUIStyle);
        GUILayout.Label("USE_ChinaTelecom : " + ChinaTelecom, tGUIStyle);
        GUILayout.Label("USE_ChinaMobile : " + ChinaMobile, tGUIStyle);
        GUILayout.Label("USE_ChinaUnicomIn : " + ChinaUnicomIn, tGUIStyle);
        GUILayout.Label("USE_ChinaUnicomOut : " + ChinaUnicomOut, tGUIStyle);
        GUILayout.Label("USE_ChinaEGameIn : " + ChinaEGameIn, tGUIStyle);
        GUILayout.Label("USE_ChinaEGameOut : " + ChinaEGameOut, tGUIStyle);
        GUILayout.Label("USE_ChinaCMGameIn : " + ChinaCMGameIn, tGUIStyle);
        GUILayout.Label("USE_ChinaCMGameOut : " + ChinaCMGameOut, tGUIStyle);
        GUILayout.Label("USE_XiaoMi : " + XiaoMi, tGUIStyle);
        GUILayout.Label("USE_ALiTV : " + ALiTV, tGUIStyle);

    }
}
