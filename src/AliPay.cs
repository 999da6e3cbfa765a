/*
 * Static wrapper that forwards Alipay setup, purchase and account-check calls to a Java plugin
 * singleton. The static constructor looks up the current Android activity and fetches the plugin
 * on the UI thread. initAliPay is also posted to that thread, while doAliPay and
 * checkAliPayAccount call the plugin directly on the calling thread.
 */
using UnityEngine;

public class AliPay
{

	#region Variables
	private static AndroidJavaObject _plugin;
    static AndroidJavaObject activity;
    #endregion



    static AliPay()
	{
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }

		if (_plugin == null)
		{
            AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");  
			activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity");

			// _plugin is assigned only when this runnable runs on the UI thread, so it stays null
			// until then. On other platforms both fields stay null, so the methods below work only
			// on Android.
			activity.Call("runOnUiThread", new AndroidJavaRunnable(

			delegate() {
				using (AndroidJavaClass jc = new AndroidJavaClass("com.dalverex.AliPayMini.AliPayPlugin"))
				{

					_plugin = jc.CallStatic<AndroidJavaObject>("instance");
				}
		}));


		}

	}


	public static void initAliPay(string privateKey, string partner, string notifyUrl, string appID)
	{
		activity.Call("runOnUiThread", new AndroidJavaRunnable(

			delegate() {
		_plugin.Call("initAliPay", privateKey, partner, notifyUrl, appID);
		}));
	}


	public static void doAliPay(string requestID,string subject, string price, string body, string it_b_pay, string show_url,string extrenToken)
	{
		_plugin.Call("aliPayPurchaseRequest", requestID, subject, price, body, it_b_pay, show_url,extrenToken);
		}

	public static bool checkAliPayAccount()
	{
	return	_plugin.Call<bool>("aliPayCheckAccount");
	}
}
