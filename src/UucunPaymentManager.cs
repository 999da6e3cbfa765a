/*
 * Receives payment results as JSON strings and passes them to static events, with 0 for success
 * and 1 for failure, logging an error when nothing subscribes.
 */
using UnityEngine;
using System;

public class UucunPaymentManager : MonoBehaviour {
    public static event Action<int, string> purchaseResultEvent = null;
    public static event Action<int, string> initRequestFinishedEvent = null;
    
    void Awake() {
		// Names the GameObject after this type and keeps it across scene loads.
		name = this.GetType().ToString();
        UnityEngine.Object.DontDestroyOnLoad(this);
    }

    public void initPurchaseFailed(string json) {
        if (initRequestFinishedEvent != null) { initRequestFinishedEvent(1, json); }
        else { Debug.LogError("Didn't find Event!"); }
    }

    public void initPurchaseSuccessful(string json) {
        if (initRequestFinishedEvent != null) { initRequestFinishedEvent(0, json); }
        else { Debug.LogError("Didn't find Event!"); }
    }

    public void purchaseFailed(string json) {
        if (purchaseResultEvent != null) { purchaseResultEvent(1, json); }
        else { Debug.LogError("Didn't find Event!"); }
    }
    
    /// <summary>
    /// Only this handler is virtual, so subclasses can override success but no other callback.
    /// </summary>
    public virtual void purchaseSuccessful(string json) {
        if (purchaseResultEvent != null) { purchaseResultEvent(0, json); }
        else { Debug.LogError("Didn't find Event!"); }
    }
}
