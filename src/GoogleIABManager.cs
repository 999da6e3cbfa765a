/*
 * Wraps a Java billing plugin object for in-app purchases on Android. One component, reachable
 * through Instance, fetches the plugin object when first needed and forwards init, purchase,
 * pending-purchase query and consume requests to it. Results come back through public
 * single-string methods. These parse the JSON where needed and hand a code and text either to the
 * callback stored by the matching request or to the static events. InitGoogleIab stores the
 * callback that HavePurchasedResult uses, so it should run before HavePurchasedRequest for that
 * result to reach anyone.
 */
using UnityEngine;
using System;

public class GoogleIabManager : MonoBehaviour 
{
    #region delegate & event[Google]

    /// <summary>
    /// 購買結果回傳處理
    /// </summary>
    public delegate void GoogleHasPurchasedEvent(string result);
    /// <summary>
    /// Set only by InitGoogleIab and cleared in OnDestroy; HavePurchasedResult passes each result
    /// string to it unchanged.
    /// </summary>
    private GoogleHasPurchasedEvent _hasPurchasedCallBack;
    public delegate void GoogleConsumeResultEvent(int code, string msg);
    /// <summary>
    /// Kept from the first ConsumeRequest that supplies it; ConsumeResult reports the parsed code
    /// and message through it.
    /// </summary>
    private GoogleConsumeResultEvent _consumeResultCallBack;
    #endregion

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null before Awake or after
    /// destruction; a second component would overwrite it.
    /// </summary>
    private static GoogleIabManager _instance;

    private IabInitInfo _initInfo;

    public float TimeOut = 10f;

    /// <summary>
    /// Plugin object fetched from the Java class's static instance method the first time any
    /// request needs it, then shared by all requests and released in OnDestroy.
    /// </summary>
    private AndroidJavaObject _javaObj;

    void Consume(string sku)
    {
        if (_javaObj == null)
        {
            // The using block disposes only the class handle; the returned object stays in
            // _javaObj for later calls.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.dalverex.GooglePlayIAP.GooglePlayIAPPlugin"))
            {
                _javaObj = jc.CallStatic<AndroidJavaObject>("instance");
            }
        }

        // If the static call gave null, the request is skipped without an error.
        if (_javaObj != null)
        {
            _javaObj.Call("googlePlayConsumeRequest", new object[] { sku });
        }
    }

    void Purchase(string sku, string payload)
    {
        if (_javaObj == null)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.dalverex.GooglePlayIAP.GooglePlayIAPPlugin"))
            {
                _javaObj = jc.CallStatic<AndroidJavaObject>("instance");
            }
        }

        if (_javaObj != null)
        {
            _javaObj.Call("googlePlayPurchaseRequest", new object[] { sku, payload });
        }
    }

    void AskHavePurchased()
    {
        if (_javaObj == null)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.dalverex.GooglePlayIAP.GooglePlayIAPPlugin"))
            {
                _javaObj = jc.CallStatic<AndroidJavaObject>("instance");
            }
        }

        if (_javaObj != null)
        {
            _javaObj.Call("googlePlayHavePurchasedQuery");
        }
    }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        // Keeps the screen awake for as long as the app runs, not only during a purchase.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Keeps this manager, with its plugin object and callbacks, alive across scene loads.
        DontDestroyOnLoad(this);
    }

    // Unity destruct function
    void OnDestroy()
    {
        if (_javaObj != null)
        {
            // Releases the Java-side reference held by the wrapper before the fields are cleared.
            _javaObj.Dispose();
        }

        _hasPurchasedCallBack = null;
        _javaObj = null;
        _instance = null;
    }

    public static GoogleIabManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// 初始Google IAB 產品
    /// </summary>
    /// <param name="callBack"></param>
    /// <param name="publicKey">Google IAB Public Key</param>
    /// <param name="skuList">IAP產品名稱</param>
    /// <param name="isTest"></param>
    public void InitGoogleIab(GoogleHasPurchasedEvent callBack, string publicKey, string[] skuList, bool isTest)
    {
        // For example {gem100, gem500} becomes "gem100,gem500"; the plugin receives the whole list
        // as this one string.
        string newSkuList = String.Join(",", skuList);

        _hasPurchasedCallBack = callBack;
        _initInfo = new IabInitInfo(publicKey, newSkuList, isTest);

        if (_javaObj == null)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.dalverex.GooglePlayIAP.GooglePlayIAPPlugin"))
            {
                _javaObj = jc.CallStatic<AndroidJavaObject>("instance");
            }
        }

        // Sends the key, the comma-joined SKUs and the test flag in that order as the init call's
        // three arguments.
        _javaObj.Call("initGooglePlayIAP", new object[] { _initInfo.PublicKey, _initInfo.SkuList, _initInfo.IsTest });
    }

    /// <summary>
    /// 購買產品
    /// </summary>
    /// <param name="sku">IAP產品名稱</param>
    /// <param name="payload">為避免受駭及訂單資料竄改，一般會和遊戲工作室的 server 端連線，傳送產品名稱及訂單資料為 payload</param>
    public void PurchaseRequest(string sku, string payload)
    {
        Purchase(sku, payload);
    }

    /// <summary>
    /// 詢問是否有未確認購買的產品
    /// </summary>
    public void HavePurchasedRequest()
    {
        AskHavePurchased();
    }

    /// <summary>
    /// 領取購買的產品
    /// </summary>
    /// <param name="sku"></param>
    /// <param name="callback"></param>
    public void ConsumeRequest(GoogleConsumeResultEvent callback, string sku)
    {
        // Only the first callback is kept; a different callback passed later is ignored, and the
        // stored one receives every later ConsumeResult.
        if (_consumeResultCallBack == null)
        {
            _consumeResultCallBack = callback;
        }

        Consume(sku);
    }

    /// <summary>
    /// Reshapes the plugin's purchase JSON. For example, {signeddata:d, signature:s,
    /// signedjsonobj:o} becomes {ThirdParty:GooglePlay, ThirdPartyParam:{signeddata:d, signature:s,
    /// signedjson:o}, signedjsonobj:o}. The input must carry all three fields.
    /// </summary>
    public JSONObject purchaseDataFormat(string formattedPurchase)
    {
        JSONObject jsonObj = new JSONObject(formattedPurchase);

        // Construct the requested data
        JSONObject js_signedjson = jsonObj.GetField("signedjsonobj");

        JSONObject js_GooglePlayResponse = new JSONObject(JSONObject.Type.OBJECT);
        js_GooglePlayResponse.AddField("signeddata", jsonObj.GetField("signeddata").str);
        js_GooglePlayResponse.AddField("signature", jsonObj.GetField("signature").str);
        js_GooglePlayResponse.AddField("signedjson", js_signedjson);

        JSONObject js_Data = new JSONObject(JSONObject.Type.OBJECT);
        js_Data.AddField("ThirdParty", "GooglePlay");
        js_Data.AddField("ThirdPartyParam", js_GooglePlayResponse);
        js_Data.AddField("signedjsonobj", js_signedjson);

        return js_Data;
    }
#region C#傳值
    public void InitResult(string result)
    {
        JSONObject js_Result = new JSONObject(result);
        // The JSON number is truncated to int, so 0.0 still counts as success below.
        int code = (int)js_Result.GetField("Code").n;
        string message = js_Result.GetField("Msg").str;

        // Code 0 reports 0 with the raw string; any other code, such as 3, reports 1 with the
        // re-serialized JSON, so subscribers see only success or failure.
        if (initRequestFinishedEvent != null)
        {
            if (code == 0)
            {
                initRequestFinishedEvent(0, result);
            }
            else
            {
                initRequestFinishedEvent(1, js_Result.ToString());
            }
        }
    }

    public void HavePurchasedResult(string result)
    {
        if (_hasPurchasedCallBack != null)
        {
            _hasPurchasedCallBack(result);
        }
    }

    public void ConsumeResult(string result)
    {
        // Expects Code and Msg fields; their values go straight to the stored consume callback.
        JSONObject js_Result = new JSONObject(result);
        int code = (int)js_Result.GetField("Code").n;
        string message = js_Result.GetField("Msg").str;

        if (_consumeResultCallBack != null)
        {
            _consumeResultCallBack(code, message);
        }
    }
#endregion

#region  delegate user (Spawn Event)
    /// <summary>
    /// Static, so subscribers can attach without holding the component; in both events 0 means
    /// success and 1 failure.
    /// </summary>
    public static event Action<int, string> purchaseResultEvent;
    public static event Action<int, string> initRequestFinishedEvent;
#endregion

#region 內部傳值 (By Java) if plugin old version

    /// <summary>
    /// Reshapes the purchase through purchaseDataFormat and reports it as success (0).
    /// </summary>
    public void CheckPurchase(string formattedPurchase)
    {
        JSONObject js_Data = purchaseDataFormat(formattedPurchase);

        if (purchaseResultEvent != null)
        {
            purchaseResultEvent(0, js_Data.ToString());
        }
    }

    /// <summary>
    /// Reports failure (1) with the given code string unchanged.
    /// </summary>
    public void purchaseRequestFailed(string code)
    {
        if (purchaseResultEvent != null)
        {
            purchaseResultEvent(1, code);
        }
    }
#endregion

#region IabInitInfo
    /// <summary>
    /// Holds the key, the joined SKU string and the test flag from the last InitGoogleIab call.
    /// </summary>
    private class IabInitInfo
    {
        public IabInitInfo(string publicKey, string skuList, bool isTest)
        {
            this.PublicKey = publicKey;
            this.SkuList = skuList;
            this.IsTest = isTest;
        }

        public string PublicKey
        {
            get;
            set;
        }

        public string SkuList
        {
            get;
            set;
        }

        public bool IsTest
        {
            get;
            set;
        }
    }
#endregion
}
