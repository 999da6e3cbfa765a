/*
 * Forwards SMS purchase calls to a Java plugin singleton fetched once in the static constructor,
 * calling each Java method by name with the same arguments.
 */
using UnityEngine;

public class TaiwanSMS {
    static AndroidJavaObject _plugin;
    
    public TaiwanSMS() {}

    static TaiwanSMS() {
        // Off Android, _plugin stays null, so both calls need Android.
        if (Application.platform != RuntimePlatform.Android) { return; }
        if (_plugin == null) {
            using (var pluginClass = new AndroidJavaClass("com.dalverex.TaiwanSMS.TaiwanSMSPlugin")) {
                _plugin = pluginClass.CallStatic<AndroidJavaObject>("instance");
            }
        }
    }

    public static void initTaiwanSMS(bool isTestMode) {
        _plugin.Call("initTaiwanSMS", isTestMode);
    }

    public static void doTaiwanSMS(string sku, string price, string orderID) {
        _plugin.Call("taiwanSMSPurchaseRequest", sku, price, orderID);
    }
}
