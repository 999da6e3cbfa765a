/*
 * Receives init and purchase outcomes as JSON strings and relays them to static events as a code
 * and text. The codes are 0 for success, 1 for failure and 2 for a failed transaction-state step.
 * A successful purchase is stored in thirdOrder, so a later transactionStateRequestFinished can
 * report it.
 */
using UnityEngine;
using System;

public class HamiIAPManager : MonoBehaviour
{	
  	/// <summary>
  	/// Starts as an empty object; each successful purchase replaces it.
  	/// </summary>
  	JSONObject thirdOrder = new JSONObject(JSONObject.Type.OBJECT);
    public static event Action<int, string> purchaseResultEvent;
	public static event Action<string, string> stateRequestEvent;
    public static event Action<int, string> initRequestFinishedEvent;
    void Awake ()
	{
		//---change to use different gameObject name---
		gameObject.name = this.GetType().ToString();
		DontDestroyOnLoad(this);
	}

    public void initPurchaseFailed(string json)
    {
        if (initRequestFinishedEvent != null)
        {
            initRequestFinishedEvent(1, json);
        }
        else
        {
            Debug.LogError("Didn't find Event!");
        }
    }

    public void initPurchaseSuccessful(string json)
    {
        if (initRequestFinishedEvent != null)
        {
            initRequestFinishedEvent(0, json);
        }
        else
        {
            Debug.LogError("Didn't find Event!");
        }       
    }
	
	public void purchaseFailed (string json)
	{
		if(purchaseResultEvent != null)
	    {
			purchaseResultEvent(1, json);
	    }
	    else
	    {
			Debug.LogError ("Didn't find Event!");
	    }
	}

    public void purchaseSuccessful(string json)
    {
        // Stored before dispatch so that either branch below, and a later state result, sees this
        // order.
        thirdOrder = new JSONObject(json);
        if (purchaseResultEvent != null)
        {
            purchaseResultEvent(0, json);
        }
        else
        {
			// With no purchase subscriber, the order's Identifier and Receipt strings go to
			// stateRequestEvent instead.
			stateRequestEvent(thirdOrder.GetField("Identifier").str, thirdOrder.GetField("Receipt").str);
        }
    }
    
    public void transactionStateRequestFailed(string code)
	{
		if(purchaseResultEvent != null)
	    {
			purchaseResultEvent(2, code);
	    }
	}
	
	public void transactionStateRequestFinished(string code)
	{
		if(purchaseResultEvent != null)
	    {
			// Only the exact string "1" counts as success; for example "0" or "-1" reports 2 with
			// that code.
			if(code == "1")
				purchaseResultEvent(0, thirdOrder.print());
			else
			{
				purchaseResultEvent(2, code);
			}
	    }
	}

}
