/*
 * Logs each purchase result string, then raises purchaseResultEvent with RESULT_OK or
 * IABHELPER_ERROR_BASE and the same string. If there is no subscriber, it logs an error instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class EgameTVPaymentManager : MonoBehaviour
{
	public static event Action<int, string> purchaseResultEvent;

	// Use this for initialization
	void Awake()
	{
		 // The class name as object name lets native messages find this object, which persists
		 // across scene loads.
		 gameObject.name = this.GetType().ToString();
		 DontDestroyOnLoad( this );
	}
    
	public void purchaseFailed(string json)
	{
        Debug.Log(json);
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


	public virtual void purchaseSuccessful(string json)
	{
        Debug.Log(json);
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
