// The game's analytics upload driver (missing from src), written from GameMgr.Initial, which adds
// it to the kept boot object. Each time the server client gets connected it adds a
// BackendUploader, starts one upload pass, and removes the uploader once CanBeRemoved says the
// pass is over (the uploader keeps per-pass state, so a pass needs a fresh one).
using UnityEngine;

public class BackendManager : MonoBehaviour
{
	/// <summary>
	/// The newest race records sent per pass.
	/// </summary>
	public int m_maxGameEventCase = 20;

	private BackendUploader m_uploader;
	private bool m_wasConnected;

	void Update()
	{
		SRMGameClient client = SingletonMonoBehaviour<SRMGameClient>.Singleton;
		bool connected = client != null && client.m_clientState == SRMGameClient.ClientState.CONNECT;
		if (m_uploader == null)
		{
			if (connected && !m_wasConnected)
			{
				m_uploader = gameObject.AddComponent<BackendUploader>();
				m_uploader.SetMaxGameEventCase(m_maxGameEventCase);
				m_uploader.Upload();
			}
		}
		else if (m_uploader.CanBeRemoved())
		{
			Destroy(m_uploader);
			m_uploader = null;
		}
		m_wasConnected = connected;
	}
}
