/*
 * Turns SMS payment results into two static events, each given a response code and a JSON string.
 * nonVerifyPurchaseResultEvent carries purchase results and initRequestFinishedEvent carries
 * initialization results. Most handlers forward a JSON string they receive. purchaseResult instead
 * builds the JSON itself from a pipe-separated result, then goes through purchaseSuccessful or
 * purchaseFailed.
 */
using System;
using UnityEngine;

public class ChinaSMSManager : MonoBehaviour
{
    public static event Action<int, string> nonVerifyPurchaseResultEvent;
    public static event Action<int, string> initRequestFinishedEvent;

    void Awake()
    {
        gameObject.name = GetType().ToString();
        DontDestroyOnLoad(this);
    }

    #region Event
    public void initPurchaseFailed(string json)
    {
        if (initRequestFinishedEvent != null)
        {
            initRequestFinishedEvent((int)IGSIAP.ResponseCode.IABHELPER_ERROR_BASE, json);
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
            initRequestFinishedEvent((int)IGSIAP.ResponseCode.RESULT_OK, json);
        }
        else
        {
            Debug.LogError("Didn't find Event!");
        }
    }


    public void purchaseFailed(string json)
    {
        if (null != nonVerifyPurchaseResultEvent)
        {
            nonVerifyPurchaseResultEvent((int)IGSIAP.ResponseCode.IABHELPER_ERROR_BASE, json);
        }
        else
        {
            Debug.LogError("Didn't find Event!");
        }
    }


    public void purchaseSuccessful(string json)
    {
        if (null != nonVerifyPurchaseResultEvent)
        {
            nonVerifyPurchaseResultEvent((int)IGSIAP.ResponseCode.RESULT_OK, json);
        }
        else
        {
            Debug.LogError("Didn't find Event!");
        }
    }

    /// <summary>
    /// Reports through the purchase event with RESULT_OK, exactly as a successful purchase would.
    /// </summary>
    public void otherPurchaseRequestFinished(string json)
    {
        if (null != nonVerifyPurchaseResultEvent) nonVerifyPurchaseResultEvent((int)IGSIAP.ResponseCode.RESULT_OK, json);
        else Debug.LogError("Didn't find Event!");
    }
    #endregion

    #region CMGame
    void purchaseResult(String result)
    {
        // The result is read as sku|code, and split[1] throws when there is no pipe, as
        // Int16.Parse does on a non-numeric code. For example, "sku|3" gives Code 3 and Sku "sku",
        // and the call goes to purchaseFailed.
        string[] split = result.Split('|');
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        json.AddField("ThirdParty", "CMGame");
        json.AddField("Code", System.Int16.Parse(split[1]));
        json.AddField("Sku", split[0]);
        // Codes 1, 2 and 3 match CMGame.BillingResult SUCCESS, FAILED and CANCELLED; any other
        // code, such as 0, raises neither event.
        if ("1" == split[1])
        {
            purchaseSuccessful(json.print());
        }
        if ("2" == split[1] || "3" == split[1])
        {
            purchaseFailed(json.print());
        }
    }
    #endregion
}
