/*
 * Passes SMS billing setup and purchase calls to a Java plugin on Android. The static constructor
 * fetches the plugin's singleton once, and each public method forwards its arguments to that
 * object.
 */
using UnityEngine;

public class ChinaMobileSMS
{
	//===================================================
	// Plugin initialization
	//===================================================

	static AndroidJavaObject _plugin = null; 

	static ChinaMobileSMS ()
	{
		if (Application.platform != RuntimePlatform.Android)
			return;

		if(_plugin == null) {
			using (AndroidJavaClass plugin = new AndroidJavaClass("com.dalverex.ChinaMobileSMS.ChinaMobileSMSPlugin")) {
				_plugin = plugin.CallStatic<AndroidJavaObject>("instance");
			}
		}
	}

	public static void initChinaMobileSMS(string appId, string appKey, int uiStyle) {
		// uiStyle is passed as an int, so the matching Java parameter in third position must take
		// an int.
		_plugin.Call("initChinaMobileSMS", appId, appKey, uiStyle);
	}
	public static void doChinaMobileSMS(string sku) {
		_plugin.Call("chinaMobileSMSPurchaseRequest", sku);
	}
}
