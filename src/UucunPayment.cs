/*
 * Forwards payment calls to a Java plugin singleton fetched once in the static constructor, and
 * initUucunPayment also passes the current Android Activity along with its keys.
 */
using UnityEngine;

public class UucunPayment {
    static AndroidJavaObject _plugin;
    
    public UucunPayment() {}

    static UucunPayment() {
        if (Application.platform != RuntimePlatform.Android) { return; }
        if (_plugin == null) {
            using (var pluginClass = new AndroidJavaClass("com.dalverex.UucunPayment.UucunPaymentPlugin")) {
                _plugin = pluginClass.CallStatic<AndroidJavaObject>("instance");
            }
        }
    }

    public static void initUucunPayment(string appKey, string secretKey, string channelId, string appName) {
        // Reads UnityPlayer.currentActivity and hands it to the plugin first, and the using blocks
        // release both Java references once the call returns.
        using (var playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (var mActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity")) {
            _plugin.Call("inituucunPayment", mActivity, appKey, secretKey, channelId, appName);
        }
    }

    public static void doUucunPayment(string productName, string amount) {
        _plugin.Call("uucunPaymentPurchaseRequest", productName, amount);
    }
}
