// The game's offline log service (missing from src), written from SRMGameClient, GameMgr and
// PayService. It wraps ArkOffLogStorage: play sessions (UserSessionOff) and real-money purchases
// (GameConsumeOff) are kept in the store and sent one by one to the game server's backend_log,
// each deleted once the server has taken it.
using System.Collections;
using System.Collections.Generic;

public class LogService : SingletonMonoBehaviour<LogService>
{
	public ArkOffLogStorage LogStorage { get; private set; }

	private bool m_delivering;

	protected override void Awake()
	{
		base.Awake();
		LogStorage = new ArkOffLogStorage(ArkOffLogStorage.CurrencyName.CNY, string.Empty, 100);
	}

	/// <summary>
	/// Adds the time played since the last call to today's session and writes the store.
	/// </summary>
	public void SaveToLogFile()
	{
		LogStorage.changeArkID(ArkId);
		LogStorage.dataModify(ArkOffLogStorage.ModifyMode.SaveToFile);
	}

	/// <summary>
	/// Keeps a purchase: the log PayService built for it and the SDK's result.
	/// </summary>
	public void GameConsumeOff(JSONObject logData, JSONObject result)
	{
		LogStorage.changeArkID(ArkId);
		LogStorage.newLog(ArkOffLogStorage.Collection.GameConsumeOff, logData, result);
		PreviewLabs.PlayerPrefs.Flush();
	}

	/// <summary>
	/// The game's fields for the session log sent with the login (auth).
	/// </summary>
	public JSONObject GetUserSessionData()
	{
		JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
		data.AddField("UserAutoID", ArkId);
		data.AddField("UserPublishVer", SingletonMonoBehaviour<SRMobile>.Singleton.Version);
		data.AddField("Channel", SingletonMonoBehaviour<SRMobile>.Singleton.m_agentID);
		return data;
	}

	/// <summary>
	/// Sends the stored logs, oldest first; stops at the first one the server does not take.
	/// </summary>
	public void DeliverLog()
	{
		if (!m_delivering)
		{
			StartCoroutine(Deliver());
		}
	}

	private IEnumerator Deliver()
	{
		m_delivering = true;
		ArkOffLogStorage.Collection[] collections = { ArkOffLogStorage.Collection.UserSessionOff, ArkOffLogStorage.Collection.GameConsumeOff };
		foreach (ArkOffLogStorage.Collection collection in collections)
		{
			List<JSONObject> logs = LogStorage.loadLog(collection);
			while (logs.Count > 0)
			{
				// A log kept before the first login has no id yet.
				if (logs[0].GetField("UserAutoID") == null || string.IsNullOrEmpty(logs[0].GetField("UserAutoID").str))
				{
					logs[0].SetField("UserAutoID", new JSONObject() { type = JSONObject.Type.STRING, str = ArkId });
				}
				int status = -1;
				bool answered = false;
				yield return StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.Client.doBackendLog(
					delegate(string ark_type, int ark_status, JSONObject ark_data, string serialNum, string errorMsg)
					{
						status = errorMsg == null ? ark_status : -1;
						answered = true;
					}, collection.ToString(), logs[0]));
				if (!answered || status != 0)
				{
					m_delivering = false;
					yield break;
				}
				LogStorage.dataModify(ArkOffLogStorage.ModifyMode.DeleteOne, collection);
				logs = LogStorage.loadLog(collection);
			}
		}
		PreviewLabs.PlayerPrefs.Flush();
		m_delivering = false;
	}

	private string ArkId
	{
		get
		{
			SRMGameClient client = SingletonMonoBehaviour<SRMGameClient>.Singleton;
			return client != null && client.ArkId != null ? client.ArkId : string.Empty;
		}
	}
}
