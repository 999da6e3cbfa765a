/*
 * Wraps the HTTP exchange with a game backend in Unity coroutines. Each public do* method checks
 * client state, builds a JSON body, Base64-encodes it, usually signs it with HMAC-SHA1, posts it
 * through WWW and hands the decoded reply to a callback. Order matters. getKey stores the key that
 * signs register, login, member, auth, refresh and backend-log requests. doAuth then stores
 * ark_id, ark_token, ark_key and refresh_token, which command, upload, download and purchase calls
 * need, and doRefresh replaces the token and key. Command-style calls keep up to twenty sent
 * requests keyed by serial number so reloadCommand can return one for a resend, and most requests
 * can optionally be recorded so a late reply can be dropped.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Collections;

public class ArkClient
{
	/// <summary>
	/// Holds an optional port per endpoint. Each request uses its own port when set, else
	/// DefaultPort, else no port. With Login "9001" the login URL is gameURL + ":9001/login/", and
	/// with every port null it is gameURL + "/login/". doUploadBinary and doDownloadBinary read the
	/// Command port, while doInitVerify, doVerifyPurchase and doTestGift never add a port.
	/// </summary>
	public class PortList
	{
		public string GetKey { get; set; }
		public string Register { get; set; }
		public string Login { get; set; }
		public string Member { get; set; }
		public string Auth { get; set; }
		public string Refresh { get; set; }
		public string Command { get; set; }
		public string UploadBinary { get; set; }
		public string DownloadBinary { get; set; }
		public string Upload { get; set; }
		public string Download { get; set; }
		public string Backend { get; set; }
		public string CheckPurchase { get; set; }
		/// <summary>
		/// Fallback port for every endpoint whose own port is null or empty.
		/// </summary>
		public string DefaultPort { get; set; }

		/// <summary>
		/// Every parameter is optional, so new PortList() leaves all ports null and the client
		/// addresses gameURL without a port.
		/// </summary>
		public PortList(
				string getKey = null,
				string register = null,
				string login = null,
				string member = null,
				string auth = null,
				string refresh = null,
				string command = null,
				string uploadBinary = null,
				string downloadBinary = null,
				string upload = null,
				string download = null,
				string backend = null,
				string checkPurchase = null,
				string defaultPort = null)
		{
			GetKey = getKey;
			Register = register;
			Login = login;
			Member = member;
			Auth = auth;
			Refresh = refresh;
			Command = command;
			UploadBinary = uploadBinary;
			DownloadBinary = downloadBinary;
			Upload = upload;
			Download = download;
			Backend = backend;
			CheckPurchase = checkPurchase;
			DefaultPort = defaultPort;
		}
	}

	/// <summary>
	/// Callback for every request except downloads. ark_status is -1 when validation or transport
	/// failed, -2 when the Base64 reply could not be decoded, and otherwise whatever the server
	/// sent; the purchase-verify calls also use -3. errorMsg is null only when the HTTP exchange
	/// succeeded and the reply decoded.
	/// </summary>
	public delegate void DataHandler(string ark_type, int ark_status, JSONObject ark_data, string serialNum, string errorMsg);
	/// <summary>
	/// Download variant. The byte array is non-null only on doDownload's raw-reply path when the
	/// response is long enough to hold its 48-character header, and it is filled even if the MD5
	/// check then fails.
	/// </summary>
	public delegate void DataHandlerDownload(string ark_type, int ark_status, JSONObject ark_data, string serialNum, string errorMsg, byte[] data);
	/// <summary>
	/// Told whether getKey's HTTP fetch finished without a WWW error; the key text itself is kept
	/// inside the client.
	/// </summary>
	public delegate void DataHandlerGetKey(bool isGetKeySuccessful);
	/// <summary>
	/// Reflects only the last transport result. It becomes CONNECT whenever a request's WWW
	/// finishes without error, even if the server's ark_status is a failure or the reply cannot be
	/// parsed, and DISCONNECT on a WWW error. getKey, doTestGift, doUploadBinary and
	/// doDownloadBinary leave it unchanged.
	/// </summary>
	public enum ConnectState
	{
		CONNECT,
		DISCONNECT
	}

	/// <summary>
	/// portList may be null, in which case an empty PortList is used, so the URL builders can read
	/// its properties without null checks.
	/// </summary>
	public ArkClient(string strURL, bool logMode, bool defaultLogFormat, PortList portList = null)
	{
		if (portList == null)
		{
			this.portList = new PortList();
		}
		else
		{
			this.portList = portList;
		}

		// Drops one trailing slash so the formats that append "/{segment}/" don't produce a double
		// slash. "G/" becomes "G", but "G//" only becomes "G/".
		if (strURL.LastIndexOf("/") == strURL.Length - 1)
		{
			gameURL = strURL.Substring(0, strURL.Length - 1);
		}
		else
		{
			gameURL = strURL;
		}

		backendLogMode = logMode;
		useDefaultLogFormat = defaultLogFormat;

		// Runs on a first run with backend logging on, where PlayerPrefs.GetInt returns 0 for a
		// missing key. It stores a creation date as yyyyMMdd and a creation time in whole seconds
		// since 1970-01-01. Nothing here sets ArkFirstCreate, so while it stays 0 these values are
		// rewritten on every construction.
		if (backendLogMode && PlayerPrefs.GetInt("ArkFirstCreate") == 0)
		{
			DateTime timeNow = DateTime.UtcNow;
			// The date is UTC moved forward eight hours, so it can already be the next day: 20:00
			// UTC yields the following calendar date.
			PlayerPrefs.SetString("ArkBackendLogCreateDate", timeNow.AddHours(8).ToString("yyyyMMdd"));
			// TotalSeconds is a double. Convert.ToInt32 rounds it to the nearest integer and
			// throws OverflowException once the count exceeds Int32.MaxValue.
			PlayerPrefs.SetInt("ArkBackendLogCreateTime", Convert.ToInt32((timeNow - new DateTime(1970, 1, 1)).TotalSeconds));
		}
	}

	public ConnectState CurrentConnectState
	{
		get { return connectState; }
	}

	/// <summary>
	/// Chooses which secret buildAkrSign keys the HMAC with. FirstKey uses key from getKey, and
	/// ArkKey uses ark_key from doAuth or doRefresh.
	/// </summary>
	private enum ArkSignMode
	{
		FirstKey,
		ArkKey
	}

	private bool backendLogMode;
	private bool useDefaultLogFormat;
	private string gameURL;
	/// <summary>
	/// Text returned by getKey. Register, login, member, auth, refresh, backend-log and
	/// purchase-history calls require it to be non-empty, and it is the FirstKey HMAC key.
	/// </summary>
	private string key;
	/// <summary>
	/// Identity sent by doAuth. doLogin fills all three on ark_status 0. doAuth overwrites them
	/// from its arguments, or for a guest sets only type and id from the device.
	/// </summary>
	private string from_type;
	private string from_id;
	private string from_token;
	/// <summary>
	/// Session values from a successful doAuth. doRefresh replaces ark_token, ark_key and
	/// refresh_token but keeps ark_id. Command, upload, download and purchase calls refuse to send
	/// while any value they check is empty.
	/// </summary>
	private string ark_id;
	private string ark_token;
	private string ark_key;
	private string refresh_token;
	/// <summary>
	/// Stays DISCONNECT until the first request completes.
	/// </summary>
	private ConnectState connectState = ConnectState.DISCONNECT;
	private PortList portList = null;

	#region Command Cache

	/// <summary>
	/// Insertion order of cached serial numbers, used for first-in-first-out eviction once 20 are
	/// held. Serials whose cmdDictionary entry was removed on success stay in this list. They still
	/// count toward the 20 until evicted, and evicting them is a no-op Remove.
	/// </summary>
	private List<string> serialNumberList = new List<string>(20);
	/// <summary>
	/// Requests that can be resent, keyed by serial number. The command-style methods add an entry
	/// before sending and remove it when the server answers ark_status 0 for that serial. Failed or
	/// unanswered requests remain available to reloadCommand.
	/// </summary>
	private Dictionary<string, CommandInfo> cmdDictionary = new Dictionary<string, CommandInfo>();

	/// <summary>
	/// Arguments needed to repeat a request. doCommand, doUploadBinary and doDownloadBinary fill
	/// ark_command, binaryData and callBackFunc. doUpload fills fileName, bytes, storeMethod and
	/// callBackFunc, and doDownload fills data_id, storeMethod and callBackFuncDownload. Fields the
	/// originating method does not use stay null.
	/// </summary>
	public class CommandInfo
	{
		public string ark_type;
		public JSONObject ark_command;
		public Dictionary<string, byte[]> binaryData;
		public string fileName;
		public byte[] bytes;
		public string storeMethod;
		public string data_id;
		public DataHandler callBackFunc;
		public DataHandlerDownload callBackFuncDownload;
	}

	#endregion

	#region Based on the accelerating Ark_Backend requirements

	/// <summary>
	/// When true, each request passed to recordRequestContent is stored until its reply arrives.
	/// Keep it unchanged between sending a request and receiving its reply. isTimeOut indexes
	/// requestDic directly whenever this is true, so a serial sent while it was false would not be
	/// found.
	/// </summary>
	public bool recordRequest = false;
	public List<string> requestList = new List<string>();//按访问顺序保存Request
	public Dictionary<string, RequestContent> requestDic = new Dictionary<string, RequestContent>();//根据SerialNum保存Request

	/// <summary>
	/// Snapshot of an in-flight request: its local send time, the WWW object and the callback to
	/// use. isTimeOut treats a null www as the signal that the reply must be dropped.
	/// </summary>
	public class RequestContent
	{
		public DateTime sendTime;
		public WWW www;
		public string ark_type;
		public DataHandler callback;
		public DataHandlerDownload callback_download;
		public RequestContent(WWW www, string ark_type, DataHandler callback, DataHandlerDownload callback_download)
		{
			sendTime = DateTime.Now;
			this.ark_type = ark_type;
			this.www = www;
			this.callback = callback;
			this.callback_download = callback_download;
		}
	}

	#endregion

	#region Private method

	/// <summary>
	/// Returns the lowercase hex HMAC-SHA1 of the UTF-8 bytes of ark_data, always 40 characters,
	/// keyed by key or ark_key depending on mode. Callers pass the Base64 string, so the signature
	/// covers the text exactly as posted in the ark_data field. Every caller checks beforehand that
	/// the chosen secret is non-empty.
	/// </summary>
	private string buildAkrSign(ArkSignMode mode, string ark_data)
	{
		HMACSHA1 shaM = null;
		switch (mode)
		{
		case ArkSignMode.FirstKey:
		{
			shaM = new HMACSHA1(Encoding.UTF8.GetBytes(key));
			break;
		}
		case ArkSignMode.ArkKey:
		{
			shaM = new HMACSHA1(Encoding.UTF8.GetBytes(ark_key));
			break;
		}
		}
		byte[] hash = shaM.ComputeHash(Encoding.UTF8.GetBytes(ark_data));
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			// "x2" pads each byte to two lowercase hex digits, so 0x0a becomes "0a" and the output
			// is twice the hash length.
			sb.Append(hash[i].ToString("x2"));
		}
		sb.ToString();
		return sb.ToString();
	}

	/// <summary>
	/// Returns the 32-character lowercase hex MD5 of the bytes. It fills the md5 form fields on
	/// uploads and checks the header of a raw doDownload reply, where the comparison is
	/// case-sensitive.
	/// </summary>
	private string buildMD5(byte[] binary)
	{
		MD5CryptoServiceProvider md = new MD5CryptoServiceProvider();
		byte[] hash = md.ComputeHash(binary);
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			sb.Append(hash[i].ToString("x2"));
		}
		return sb.ToString();
	}

	#endregion

	#region Based on the accelerating Ark_Backend

	/// <summary>
	/// Does nothing unless recordRequest is true. The serial is both the list entry and the
	/// dictionary key, so recording a second request under a serial that is still present makes
	/// Dictionary.Add throw ArgumentException.
	/// </summary>
	private void recordRequestContent(string serialNum, WWW www, string ark_type, DataHandler callback = null, DataHandlerDownload callback_download = null)
	{
		if (recordRequest)
		{
			requestList.Add(serialNum);
			requestDic.Add(serialNum, new RequestContent(www, ark_type, callback, callback_download));
		}
	}

	/// <summary>
	/// Called right after each request's WWW completes. When recording, it removes the serial from
	/// both collections whether or not the reply will be used. It returns true only if the stored
	/// www was set to null in the meantime, and the caller then exits without invoking its
	/// callback. With recording off it always returns false.
	/// </summary>
	private bool isTimeOut(string serialNum)
	{
		if (recordRequest)
		{
			RequestContent response = requestDic[serialNum];
			requestDic.Remove(serialNum);
			requestList.RemoveAt(requestList.IndexOf(serialNum));
			if (response.www == null)
				return true;
		}
		return false;
	}
	#endregion

	#region Public method

	/// <summary>
	/// Fetches the FirstKey secret with a plain GET to the server root, using the GetKey port, else
	/// DefaultPort, else none. The whole response text becomes key. On a WWW error key keeps its
	/// previous value and the callback gets false. Any FirstKey-signed call made before this
	/// succeeds reports "key is null".
	/// </summary>
	public IEnumerator getKey(DataHandlerGetKey callbackFunc)
	{
		string strUrl;
		if (string.IsNullOrEmpty(portList.GetKey))
		{
			if (string.IsNullOrEmpty(portList.DefaultPort))
			{
				strUrl = string.Format("{0}/", gameURL);
			}
			else
			{
				strUrl = string.Format("{0}:{1}/", gameURL, portList.DefaultPort);
			}
		}
		else
		{
			strUrl = string.Format("{0}:{1}/", gameURL, portList.GetKey);
		}
		WWW www = new WWW(strUrl);
		yield return www;
		bool isGetKeySuccessful;
		if (www.error == null)
		{
			key = www.text;
			isGetKeySuccessful = true;
		}
		else
		{
			isGetKeySuccessful = false;
		}

		callbackFunc(isGetKeySuccessful);
	}

	/// <summary>
	/// Posts a gmtool request built from a fixed command and item list as Base64 JSON, with no
	/// signature and no port. It then logs only the WWW error text or SUCCESS, uses no callback and
	/// leaves connectState alone.
	/// </summary>
	public IEnumerator doTestGift()
	{
		string cmd = "GiftGenerate";

		if (cmd == "GiftGenerate")
		{
			string ark_type = "gmtool";

			JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
			JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
			JSONObject itemlist = new JSONObject(JSONObject.Type.ARRAY);
			JSONObject item = new JSONObject(JSONObject.Type.OBJECT);
			item.AddField("itemid", 2);
			item.AddField("amount", 2000);
			itemlist.Add(item);

			item = new JSONObject(JSONObject.Type.OBJECT);
			item.AddField("itemid", 5);
			item.AddField("amount", 2);
			itemlist.Add(item);

			item = new JSONObject(JSONObject.Type.OBJECT);
			item.AddField("itemid", 3);
			item.AddField("amount", 20);
			itemlist.Add(item);
			
			data.AddField("batchsn", 5.145608e+18f);
			data.AddField("batchname", "金幣補充包100");
			data.AddField("startdate", "2014-05-01 00:00:00");
			data.AddField("enddate", "2014-05-30 00:00:00");
			data.AddField("count", 5);
			data.AddField("itemlist", itemlist);
			
			json_data.AddField("cmd", cmd);
			json_data.AddField("data", data);
			Debuger.LogWarning(json_data.print());

			string ark_data = Convert.ToBase64String(Encoding.UTF8.GetBytes(json_data.print()));

			WWWForm form = new WWWForm();
			form.AddField("ark_data", ark_data);

			string strUrl = string.Format("{0}/{1}/", gameURL, ark_type);
			WWW www = new WWW(strUrl, form);
			yield return www;
			string error = www.error;
			if (error == null)
				error = "SUCCESS";
			Debuger.LogWarning("gmtool ret: " + error);
		}
		if (cmd == "GiftSearchByDate")
		{
			string ark_type = "gmtool";
			
			JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
			JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
			data.AddField("date", "2014-05-13 00:00:00");
			
			json_data.AddField("cmd", cmd);
			json_data.AddField("data", data);
			Debuger.LogWarning(json_data.print());
			
			string ark_data = Convert.ToBase64String(Encoding.UTF8.GetBytes(json_data.print()));
			
			WWWForm form = new WWWForm();
			form.AddField("ark_data", ark_data);
			
			string strUrl = string.Format("{0}/{1}/", gameURL, ark_type);
			WWW www = new WWW(strUrl, form);
			yield return www;
			string error = www.error;
			if (error == null)
				error = "SUCCESS";
			Debuger.LogWarning("gmtool ret: " + error);
			if (error == "SUCCESS")
			{
				string jsonString = Encoding.UTF8.GetString(Convert.FromBase64String(www.text));
				JSONObject result_data = new JSONObject(jsonString);
				Debuger.LogWarning(result_data.print());
			}
		}
	}

	/// <summary>
	/// Creates an account by sending account, password, BirthDate, Sex and SerialNum signed with
	/// the FirstKey. Validation stops at the first problem, checking for a missing key and then an
	/// empty account or password, and reports it with ark_status -1 without sending. Unlike doLogin
	/// it stores nothing from the reply.
	/// </summary>
	public IEnumerator doRegister(DataHandler callBackFunc, string userAccount, string userPassword, string birth, int sex)
	{
		string error = null;
		string ark_type = "register";
		int ark_status = -1;
		JSONObject ark_data_result = null;
		
		// A serial is the seconds since 1970-01-01 of the local clock moved back eight hours,
		// printed with five decimals. For an adjusted time of 1970-01-01 00:00:01.5 the serial is
		// "1.50000". Every method that is not given a serial uses this same recipe.
		string serialNum = (DateTime.Now.AddHours(-8) - new DateTime(1970, 1, 1)).TotalSeconds.ToString("f5");
		
		if (string.IsNullOrEmpty(key))
		{
			error = "key is null";
		}
		else if (string.IsNullOrEmpty(userAccount) || string.IsNullOrEmpty(userPassword))
		{
			error = "Account/Password is null";
		}

		if (error != null)
		{
			// Validation failures call back synchronously on the coroutine's first step and then
			// end it.
			callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
			yield break;
		}

		JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
		json_data.AddField("account", userAccount);
		json_data.AddField("password", userPassword);
		json_data.AddField("BirthDate", birth);
		json_data.AddField("Sex", sex);
		json_data.AddField("SerialNum", serialNum);
		// The JSON is UTF-8 encoded and then Base64-encoded, and that same Base64 string is both
		// posted and signed.
		string ark_data = Convert.ToBase64String(Encoding.UTF8.GetBytes(json_data.print()));

		string ark_sign = buildAkrSign(ArkSignMode.FirstKey, ark_data);
		
		WWWForm form = new WWWForm();
		form.AddField("ark_sign", ark_sign);
		form.AddField("ark_data", ark_data);

		string strUrl;
		if (string.IsNullOrEmpty(portList.Register))
		{
			if (string.IsNullOrEmpty(portList.DefaultPort))
			{
				strUrl = string.Format("{0}/{1}/", gameURL, ark_type);
			}
			else
			{
				strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.DefaultPort, ark_type);
			}
		}
		else
		{
			strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.Register, ark_type);
		}
		WWW www = new WWW(strUrl, form);
		// Recorded before the yield so the entry exists for the whole time the request is in
		// flight.
		recordRequestContent(serialNum, www, ark_type, callBackFunc, null);
		yield return www;
		// If the request was marked timed out while waiting, the coroutine ends here and this
		// method never calls callBackFunc.
		if (isTimeOut(serialNum))
			yield break;
		
		error = www.error;
		if (error == null)
		{
			// A completed HTTP exchange counts as connected even if the body later fails to decode
			// or the server reports an error status.
			connectState = ConnectState.CONNECT;
			try
			{
				// The reply is Base64 text that is decoded with Encoding.Default, while requests
				// are encoded as UTF-8. Only a FormatException from Base64 decoding is caught,
				// which sets ark_status -2. Other exceptions raised while reading the fields are
				// not caught here.
				string jsonString = Encoding.Default.GetString(Convert.FromBase64String(www.text));
				JSONObject result_data = new JSONObject(jsonString);
				ark_status = (int)result_data.GetField("ark_status").n;
				ark_type = result_data.GetField("ark_type").str;
				ark_data_result = result_data.GetField("ark_data");
				// The callback receives the server's echoed SerialNum and ark_type rather than the
				// locally generated ones.
				serialNum = result_data.GetField("SerialNum").str;
			}
			catch (FormatException e)
			{
				ark_status = -2;
				error = "System FormatException";
			}
		}
		else
		{
			// On a transport error ark_status stays -1 and errorMsg is the WWW error text.
			connectState = ConnectState.DISCONNECT;
		}
		
		callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
	}

	/// <summary>
	/// Signs in with account and password using the FirstKey, with the same validation order as
	/// doRegister. On ark_status 0 it keeps member_type, user_id and access_token as from_type,
	/// from_id and from_token. A later doAuth call without platform arguments reuses these values.
	/// </summary>
	public IEnumerator doLogin(DataHandler callBackFunc, string userAccount, string userPassword)
	{
		string error = null;
		string ark_type = "login";
		int ark_status = -1;
		JSONObject ark_data_result = null;
		
		string serialNum = (DateTime.Now.AddHours(-8) - new DateTime(1970, 1, 1)).TotalSeconds.ToString("f5");
		
		if (string.IsNullOrEmpty(key))
		{
			error = "key is null";
		}
		else if (string.IsNullOrEmpty(userAccount) || string.IsNullOrEmpty(userPassword))
		{
			error = "Account/Password is null";
		}
		
		if (error != null)
		{
			callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
			yield break;
		}
		
		JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
		json_data.AddField("account", userAccount);
		json_data.AddField("password", userPassword);
		json_data.AddField("SerialNum", serialNum);
		string ark_data = Convert.ToBase64String(Encoding.UTF8.GetBytes(json_data.print()));
		
		string ark_sign = buildAkrSign(ArkSignMode.FirstKey, ark_data);
		
		WWWForm form = new WWWForm();
		form.AddField("ark_sign", ark_sign);
		form.AddField("ark_data", ark_data);

		string strUrl;
		if (string.IsNullOrEmpty(portList.Login))
		{
			if (string.IsNullOrEmpty(portList.DefaultPort))
			{
				strUrl = string.Format("{0}/{1}/", gameURL, ark_type);
			}
			else
			{
				strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.DefaultPort, ark_type);
			}
		}
		else
		{
			strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.Login, ark_type);
		}
		WWW www = new WWW(strUrl, form);
		recordRequestContent(serialNum, www, ark_type, callBackFunc, null);
		yield return www;
		if (isTimeOut(serialNum))
			yield break;
		
		error = www.error;
		if (error == null)
		{
			connectState = ConnectState.CONNECT;
			try
			{
				string jsonString = Encoding.Default.GetString(Convert.FromBase64String(www.text));
				JSONObject result_data = new JSONObject(jsonString);
				ark_status = (int)result_data.GetField("ark_status").n;
				ark_type = result_data.GetField("ark_type").str;
				ark_data_result = result_data.GetField("ark_data");
				serialNum = result_data.GetField("SerialNum").str;
				if (ark_status == 0)
				{
					from_type = ark_data_result.GetField("member_type").str;
					from_id = ark_data_result.GetField("user_id").str;
					from_token = ark_data_result.GetField("access_token").str;
				}
			}
			catch (FormatException e)
			{
				ark_status = -2;
				error = "System FormatException";
			}
		}
		else
		{
			connectState = ConnectState.DISCONNECT;
		}
		
		callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
	}

	/// <summary>
	/// Reads or changes the account's member data. With memberData null the request goes to
	/// member_get; otherwise memberData is embedded and the request goes to member_modify. ark_type
	/// is switched before the URL is built, so the path segment follows the mode while the port
	/// still comes from PortList.Member.
	/// </summary>
	public IEnumerator doMember(DataHandler callBackFunc, string userAccount, string userPassword, JSONObject memberData = null)
	{
		string error = null;
		string ark_type = "member";
		int ark_status = -1;
		JSONObject ark_data_result = null;
		
		string serialNum = (DateTime.Now.AddHours(-8) - new DateTime(1970, 1, 1)).TotalSeconds.ToString("f5");
		
		if (string.IsNullOrEmpty(key))
		{
			error = "key is null";
		}
		else if (string.IsNullOrEmpty(userAccount) || string.IsNullOrEmpty(userPassword))
		{
			error = "Account/Password is null";
		}
		
		if (error != null)
		{
			callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
			yield break;
		}
		
		JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
		json_data.AddField("account", userAccount);
		json_data.AddField("password", userPassword);
		if (memberData != null)
		{
			ark_type = "member_modify";
			json_data.AddField("member_data", memberData);
		}
		else
		{
			ark_type = "member_get";
		}
		json_data.AddField("SerialNum", serialNum);
		string ark_data = Convert.ToBase64String(Encoding.UTF8.GetBytes(json_data.print()));
		
		string ark_sign = buildAkrSign(ArkSignMode.FirstKey, ark_data);
		
		WWWForm form = new WWWForm();
		form.AddField("ark_sign", ark_sign);
		form.AddField("ark_data", ark_data);

		string strUrl;
		if (string.IsNullOrEmpty(portList.Member))
		{
			if (string.IsNullOrEmpty(portList.DefaultPort))
			{
				strUrl = string.Format("{0}/{1}/", gameURL, ark_type);
			}
			else
			{
				strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.DefaultPort, ark_type);
			}
		}
		else
		{
			strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.Member, ark_type);
		}
		WWW www = new WWW(strUrl, form);
		recordRequestContent(serialNum, www, ark_type, callBackFunc, null);
		yield return www;
		if (isTimeOut(serialNum))
			yield break;
		
		error = www.error;
		if (error == null)
		{
			connectState = ConnectState.CONNECT;
			try
			{
				string jsonString = Encoding.Default.GetString(Convert.FromBase64String(www.text));
				JSONObject result_data = new JSONObject(jsonString);
				ark_status = (int)result_data.GetField("ark_status").n;
				ark_type = result_data.GetField("ark_type").str;
				ark_data_result = result_data.GetField("ark_data");
				serialNum = result_data.GetField("SerialNum").str;
			}
			catch (FormatException e)
			{
				ark_status = -2;
				error = "System FormatException";
			}
		}
		else
		{
			connectState = ConnectState.DISCONNECT;
		}
		
		callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
	}

	/// <summary>
	/// Exchanges an identity for session credentials. If all three platform arguments are empty,
	/// the stored from_* values are used, or a guest identity is derived from the device when any
	/// of them is missing. If all three are given, they replace from_*, and a mix of given and
	/// empty arguments is rejected. On ark_status 0 it stores ark_id, ark_token, ark_key and
	/// refresh_token for the ArkKey-signed calls.
	/// </summary>
	public IEnumerator doAuth(DataHandler callBackFunc, string platformType = null, string platformID = null, string plarformToken = null, JSONObject backendLog = null)
	{
		string error = null;
		string ark_type = "auth";
		int ark_status = -1;
		JSONObject ark_data_result = null;
		
		string serialNum = (DateTime.Now.AddHours(-8) - new DateTime(1970, 1, 1)).TotalSeconds.ToString("f5");
		
		JSONObject logData = new JSONObject(JSONObject.Type.OBJECT);
		
		// A missing key does not stop the later checks. A guest or platform error below replaces
		// this message, and a full set of platform arguments is still copied into from_* before
		// the call fails for the missing key.
		if (string.IsNullOrEmpty(key))
		{
			error = "key is null";
		}
		
		if (string.IsNullOrEmpty(platformType) && string.IsNullOrEmpty(platformID) && string.IsNullOrEmpty(plarformToken))
		{
			//input null
			if (string.IsNullOrEmpty(from_id) || string.IsNullOrEmpty(from_token) || string.IsNullOrEmpty(from_type))
			{
				// The guest identity depends on the first letter of SystemInfo.operatingSystem:
				// "A" gives Android, "i" gives iOS, and anything else fails. Only from_type and
				// from_id are set, so from_token keeps whatever value it already had, possibly
				// null.
				if (SystemInfo.operatingSystem.Length > 0)
				{
					switch (SystemInfo.operatingSystem.Substring(0, 1))
					{
					case "A":
						from_type = "Android";
						from_id = SystemInfo.deviceUniqueIdentifier;
						break;
					case "i":
						from_type = "iOS";
						from_id = SystemInfo.deviceUniqueIdentifier;
						break;
					default:
						error = "login as a guest is failed:\nisn't iOS/Androidplatform";
						break;
					}
				}
				else
				{
					error = "Unable to determine device";
				}
			}
		}
		else
		{
			if (string.IsNullOrEmpty(platformType) || string.IsNullOrEmpty(platformID) || string.IsNullOrEmpty(plarformToken))
			{
				error = "platformType/platformID/plarformToken is null";
			}
			else
			{
				from_type = platformType;
				from_id = platformID;
				from_token = plarformToken;
			}
		}
			
		if (error != null)
		{
			callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
			yield break;
		}
		
		//add log
		if (backendLogMode)
		{
			if (useDefaultLogFormat)
			{
				Dictionary<string, string> arkLogData = new Dictionary<string, string>();
				arkLogData.Add("from_type", from_type);
				arkLogData.Add("from_id", from_id);
				logData = BackendLog.logDataFormat("UserSession", arkLogData);

				if (backendLog != null)
				{
					logData.Merge(backendLog);
				}
			}
		}
		else
		{
			logData = backendLog;
		}

		JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
		json_data.AddField("from_type", from_type);
		json_data.AddField("from_id", from_id);
		json_data.AddField("from_token", from_token);
		json_data.AddField("SerialNum", serialNum);
		json_data.AddField("log", logData);
		
		string ark_data = Convert.ToBase64String(Encoding.UTF8.GetBytes(json_data.print()));
		
		string ark_sign = buildAkrSign(ArkSignMode.FirstKey, ark_data);
		
		WWWForm form = new WWWForm();
		form.AddField("ark_sign", ark_sign);
		form.AddField("ark_data", ark_data);

		string strUrl;
		if (string.IsNullOrEmpty(portList.Auth))
		{
			if (string.IsNullOrEmpty(portList.DefaultPort))
			{
				strUrl = string.Format("{0}/{1}/", gameURL, ark_type);
			}
			else
			{
				strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.DefaultPort, ark_type);
			}
		}
		else
		{
			strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.Auth, ark_type);
		}
		WWW www = new WWW(strUrl, form);
		recordRequestContent(serialNum, www, ark_type, callBackFunc, null);
		yield return www;
		if (isTimeOut(serialNum))
			yield break;
		
		error = www.error;
		if (error == null)
		{
			connectState = ConnectState.CONNECT;
			try
			{
				string jsonString = Encoding.Default.GetString(Convert.FromBase64String(www.text));
				JSONObject result_data = new JSONObject(jsonString);
				ark_status = (int)result_data.GetField("ark_status").n;
				ark_type = result_data.GetField("ark_type").str;
				ark_data_result = result_data.GetField("ark_data");
				serialNum = result_data.GetField("SerialNum").str;
				if (ark_status == 0)
				{
					ark_id = ark_data_result.GetField("ark_id").str;
					ark_token = ark_data_result.GetField("ark_token").str;
					ark_key = ark_data_result.GetField("ark_key").str;
					refresh_token = ark_data_result.GetField("refresh_token").str;
				}
			}
			catch (FormatException e)
			{
				ark_status = -2;
				error = "System FormatException";
			}
		}
		else
		{
			connectState = ConnectState.DISCONNECT;
		}
		
		callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
	}

	/// <summary>
	/// Sends an ark_command JSON with ark_id and ark_token, signed with ark_key, plus optional
	/// binary attachments. Passing serialNumber resends a cached command under that serial. The
	/// serial must still be in cmdDictionary, or the call fails with "SerialNumber is error" before
	/// sending. A reply with ark_status 0 removes the cache entry, so a later resend of that serial
	/// is rejected.
	/// </summary>
	public IEnumerator doCommand(DataHandler callBackFunc, JSONObject ark_command, string serialNumber = null, Dictionary<string, byte[]> binaryData = null)
	{
		string error = null;
		string ark_type = "command";
		int ark_status = -1;
		JSONObject ark_data_result = null;
		
		string serialNum = null;
		if (!string.IsNullOrEmpty(serialNumber))
		{
			serialNum = serialNumber;
		}
		else
		{
			serialNum = (DateTime.Now.AddHours(-8) - new DateTime(1970, 1, 1)).TotalSeconds.ToString("f5");
		}
		
		if (string.IsNullOrEmpty(ark_key))
		{
			error = "ark_key is null";
		}
		else if (string.IsNullOrEmpty(ark_id))
		{
			error = "ark_id is null";
		}
		else if (string.IsNullOrEmpty(ark_token))
		{
			error = "ark_token is null";
		}
		else if (ark_command == null)
		{
			error = "ark_command is null";
		}
		else if (!string.IsNullOrEmpty(serialNumber) && !cmdDictionary.ContainsKey(serialNumber))
		{
			error = "SerialNumber is error";
		}
		
		if (error != null)
		{
			callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
			yield break;
		}
		
		JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
		json_data.AddField("ark_id", ark_id);
		json_data.AddField("ark_token", ark_token);
		json_data.AddField("ark_command", ark_command);
		json_data.AddField("SerialNum", serialNum);

		// Attachment names are listed in binary_name inside the signed JSON. The bytes travel as
		// separate form parts, each with an md5_ field, and the signature covers only ark_data.
		if (binaryData != null)
		{
			JSONObject dataName = new JSONObject(JSONObject.Type.ARRAY);
			foreach (KeyValuePair<string, byte[]> data in binaryData)
			{
				dataName.Add(new JSONObject(){type = JSONObject.Type.STRING, str = data.Key});
			}
			json_data.AddField("binary_name", dataName);
		}
		
		// Only new serials are cached, so a resend does not duplicate its entry. Commands whose
		// printed JSON contains ThirdPartyParam anywhere are never cached and cannot be resent by
		// serial. Once 20 serials are held the oldest goes first: with s1 to s20 listed, adding
		// s21 drops s1.
		if (!cmdDictionary.ContainsKey(serialNum) && ark_command.print().Contains("ThirdPartyParam") == false)
		{
			if (serialNumberList.Count >= 20)
			{
				cmdDictionary.Remove(serialNumberList[0]);
				serialNumberList.RemoveAt(0);
			}
			serialNumberList.Add(serialNum);
			cmdDictionary.Add(serialNum, new CommandInfo
			                  {
				ark_type = ark_type,
				callBackFunc = callBackFunc,
				ark_command = ark_command,
				binaryData = binaryData
			});
		}
		
		string ark_data = Convert.ToBase64String(Encoding.UTF8.GetBytes(json_data.print()));
		
		string ark_sign = buildAkrSign(ArkSignMode.ArkKey, ark_data);
		
		WWWForm form = new WWWForm();
		form.AddField("ark_sign", ark_sign);
		form.AddField("ark_data", ark_data);
		if (binaryData != null)
		{
			foreach (KeyValuePair<string, byte[]> data in binaryData)
			{
				form.AddBinaryData(data.Key, data.Value);
				string data_md5 = buildMD5(data.Value);
				form.AddField("md5_" + data.Key, data_md5);
			}
		}
		string strUrl;
		if (string.IsNullOrEmpty(portList.Command))
		{
			if (string.IsNullOrEmpty(portList.DefaultPort))
			{
				strUrl = string.Format("{0}/{1}/", gameURL, ark_type);
			}
			else
			{
				strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.DefaultPort, ark_type);
			}
		}
		else
		{
			strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.Command, ark_type);
		}
		WWW www = new WWW(strUrl, form);
		recordRequestContent(serialNum, www, ark_type, callBackFunc, null);
		yield return www;
		if (isTimeOut(serialNum))
			yield break;
		
		error = www.error;
		if (error == null)
		{
			connectState = ConnectState.CONNECT;
			try
			{
				//base64 decode
				string jsonString = Encoding.Default.GetString(Convert.FromBase64String(www.text));
				//解析返回參數
				JSONObject result_data = new JSONObject(jsonString);
				ark_status = (int)result_data.GetField("ark_status").n;
				ark_type = result_data.GetField("ark_type").str;
				ark_data_result = result_data.GetField("ark_data");
				serialNum = result_data.GetField("SerialNum").str;

				if (ark_status == 0)
				{
					// Removes the entry by the serial the server echoed. This matches the cached
					// key only if the server returns the serial unchanged.
					cmdDictionary.Remove(serialNum);
				}
			}
			catch (FormatException e)
			{
				ark_status = -2;
				error = "System FormatException";
			}
		}
		else
		{
			connectState = ConnectState.DISCONNECT;
		}
		
		callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
	}

	/// <summary>
	/// Follows the same request shape, caching and resend rules as doCommand, sent to upload_binary
	/// on the Command port. Unlike doCommand it never changes connectState.
	/// </summary>
	public IEnumerator doUploadBinary(DataHandler callBackFunc, JSONObject ark_command, string serialNumber = null, Dictionary<string, byte[]> binaryData = null)
	{
		string error = null;
		string ark_type = "upload_binary";
		int ark_status = -1;
		JSONObject ark_data_result = null;
		
		string serialNum = null;
		if (!string.IsNullOrEmpty(serialNumber))
		{
			serialNum = serialNumber;
		}
		else
		{
			serialNum = (DateTime.Now.AddHours(-8) - new DateTime(1970, 1, 1)).TotalSeconds.ToString("f5");
		}
		
		if (string.IsNullOrEmpty(ark_key))
		{
			error = "ark_key is null";
		}
		else if (string.IsNullOrEmpty(ark_id))
		{
			error = "ark_id is null";
		}
		else if (string.IsNullOrEmpty(ark_token))
		{
			error = "ark_token is null";
		}
		else if (ark_command == null)
		{
			error = "ark_command is null";
		}
		else if (!string.IsNullOrEmpty(serialNumber) && !cmdDictionary.ContainsKey(serialNumber))
		{
			error = "SerialNumber is error";
		}
		
		if (error != null)
		{
			callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
			yield break;
		}
		
		JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
		json_data.AddField("ark_id", ark_id);
		json_data.AddField("ark_token", ark_token);
		json_data.AddField("ark_command", ark_command);
		json_data.AddField("SerialNum", serialNum);

		if (binaryData != null)
		{
			JSONObject dataName = new JSONObject(JSONObject.Type.ARRAY);
			foreach (KeyValuePair<string, byte[]> data in binaryData)
			{
				dataName.Add(new JSONObject(){type = JSONObject.Type.STRING, str = data.Key});
			}
			json_data.AddField("binary_name", dataName);
		}
		
		if (!cmdDictionary.ContainsKey(serialNum) && ark_command.print().Contains("ThirdPartyParam") == false)
		{
			if (serialNumberList.Count >= 20)
			{
				cmdDictionary.Remove(serialNumberList[0]);
				serialNumberList.RemoveAt(0);
			}
			serialNumberList.Add(serialNum);
			cmdDictionary.Add(serialNum, new CommandInfo
			                  {
				ark_type = ark_type,
				callBackFunc = callBackFunc,
				ark_command = ark_command,
				binaryData = binaryData
			});
		}
		
		string ark_data = Convert.ToBase64String(Encoding.UTF8.GetBytes(json_data.print()));
		
		string ark_sign = buildAkrSign(ArkSignMode.ArkKey, ark_data);
		
		WWWForm form = new WWWForm();
		form.AddField("ark_sign", ark_sign);
		form.AddField("ark_data", ark_data);
		if (binaryData != null)
		{
			foreach (KeyValuePair<string, byte[]> data in binaryData)
			{
				form.AddBinaryData(data.Key, data.Value);
				string data_md5 = buildMD5(data.Value);
				form.AddField("md5_" + data.Key, data_md5);
			}
		}

		string strUrl;
		if (string.IsNullOrEmpty(portList.Command))
		{
			if (string.IsNullOrEmpty(portList.DefaultPort))
			{
				strUrl = string.Format("{0}/{1}/", gameURL, ark_type);
			}
			else
			{
				strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.DefaultPort, ark_type);
			}
		}
		else
		{
			strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.Command, ark_type);
		}
		WWW www = new WWW(strUrl, form);
		recordRequestContent(serialNum, www, ark_type, callBackFunc, null);
		yield return www;
		if (isTimeOut(serialNum))
			yield break;
		
		error = www.error;
		if (error == null)
		{
			try
			{
				//base64 decode
				string jsonString = Encoding.Default.GetString(Convert.FromBase64String(www.text));
				//解析返回參數
				JSONObject result_data = new JSONObject(jsonString);
				ark_status = (int)result_data.GetField("ark_status").n;
				ark_type = result_data.GetField("ark_type").str;
				ark_data_result = result_data.GetField("ark_data");
				serialNum = result_data.GetField("SerialNum").str;
				if (ark_status == 0)
				{
					cmdDictionary.Remove(serialNum);
				}
			}
			catch (FormatException e)
			{
				ark_status = -2;
				error = "System FormatException";
			}
		}
		
		callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
	}

	/// <summary>
	/// Works like doUploadBinary but targets download_info, and the reply is the usual Base64 JSON
	/// rather than raw bytes. Here the request JSON is turned into bytes with Encoding.Default
	/// instead of UTF-8 before Base64 encoding and signing.
	/// </summary>
	public IEnumerator doDownloadBinary(DataHandler callBackFunc, JSONObject ark_command, string serialNumber = null, Dictionary<string, byte[]> binaryData = null)
	{
		string error = null;
		string ark_type = "download_info";
		int ark_status = -1;
		JSONObject ark_data_result = null;
		
		string serialNum = null;
		if (!string.IsNullOrEmpty(serialNumber))
		{
			serialNum = serialNumber;
		}
		else
		{
			serialNum = (DateTime.Now.AddHours(-8) - new DateTime(1970, 1, 1)).TotalSeconds.ToString("f5");
		}
		
		if (string.IsNullOrEmpty(ark_key))
		{
			error = "ark_key is null";
		}
		else if (string.IsNullOrEmpty(ark_id))
		{
			error = "ark_id is null";
		}
		else if (string.IsNullOrEmpty(ark_token))
		{
			error = "ark_token is null";
		}
		else if (ark_command == null)
		{
			error = "ark_command is null";
		}
		else if (!string.IsNullOrEmpty(serialNumber) && !cmdDictionary.ContainsKey(serialNumber))
		{
			error = "SerialNumber is error";
		}
		
		if (error != null)
		{
			callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
			yield break;
		}
		
		JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
		json_data.AddField("ark_id", ark_id);
		json_data.AddField("ark_token", ark_token);
		json_data.AddField("ark_command", ark_command);
		json_data.AddField("SerialNum", serialNum);
		
		if (binaryData != null)
		{
			JSONObject dataName = new JSONObject(JSONObject.Type.ARRAY);
			foreach (KeyValuePair<string, byte[]> data in binaryData)
			{
				dataName.Add(new JSONObject(){type = JSONObject.Type.STRING, str = data.Key});
			}
			json_data.AddField("binary_name", dataName);
		}
		
		if (!cmdDictionary.ContainsKey(serialNum) && ark_command.print().Contains("ThirdPartyParam") == false)
		{
			if (serialNumberList.Count >= 20)
			{
				cmdDictionary.Remove(serialNumberList[0]);
				serialNumberList.RemoveAt(0);
			}
			serialNumberList.Add(serialNum);
			cmdDictionary.Add(serialNum, new CommandInfo
			                  {
				ark_type = ark_type,
				callBackFunc = callBackFunc,
				ark_command = ark_command,
				binaryData = binaryData
			});
		}
		
		string ark_data = Convert.ToBase64String(Encoding.Default.GetBytes(json_data.print()));
		
		string ark_sign = buildAkrSign(ArkSignMode.ArkKey, ark_data);
		
		WWWForm form = new WWWForm();
		form.AddField("ark_sign", ark_sign);
		form.AddField("ark_data", ark_data);
		if (binaryData != null)
		{
			foreach (KeyValuePair<string, byte[]> data in binaryData)
			{
				form.AddBinaryData(data.Key, data.Value);
				string data_md5 = buildMD5(data.Value);
				form.AddField("md5_" + data.Key, data_md5);
			}
		}
		
		string strUrl;
		if (string.IsNullOrEmpty(portList.Command))
		{
			if (string.IsNullOrEmpty(portList.DefaultPort))
			{
				strUrl = string.Format("{0}/{1}/", gameURL, ark_type);
			}
			else
			{
				strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.DefaultPort, ark_type);
			}
		}
		else
		{
			strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.Command, ark_type);
		}
		WWW www = new WWW(strUrl, form);
		recordRequestContent(serialNum, www, ark_type, callBackFunc, null);
		yield return www;
		if (isTimeOut(serialNum))
			yield break;
		
		error = www.error;
		if (error == null)
		{
			try
			{
				//base64 decode
				string jsonString = Encoding.Default.GetString(Convert.FromBase64String(www.text));

				//解析返回參數
				JSONObject result_data = new JSONObject(jsonString);
				ark_status = (int)result_data.GetField("ark_status").n;
				ark_type = result_data.GetField("ark_type").str;
				ark_data_result = result_data.GetField("ark_data");
				serialNum = result_data.GetField("SerialNum").str;
				if (ark_status == 0)
				{
					cmdDictionary.Remove(serialNum);
				}
			}
			catch (FormatException e)
			{
				ark_status = -2;
				error = "System FormatException";
			}
		}
		
		callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
	}

	/// <summary>
	/// Renews the session with refresh_token, signed with the FirstKey rather than ark_key.
	/// refresh_token is only checked for null, not for empty. On ark_status 0 it replaces
	/// ark_token, ark_key and refresh_token and keeps ark_id. The reply's SerialNum is not read, so
	/// the callback receives the locally generated serial.
	/// </summary>
	public IEnumerator doRefresh(DataHandler callBackFunc)
	{
		string error = null;
		string ark_type = "refresh";
		int ark_status = -1;
		JSONObject ark_data_result = null;
		
		string serialNum = (DateTime.Now.AddHours(-8) - new DateTime(1970, 1, 1)).TotalSeconds.ToString("f5");
		
		if (string.IsNullOrEmpty(key))
		{
			error = "key is null";
		}
		else if (refresh_token == null)
		{
			error = "refresh_token is null";
		}
		
		if (error != null)
		{
			callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
			yield break;
		}
		
		JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
		json_data.AddField("SerialNum", serialNum);
		// The refresh token is nested as {"key": {"refresh_token": ...}} next to SerialNum.
		JSONObject json_data_key = new JSONObject(JSONObject.Type.OBJECT);
		json_data_key.AddField("refresh_token", refresh_token);
		json_data.AddField("key", json_data_key);
		string ark_data = Convert.ToBase64String(Encoding.UTF8.GetBytes(json_data.print()));
		
		string ark_sign = buildAkrSign(ArkSignMode.FirstKey, ark_data);
		
		WWWForm form = new WWWForm();
		form.AddField("ark_sign", ark_sign);
		form.AddField("ark_data", ark_data);
		string strUrl;
		if (string.IsNullOrEmpty(portList.Refresh))
		{
			if (string.IsNullOrEmpty(portList.DefaultPort))
			{
				strUrl = string.Format("{0}/{1}/", gameURL, ark_type);
			}
			else
			{
				strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.DefaultPort, ark_type);
			}
		}
		else
		{
			strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.Refresh, ark_type);
		}
		WWW www = new WWW(strUrl, form);
		recordRequestContent(serialNum, www, ark_type, callBackFunc, null);
		yield return www;
		if (isTimeOut(serialNum))
			yield break;
		
		error = www.error;
		if (error == null)
		{
			connectState = ConnectState.CONNECT;
			try
			{
				string jsonString = Encoding.Default.GetString(Convert.FromBase64String(www.text));
				JSONObject result_data = new JSONObject(jsonString);
				ark_status = (int)result_data.GetField("ark_status").n;
				ark_type = result_data.GetField("ark_type").str;
				ark_data_result = result_data.GetField("ark_data");
				if (ark_status == 0)
				{
					ark_token = ark_data_result.GetField("ark_token").str;
					ark_key = ark_data_result.GetField("ark_key").str;
					refresh_token = ark_data_result.GetField("refresh_token").str;
				}
			}
			catch (FormatException e)
			{
				ark_status = -2;
				error = "System FormatException";
			}
		}
		else
		{
			connectState = ConnectState.DISCONNECT;
		}
		
		callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
	}

	/// <summary>
	/// Uploads one file as the multipart part myFile under its file name. Alongside it go an MD5 of
	/// the bytes, ark_id, ark_token, the store method and the serial. Nothing is signed, and
	/// ark_key is only checked for presence. The bytes, name and method are cached under the serial
	/// for reloadCommand, with no ThirdPartyParam exclusion.
	/// </summary>
	public IEnumerator doUpload(DataHandler callBackFunc, string fileName, byte[] bytes, string storeMethod, string serialNumber = null)
	{
		string error = null;
		string ark_type = "upload";
		int ark_status = -1;
		JSONObject ark_data_result = null;
		
		string serialNum = null;
		if (!string.IsNullOrEmpty(serialNumber))
		{
			serialNum = serialNumber;
		}
		else
		{
			serialNum = (DateTime.Now.AddHours(-8) - new DateTime(1970, 1, 1)).TotalSeconds.ToString("f5");
		}

		if (string.IsNullOrEmpty(ark_key))
		{
			error = "ark_key is null";
		}
		else if (string.IsNullOrEmpty(ark_id))
		{
			error = "ark_id is null";
		}
		else if (string.IsNullOrEmpty(ark_token))
		{
			error = "ark_token is null";
		}
		else if (!string.IsNullOrEmpty(serialNumber) && !cmdDictionary.ContainsKey(serialNumber))
		{
			error = "SerialNumber is error";
		}
		
		if (error != null)
		{
			callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
			yield break;
		}

		string data_md5 = buildMD5(bytes);
		
		WWWForm form = new WWWForm();
		form.AddField("ark_id", ark_id);
		form.AddField("ark_token", ark_token);
		form.AddBinaryData("myFile", bytes, fileName);
		form.AddField("md5", data_md5);
		form.AddField("choose_store_method", storeMethod);
		form.AddField("SerialNum", serialNum);
		
		if (!cmdDictionary.ContainsKey(serialNum))
		{
			if (serialNumberList.Count >= 20)
			{
				cmdDictionary.Remove(serialNumberList[0]);
				serialNumberList.RemoveAt(0);
			}
			serialNumberList.Add(serialNum);
			cmdDictionary.Add(serialNum, new CommandInfo
			                  {
				ark_type = ark_type,
				callBackFunc = callBackFunc,
				fileName = fileName,
				bytes = bytes,
				storeMethod = storeMethod
			});
		}

		string strUrl;
		if (string.IsNullOrEmpty(portList.Upload))
		{
			if (string.IsNullOrEmpty(portList.DefaultPort))
			{
				strUrl = string.Format("{0}/{1}/", gameURL, ark_type);
			}
			else
			{
				strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.DefaultPort, ark_type);
			}
		}
		else
		{
			strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.Upload, ark_type);
		}
		WWW www = new WWW(strUrl, form);
		recordRequestContent(serialNum, www, ark_type, callBackFunc, null);
		yield return www;
		if (isTimeOut(serialNum))
			yield break;
		
		error = www.error;
		if (error == null)
		{
			connectState = ConnectState.CONNECT;
			try
			{
				string jsonString = Encoding.Default.GetString(Convert.FromBase64String(www.text));
				JSONObject result_data = new JSONObject(jsonString);
				ark_status = (int)result_data.GetField("ark_status").n;
				ark_type = result_data.GetField("ark_type").str;
				ark_data_result = result_data.GetField("ark_data");
				serialNum = result_data.GetField("SerialNum").str;
				if (ark_status == 0)
				{
					cmdDictionary.Remove(serialNum);
				}
			}
			catch (FormatException e)
			{
				ark_status = -2;
				error = "System FormatException";
			}
		}
		else
		{
			connectState = ConnectState.DISCONNECT;
		}
		
		callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
	}

	/// <summary>
	/// Requests a stored item by data_id and store method. The reply is either Base64 JSON or a raw
	/// payload, and only the raw form delivers bytes to the callback. Before sending it checks
	/// ark_id, data_id and storeMethod, but not ark_token or ark_key.
	/// </summary>
	public IEnumerator doDownload(DataHandlerDownload callBackFunc, string data_id, string storeMethod, string serialNumber = null)
	{
		string error = null;
		byte[] byte_result_data = null;
		string ark_type = "download";
		int ark_status = -1;
		JSONObject ark_data_result = null;
		
		string serialNum = null;
		if (!string.IsNullOrEmpty(serialNumber))
		{
			serialNum = serialNumber;
		}
		else
		{
			serialNum = (DateTime.Now.AddHours(-8) - new DateTime(1970, 1, 1)).TotalSeconds.ToString("f5");
		}
		
		if (string.IsNullOrEmpty(ark_id))
		{
			error = "ark_id is null";
		}
		else if (string.IsNullOrEmpty(data_id))
		{
			error = "data_id is null";
		}
		else if (string.IsNullOrEmpty(storeMethod))
		{
			error = "choose_store_method is null";
		}
		else if (!string.IsNullOrEmpty(serialNumber) && !cmdDictionary.ContainsKey(serialNumber))
		{
			error = "SerialNumber is error";
		}
		
		if (error != null)
		{
			callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error, byte_result_data);
			yield break;
		}
		
		WWWForm form = new WWWForm();
		form.AddField("ark_id", ark_id);
		form.AddField("ark_token", ark_token);
		form.AddField("data_id", data_id);
		form.AddField("choose_store_method", storeMethod);
		form.AddField("SerialNum", serialNum);
		
		if (!cmdDictionary.ContainsKey(serialNum))
		{
			if (serialNumberList.Count >= 20)
			{
				cmdDictionary.Remove(serialNumberList[0]);
				serialNumberList.RemoveAt(0);
			}
			serialNumberList.Add(serialNum);
			cmdDictionary.Add(serialNum, new CommandInfo
			                  {
				ark_type = ark_type,
				callBackFuncDownload = callBackFunc,
				data_id = data_id,
				storeMethod = storeMethod
			});
		}

		string strUrl;
		if (string.IsNullOrEmpty(portList.Download))
		{
			if (string.IsNullOrEmpty(portList.DefaultPort))
			{
				strUrl = string.Format("{0}/{1}/", gameURL, ark_type);
			}
			else
			{
				strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.DefaultPort, ark_type);
			}
		}
		else
		{
			strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.Download, ark_type);
		}
		WWW www = new WWW(strUrl, form);
		// The download callback goes into the callback_download slot, and the plain callback slot
		// is left null.
		DataHandlerDownload dataHandlerDownload = callBackFunc;
		recordRequestContent(serialNum, www, ark_type, null, dataHandlerDownload);
		yield return www;
		if (isTimeOut(serialNum))
			yield break;
		
		error = www.error;
		if (error == null)
		{
			connectState = ConnectState.CONNECT;
			try
			{
				string jsonString = Encoding.Default.GetString(Convert.FromBase64String(www.text));
				JSONObject result_data = new JSONObject(jsonString);
				ark_status = (int)result_data.GetField("ark_status").n;
				ark_type = result_data.GetField("ark_type").str;
				ark_data_result = result_data.GetField("ark_data");
				// In this JSON branch the cache entry is not removed, even for ark_status 0; only
				// a verified raw reply removes it.
				serialNum = result_data.GetField("SerialNum").str;
			}
			catch (FormatException e)
			{
				// A Base64 FormatException is taken to mean a raw reply: 32 hex MD5 characters,
				// then a 16-character serial, then the payload. Byte and character offsets are
				// used interchangeably, so the 48-unit header must decode as one byte per
				// character.
				try
				{
					byte[] responseBytes = www.bytes;
					string responseText = www.text;
					if (responseBytes == null || responseText == null || responseBytes.Length < 32 + 16 || responseText.Length < 32 + 16)
					{
						ark_status = -2;
						error = "System FormatException";
					}
					else
					{
						// For a 148-byte response, length is 100 and bytes 48 to 147 are copied.
						// The MD5 of those 100 bytes is compared case-sensitively with the first
						// 32 characters of the text, and the serial is characters 32 to 47.
						int length = responseBytes.Length - 32 - 16;
						byte_result_data = new byte[length];
						Array.Copy(responseBytes, 32 + 16, byte_result_data, 0, length);
						string data_md5 = buildMD5(byte_result_data);
						serialNum = responseText.Substring(32, 16);
						// On a mismatch the payload stays in byte_result_data and is still passed
						// to the callback with ark_status -2.
						if (string.Compare(data_md5, responseText.Substring(0, 32), false) != 0)
						{
							ark_status = -2;
							error = "Verify Md5 Failed!";
						}
						else
						{
							ark_status = 0;
							// ark_type remains "download" because no JSON was read. The cached
							// command is removed using the serial taken from the header.
							cmdDictionary.Remove(serialNum);
						}
					}
				}
				catch (FormatException e2)
				{
					ark_status = -2;
					error = "System FormatException";
				}
			}
		}
		else
		{
			connectState = ConnectState.DISCONNECT;
		}
		
		callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error, byte_result_data);
	}

	/// <summary>
	/// Posts a log document for the given collection, signed with the FirstKey, to the backend_log
	/// path on the Backend port. The callback reports ark_type ArkService. No SerialNum goes into
	/// the payload and none is read back, so the callback gets the local serial.
	/// </summary>
	public IEnumerator doBackendLog(DataHandler callBackFunc, string collection, JSONObject jsonData)
	{
		string error = null;
		string ark_type = "ArkService";
		string uri = "backend_log";
		int ark_status = -1;
		JSONObject ark_data_result = null;
		
		string serialNum = (DateTime.Now.AddHours(-8) - new DateTime(1970, 1, 1)).TotalSeconds.ToString("f5");
		
		if (string.IsNullOrEmpty(key))
		{
			error = "key is null";
		}
		if (error != null)
		{
			callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
			yield break;
		}
		
		JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
		json_data.AddField("collection", collection);
		json_data.AddField("log", jsonData);
		string ark_data = Convert.ToBase64String(Encoding.UTF8.GetBytes(json_data.print()));
		
		string ark_sign = buildAkrSign(ArkSignMode.FirstKey, ark_data);
		
		WWWForm form = new WWWForm();
		form.AddField("ark_sign", ark_sign);
		form.AddField("ark_data", ark_data);

		string strUrl;
		if (string.IsNullOrEmpty(portList.Backend))
		{
			if (string.IsNullOrEmpty(portList.DefaultPort))
			{
				strUrl = string.Format("{0}/{1}/", gameURL, uri);
			}
			else
			{
				strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.DefaultPort, uri);
			}
		}
		else
		{
			strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.Backend, uri);
		}
		WWW www = new WWW(strUrl, form);
		recordRequestContent(serialNum, www, ark_type, callBackFunc, null);
		yield return www;
		if (isTimeOut(serialNum))
			yield break;
		
		error = www.error;
		if (error == null)
		{
			connectState = ConnectState.CONNECT;
			try
			{
				string jsonString = Encoding.Default.GetString(Convert.FromBase64String(www.text));
				JSONObject result_data = new JSONObject(jsonString);
				ark_status = (int)result_data.GetField("ark_status").n;
				ark_type = result_data.GetField("ark_type").str;
				ark_data_result = result_data.GetField("ark_data");
			}
			catch (FormatException e)
			{
				ark_status = -2;
				error = "System FormatException";
			}
		}
		else
		{
			connectState = ConnectState.DISCONNECT;
		}
		
		callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
	}

	/// <summary>
	/// Sends the purchase history encrypted. The history JSON is Base64-encoded, its UTF-8 bytes go
	/// through ArkTool.EncryptRSA with the caller's exponent and modulus, and the result fills data
	/// next to ark_id and ark_token. The outer JSON is Base64-encoded again and signed with
	/// ark_key. key is also required, though only ark_key signs, and no SerialNum is sent.
	/// </summary>
	public IEnumerator doCheckPurchaseHistory(DataHandler callBackFunc, byte[] rsaExponent, byte[] rsaModulus, JSONObject history)
	{
		string error = null;
		string ark_type = "check_purchase_history";
		int ark_status = -1;
		JSONObject ark_data_result = null;
		
		string serialNum = (DateTime.Now.AddHours(-8) - new DateTime(1970, 1, 1)).TotalSeconds.ToString("f5");
		
		if (string.IsNullOrEmpty(key))
		{
			error = "key is null";
		}
		else if (string.IsNullOrEmpty(ark_key))
		{
			error = "ark_key is null";
		}
		else if (string.IsNullOrEmpty(ark_id))
		{
			error = "ark_id is null";
		}
		else if (string.IsNullOrEmpty(ark_token))
		{
			error = "ark_token is null";
		}
		
		if (error != null)
		{
			callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
			yield break;
		}
		
		JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
		json_data.AddField("ark_id", ark_id);
		json_data.AddField("ark_token", ark_token);
		string firstBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(history.print()));
		json_data.AddField("data", ArkTool.EncryptRSA(rsaExponent, rsaModulus, Encoding.UTF8.GetBytes(firstBase64)));
		string ark_data = Convert.ToBase64String(Encoding.UTF8.GetBytes(json_data.print()));
		
		string ark_sign = buildAkrSign(ArkSignMode.ArkKey, ark_data);
		
		WWWForm form = new WWWForm();
		form.AddField("ark_sign", ark_sign);
		form.AddField("ark_data", ark_data);

		string strUrl;
		if (string.IsNullOrEmpty(portList.CheckPurchase))
		{
			if (string.IsNullOrEmpty(portList.DefaultPort))
			{
				strUrl = string.Format("{0}/{1}/", gameURL, ark_type);
			}
			else
			{
				strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.DefaultPort, ark_type);
			}
		}
		else
		{
			strUrl = string.Format("{0}:{1}/{2}/", gameURL, portList.CheckPurchase, ark_type);
		}
		WWW www = new WWW(strUrl, form);
		recordRequestContent(serialNum, www, ark_type, callBackFunc, null);
		yield return www;
		if (isTimeOut(serialNum))
			yield break;
		
		error = www.error;
		if (error == null)
		{
			connectState = ConnectState.CONNECT;
			try
			{
				string jsonString = Encoding.Default.GetString(Convert.FromBase64String(www.text));
				JSONObject result_data = new JSONObject(jsonString);
				ark_status = (int)result_data.GetField("ark_status").n;
				ark_type = result_data.GetField("ark_type").str;
				ark_data_result = result_data.GetField("ark_data");
			}
			catch (FormatException e)
			{
				ark_status = -2;
				error = "System FormatException";
			}
		}
		else
		{
			connectState = ConnectState.DISCONNECT;
		}
		
		callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
	}
	
	/// <summary>
	/// Sends history_key, which may be null, and optional game data, signed with ark_key. The
	/// request always goes to gameURL/init_purchase_history/ with no port from PortList. game_data
	/// is the Base64 of the game JSON's Encoding.Default bytes, or an empty string when gameData is
	/// null.
	/// </summary>
	public IEnumerator doInitVerify(DataHandler callBackFunc, string historyKey = null, JSONObject gameData = null)
	{
		string error = null;
		string ark_type = "init_purchase_history";
		int ark_status = -1;
		JSONObject ark_data_result = null;
		string serialNum = (DateTime.Now.AddHours(-8) - new DateTime(1970, 1, 1)).TotalSeconds.ToString("f5");
		
		if (string.IsNullOrEmpty(key))
		{
			error = "key is null";
		}
		else if (string.IsNullOrEmpty(ark_key))
		{
			error = "ark_key is null";
		}
		else if (string.IsNullOrEmpty(ark_id))
		{
			error = "ark_id is null";
		}
		else if (string.IsNullOrEmpty(ark_token))
		{
			error = "ark_token is null";
		}
		
		if (error != null)
		{
			callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
			yield break;
		}
		
		JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
		json_data.AddField("ark_id", ark_id);
		json_data.AddField("ark_token", ark_token);
		json_data.AddField("history_key", historyKey);
		if (gameData != null)
		{
			json_data.AddField("game_data", Convert.ToBase64String(Encoding.Default.GetBytes(gameData.print())));
		}
		else
		{
			json_data.AddField("game_data", string.Empty);
		}

		string ark_data = Convert.ToBase64String(Encoding.Default.GetBytes(json_data.print()));
		
		string ark_sign = buildAkrSign(ArkSignMode.ArkKey, ark_data);
		
		WWWForm form = new WWWForm();
		form.AddField("ark_sign", ark_sign);
		form.AddField("ark_data", ark_data);
		string strUrl = string.Format("{0}/{1}/", gameURL, ark_type);
		WWW www = new WWW(strUrl, form);
		recordRequestContent(serialNum, www, ark_type, callBackFunc, null);
		yield return www;
		if (isTimeOut(serialNum))
			yield break;
		
		error = www.error;
		if (error == null)
		{
			connectState = ConnectState.CONNECT;
			try
			{
				string jsonString = Encoding.Default.GetString(Convert.FromBase64String(www.text));
				JSONObject result_data = new JSONObject(jsonString);
				ark_status = (int)result_data.GetField("ark_status").n;
				ark_type = result_data.GetField("ark_type").str;
				ark_data_result = result_data.GetField("ark_data");
			}
			catch (FormatException e)
			{
				// Here the error carries the full exception text. A Base64 FormatException gives
				// -2, and any other SystemException raised while reading the reply gives -3.
				ark_status = -2;
				error = e.ToString();
			}
			catch (SystemException e)
			{
				string jsonString = Encoding.Default.GetString(Convert.FromBase64String(www.text));
				ark_status = -3;
				error = e.ToString();
			}
		}
		else
		{
			connectState = ConnectState.DISCONNECT;
		}
		
		callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
	}

	/// <summary>
	/// Uses the same envelope, signing and error mapping as doInitVerify. It sends verifyData as
	/// verify_data to gameURL/verify_purchase_history/ with no port from PortList.
	/// </summary>
	public IEnumerator doVerifyPurchase(DataHandler callBackFunc, string verifyData)
	{
		string error = null;
		string ark_type = "verify_purchase_history";
		int ark_status = -1;
		JSONObject ark_data_result = null;
		string serialNum = (DateTime.Now.AddHours(-8) - new DateTime(1970, 1, 1)).TotalSeconds.ToString("f5");
		
		if (string.IsNullOrEmpty(key))
		{
			error = "key is null";
		}
		else if (string.IsNullOrEmpty(ark_key))
		{
			error = "ark_key is null";
		}
		else if (string.IsNullOrEmpty(ark_id))
		{
			error = "ark_id is null";
		}
		else if (string.IsNullOrEmpty(ark_token))
		{
			error = "ark_token is null";
		}
		
		if (error != null)
		{
			callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
			yield break;
		}
		
		JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
		json_data.AddField("ark_id", ark_id);
		json_data.AddField("ark_token", ark_token);
		json_data.AddField("verify_data", verifyData);
		string ark_data = Convert.ToBase64String(Encoding.Default.GetBytes(json_data.print()));
		
		string ark_sign = buildAkrSign(ArkSignMode.ArkKey, ark_data);
		
		WWWForm form = new WWWForm();
		form.AddField("ark_sign", ark_sign);
		form.AddField("ark_data", ark_data);
		string strUrl = string.Format("{0}/{1}/", gameURL, ark_type);
		WWW www = new WWW(strUrl, form);
		recordRequestContent(serialNum, www, ark_type, callBackFunc, null);
		yield return www;
		if (isTimeOut(serialNum))
			yield break;
		
		error = www.error;
		if (error == null)
		{
			connectState = ConnectState.CONNECT;
			try
			{
				string jsonString = Encoding.Default.GetString(Convert.FromBase64String(www.text));
				JSONObject result_data = new JSONObject(jsonString);
				ark_status = (int)result_data.GetField("ark_status").n;
				ark_type = result_data.GetField("ark_type").str;
				ark_data_result = result_data.GetField("ark_data");
			}
			catch (FormatException e)
			{
				ark_status = -2;
				error = e.ToString();
			}
			catch (SystemException e)
			{
				string jsonString = Encoding.Default.GetString(Convert.FromBase64String(www.text));
				ark_status = -3;
				error = e.ToString();
			}
		}
		else
		{
			connectState = ConnectState.DISCONNECT;
		}
		
		callBackFunc(ark_type, ark_status, ark_data_result, serialNum, error);
	}

	/// <summary>
	/// Returns the cached CommandInfo for a serial so the caller can repeat the request, passing
	/// the same serial back as serialNumber. It returns null for a null, empty, evicted,
	/// already-succeeded or never-cached serial. The returned object is the cached instance itself,
	/// so changing it changes the cache.
	/// </summary>
	public CommandInfo reloadCommand(string serialNum)
	{
		if (string.IsNullOrEmpty(serialNum))
		{
			return null;
		}
		if (cmdDictionary.ContainsKey(serialNum))
		{
			return cmdDictionary[serialNum];
		}
		return null;
	}

	#endregion
}
