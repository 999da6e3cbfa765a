/*
 * Passes payment setup and purchase requests from C# to a Java plugin singleton, which the static
 * constructor fetches once through the plugin's static instance method.
 */
using UnityEngine;

public class ALiTVPayment
{
	//===================================================
	// Plugin initialization
	//===================================================

	static AndroidJavaObject _plugin = null; 

	static ALiTVPayment ()
	{
		// On other platforms _plugin stays null, so the public methods here work only on Android.
		if (Application.platform != RuntimePlatform.Android)
			return;

		if(_plugin == null) {
			using (AndroidJavaClass plugin = new AndroidJavaClass("com.dalverex.ALiTVPayment.ALiTVPaymentPlugin")) {
				_plugin = plugin.CallStatic<AndroidJavaObject>("instance");
			}
		}
	}

	public static void initALiTVPayment(string cpID, string cpURL, string appKey) {
		// The strings are passed by position, so their order must match the Java method's
		// parameters.
		_plugin.Call("initALiTVPayment", cpID, cpURL, appKey);
	}
	public static void doALiTVPayment(string sku, string skuName, string price, string orderID) {
		_plugin.Call("aLiTVPaymentPurchaseRequest", sku, skuName, price, orderID);
	}
}
