/*
 * Static wrapper that gets a Java plugin singleton once, on first use on Android, and forwards
 * init and purchase requests to it on the calling thread.
 */
using UnityEngine;

public class ChinaUnicomSMS
{

    #region Variables
    private static AndroidJavaObject _plugin;
    #endregion



    static ChinaUnicomSMS()
    {
        // On other platforms _plugin stays null, so both methods can only be used on Android.
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        if (_plugin == null)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.dalverex.ChinaUnicomSMS.ChinaUnicomSMSPlugin"))
            {
                _plugin = jc.CallStatic<AndroidJavaObject>("instance");
            }
        }
    }

    #region Function
    public static void initChinaUnicomSMS(int type)
    {
        _plugin.Call("initChinaUnicomSMS",type);
    }

    public static void doChinaUnicomSMS(string sku)
    {
        _plugin.Call("chinaUnicomSMSPurchaseRequest", sku);
    }
    #endregion
}
