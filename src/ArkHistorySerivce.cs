/*
 * Singleton MonoBehaviour that records game events into ArkHistory and delivers them through
 * ArkClientService, one request at a time. DeliverTiming picks what to send. While initGameData is
 * set, it sends only an init verification. Otherwise it sends transacrion records one by one and
 * other categories in batches, moving to the next enum value when a category is empty. DataHandler
 * takes each reply, removes delivered records on success and calls Deliver or DeliverTiming again,
 * so a run loops until history is empty or a request fails. isDeliver marks a request in flight,
 * and DeliverState reports the outcome of a run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ArkHistorySerivce : MonoBehaviour 
{
	private static ArkHistorySerivce _instance;
	private InitInfo _initInfo;
	private ArkHistory arkHistory;
	/// <summary>
	/// Category being delivered. It walks forward through the enum and resets to transacrion when
	/// the categories are used up, when no history remains, or on a fatal status.
	/// </summary>
	private ArkHistory.DataType currentDeliverType = ArkHistory.DataType.transacrion;
	/// <summary>
	/// Callback of the caller that started a Deliver run. It is kept until the run ends so errors
	/// reach it, and while it is set DataHandler continues through Deliver rather than
	/// DeliverTiming.
	/// </summary>
	private ArkClient.DataHandler verifyDataHandler;
	private int time = 0;
	private int repeatRate;
	private bool userCall = false;
	/// <summary>
	/// True while a request is in flight; Deliver starts nothing new while it is set, and
	/// DataHandler clears it on every reply.
	/// </summary>
	private bool isDeliver = false;
	/// <summary>
	/// Raised with true when a Deliver run finds no history left, and with false when a request
	/// errors or returns a fatal status.
	/// </summary>
	public static event Action<bool> DeliverState;
	private int deliverCount;
	/// <summary>
	/// Non-null until the first successful init reply; while it is set, DeliverTiming sends only
	/// the init verification.
	/// </summary>
	private JSONObject initGameData;

	public static ArkHistorySerivce Instance
	{
		get
		{
			return _instance;
		}
	}

	private class InitInfo
	{
		public InitInfo(string rsaExponent, string rsaModulus)
		{
			this.rsaExponent = rsaExponent;
			this.rsaModulus = rsaModulus;
		}

		public string rsaExponent{ get; set; }
		public string rsaModulus{ get; set; }
	}

	public void Awake()
	{
		_instance = this;
	}

	public void Start()
	{
		// deliverCount is read here, so InitService has to run before this Start for the batch
		// size to take effect.
		arkHistory = new ArkHistory(deliverCount);
		DontDestroyOnLoad(this);
	}

	public void OnDestroy()
	{
		_instance = null;
		arkHistory = null;
	}

	public void InitService(JSONObject initGameData, string rsaExponent, string rsaModulus, int deliverCount)
	{
		_initInfo = new InitInfo(rsaExponent, rsaModulus);
		this.deliverCount = deliverCount;
		this.initGameData = initGameData;
		// Successful IAP results from the non-verify event are turned into transaction records.
		ArkIAPService.iapResultEvent_NonVerify += PayResultEventNonVerify;
	}

	private JSONObject ArrayToJSONObject(string[] array)
	{
		JSONObject jso = new JSONObject(JSONObject.Type.ARRAY);
		foreach(string tmp in array)
		{
			jso.Add(new JSONObject{type = JSONObject.Type.STRING, str = tmp});
		}
		return jso;
	}

	private JSONObject ArrayToJSONObject(int[] array)
	{
		JSONObject jso = new JSONObject(JSONObject.Type.ARRAY);
		foreach(int tmp in array)
		{
			// Numbers are stored as floats in JSON; JSONObjectToIntArray casts them back to int.
			jso.Add(new JSONObject((float)tmp));
		}
		return jso;
	}

	private int[] JSONObjectToIntArray(JSONObject json)
	{
		int[] array = new int[json.list.Count];
		for (int i = 0; i < json.list.Count; i++) 
		{
			array[i] = (int)json[i].n;
		}
		return array;
	}

	private string[] JSONObjectToStringArray(JSONObject json)
	{
		string[] array = new string[json.list.Count];
		for (int i = 0; i < json.list.Count; i++) 
		{
			array[i] = json[i].str;
		}
		return array;
	}

	/// <summary>
	/// Merges a new item_get or item_consume entry into the stored array. A stored record with the
	/// same Reason is folded in: counts of matching item types are added, left values are replaced,
	/// unseen types are appended and its Counting is added. Records with other reasons are copied
	/// unchanged, and the merged record goes last. Example: stored types [a], counts [2], Counting
	/// 1, merged with types [a,b], counts [3,1], gives [a,b], [5,1] and Counting 2.
	/// </summary>
	private JSONObject CountingContent(ArkHistory.DataType cmdType, string[] type, int[] count, int[] left, string reason)
	{
		int counting = 1;
		// With no stored record for this reason, these stay the caller's arrays and are written as
		// given.
		int[] countTmp = count;
		string[] typeTmp = type;
		int[] leftTmp = left;
		string[] itemTypeTmp = (string[])type.Clone();
		JSONObject getHistory, newHistory;
		{
			getHistory = new JSONObject((string)arkHistory[cmdType.ToString()]);
			newHistory = new JSONObject(JSONObject.Type.ARRAY);
			for (int i = 0; i < getHistory.list.Count; i++)
			{
				JSONObject historyTmp = new JSONObject(getHistory[i].ToString());
				if(string.Compare(historyTmp["Reason"].str, reason) == 0)
				{
					// Fields are read by position, relying on the order in which records are
					// written: types, then counts, then lefts, as in the switch below.
					typeTmp = JSONObjectToStringArray(historyTmp[0]);
					countTmp = JSONObjectToIntArray(historyTmp[1]);
					leftTmp = JSONObjectToIntArray(historyTmp[2]);
					for (int j = 0; j < typeTmp.Length; j++)
					{
						for (int k = 0; k < type.Length; k++)
						{
							if(string.Compare(typeTmp[j], type[k]) == 0)
							{
								countTmp[j] += count[k];
								leftTmp[j] = left[k];
								// Matched entries are blanked so only item types not yet in the
								// record are appended below.
								itemTypeTmp[k] = string.Empty;
								break;
							}
						}
					}
					List<string> typeToList = new List<string>(typeTmp);
					List<int> countToList = new List<int>(countTmp);
					List<int> leftToList = new List<int>(leftTmp);
					for (int z = 0; z < itemTypeTmp.Length; z++)
					{
						if(!string.IsNullOrEmpty(itemTypeTmp[z]))
						{
							typeToList.Add(itemTypeTmp[z]);
							countToList.Add(count[z]);
							leftToList.Add(left[z]);
						}
					}
					typeTmp = typeToList.ToArray();
					countTmp = countToList.ToArray();
					leftTmp = leftToList.ToArray();
					counting += (int)historyTmp["Counting"].n;
				}
				else
				{
					newHistory.Add(getHistory[i]);
				}
			}
		}
		JSONObject newRecord = new JSONObject(JSONObject.Type.OBJECT);
		switch (cmdType)
		{
			case ArkHistory.DataType.item_get:
				newRecord.AddField("ItemType", ArrayToJSONObject(typeTmp));
				newRecord.AddField("ItemCount", ArrayToJSONObject(countTmp));
				newRecord.AddField("ItemLeft", ArrayToJSONObject(leftTmp));
				break;
			case ArkHistory.DataType.item_consume:
				newRecord.AddField("ConsumeType", ArrayToJSONObject(typeTmp));
				newRecord.AddField("ConsumeCount", ArrayToJSONObject(countTmp));
				newRecord.AddField("ConsumeLeft", ArrayToJSONObject(leftTmp));
				break;
		}
		newRecord.AddField("Reason", new JSONObject{type = JSONObject.Type.STRING, str = reason});
		newRecord.AddField("DateTime", new JSONObject{type = JSONObject.Type.STRING, str = ArkTool.DateTimeToPython()});
		newRecord.AddField("Counting", new JSONObject((float)counting));
		newHistory.Add(newRecord);
		return newHistory;
	}

	public virtual void DeliverTiming()
	{
		if(initGameData != null)
		{
			string key = null;
			// A flag of 0, which is also what PlayerPrefs returns when the key is unset, means no
			// init has succeeded yet, so the encrypted AES key is attached; after that the key is
			// sent as null.
			if(PlayerPrefs.GetInt("ArkCheckFirstTime") == 0)
			{
				key = arkHistory.GetKey(_initInfo.rsaExponent, _initInfo.rsaModulus);
			}
			isDeliver = true;
			ArkClientService.Instance.InitVerify(DataHandler, key, initGameData);
		}
		else
		{
			if(arkHistory.HaveHistory)
			{
				string _serverData = null;
				JSONObject _data = null;
				// Transaction records go one at a time through PurchaseVerify; other categories
				// are sent as a batch inside a command whose cmd_type is the category name.
				if(currentDeliverType == ArkHistory.DataType.transacrion)
				{
					_serverData = arkHistory.ExportRecord(currentDeliverType);
				}
				else
				{
					_data = arkHistory.ExportRecords(currentDeliverType);
				}
				if(_serverData != null || _data != null)
				{
					if(currentDeliverType == ArkHistory.DataType.transacrion)
					{
						isDeliver = true;
						ArkClientService.Instance.PurchaseVerify(DataHandler, _serverData);
					}
					else
					{
						JSONObject ark_command = new JSONObject(JSONObject.Type.OBJECT);
				        ark_command.AddField("cmd_type", currentDeliverType.ToString());
				        JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
				        ark_command.AddField("cmd_data", _data);
						isDeliver = true;
						ArkClientService.Instance.Command(DataHandler, ark_command);
					}
				}
				else
				{
					// The current category is empty, so the code advances to the next enum value
					// and retries at once through Deliver or DeliverTiming. After cash_buy the
					// cursor wraps to transacrion and nothing is sent.
					if(currentDeliverType < (ArkHistory.DataType)Enum.GetNames(typeof(ArkHistory.DataType)).Length - 1)
					{
						currentDeliverType++;
						if(verifyDataHandler != null)
						{
							Deliver(verifyDataHandler);
						}
						else
						{
							DeliverTiming();
						}
					}
					else
					{
						currentDeliverType = ArkHistory.DataType.transacrion;
					}
				}
			}
			else
			{
				// With no history at all, the cursor is reset so the next run starts from
				// transacrion.
				currentDeliverType = ArkHistory.DataType.transacrion;
			}
		}
	}

	/// <summary>
	/// Only the first caller's callback is kept for a run, and later calls during the run leave it
	/// in place. If a request is already in flight, nothing new starts and the run carries on from
	/// DataHandler.
	/// </summary>
	public virtual void Deliver(ArkClient.DataHandler callBackFunc)
	{
		if(verifyDataHandler == null)
		{
			verifyDataHandler = callBackFunc;
		}
		if(!isDeliver)
		{
			DeliverTiming();
			// With no request pending and no history left, delivery is done, so success is
			// reported right away.
			if(!isDeliver && !arkHistory.HaveHistory)
			{
				if(DeliverState != null)
				{
					DeliverState(true);
				}
				verifyDataHandler = null;
			}
		}
	}

	/// <summary>
	/// Every reply clears isDeliver first, so the follow-up Deliver or DeliverTiming can send the
	/// next request. A non-null errorMsg ends the run: subscribers get false and the stored
	/// callback receives the raw reply once.
	/// </summary>
	protected virtual void DataHandler(string ark_type, int ark_status, JSONObject ark_data, string serialNum, string errorMsg)
	{
		isDeliver = false;
		if(errorMsg != null)
		{
			if(DeliverState != null)
			{
				DeliverState(false);
			}
			if(verifyDataHandler != null)
			{
				verifyDataHandler(ark_type, ark_status, ark_data, serialNum, errorMsg);
				verifyDataHandler = null;
			}
			return;
		}
		switch (ark_type)
		{
			case "init_purchase_history":
				// CS_UPGRADE triggers a refresh, and the reply to that refresh, handled in the
				// refresh case, restarts delivery.
				if (ark_status == (int)StateCode.CS_UPGRADE)
				{
					ArkClientService.Instance.Refresh(DataHandler);
				}
				else if(ark_status == (int)StateCode.CS_FILE_CORRUPT || ark_status == (int)StateCode.CS_BIZ_TOO_OLD || ark_status == (int)StateCode.CS_PLATFORM_TOO_OLD || ark_status == (int)StateCode.CS_BLOCKED || ark_status == (int)StateCode.CS_UNDEFINED)
				{
					// These status codes end the run: subscribers and the stored callback are
					// told, and no retry follows.
					if(DeliverState != null)
					{
						DeliverState(false);
					}
					if(verifyDataHandler != null)
					{
						verifyDataHandler(ark_type, ark_status, ark_data, serialNum, errorMsg);
						verifyDataHandler = null;
					}
				}
				else
				{
					// Any other status counts as success. The first-run flag is set so later init
					// requests omit the key, initGameData is cleared so DeliverTiming moves on to
					// stored history, and delivery continues.
					if(PlayerPrefs.GetInt("ArkCheckFirstTime") == 0)
					{
						PlayerPrefs.SetInt("ArkCheckFirstTime", 1);
					}
					if(initGameData != null)
					{
						initGameData = null;
					}
					if(verifyDataHandler != null)
					{
						Deliver(verifyDataHandler);
					}
					else
					{
						DeliverTiming();
					}
				}
				break;
			case "refresh":
				if(verifyDataHandler != null)
				{
					Deliver(verifyDataHandler);
				}
				else
				{
					DeliverTiming();
				}
				break;
			case "command":
			case "verify_purchase_history":
				if (ark_status == (int)StateCode.CS_UPGRADE)
				{
					ArkClientService.Instance.Refresh(DataHandler);
				}
				else if (ark_status == (int)StateCode.CS_FILE_CORRUPT || ark_status == (int)StateCode.CS_BIZ_TOO_OLD || ark_status == (int)StateCode.CS_PLATFORM_TOO_OLD || ark_status == (int)StateCode.CS_BLOCKED || ark_status == (int)StateCode.CS_UNDEFINED)
				{
					// After a fatal status the cursor is reset to transacrion; the unsent records
					// stay stored for a later run.
					currentDeliverType = ArkHistory.DataType.transacrion;
					if(DeliverState != null)
					{
						DeliverState(false);
					}
					if(verifyDataHandler != null)
					{
						verifyDataHandler(ark_type, ark_status, ark_data, serialNum, errorMsg);
						verifyDataHandler = null;
					}
				}
				else
				{
					// Success removes what the current category sends: one transaction record, or
					// the front batch of the current category.
					if(currentDeliverType == ArkHistory.DataType.transacrion)
					{
						arkHistory.RemoveRecord(currentDeliverType);
					}
					else
					{
						arkHistory.RemoveRecords(currentDeliverType);
					}
					if(verifyDataHandler != null)
					{
						Deliver(verifyDataHandler);
					}
					else
					{
						DeliverTiming();
					}
				}
				break;
		}
	}

	private void PayResultEventNonVerify(int state, JSONObject result, JSONObject logData)
	{
		// Only IAP_SUCCESS results are recorded; other states are ignored.
		if (state == (int)StateCode.IAP_SUCCESS)
		{
			TransactionRecords(result);
		}
	}

	public void ItemBuy(string[] itemType, int[] itemCount, string consumeType, int consumeCount, int[] itemLeft, int consumeLeft, string itemID)
	{
		// The three arrays are matched by index, so they must be the same length; otherwise the
		// event is logged and dropped.
		if(itemType.Length != itemCount.Length || itemType.Length != itemLeft.Length || itemCount.Length != itemLeft.Length)
		{
			UnityEngine.Debug.LogError("(ItemType ItemCount ItemLeft) Length error");
			return;
		}
		int counting = 1;
		int[] countTmp = itemCount;
		int countingTmp = consumeCount;
		JSONObject buyHistory = new JSONObject((string)arkHistory[ArkHistory.DataType.item_buy.ToString()]);
		JSONObject newHistory = new JSONObject(JSONObject.Type.ARRAY);
		// Stored records with the same ItemID are merged into the new one: item counts are added
		// index by index, and ConsumeCount and Counting accumulate. Example: stored counts [2,1],
		// ConsumeCount 10 and Counting 1, plus counts [1,1] and consume 5, give [3,2], 15 and 2.
		for (int i = 0; i < buyHistory.list.Count; i++)
		{
			JSONObject historyTmp = new JSONObject(buyHistory[i].ToString());
			if(string.Compare(historyTmp["ItemID"].str, itemID) == 0)
			{
				// Position 1 is ItemCount; the stored and new records must list item types in the
				// same order for the index-wise sum.
				countTmp = JSONObjectToIntArray(historyTmp[1]);
				for (int j = 0; j < countTmp.Length; j++)
				{
					countTmp[j] += itemCount[j];
				}
				counting += (int)historyTmp["Counting"].n;
				countingTmp += (int)historyTmp["ConsumeCount"].n;
			}
			else
			{
				newHistory.Add(buyHistory[i]);
			}
		}
		JSONObject newRecord = new JSONObject(JSONObject.Type.OBJECT);
		// Item types, left values and ConsumeLeft always come from this call, replacing those of
		// any merged record.
		newRecord.AddField("ItemType", ArrayToJSONObject(itemType));
		newRecord.AddField("ItemCount", ArrayToJSONObject(countTmp));
		newRecord.AddField("ConsumeType", new JSONObject{type = JSONObject.Type.STRING, str = consumeType});
		newRecord.AddField("ConsumeCount", new JSONObject((float)countingTmp));
		newRecord.AddField("ItemLeft", ArrayToJSONObject(itemLeft));
		newRecord.AddField("ConsumeLeft", new JSONObject((float)consumeLeft));
		newRecord.AddField("ItemID", new JSONObject{type = JSONObject.Type.STRING, str = itemID});
		newRecord.AddField("DateTime", new JSONObject{type = JSONObject.Type.STRING, str = ArkTool.DateTimeToPython()});
		newRecord.AddField("Counting", new JSONObject((float)counting));
		newHistory.Add(newRecord);
		arkHistory[ArkHistory.DataType.item_buy.ToString()] = newHistory;
	}

	public void ItemGet(string[] itemType, int[] itemCount, int[] itemLeft, string reason)
	{
		if(itemType.Length != itemCount.Length || itemType.Length != itemLeft.Length || itemCount.Length != itemLeft.Length)
		{
			UnityEngine.Debug.LogError("(ItemType ItemCount ItemLeft) Length error");
			return;
		}
		arkHistory[ArkHistory.DataType.item_get.ToString()] = CountingContent(ArkHistory.DataType.item_get, itemType, itemCount, itemLeft, reason);
	}

	public void ItemConsume(string[] consumeType, int[] consumeCount, int[] consumeLeft, string reason)
	{
		if(consumeType.Length != consumeCount.Length || consumeType.Length != consumeLeft.Length || consumeCount.Length != consumeLeft.Length)
		{
			UnityEngine.Debug.LogError("(ConsumeType ConsumeCount ConsumeLeft) Length error");
			return;
		}
		arkHistory[ArkHistory.DataType.item_consume.ToString()] = CountingContent(ArkHistory.DataType.item_consume, consumeType, consumeCount, consumeLeft, reason);
	}

	public void CashBuy(string[] itemType, int[] itemCount, int[] itemLeft, string orderID, string reason)
	{
		if(itemType.Length != itemCount.Length || itemType.Length != itemLeft.Length || itemCount.Length != itemLeft.Length)
		{
			UnityEngine.Debug.LogError("(ItemType ItemCount ItemLeft) Length error");
			return;
		}
		// Cash buys are never merged; each call appends a separate record to the array.
		JSONObject cashHistory = new JSONObject((string)arkHistory[ArkHistory.DataType.cash_buy.ToString()]);
		JSONObject cashRecord = new JSONObject(JSONObject.Type.OBJECT);
		cashRecord.AddField("ItemType", ArrayToJSONObject(itemType));
		cashRecord.AddField("ItemCount", ArrayToJSONObject(itemCount));
		cashRecord.AddField("ItemLeft", ArrayToJSONObject(itemLeft));
		cashRecord.AddField("OrderID", new JSONObject{type = JSONObject.Type.STRING, str = orderID});
		cashRecord.AddField("Reason", new JSONObject{type = JSONObject.Type.STRING, str = reason});
		cashRecord.AddField("DateTime", new JSONObject{type = JSONObject.Type.STRING, str = ArkTool.DateTimeToPython()});
		cashHistory.Add(cashRecord);
		arkHistory[ArkHistory.DataType.cash_buy.ToString()] = cashHistory;
	}

	public void TransactionRecords(string thirdParty, string itemID, string orderID)
	{
		// Both ids are required; orderID becomes the record's Key.
		if(string.IsNullOrEmpty(itemID) || string.IsNullOrEmpty(orderID))
		{
			UnityEngine.Debug.LogError("(ItemID OrderID) IsNullOrEmpty");
			return;
		}
		try
		{
			JSONObject payRecord = new JSONObject(JSONObject.Type.OBJECT);
			payRecord.AddField("ItemID", itemID);
			payRecord.AddField("ThirdParty", thirdParty);
			payRecord.AddField("Key", orderID);
			JSONObject log = new JSONObject(JSONObject.Type.OBJECT);
			log.AddField("Key", "value");
			payRecord.AddField("Log", log);
			// Assigning to the transacrion key appends an encrypted entry instead of replacing the
			// array, as the ArkHistory indexer does for that category.
			arkHistory[ArkHistory.DataType.transacrion.ToString()] = payRecord;
		}
		catch(SystemException _e)
		{
			UnityEngine.Debug.LogError(_e);
		}
	}

	private void TransactionRecords(JSONObject result)
	{
		try
		{
			JSONObject payRecord = new JSONObject(JSONObject.Type.OBJECT);
			// ItemID is copied as the JSON node from the result, while ThirdParty and Key are
			// copied as strings.
			payRecord.AddField("ItemID", result["ItemID"]);
			payRecord.AddField("ThirdParty", result["ThirdParty"].str);
			// One third-party value named in the switch takes its key from TradeID; every other
			// value uses RequestID.
			switch (result["ThirdParty"].str)
			{
				case "ChinaMobile":
					payRecord.AddField("Key", result["TradeID"].str);
					break;
				default:
					payRecord.AddField("Key", result["RequestID"].str);
					break;
			}
			JSONObject log = new JSONObject("{\"key\":\"value\"}");
			payRecord.AddField("Log", log);
			arkHistory[ArkHistory.DataType.transacrion.ToString()] = payRecord;
		}
		catch(SystemException _e)
		{
			UnityEngine.Debug.LogError(_e);
		}
	}

	public void OnApplicationQuit()
	{
		if(arkHistory != null)
		{
			// On quit, the storage is written to file through the base class's SaveToFile mode.
			arkHistory.storageDataModify(ArkStorage.StorageDataModifyMode.SaveToFile, null);
		}
	}
}
