/*
 * Relays init and purchase outcomes, given as JSON strings, to two static events as 0 for success
 * or 1 for failure, and logs an error when no handler is attached.
 */
using UnityEngine;
using System;

public class TaiwanSMSManager : MonoBehaviour
{
    public static event Action<int, string> purchaseResultEvent;
    public static event Action<int, string> initRequestFinishedEvent;
    
    void Awake()
    {
        // Renames its object to the type name, for example TaiwanSMSManager, whatever it was
        // called in the scene, and keeps it across scene loads.
        gameObject.name = this.GetType().ToString();
		DontDestroyOnLoad (this);
    }

    public void initPurchaseFailed(string json)
    {
        if (initRequestFinishedEvent != null)
        {
            initRequestFinishedEvent(1, json);
        }
        else
        {
            Debug.LogError ("Didn't find Event!");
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
        if (purchaseResultEvent != null)
        {
            purchaseResultEvent(0, json);
        }
        else
        {
            Debug.LogError("Didn't find Event!");
        }
    }

}
