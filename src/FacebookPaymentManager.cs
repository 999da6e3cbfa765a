/*
 * Turns a Facebook payment result JSON string into a purchaseResultEvent call, adding a ThirdParty
 * field set to Facebook.
 */
using UnityEngine;
using System;

public class FacebookPaymentManager : MonoBehaviour
{

	public static event Action<int, string> purchaseResultEvent;

	void purchaseResult(String resultData)
	{
        JSONObject json = new JSONObject(resultData);

        json.AddField("ThirdParty", "Facebook");
        int status = -1;
        // Success depends only on whether a payment_id field is present; its value is not checked.
        if(json.HasField("payment_id")){
            status = (int)IGSIAP.ResponseCode.RESULT_OK;
        }else{
            status = (int)IGSIAP.ResponseCode.IABHELPER_ERROR_BASE;
        }
        if (purchaseResultEvent != null)
        {
            purchaseResultEvent(status, json.print());
        }
        else
        {
            Debug.LogError("Didn't find Event!");
        }
	}
}
