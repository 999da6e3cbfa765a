/*
 * Static wrapper around a Java plugin singleton that also keeps the current Android activity for
 * UI-thread work. The static constructor fetches both on Android. Init, purchase and pause/resume
 * calls go to the plugin on the calling thread, while moreGame and exitGame are posted to the
 * activity's UI thread.
 */
using UnityEngine;

public class EGameSMS
{
    #region Variables
    private static AndroidJavaObject _plugin;
    static AndroidJavaObject activity;
    #endregion



    static EGameSMS()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        if (_plugin == null)
        {
            AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity");
            using (AndroidJavaClass jc = new AndroidJavaClass("com.dalverex.EGameSMS.EGameSMSPlugin"))
            {
                _plugin = jc.CallStatic<AndroidJavaObject>("instance");
            }
        }
    }

    #region Function


    public static void initEGameSMS()
    {
        _plugin.Call("initEGame");

    }

    public static void doEGameSMS(string sku,string desc)
    {
        _plugin.Call("eGameSMSPurchaseRequest", sku,desc);
    }

    public static void moreGame()
    {
         activity.Call("runOnUiThread", new AndroidJavaRunnable(
            
            delegate() {

            _plugin.Call("moreGame");
            
    }));
    }



    public static void exitGame(string gameObject, string method)
    {
        // The runnable captures gameObject and method and passes them to Java as plain names when
        // it runs on the UI thread.
        activity.Call("runOnUiThread", new AndroidJavaRunnable(

           delegate () {

              _plugin.Call("exitGame", gameObject, method);

           }));

   }

    public static void agentOnPause()
    {
        _plugin.Call("agentOnPause");
    }

    public static void agentOnResume()
    {
        _plugin.Call("agentOnResume");
    }
    #endregion
}
