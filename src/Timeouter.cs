// The game's time limit for a server request (missing from src), written from SnycPlayerData:
// start() runs host's coroutine coroutineName with a wrapped callback and waits until that
// callback comes (done) or the seconds run out. A late callback is still passed on, so the
// caller's handler sees it after its own timeout flag is set. With info set, a timeout is logged.
using System.Collections;
using UnityEngine;

public class Timeouter
{
	public bool done;

	private MonoBehaviour m_host;
	private string m_coroutineName;
	private ArkClient.DataHandler m_callback;
	private int m_seconds;
	private bool m_info;

	public Timeouter(MonoBehaviour host, string coroutineName, ArkClient.DataHandler callback, int seconds, bool info = false)
	{
		m_host = host;
		m_coroutineName = coroutineName;
		m_callback = callback;
		m_seconds = seconds;
		m_info = info;
	}

	public IEnumerator start()
	{
		done = false;
		float startTime = Time.realtimeSinceStartup;
		m_host.StartCoroutine(m_coroutineName, (ArkClient.DataHandler)Callback);
		while (!done && Time.realtimeSinceStartup - startTime < m_seconds)
		{
			yield return null;
		}
		if (!done && m_info)
		{
			Debuger.LogWarning(m_coroutineName + " timed out after " + m_seconds + " s");
		}
	}

	private void Callback(string ark_type, int ark_status, JSONObject ark_data, string serialNum, string errorMsg)
	{
		done = true;
		m_callback(ark_type, ark_status, ark_data, serialNum, errorMsg);
	}
}
