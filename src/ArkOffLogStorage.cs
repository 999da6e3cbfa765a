/*
 * Keeps offline logs in PreviewLabs PlayerPrefs, one entry per Collection name, each holding a
 * List<JSONObject> that is binary-serialized and Base64-encoded. A SaveToFile call to dataModify
 * drives recordUserSession. That method loads the session list, updates or creates today's entry
 * and adds play time and game counters. It then trims old days to dataLimit and writes the list
 * back before PlayerPrefs is flushed. newLog builds one purchase record and appends it, and
 * loadLog is the shared decoder for every read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;

using PreviewLabs;

using P31RestKit;

using P31RestKit; 

using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class ArkOffLogStorage  {

	public enum CurrencyName
	{
		TWD,
		CNY,
		USD,
		JPY
	}

	public enum Distributor
	{
		ChinaTelecom = 'A',
		ChinaMobile = 'B',
		ChinaUnicom = 'C',

		XiaoMi = 'D',
		ALiTV = 'E',
		EGame = 'F',
		CMGame = 'G',
		EGameTV = 'H',

		AliPay = 'I',

		Uucun = 'J'
		
	}
	
	public enum Collection
	{
		None,
		UserSessionOff,
		GameConsumeOff
	}
	
	public enum ModifyMode
	{
		SaveToFile,
		DeleteOne,
		DeleteAllofCollection,
		DeleteAll
	}
	
	/// <summary>
	/// Time.time at the previous save; starting at zero makes the first save count every second
	/// since the game started.
	/// </summary>
	private int recordsTime;
	/// <summary>
	/// Maximum number of daily session entries kept; zero disables trimming.
	/// </summary>
	private int dataLimit; 
	private string arkID = string.Empty;
	private string currencyName = string.Empty;
	/// <summary>
	/// Set after the first save so later saves from the same instance add time but not another play
	/// count.
	/// </summary>
	private bool recorded;
	
	public ArkOffLogStorage(CurrencyName currencyName, string arkID, int dataLimit = 0)
	{
		this.arkID = arkID;
		this.currencyName = currencyName.ToString();
		this.dataLimit = dataLimit;
	}
	
	private JSONObject newUserSession(string date)
	{
		var sessionData = new JSONObject(JSONObject.Type.OBJECT);
		sessionData.AddField("UserAutoID", arkID);
		sessionData.AddField("PlayDate", date);
		sessionData.AddField("Counts", 1);
		
		return sessionData;
	}
	
	private void recordUserSession(JSONObject overrideLog, JSONObject accumulativeLog)
	{
		var userSessions = loadLog(Collection.UserSessionOff);
		var hasAutoID = true;
		var utcNow = DateTime.UtcNow;
		var utcNow_8 = utcNow.AddHours(8);
		// The day key is the UTC clock shifted eight hours ahead as yyyyMMdd, so it matches
		// PlayDate as a string and sorts as an int.
		var date = utcNow_8.ToString("yyyyMMdd");
		JSONObject session;
		
		// Orders days oldest first so index 0 is the entry the dataLimit trim removes.
		userSessions.Sort((x, y)=>int.Parse(x.GetField("PlayDate").str).CompareTo(int.Parse(y.GetField("PlayDate").str)));
		
		var sessionNum = userSessions.FindIndex(param => string.Compare(param["PlayDate"].str, date) == 0);
		
		if(userSessions.Count != 0 && sessionNum != -1)
		{
			session = userSessions[sessionNum];
			
			if(!recorded)
				session.SetField("Counts", new JSONObject((float)((int)session["Counts"].n+1)));
		}
		else
		{
			session = newUserSession(date);
			hasAutoID = false;
		}
		
		var beforeTime = 0;
		
		if(session.HasField("TotalTime"))
			beforeTime = (int)session["TotalTime"].n;
		
		var thisTime = (int)UnityEngine.Time.time;
		
		// Adds the seconds since the last save to the stored total: with TotalTime 300,
		// recordsTime 40 and Time.time 100, the total becomes 360 and recordsTime becomes 100.
		session.SetField("TotalTime", new JSONObject((float)(thisTime-recordsTime+beforeTime)));
		recordsTime = thisTime;
		
		session.SetField("GameData", mergeGameData(session["GameData"], overrideLog, accumulativeLog));
		
		if(hasAutoID) userSessions[sessionNum]= session;
		else userSessions.Add(session);
		
		// Trims only when a new day was appended; with dataLimit 3 and a fourth day added, the day
		// at index 0 is dropped.
		if(!hasAutoID && userSessions.Count > dataLimit && dataLimit != 0)
			userSessions.RemoveAt(0);
		
		recorded = true;
		
		mergeLogToPlayerPrefs(Collection.UserSessionOff, null, userSessions);
	}

	/// <summary>
	/// Counters in accumulativeLog are added as integers to the stored ones, with a missing stored
	/// key counting as 0: stored 3 plus incoming 2 gives 5. overrideLog is merged in afterwards
	/// with JSONObject.Merge. A null gameData, as on a new day, starts as an empty object.
	/// </summary>
	private JSONObject mergeGameData(JSONObject gameData, JSONObject overrideLog, JSONObject accumulativeLog)
	{
		if(gameData == null)
			gameData = new JSONObject(JSONObject.Type.OBJECT);
		
		if(accumulativeLog != null)
			foreach(var key in accumulativeLog.keys)
		    {
				var count = 0;
				
				if(gameData[key] != null)
					count = (int)gameData[key].n;
				
				gameData.SetField(key, new JSONObject((float)(count+(int)accumulativeLog[key].n)));
			}
		
		if(overrideLog != null)
			gameData.Merge(overrideLog);
		
		return gameData;
	}
	
	/// <summary>
	/// For GameConsumeOff a given resultList replaces the stored list; otherwise resultLog is
	/// appended to the loaded list. UserSessionOff always stores resultList, under the same
	/// enum-name key that loadLog reads.
	/// </summary>
	private void mergeLogToPlayerPrefs(Collection type, JSONObject resultLog = null, List<JSONObject> resultList = null)
	{
		var binFormatter = new BinaryFormatter();
		var json = new List<JSONObject>();
		
		switch(type)
		{
			case Collection.GameConsumeOff:
				if(resultList != null)
					json = resultList;
				else
				{
					json = loadLog(type);
					json.Add(resultLog);
				}
			break;
			case Collection.UserSessionOff:
				json = resultList;
			break;
		}
		
		using(var mStream = new MemoryStream())
		{  
			binFormatter.Serialize(mStream, json);
			PlayerPrefs.SetString(type.ToString(), Convert.ToBase64String(mStream.GetBuffer())); 
		}
	}
	
	/// <summary>
	/// SaveToFile records the session and then flushes PlayerPrefs; the delete modes change stored
	/// data without flushing.
	/// </summary>
	public void dataModify(ArkOffLogStorage.ModifyMode type, Collection cType = 0, JSONObject overrideLog = null, JSONObject accumulativeLog = null)
	{
		switch(type)
		{
			case ModifyMode.SaveToFile:
				recordUserSession(overrideLog, accumulativeLog);
				PlayerPrefs.Flush();
			break;
			
			case ModifyMode.DeleteOne:
				if(cType == Collection.None)
					return;
				
				var json = loadLog(cType);
				// Drops the entry at index 0; the stored list must be non-empty, as RemoveAt(0)
				// throws otherwise.
				json.RemoveAt(0);
				
				mergeLogToPlayerPrefs(cType, null, json);
			break;
			
			case ModifyMode.DeleteAllofCollection:
				PlayerPrefs.DeleteKey(cType.ToString());
			break;
			
			case ModifyMode.DeleteAll:
			
				foreach(Collection type_enum in Enum.GetValues(typeof(Collection)))
			    {
					if(type_enum == Collection.None)
						continue;
					
					PlayerPrefs.DeleteKey(type_enum.ToString());
				}
			
			break;
		}
	}
	
	public void changeArkID(string arkID)
	{
		this.arkID = arkID;
	}
	
	/// <summary>
	/// Stamps the record with the shifted date, seconds since 1970 on that shifted clock and the
	/// current arkID. Only GameConsumeOff adds more fields, and it needs a non-null result carrying
	/// ThirdParty.
	/// </summary>
	public void newLog(Collection type, JSONObject logInput, JSONObject result = null)
	{
		var binFormatter = new BinaryFormatter();
		
		var utcNow = DateTime.UtcNow;
		
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		
		json.AddField("CreateDate", utcNow.AddHours(8).ToString("yyyyMMdd"));
		json.AddField("CreateTime", Convert.ToInt32(utcNow.AddHours(8).Subtract(new DateTime(1970, 1, 1)).TotalSeconds));
		
		json.AddField("UserAutoID", arkID);
		
		switch(type)
		{
			case Collection.GameConsumeOff:
				json.AddField("CurrencyName", currencyName);
			
				// OrderID comes from TradeID for ChinaMobile, from request_id inside
				// ThirdPartyParam for AppStore and GooglePlay, and from RequestID otherwise.
				switch(result["ThirdParty"].str)
				{
					case "ChinaMobile":
						json.AddField("OrderID", result["TradeID"]);
					break;
				
					case "AppStore":
						var appStore = logInput["ThirdPartyParam"];
						json.AddField("OrderID", appStore["request_id"]);
					break;

					case "GooglePlay":
						var googlePlay = logInput["ThirdPartyParam"];
						json.AddField("OrderID", googlePlay["request_id"]);
					break;
				
					default:
						json.AddField("OrderID", result["RequestID"]);
					break;
				}
				
				var distributor = string.Empty;
				
				// Matches ThirdParty against the Distributor names and keeps the member's char:
				// "XiaoMi" gives "D", while a name with no member, such as "AppStore", becomes
				// "Other".
				foreach(Distributor dis in Enum.GetValues(typeof(Distributor)))
				{
					if(string.Compare(dis.ToString(), result["ThirdParty"].str) == 0)
					{
						distributor = ((char)dis).ToString();
						break;
					}
				}
				
				if(string.IsNullOrEmpty(distributor))
					distributor = "Other";
				
				json.AddField("Distributor", distributor);
				
				// AppStore and GooglePlay inputs hold the record fields under "log"; for other
				// stores the whole input is merged.
				if(result["ThirdParty"].str != "AppStore" && result["ThirdParty"].str != "GooglePlay")
					json.Merge(logInput);
				else
					json.Merge(logInput.GetField("log"));
			break;

		}
		
		mergeLogToPlayerPrefs(type, json);
	}
	
	/// <summary>
	/// Returns an empty list when the key is missing or empty, so callers can Add and FindIndex
	/// without null checks.
	/// </summary>
	public List<JSONObject> loadLog(Collection type)
	{
		var json = new List<JSONObject>();
		
		var playerPrefsLogData = PlayerPrefs.GetString(type.ToString());
		
		if(!string.IsNullOrEmpty(playerPrefsLogData))
		{
			var binFormatter = new BinaryFormatter();
			
		    using(var mStream = new MemoryStream(Convert.FromBase64String(playerPrefsLogData)))
		    {
		        json = (List<JSONObject>)binFormatter.Deserialize(mStream);
		    }
		}
		else
			json = new List<JSONObject>();
		
		return json;
	}
}
