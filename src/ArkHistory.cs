/*
 * Stores each history category as a JSON array string in PlayerPrefs, keyed by groupName plus the
 * DataType name. For most categories, writing through the indexer replaces the whole array. For
 * transacrion it appends one record that is encrypted and Base64-wrapped. Export methods read from
 * the front of an array, and after a successful send the Remove methods drop the same front
 * entries, so records leave oldest first. haveHistory tracks whether any category still holds
 * data.
 */
using System;
using System.Text;
using PreviewLabs;
using System.Security.Cryptography;

public class ArkHistory : ArkStorage
{
	public enum DataType
	{
		transacrion,
		item_buy,
		item_get,
		item_consume,
		cash_buy
	}

	private bool haveHistory = false;
	/// <summary>
	/// Largest number of records that ExportRecords returns and RemoveRecords removes in one batch.
	/// </summary>
	private int deliverCount;

	public ArkHistory(int deliverCount) : base("ArkHistory")
	{
		this.deliverCount = deliverCount;
		// Reads PlayerPrefs at construction, so haveHistory reflects data left over from earlier
		// runs.
		CheckHaveHistory();
	}

	public bool HaveHistory
	{
		get
		{
			return haveHistory;
		}
	}

	public override object this[string dataKey]
	{
		get
		{
			string _key = groupName + dataKey;
			if(PlayerPrefs.HasKey(_key))
			{
				return PlayerPrefs.GetString(_key);
			}
			return null;
		}
		set
		{
			string _key = groupName + dataKey;
			string oldValue = (string)this[dataKey];
			JSONObject newValue;
			if(dataKey == DataType.transacrion.ToString())
			{
				if(oldValue == null)
				{
					newValue = new JSONObject(JSONObject.Type.ARRAY);
				}
				else
				{
					newValue = new JSONObject(oldValue);
				}
				// The record text is Base64-encoded, encrypted, then Base64-encoded again and
				// stored as one string element; ExportRecord later returns that outer string
				// unchanged.
				byte[] _transData = encrypt(Encoding.Default.GetBytes(Convert.ToBase64String(Encoding.Default.GetBytes(value.ToString()))));
				newValue.Add(new JSONObject{ type = JSONObject.Type.STRING, str = Convert.ToBase64String(_transData)});
			}
			else
			{
				// Other categories expect the caller to pass the complete new array, which
				// overwrites the stored one.
				newValue = (JSONObject)value;
			}
			PlayerPrefs.SetString(_key, newValue.ToString());
			fileListModify(FileListModifyMode.Save, _key);
			haveHistory = true;
		}
	}

	public string GetKey(string rsaExponent, string rsaModulus)
	{
		// The Base64 key and IV are joined with a comma and RSA-encrypted with the hex exponent
		// and modulus; the history service sends the result as the key in InitVerify.
		string _key = Convert.ToBase64String(aesKey) + "," + Convert.ToBase64String(aesIV);
		return ArkTool.EncryptRSA(ArkTool.FromHex(rsaExponent), ArkTool.FromHex(rsaModulus), Encoding.Default.GetBytes(_key));
	}

	public void RemoveRecord(DataType type)
	{
		JSONObject history = new JSONObject((string)this[type.ToString()]);
		if(history == null)
		{
			return;
		}
		else if(history.list.Count <= 0)
		{
			return;
		}
		// Drops only the oldest transaction, the single record that ExportRecord hands out.
		history.list.RemoveAt(0);
		// When the array becomes empty, the key is deleted through the base class instead of being
		// stored as an empty array, so CheckHaveHistory treats it as absent.
		string _key = groupName + type.ToString();
		if(history.list.Count > 0)
			PlayerPrefs.SetString(_key, history.ToString());
		else
			storageDataModify(StorageDataModifyMode.DeleteFromMemoryByKey, type.ToString());
		CheckHaveHistory();
	}

	public string ExportRecord(DataType type)
	{
		string _data = (string)this[type.ToString()];
		if(string.IsNullOrEmpty(_data))
		{
			return null;
		}
		JSONObject history = new JSONObject(_data);
		string _serverData = history[0].str;

		return _serverData;
	}

	/// <summary>
	/// Scans categories in enum order and stops at the first one with data; reaching cash_buy, the
	/// last value, while it is empty means no history is left anywhere.
	/// </summary>
	private void CheckHaveHistory()
	{
		foreach(DataType dataTypeTmp in Enum.GetValues(typeof(DataType)))
		{
			if(!string.IsNullOrEmpty((string)this[dataTypeTmp.ToString()]))
			{
				haveHistory = true;
				break;
			}
			else
			{
				if(dataTypeTmp == DataType.cash_buy)
				{
					haveHistory = false;
					break;
				}
			}
		}
	}

	public JSONObject ExportRecords(DataType type)
	{
		string _data = (string)this[type.ToString()];
		if(string.IsNullOrEmpty(_data))
		{
			return null;
		}
		JSONObject history = new JSONObject(_data);
		JSONObject newHistory = new JSONObject(JSONObject.Type.ARRAY);
		// Example: with deliverCount 5, three stored records export all 3, and eight stored
		// records export the first 5.
		int cap = deliverCount;
		if(history.list.Count < deliverCount)
		{
			cap = history.list.Count;
		}
		for (int i = 0; i < cap; i++)
		{
			newHistory.Add(history[i]);
		}
		return newHistory;
	}

	public void RemoveRecords(DataType type)
	{
		JSONObject history = new JSONObject((string)this[type.ToString()]);
		if(history == null)
		{
			return;
		}
		else if(history.list.Count <= 0)
		{
			return;
		}
		// Uses the same cap as ExportRecords, so the removed front slice matches the exported
		// batch size.
		int cap = deliverCount;
		if(history.list.Count < deliverCount)
		{
			cap = history.list.Count;
		}
		history.list.RemoveRange(0, cap);
		string _key = groupName + type.ToString();
		if(history.list.Count > 0)
			PlayerPrefs.SetString(_key, history.ToString());
		else
			storageDataModify(StorageDataModifyMode.DeleteFromMemoryByKey, type.ToString());
		CheckHaveHistory();
	}
}
