/*
 * Relays payment results, delivered as Unity messages to a persistent GameObject, into two static
 * events: one for initialization and one for purchases. Each handler maps success to
 * IGSIAP.ResponseCode.RESULT_OK and failure to IABHELPER_ERROR_BASE. It passes the received JSON
 * string through unchanged, and it logs an error instead when nobody has subscribed.
 */
using UnityEngine;
using System;

public class ALiTVPaymentManager : MonoBehaviour
{
    public static event Action<int, string> purchaseResultEvent;
    public static event Action<int, string> initRequestFinishedEvent;


    void Awake()
    {
        // Unity's native messaging finds a GameObject by its name, so giving this one its class
        // name makes it reachable. DontDestroyOnLoad keeps it across scene loads, so later results
        // still arrive.
        gameObject.name = this.GetType().ToString();
        DontDestroyOnLoad(this);
    }

    public void initPurchaseFailed(string json)
    {
        if (null != initRequestFinishedEvent)
        {
            IGSIAP.ResponseCode code = IGSIAP.ResponseCode.IABHELPER_ERROR_BASE;
            initRequestFinishedEvent((int)code, json);
        }
        else
        {
            Debug.LogError("Didn't find Event!");
        }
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


    public virtual void purchaseSuccessful(string json)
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
