/*
 * Sends SMS purchase requests to a Java plugin singleton that is fetched once on Android. There is
 * no init method, so each request goes straight through.
 */
using UnityEngine;

public class ChinaTelecomSMS
{
	//===================================================
	// Plugin initialization
	//===================================================

	static AndroidJavaObject _plugin = null; 

	static ChinaTelecomSMS ()
	{
		if (Application.platform != RuntimePlatform.Android)
			return;

		if(_plugin == null) {
			using (AndroidJavaClass plugin = new AndroidJavaClass("com.dalverex.ChinaTelecomSMS.ChinaTelecomSMSPlugin")) {
				_plugin = plugin.CallStatic<AndroidJavaObject>("instance");
			}
		}
	}

	public static void doChinaTelecomSMS(string channelID, string sku, string skuName, string price, string screenHorizontal) {
		// screenHorizontal is sent as text, not a bool, so the Java side receives whatever string
		// is given.
		_plugin.Call("chinaTelecomSMSPurchaseRequest", channelID, sku, skuName, price, screenHorizontal);
	}
}
