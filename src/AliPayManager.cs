/*
 * Turns Alipay result messages into static init and purchase events. It uses RESULT_OK for success
 * and IABHELPER_ERROR_BASE for failure, and passes the JSON string through unchanged.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class AliPayManager : MonoBehaviour
{
	public static event Action<int, string> purchaseResultEvent;
	/// <summary>
	/// In this class it is raised only with RESULT_OK, since only initPurchaseSuccessful reports
	/// initialization.
	/// </summary>
	public static event Action<int, string> initRequestFinishedEvent;


	// Use this for initialization

	void Awake()
	{
		// Naming the object after its class gives native messages a fixed target name, and
		// DontDestroyOnLoad keeps it alive across scenes.
		gameObject.name = this.GetType().ToString();
		DontDestroyOnLoad(this);
	}

	public void initPurchaseSuccessful(string json)
	{
		if (null != initRequestFinishedEvent)
		{
			IGSIAP.ResponseCode code = IGSIAP.ResponseCode.RESULT_OK;
			initRequestFinishedEvent((int)code, json);
		}
		else
		{
				Debug.LogError("Didn't find Event!");
		}
	}


	public void purchaseFailed(string json)
	{
		if (null != purchaseResultEvent)
		{
			IGSIAP.ResponseCode code = IGSIAP.ResponseCode.IABHELPER_ERROR_BASE;
			purchaseResultEvent((int)code, json);
		}
		else
		{
			Debug.LogError("Didn't find Event!");
		}
	}


	public void purchaseSuccessful(string json)
	{
		if (null != purchaseResultEvent)
		{
			

			IGSIAP.ResponseCode code = IGSIAP.ResponseCode.RESULT_OK;
			purchaseResultEvent((int)code, json);
		}
		else
		{
			Debug.LogError("Didn't find Event!");
		}
	}
}
