/*
 * Keeps a list of unconfirmed Google orders in PlayerPrefs under one key, stored as base64 text of
 * the BinaryFormatter-serialized list. Each change loads the whole list, edits it and writes it
 * all back. Saving a null or empty list removes the key, so the key exists only while at least one
 * order is stored. An optional limit caps how many orders addOrder accepts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class GoogleUnconfirmedOrderStore 
{
	/// <summary>
	/// Zero means no cap on the number of stored orders.
	/// </summary>
	int 	logDataLimit;

	public GoogleUnconfirmedOrderStore (int dataLimit = 0)
	{
		logDataLimit = dataLimit;
	}

	[Serializable]
	public class GoogleOrderStore
	{
		public string 		orderID;
		public string 		sku;
		public JSONObject 	backendLog;
		public JSONObject 	extraData;
		public string 		type;
	}

	#region - Order List 相關 -

	/// <summary>
	/// Never returns null: when the key is missing, it returns a new empty list, so callers can add
	/// to it directly.
	/// </summary>
	public List<GoogleOrderStore> initArkOrderList()
	{
		List<GoogleOrderStore> getOrderList = loadOrder ();

		if (getOrderList == null) {
			getOrderList = new List<GoogleOrderStore> ();
		}
		return getOrderList;
	}

	//確認有無訂單List存在
	public bool haveOrderStore ()
	{		
		string getSaveString = PlayerPrefs.GetString ("GoogleUnconfirmedOrderStore");

		if (!string.IsNullOrEmpty(getSaveString)) {
			return true;
		}
		return false;
	}
		
	public void addOrder (GoogleOrderStore googleOrderStore) 
	{
		int 	resultType  	= -1;
		string  resultMessage 	= string.Empty; 

		List<GoogleOrderStore> getOrderList = initArkOrderList ();
		// With a limit of 3 and three orders already stored, the new order is dropped and nothing
		// is saved.
		if (logDataLimit != 0 && getOrderList.Count >= logDataLimit) {
			resultType = 1;
			resultMessage = "OrderData has over the limit.";
			return ;
		}
			
		getOrderList.Add (googleOrderStore);
		saveOrder (getOrderList);
	}

	public void saveOrder(List<GoogleOrderStore> orderDataList)
	{
		int resultType  	= -1;
		string resultMessage= string.Empty; 

		// Deleting the key instead of saving an empty list keeps haveOrderStore false once the
		// last order is removed.
		if (orderDataList == null || orderDataList.Count <= 0) {
			PlayerPrefs.DeleteKey ("GoogleUnconfirmedOrderStore");
			resultType	    = 0;
			resultMessage 	= "All of Order are deleted.";
		} else {
			BinaryFormatter binaryFormatter = new BinaryFormatter ();
			MemoryStream memoryStream = new MemoryStream ();
			binaryFormatter.Serialize (memoryStream, orderDataList);
			PlayerPrefs.SetString ("GoogleUnconfirmedOrderStore", Convert.ToBase64String (memoryStream.GetBuffer ()));
			resultType	    = 0;
			resultMessage 	= "OrderData is added/saved/deleted successfully.";
		}
	}

	public List<GoogleOrderStore> loadOrder()
	{
		int resultType  	= -1;
		string resultMessage= string.Empty;

		if (haveOrderStore ()) {
			BinaryFormatter binaryFormatter = new BinaryFormatter ();
			// GoogleOrderStore and JSONObject must stay serializable with the same layout, or
			// Deserialize throws on data saved earlier.
			MemoryStream memoryStream = new MemoryStream (Convert.FromBase64String (PlayerPrefs.GetString ("GoogleUnconfirmedOrderStore")));
			List<GoogleOrderStore> loadOrderList = (List<GoogleOrderStore>)binaryFormatter.Deserialize (memoryStream);
			resultType	    = 0;
			resultMessage 	= "Load OrderList successfully.";

			return loadOrderList;
		}
			
		return null;
	}

	/// <summary>
	/// Removes by position from the list the caller passes, then saves that list over the stored
	/// one; any orders missing from it are lost.
	/// </summary>
	public void deleteOrder(int deleteIndex, List<GoogleOrderStore> googleOrderList)
	{
		int resultType  	= -1;
		string resultMessage= string.Empty;

		// An index past the end leaves everything unchanged; for example, index 2 on a list of two
		// items is rejected.
		if (deleteIndex > googleOrderList.Count - 1) {
			resultType 		= 1;
			resultMessage	= "deleteIndex Error!";
			return ;
		}

		googleOrderList.RemoveAt (deleteIndex);
		saveOrder (googleOrderList);
	}

	public void deleteAllOrder()
	{
		PlayerPrefs.DeleteKey ("GoogleUnconfirmedOrderStore");
	}
	#endregion
}
