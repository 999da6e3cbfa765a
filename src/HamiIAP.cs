/*
 * Forwards purchase calls to a Java plugin singleton that the static constructor fetches once, and
 * each method calls one Java method by name with its arguments unchanged.
 */
using UnityEngine;

public class HamiIAP {
    static AndroidJavaObject _plugin;
    
    public HamiIAP() {}

    static HamiIAP() {
        // Off Android, _plugin stays null, so every call below needs Android.
        if (Application.platform != RuntimePlatform.Android) { return; }
        if (_plugin == null) {
            using (var pluginClass = new AndroidJavaClass("com.dalverex.HamiIAP.HamiIAPPlugin")) {
                _plugin = pluginClass.CallStatic<AndroidJavaObject>("instance");
            }
        }
    }

    public static void initHamiIAP() {
        _plugin.Call("initHamiIAP");
    }

    public static void doHamiIAP(string sku, int qantity) {
        _plugin.Call("hamiPurchaseRequest", sku, qantity);
    }
    
    public static void doHamiStateRequest(string identifier, string receipt) {
        _plugin.Call("hamiTransactionStateRequest", identifier, receipt);
    }
}
