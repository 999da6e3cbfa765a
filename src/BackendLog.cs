/*
 * Builds one backend log record as a JSONObject. Date and hour come from UTC shifted eight hours
 * ahead, device fields from the first letter of SystemInfo.operatingSystem, and versions and
 * country from static fields that callers set beforehand. For the UserSession type it also adds
 * identity and third-party fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



using P31RestKit;

using P31RestKit; 

public class BackendLog {
	
	public static string userAPPVer;
	public static string userPublishVer;
	public static string userCountry = null;
	
	public static JSONObject logDataFormat(string type, Dictionary<string, string> logDataDictionary = null)
	{
		var json = new JSONObject(JSONObject.Type.OBJECT);
		
		var utcNow = DateTime.UtcNow;
		var createDate = utcNow.AddHours(8).ToString("yyyyMMdd");
			
		var createHour = utcNow.AddHours(8).ToString("HH");
		
		string userMAC = null;
		string userIDFV = null;
		string userDEV = null;
		string userSYSVer = null;
		string androidVer = null;
		
		// Seconds since 1970 are taken from unshifted UTC, unlike the date and hour above.
		var dataTime =  Convert.ToInt32(utcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
		
		if(SystemInfo.operatingSystem.Length > 0)
		{
			// Only the first letters W, A and i set device fields; any other system leaves them
			// null.
			switch(SystemInfo.operatingSystem.Substring(0, 1))
			{
				case "W":
					userMAC = SystemInfo.deviceUniqueIdentifier;
					userDEV = SystemInfo.operatingSystem;
					userSYSVer = "F_"+userDEV;
				break;
				case "A":
					userMAC = SystemInfo.deviceUniqueIdentifier;
					userDEV = SystemInfo.deviceModel;
				
					using (var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
						var ArkAndroid = actClass.GetStatic<AndroidJavaObject>("currentActivity");
						androidVer = ArkAndroid.Call<string>("getVersion");
					}
				
					userSYSVer = "A_"+androidVer;
				break;
				case "i":
					
					// An operatingSystem of "iPhone OS" followed by a version keeps just the
					// version, so UserSYSVer becomes "I_" plus that version.
					androidVer = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
				
					userSYSVer = "I_"+androidVer;
				
					userMAC = SystemInfo.deviceUniqueIdentifier;
					
					// UserIDFV is filled only when that version string starts with 7.
					if(androidVer.Substring(0, 1) == "7")
					{
						userIDFV = SystemInfo.deviceUniqueIdentifier;
					}
					
					userDEV = SystemInfo.deviceModel;
					break;
			}
		}
		
		json.AddField("CreateDate", createDate);
		json.AddField("CreateTime", dataTime);
		
		json.AddField("Date", createDate);
		json.AddField("Hour", createHour);
		
		json.AddField("UserCountry", userCountry);
		
		json.AddField("UserDEV", userDEV);
		json.AddField("UserSYSVer", userSYSVer);
		json.AddField("UserAPPVer", userAPPVer);
		
		json.AddField("UserPublishVer", userPublishVer);
		
		json.AddField("DateTime", dataTime);
		
		switch(type)
		{
			case "UserSession":
				// Runs once per install: GetInt gives 0 until the flag is set to 1 below, so only
				// the first UserSession record gets the stored creation date and time.
				if(PlayerPrefs.GetInt("ArkFirstCreate") == 0)
				{
					json.AddField("CreateDate", PlayerPrefs.GetString("ArkBackendLogCreateDate"));
					json.AddField("CreateTime", PlayerPrefs.GetInt("ArkBackendLogCreateTime"));
					
					PlayerPrefs.SetInt("ArkFirstCreate", 1);
				}
				
				json.AddField("UserMAC", userMAC);
				json.AddField("UserIDFV", userIDFV);
				
				// A non-null dictionary must contain from_id and from_type, or its indexer throws
				// KeyNotFoundException.
				json.AddField("ThirdPartyID", logDataDictionary != null ? logDataDictionary["from_id"] : null);
				json.AddField("ThirdPartyName", logDataDictionary != null ? logDataDictionary["from_type"] : null);
				json.AddField("Type", 1);
				if(logDataDictionary != null){
					// Android and iOS get the same placeholder birth date and sex; other from_type
					// values add neither field.
					switch(logDataDictionary["from_type"]){
					case "Android":
						json.AddField("BitrhDate", "00000000");
						json.AddField("Sex", 0);
						break;
					case "iOS":
						json.AddField("BitrhDate", "00000000");
						json.AddField("Sex", 0);
						break;
					}
				}
				break;
		}
		return json;
	}
	
}
