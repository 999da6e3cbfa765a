/*
 * Singleton MonoBehaviour that sits in front of an ArkClient. Each public request method returns
 * silently until InitService has supplied the client; after that it starts the client's coroutine
 * for that request. GameVerify does not send right away. It stores the built command, subscribes
 * to the history service's DeliverState event and asks that service to deliver stored history
 * first, and it sends the command only if that delivery reports success. Every frame, Update scans
 * the client's pending requests. Any request older than timeOut seconds has its www disposed and
 * gets CS_TIMEOUT through its callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class ArkClientService : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so Instance is null before the first Awake and after
	/// destruction.
	/// </summary>
	private static ArkClientService _instance;
	private string arkID;
	private ArkClient arkClient;
	/// <summary>
	/// Holds one pending game-verify request between GameVerify and HistoryDeliverResult; a second
	/// GameVerify before the result replaces it.
	/// </summary>
	private GameVerifyCommand gameVerifyCommand;
	/// <summary>
	/// Set only by InitService, so requests made before that are dropped without any callback.
	/// </summary>
	private bool isInit = false;
	/// <summary>
	/// Seconds a request may stay pending before Update times it out; InitService overwrites the
	/// default of 5.
	/// </summary>
	private float timeOut = 5f;

	public static ArkClientService Instance
	{
		get
		{
			return _instance;
		}
	}

	public string ArkID
	{
		get
		{
			return arkID;
		}
	}

	protected virtual void DataHandler(string ark_type, int ark_status, JSONObject ark_data, string serialNum, string errorMsg)
	{
	}

	public virtual void Refresh(ArkClient.DataHandler callBackFunc = null, string serialNumber = null)
	{
		if(!isInit)
		{
			return;
		}
		StartCoroutine(arkClient.doRefresh(callBackFunc));			
	}

	public virtual void Command(ArkClient.DataHandler callBackFunc, JSONObject ark_command, string serialNumber = null, Dictionary<string, byte[]> binaryData = null)
	{
		if(!isInit)
		{
			return;
		}
		StartCoroutine(arkClient.doCommand(callBackFunc, ark_command, serialNumber, binaryData));			
	}

	public virtual void GameVerify(ArkClient.DataHandler callBackFunc, JSONObject data, string serialNumber = null, Dictionary<string, byte[]> binaryData = null)
	{
		if(!isInit)
		{
			return;
		}
		// The game data is printed as JSON text and carried as a Base64 string in cmd_data, not as
		// a nested object.
		JSONObject ark_command = new JSONObject(JSONObject.Type.OBJECT);
        ark_command.AddField("cmd_type", "game_verify");
        JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
        ark_command.AddField("cmd_data", Convert.ToBase64String(Encoding.Default.GetBytes(data.print())));

		// The command is parked here instead of sent; HistoryDeliverResult sends it only after
		// history delivery succeeds.
		gameVerifyCommand = new GameVerifyCommand(callBackFunc, ark_command, serialNumber, binaryData);
		try
		{
			// Removing before adding keeps at most one subscription of this handler, even when
			// GameVerify is called again before the previous result arrives.
			ArkHistorySerivce.DeliverState -= HistoryDeliverResult;
			ArkHistorySerivce.DeliverState += HistoryDeliverResult;
			ArkHistorySerivce.Instance.Deliver(callBackFunc);
		}
		catch(SystemException _e)
		{
			UnityEngine.Debug.LogError(_e);
		}
		
	}

	public virtual void UploadLog()
	{
		if(!isInit)
		{
			return;
		}
		ArkHistorySerivce.Instance.DeliverTiming();
	}

	public virtual void InitVerify(ArkClient.DataHandler callBackFunc, string historyKey, JSONObject gameData)
	{
		if(!isInit)
		{
			return;
		}
		StartCoroutine(arkClient.doInitVerify(callBackFunc, historyKey, gameData));			
	}

	public virtual void PurchaseVerify(ArkClient.DataHandler callBackFunc, string verifyData)
	{
		if(!isInit)
		{
			return;
		}
		StartCoroutine(arkClient.doVerifyPurchase(callBackFunc, verifyData));			
	}

	/// <summary>
	/// On true it sends the parked command through Command, which drops it if the service is no
	/// longer initialised. In both cases it unsubscribes and clears the parked command, so a false
	/// result discards the game-verify request.
	/// </summary>
	private void HistoryDeliverResult(bool result)
	{
		if(result)
		{
			Command(gameVerifyCommand.dataHandler, gameVerifyCommand.ark_command, gameVerifyCommand.serialNumber, gameVerifyCommand.binaryData);
		}
		ArkHistorySerivce.DeliverState -= HistoryDeliverResult;
		gameVerifyCommand = null;
	}

	/// <summary>
	/// Must run before any request method. It also initialises the history service, so that
	/// service's Awake must already have run for Instance to be set.
	/// </summary>
	public virtual void InitService(ArkClient arkClient, JSONObject initGameData, string rsaExponent, string rsaModulus, int deliverCount = 5, float timeOut = 5f)
	{
		ArkHistorySerivce.Instance.InitService(initGameData, rsaExponent, rsaModulus, deliverCount);
		this.timeOut = timeOut;
		this.arkClient = arkClient;
		arkClient.recordRequest = true;
		isInit = true;
	}

	public virtual void Awake()
	{
		_instance = this;
	}

	public virtual void Start()
	{
		// Keeps the screen from dimming, and DontDestroyOnLoad keeps this object alive across
		// scene loads.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		DontDestroyOnLoad(this);
	}

	public virtual void OnDestroy()
	{
		_instance = null;
		arkID = null;
		arkClient = null;
	}

	public virtual void Update()
	{
		if(isInit)
		{
			// Read once, so every request in this pass is judged against the same instant.
			DateTime now = DateTime.Now;
			if(arkClient.requestList.Count > 0)
			{
				for (int i = 0; i < arkClient.requestList.Count; i++)
				{
					ArkClient.RequestContent requestTmp = arkClient.requestDic[arkClient.requestList[i]];
					// Example: with timeOut 5 and sendTime 12:00:00, the request times out on the
					// first frame after 12:00:05.
					if(now > requestTmp.sendTime.AddSeconds(timeOut))
					{
						// Disposing and nulling www marks the request as handled, so later frames
						// skip it and the timeout callback fires only once.
						if(requestTmp.www != null)
						{
							requestTmp.www.Dispose();
							requestTmp.www = null;
							// Download requests use a separate callback that takes one extra
							// trailing argument, passed as null here.
							if( string.Compare(requestTmp.ark_type, "download") == 0 )
							{
								requestTmp.callback_download(requestTmp.ark_type, (int)StateCode.CS_TIMEOUT, null, arkClient.requestList[i], "TimeOut", null);	
							}
							else
							{
								requestTmp.callback(requestTmp.ark_type, (int)StateCode.CS_TIMEOUT, null, arkClient.requestList[i], "TimeOut");
							}
						}
						
					}
				}
			}
			
		}
	}

	public class GameVerifyCommand
	{
		public ArkClient.DataHandler dataHandler;
		public JSONObject ark_command;
        public string serialNumber;
        public Dictionary<string, byte[]> binaryData;

		public GameVerifyCommand(ArkClient.DataHandler dataHandler, JSONObject ark_command, string serialNumber, Dictionary<string, byte[]> binaryData)
        {
            this.ark_command = ark_command;
            this.serialNumber = serialNumber;
            this.binaryData = binaryData;
            this.dataHandler = dataHandler;
        }
	}
}
