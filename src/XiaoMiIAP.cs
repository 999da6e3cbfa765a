/*
 * Forwards initialization, screen orientation, login and purchase calls to a Java plugin singleton
 * fetched once in the static constructor, passing each argument unchanged.
 */
using UnityEngine;

public class XiaoMiIAP {
    static AndroidJavaObject _plugin;
    
    public XiaoMiIAP() {}

    static XiaoMiIAP() {
        // Off Android, _plugin stays null, so every call below needs Android.
        if (Application.platform != RuntimePlatform.Android) { return; }
        if (_plugin == null) {
            using (var pluginClass = new AndroidJavaClass("com.dalverex.XiaoMiIAP.XiaoMiIAPPlugin")) {
                _plugin = pluginClass.CallStatic<AndroidJavaObject>("instance");
            }
        }
    }

    public static void initXiaoMiIAP(string appId, string appKey, int screenOrientation) {
        _plugin.Call("initXiaoMiIAP", appId, appKey, screenOrientation);
    }
    
    /// <summary>
    /// Takes the orientation as the same int that initXiaoMiIAP accepts.
    /// </summary>
    public static void updateXiaoMiScreenOrientation(int screenOrientation) {
        _plugin.Call("xiaoMiScreenOrientationUpdate", screenOrientation);
    }

    public static void doXiaoMiLogin() {
        _plugin.Call("xiaoMiLoginRequest");
    }
    
    public static void doXiaoMiIAP(string requestID,string sku, int quantity) {
        _plugin.Call("xiaoMiPurchaseRequest", requestID, sku, quantity);
    }
}
