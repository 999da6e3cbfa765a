/*
 * Parses each login or purchase callback JSON and reads its numeric Code. It raises a static event
 * with 0 for Code 0, 2 for Code -18006 and 1 for any other code, passing the raw JSON along.
 */
using UnityEngine;
using System;

public class XiaoMiIAPManager : MonoBehaviour {
    public static event Action<int, string> loginResultEvent = null;
    public static event Action<int, string> nonVerifyPurchaseResultEvent = null;
    
    void Awake() {
		name = this.GetType().ToString();
        UnityEngine.Object.DontDestroyOnLoad(this);
    }
	
    public void loginRequestFinished(string json) {
        // Parsing happens before the subscriber check, so the JSON is read even when no handler
        // listens.
        JSONObject aJsonData = new JSONObject(json);
        if (loginResultEvent != null) { 
            if (aJsonData.GetField("Code").n == 0) { loginResultEvent(0, json); }
            else if (aJsonData.GetField("Code").n == -18006) { loginResultEvent(2,json); }
            else { loginResultEvent(1, json); }
        }
        else { Debug.LogError("Didn't find Event!"); }
    }

    public void purchaseRequestFinished(string json) {
        JSONObject aJsonData = new JSONObject(json);
         if (nonVerifyPurchaseResultEvent != null) { 
            // For example, a payload with Code -18006 gives handlers 2, and Code 5 gives 1.
            if (aJsonData.GetField("Code").n == 0) { nonVerifyPurchaseResultEvent(0, json); }
            else if (aJsonData.GetField("Code").n == -18006) { nonVerifyPurchaseResultEvent(2, json); }
            else { nonVerifyPurchaseResultEvent(1, json); }
        }
        else { Debug.LogError("Didn't find Event!"); }
    }
}
