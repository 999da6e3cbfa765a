/*
 * Relays purchase outcomes to one static event with 0 for success and 1 for failure, and logs an
 * error when no handler is attached. The object takes the class name and survives scene loads.
 */
using UnityEngine;
using System;

public class TaiwanTelecomPayManager : MonoBehaviour
{
	public static event Action<int, string> purchaseResultEvent;

    void Awake()
    {
        gameObject.name = this.GetType().ToString();
		DontDestroyOnLoad (this);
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
