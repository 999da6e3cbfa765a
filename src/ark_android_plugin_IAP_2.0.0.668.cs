/*
 * Runs in-app purchases in a Unity game through many payment services, and decrypts asset bundles
 * downloaded from a path. The ArkIAPService constructor binds to the current Android activity and
 * subscribes to each service manager's init event, so later results can set the per-service ready
 * flags. Each do* call saves the in-flight purchase (request ID, quantity, backend log, item ID)
 * in shared fields. It then subscribes one of two result handlers and starts the native purchase.
 * The verify handler builds a backend order record with arkOrderFormat, while the non-verify
 * handler passes the service's own result through with an ID attached. Google purchases are also
 * matched against a local store of unconfirmed orders. ArkLoader downloads a bundle, decrypts its
 * bytes and loads it from memory.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;

public class ArkIAPService{
	/// <summary>
	/// Receives the JSON built by checkGoogleOrderAfterQuery, which holds the "Uncommitted"
	/// formatted orders and the "Committed" bare SKU strings.
	/// </summary>
	public delegate void GoogleHasPurchasedEvent(JSONObject result);

	/// <summary>
	/// The status is 0 with "success" once the constructor finishes, or 1 when the userID is null.
	/// These events are static, so every instance raises them to the same subscribers.
	/// </summary>
	public static event Action<int,string> initRequestFinishedEvent;
	/// <summary>
	/// Carries the status and, on success, the order built by arkOrderFormat, or on failure the
	/// parsed error JSON from the service.
	/// </summary>
	public static event Action<int,JSONObject> iapResultEvent_Verify;
	/// <summary>
	/// Carries the status, the service result with RequestID and ItemID added, and the backend log
	/// the caller passed in.
	/// </summary>
	public static event Action<int,JSONObject,JSONObject> iapResultEvent_NonVerify;
	
	/// <summary>
	/// Verify maps to IAP_TestMode false and Test maps to true. That flag goes to the native
	/// logMode call and to the Google and TaiwanSMS init calls.
	/// </summary>
	public enum VerifyMode{
		Verify = 0,
		Test = 1
	}

	private GoogleHasPurchasedEvent _hasPurchasedCallBack;
	public delegate void HasPurchasedEvent(int status, JSONObject result);
	private HasPurchasedEvent _hasPurchasedCallBackEvent;

	/// <summary>
	/// Stays false if the constructor returned early on a null userID.
	/// </summary>
	private bool IAP_Init_Status = false;
	/// <summary>
	/// Each ready flag gates its service's do* method. Some are set by initIAPResult when a manager
	/// reports success, and others are set directly by their init method. The Apple and FB flags
	/// are only read by their getters in this class.
	/// </summary>
	private bool IAP_Init_Amazon_Status = false;
	private bool IAP_Init_Hami_Status = false;
	private bool IAP_Init_ChinaTelecomSMS_Status = false;
	private bool IAP_Init_ChinaMobileSMS_Status = false;
	private bool IAP_Init_ChinaUnicomSMS_Status = true;
	private bool IAP_Init_Apple_Status = false;
	private bool IAP_Init_Google_State = false;
	private bool IAP_Init_FB_State = false;
	private bool IAP_Init_TaiwanSMS_State = false;
	private bool IAP_Init_ALiTVPayment_State = false;
	private bool IAP_Init_XiaoMi_State = false;
	private bool IAP_Init_CMGame_State = false;
	private bool IAP_Init_AliPay_State = false;
	private bool IAP_Init_EGame_State = false;
	private bool IAP_Init_UucunPayment_State = false;
	
	// IAP Data
	private string IAP_UserID;
	private bool IAP_TestMode;
	private bool IAP_UseDefaultLogFormat;
	private string IAP_GameCode;

	/// <summary>
	/// These fields describe the single purchase in flight. A do* call writes them, the result
	/// handlers read them, and resetData clears them, so starting a second purchase before the
	/// first result arrives overwrites them.
	/// </summary>
	private string IAP_RequestID;
	private string IAP_Method;
	private string IAP_ThirdParty;
	private string IAP_TransDate;
	/// <summary>
	/// Stays 1 except for Hami, whose caller passes the quantity, and it goes back to 1 in
	/// resetData.
	/// </summary>
	private int IAP_Quantity = 1;
	private JSONObject IAP_BackendLogInput = null;
	private string IAP_ItemID;

	/// <summary>
	/// Holds the Unity player's current activity. It stays null when not running on Android, so
	/// every init method that checks it returns without doing anything.
	/// </summary>
	private AndroidJavaObject javaObject = null;
	/// <summary>
	/// Created in initGoogleIAP, so the Google result handlers that read it need that call first.
	/// </summary>
	private GoogleUnconfirmedOrderStore googleOrderStore;
	/// <summary>
	/// Set from a stored order in checkGoogleOrderAfterQuery. arkOrderFormat merges it into the
	/// order when the service is GooglePlay.
	/// </summary>
	private JSONObject IAP_Google_ExtraData;
	
	/// <summary>
	/// Filled either from a Hami state-request event or from a verified Hami result.
	/// doHamiStateRequest reuses these values when it is called with no arguments.
	/// </summary>
	private string IAP_Hami_OrderID;
	private string IAP_Hami_AuthReceipt;
	
	public bool IAP_Init{
		get{
			return IAP_Init_Status;
		}
	}

	public bool IAP_Init_Amazon{
		get{
			return IAP_Init_Amazon_Status;
		}
	}

	public bool IAP_Init_Hami{
		get{
			return IAP_Init_Hami_Status;
		}
	}

	public bool IAP_Init_ChinaTelecomSMS{
		get{
			return IAP_Init_ChinaTelecomSMS_Status;
		}
	}

	public bool IAP_Init_ChinaMobileSMS{
		get{
			return IAP_Init_ChinaMobileSMS_Status;
		}
	}

	public bool IAP_Init_ChinaUnicomSMS{
		get{
			return IAP_Init_ChinaUnicomSMS_Status;
		}
	}

	public bool IAP_Init_Apple{
		get{
			return IAP_Init_Apple_Status;
		}
	}
	
	public bool IAP_Init_Google{
		get{
			return IAP_Init_Google_State;
		}
	}

	public bool IAP_Init_FB{
		get{
			return IAP_Init_FB_State;
		}
	}

	public bool IAP_Init_TaiwanSMS{
		get{
			return IAP_Init_TaiwanSMS_State;
		}
	}
	
	public bool IAP_Init_ALiTVPayment{
		get{
			return IAP_Init_ALiTVPayment_State;
		}
	}
	
	public bool IAP_Init_XiaoMi{
		get{
			return IAP_Init_XiaoMi_State;
		}
	}
	
	public bool IAP_Init_CMGame{
		get{
			return IAP_Init_CMGame_State;
		}
	}
	
	public bool IAP_Init_AliPay{
		get{
			return IAP_Init_AliPay_State;
		}
	}

	public bool IAP_Init_EGame{
		get{
			return IAP_Init_EGame_State;
		}
	}
	
	public bool IAP_Init_UucunPayment{
		get{
			return IAP_Init_UucunPayment_State;
		}
	}

	/// <summary>
	/// A null userID raises status 1 and returns before any field is set. In that case no manager
	/// subscriptions are made and IAP_Init stays false.
	/// </summary>
	public ArkIAPService(string gameCode, VerifyMode verifyMode, bool defaultLogFormat, string userID){
		
		if(userID == null){
			if( initRequestFinishedEvent != null ){ initRequestFinishedEvent (1, "userID is null");}
			return;
		}
		
		IAP_GameCode = gameCode;
		IAP_UserID = userID;
		IAP_UseDefaultLogFormat = defaultLogFormat;
		switch(verifyMode){
			case VerifyMode.Verify:
				IAP_TestMode = false;
				break;
			case VerifyMode.Test:
				IAP_TestMode = true;
				break;
		}

		// The activity is looked up only once. initIAPService and logMode are called only on
		// Android, but the success event below is raised on every platform.
		if(Application.platform == RuntimePlatform.Android){
			if(javaObject == null){
				AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				using(jc) {
					javaObject = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
			}
			javaObject.Call("initIAPService", new object[]{IAP_GameCode, userID});
			javaObject.Call("logMode", new object[]{IAP_TestMode});
		}

		// The success event is raised before the manager subscriptions below. It therefore reports
		// only the base setup, not whether any payment service is ready.
		IAP_Init_Status = true;
		if( initRequestFinishedEvent != null ){
			initRequestFinishedEvent (0, "success");
		}

		// The eight managers report init through one shared handler, which tells them apart by the
		// ThirdParty field of the result.
		AmazonIAPManager.initRequestFinishedEvent +=  initIAPResult;
		ChinaSMSManager.initRequestFinishedEvent += initIAPResult;
		GoogleIabManager.initRequestFinishedEvent += initIAPResult;
		HamiIAPManager.initRequestFinishedEvent += initIAPResult;
		TaiwanSMSManager.initRequestFinishedEvent += initIAPResult;
		ALiTVPaymentManager.initRequestFinishedEvent += initIAPResult;
		UucunPaymentManager.initRequestFinishedEvent += initIAPResult;
		AliPayManager.initRequestFinishedEvent += initIAPResult;
	}
	
	/// <summary>
	/// A non-zero status is ignored and the handler stays subscribed. On success the matching flag
	/// is set and the handler unsubscribes from that manager only.
	/// </summary>
	private void initIAPResult(int status,string result){
		if(status == 0){
			JSONObject initResult = new JSONObject(result);
			switch(initResult.GetField("ThirdParty").str){
				case "Amazon":
					IAP_Init_Amazon_Status = true;
					AmazonIAPManager.initRequestFinishedEvent -=  initIAPResult;
					break;
				case "ChinaMobile":
					IAP_Init_ChinaMobileSMS_Status = true;
					ChinaSMSManager.initRequestFinishedEvent -= initIAPResult;
					break;
				// ChinaTelecom neither sets a flag nor unsubscribes here, because initChinaTelecom
				// sets its flag directly.
				case "ChinaTelecom":
					break;
				case "ChinaUnicom":
					IAP_Init_ChinaUnicomSMS_Status = true;
					// ChinaMobile and ChinaUnicom share ChinaSMSManager. After either reports
					// success, a later init result for the other no longer reaches this handler.
					ChinaSMSManager.initRequestFinishedEvent -= initIAPResult;
					break;
				case "GooglePlay":
					IAP_Init_Google_State = true;
					GoogleIabManager.initRequestFinishedEvent -= initIAPResult;
					break;
				case "Hami":
					IAP_Init_Hami_Status = true;
					HamiIAPManager.initRequestFinishedEvent -= initIAPResult;
					break;
				case "CCNET":
						IAP_Init_TaiwanSMS_State = true;
						TaiwanSMSManager.initRequestFinishedEvent -= initIAPResult;
					break;
				case "ALiTV":
					IAP_Init_ALiTVPayment_State = true;
					ALiTVPaymentManager.initRequestFinishedEvent -= initIAPResult;
					break;
				case "AliPay":
					IAP_Init_AliPay_State = true;
					AliPayManager.initRequestFinishedEvent -= initIAPResult;
					break;
				case "Uucun":
					IAP_Init_UucunPayment_State = true;
					UucunPaymentManager.initRequestFinishedEvent -= initIAPResult;
					break;
			}
		}
	}
	
    // ============== native purchase callback ===============

	private void purchaseResult_Verify(int status,string info){
		// The handler unsubscribes from every verify source first, so one result cannot be
		// delivered twice. The next do* call subscribes again.
		AmazonIAPManager.purchaseResultEvent -= purchaseResult_Verify;
		HamiIAPManager.purchaseResultEvent -= purchaseResult_Verify;
		GoogleIabManager.purchaseResultEvent -= purchaseResult_Verify;
		TaiwanSMSManager.purchaseResultEvent -= purchaseResult_Verify;
		TaiwanTelecomPayManager.purchaseResultEvent -= purchaseResult_Verify;

		JSONObject resultData;
		if (status == 0){ // success, if not follow error code
			// The success info is turned into the backend order record. That call also records
			// IAP_ThirdParty, IAP_Method and IAP_TransDate.
			resultData = arkOrderFormat(info);  
		}
		else {
			resultData = new JSONObject(info);
			switch(resultData.GetField("ThirdParty").str){
				case "GooglePlay":
					// A GooglePlay failure with code -1012 clears the Google ready flag. Every
					// Google do* method then returns early until the init event reports success
					// again.
					if(resultData.GetField("Code").n == -1012){
						IAP_Init_Google_State = false;
					}
					break;
			}
		}
		
		if( iapResultEvent_Verify != null ) {
			iapResultEvent_Verify(status, resultData);
		}
	}

	/// <summary>
	/// Handles the services whose results are passed through without building an order. The reset
	/// at the end clears the purchase fields unless the code shows the order is still pending.
	/// </summary>
	private void purchaseResult_NonVerify(int status,string info){
		JSONObject resultData = new JSONObject(info);
		
		AliPayManager.purchaseResultEvent -= purchaseResult_NonVerify;
		EgameTVPaymentManager.purchaseResultEvent -= purchaseResult_NonVerify;
		ChinaSMSManager.nonVerifyPurchaseResultEvent -= purchaseResult_NonVerify;
		ALiTVPaymentManager.purchaseResultEvent -= purchaseResult_NonVerify;
		UucunPaymentManager.purchaseResultEvent -= purchaseResult_NonVerify;
		// A XiaoMi result with code -18006 keeps the subscription, so the final result for the
		// same order can still arrive.
		if(resultData["ThirdParty"].str == "XiaoMi" && resultData.GetField("Code").n != -18006){ // 小米訂單去除重複監聽
			XiaoMiIAPManager.nonVerifyPurchaseResultEvent-= purchaseResult_NonVerify;
		}
		
		if( iapResultEvent_NonVerify != null ) {
			// On success the attached RequestID depends on the service. AliPay and XiaoMi get the
			// stored ID that was sent with the order, ChinaTelecom and ChinaMobile get none, and
			// any other service gets a new GUID written as 32 hex digits without hyphens.
			if(status == 0){
				switch(resultData["ThirdParty"].str){
					case "ChinaTelecom":
						break;
					case "ChinaMobile":
						break;
					case "AliPay":
						resultData.AddField("RequestID", IAP_RequestID);
						break;
					case "XiaoMi":
						resultData.AddField("RequestID", IAP_RequestID);
						break;
					default:
						resultData.AddField("RequestID", System.Guid.NewGuid().ToString("N"));
						break;
				}
			}
			// ItemID is added on failure as well as on success, because the service cannot return
			// it. It is null when the caller gave none.
			resultData.AddField("ItemID", IAP_ItemID);
			iapResultEvent_NonVerify(status, resultData, IAP_BackendLogInput);
		}

		// resetData runs even when no listener is subscribed.
		if(resultData.GetField("Code").n  != -18006){ // reset data except waiting
			resetData();
		}
	}
	
	// ============== request backend format ===============
	
	private JSONObject arkOrderFormat(string info){
		JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
		
		JSONObject resultData = new JSONObject(info);
		JSONObject IAP_ThirdPartyParam = new JSONObject(JSONObject.Type.OBJECT);
		
		IAP_ThirdParty = resultData.GetField("ThirdParty").str;
		switch(IAP_ThirdParty){
			case "Amazon":
				// This is the current local time shifted back 8 hours, counted in whole seconds
				// since the epoch and written as a string. For example, a local clock 8 hours and
				// 60 seconds past the epoch gives "60".
				IAP_TransDate = System.Convert.ToInt32(System.DateTime.Now.AddHours(-8).Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds).ToString();
				IAP_Method = "Active";
				IAP_ThirdPartyParam.AddField("userId",resultData.GetField("userId").str);
				IAP_ThirdPartyParam.AddField("purchaseToken",resultData.GetField("token").str);
				IAP_ThirdPartyParam.AddField("request_id",IAP_RequestID);
				break;
			case "Hami":
				IAP_TransDate = resultData.GetField("Date").str;
				IAP_Method = "Active";
				IAP_Hami_OrderID = resultData.GetField("Identifier").str;
				IAP_Hami_AuthReceipt = resultData.GetField("Receipt").str;
				IAP_ThirdPartyParam.AddField("orderID", IAP_Hami_OrderID);
				IAP_ThirdPartyParam.AddField("authReceipt", IAP_Hami_AuthReceipt);
				IAP_ThirdPartyParam.AddField("request_id", IAP_RequestID);
				break;
			case "GooglePlay":
				JSONObject signedjsonobj = resultData.GetField("signedjsonobj");
				IAP_TransDate = signedjsonobj.GetField("purchaseTime").ToString();
				IAP_Method = "Active";
				// For GooglePlay the parameter object is the one inside the result itself, with
				// request_id appended to it.
				IAP_ThirdPartyParam = resultData.GetField("ThirdPartyParam");
				IAP_ThirdPartyParam.AddField("request_id",IAP_RequestID);
				break;
			case "CCNET":
				IAP_TransDate = System.Convert.ToInt32(System.DateTime.Now.AddHours(-8).Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds).ToString();
				IAP_Method = "Inactive";
				IAP_ThirdPartyParam.AddField("request_id",IAP_RequestID);
				break;
			case "SONET":
				IAP_TransDate = System.Convert.ToInt32(System.DateTime.Now.AddHours(-8).Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds).ToString();
				IAP_Method = "Inactive";
				IAP_ThirdPartyParam.AddField("request_id",IAP_RequestID);
				break;
			// For any other service, Method and TransDate keep whatever values those fields
			// already held, which is null after a resetData.
			default:
				break;
		}

		// The stored Google extra data is merged in first, and the standard fields are added after
		// it.
		if(IAP_ThirdParty == "GooglePlay" && IAP_Google_ExtraData != null){
			data.Merge(IAP_Google_ExtraData);
		}
		
		data.AddField("Method", IAP_Method);
		data.AddField("ThirdParty", IAP_ThirdParty);
		data.AddField("Quanilty", IAP_Quantity);
		data.AddField("TransDate", IAP_TransDate);
		data.AddField("ThirdPartyParam", IAP_ThirdPartyParam);
		// With the default log format, the caller's log is merged into the base log record and the
		// user ID is added as UserAutoID. Otherwise the caller's log object is sent as it is.
		if(IAP_UseDefaultLogFormat){
			JSONObject log = BackendLog.logDataFormat(string.Empty,null);
			log.Merge(IAP_BackendLogInput);
			log.AddField("UserAutoID", IAP_UserID);
			data.AddField("log", log);
		}
		else{
			data.AddField("log", IAP_BackendLogInput);
		}
		return data;
	}
	
	/// <summary>
	/// Only the per-purchase fields are cleared. The Google extra data and the Hami order ID and
	/// receipt are kept.
	/// </summary>
	private void resetData(){
		IAP_RequestID = null;
		IAP_Method = null;
		IAP_ThirdParty = null;
		IAP_TransDate = null;
		IAP_Quantity = 1;
		IAP_BackendLogInput = null;
		IAP_ItemID = null;
	}

	// ============== request by native ===============
	
	public void changeUserID(string userid){
		// A null ID is ignored. The new ID affects later UserAutoID log fields and AliPay
		// request-ID prefixes.
		if(userid == null){return;}
		IAP_UserID = userid;
		javaObject.Call("changeUserID", new object[]{IAP_UserID});
	}
	
	// ============== google ===============

	public void initGoogleIAP(GoogleHasPurchasedEvent callBack, string publickey, string[] skuList){
		if(javaObject == null){return;}
		
		_hasPurchasedCallBack = callBack;
		// Each call replaces the order store with a new one built with the argument 0.
		googleOrderStore = new GoogleUnconfirmedOrderStore(0);
		// checkGoogleOrderAfterQuery is handed in as the query callback and compares owned
		// purchases with the stored orders.
		GoogleIabManager.Instance.InitGoogleIab(checkGoogleOrderAfterQuery, publickey, skuList, IAP_TestMode);
	}

	public void doGoogleIAP(string requestID, string sku, string payload, JSONObject backendLog){
		if(!IAP_Init_Google){return;}
		IAP_RequestID = requestID;
		IAP_Quantity = 1;
		IAP_BackendLogInput = backendLog;
		// When the event is raised as one multicast call, handlers run in the order they were
		// added. purchaseResult_Verify therefore builds the order with IAP_RequestID before the
		// next handler clears that ID.
		GoogleIabManager.purchaseResultEvent += purchaseResult_Verify;
		GoogleIabManager.purchaseResultEvent += checkGoogleOrderAfterPurchaseRequest;
		GoogleIabManager.Instance.PurchaseRequest(sku, payload);
	}

	public void doAskGoogleHasPurchased(){
		if(!IAP_Init_Google){return;}
		GoogleIabManager.Instance.HavePurchasedRequest();
	}

	public void doConsume(GoogleIabManager.GoogleConsumeResultEvent callback, string sku){
		if(!IAP_Init_Google){return;}
		GoogleIabManager.Instance.ConsumeRequest(callback, sku);
	}

	/// <summary>
	/// Unsubscribes after its first call. It deletes the stored order whose orderID matches the
	/// current request when the purchase succeeded, or when it failed with code -1005 or 7.
	/// </summary>
	private void checkGoogleOrderAfterPurchaseRequest(int status, string resultJSON){
		GoogleIabManager.purchaseResultEvent -= checkGoogleOrderAfterPurchaseRequest;
		int code = 0;
		if(status == 1){
			code = (int)(new JSONObject(resultJSON)).GetField("Code").n;
		}
		if(status == 0 || (status == 1 && (code == -1005 || code == 7))){//如果購買成功或是因為道具已經擁有導致失敗
			List<GoogleUnconfirmedOrderStore.GoogleOrderStore> myOrders = googleOrderStore.loadOrder();
			int i = 0;
			// The loop index i tracks the position of the matching order, which deleteOrder takes
			// along with the list. The method returns right after the first match.
			if(myOrders != null)
			foreach(GoogleUnconfirmedOrderStore.GoogleOrderStore item in myOrders) {
				if(IAP_RequestID == item.orderID){
					IAP_RequestID = null;
					IAP_Google_ExtraData = null;					
					googleOrderStore.deleteOrder(i, myOrders);									
					return;					
				}
				i++;
			}
		}
	}

	/// <summary>
	/// Owned Google purchases are split into two groups. A purchase whose SKU matches a stored
	/// order is formatted as an uncommitted order, and any other purchase is listed as committed by
	/// its SKU. All stored orders are deleted afterward.
	/// </summary>
	private void checkGoogleOrderAfterQuery(string queryResultJSON){
		JSONObject resultJSON = new JSONObject(JSONObject.Type.OBJECT);
		JSONObject unconsumedList = new JSONObject(JSONObject.Type.ARRAY);
		JSONObject consumedList = new JSONObject(JSONObject.Type.ARRAY);
		
		JSONObject havepurchased = new JSONObject(queryResultJSON).GetField("havepurchased");
		List<GoogleUnconfirmedOrderStore.GoogleOrderStore> myOrders = googleOrderStore.loadOrder();//從系統中取得未確認的訂單
		
		// The scan runs only when the first entry of havepurchased is not JSON null.
		if(havepurchased.list[0].ToString() != "null"){
			for( int i = 0 ; i < havepurchased.list.Count ; i++){
				string querySku = (havepurchased.list[i] as JSONObject).GetField("sku").str;
				int j = 0;
				if(myOrders != null && myOrders.Count != 0){
					foreach(GoogleUnconfirmedOrderStore.GoogleOrderStore item in myOrders) {
						if(querySku == item.sku){
							// Loads the stored order's log, ID and extra data into the shared
							// fields, because arkOrderFormat reads them from there.
							IAP_BackendLogInput = item.backendLog;
							IAP_RequestID = item.orderID;
							IAP_Google_ExtraData = item.extraData;
							unconsumedList.Add(arkOrderFormat(GoogleIabManager.Instance.purchaseDataFormat(havepurchased.list[i].ToString()).ToString()));
							// Removing the match keeps a second purchase of the same SKU from
							// matching the same order. The break ends the loop before the changed
							// list is enumerated again.
							myOrders.RemoveAt(j);
							break;
						}
						else if(j == myOrders.Count - 1){
							consumedList.Add(new JSONObject{type=JSONObject.Type.STRING,str=querySku});
						}
						j++;
					}
				}
				else{
					consumedList.Add(new JSONObject{type=JSONObject.Type.STRING,str=querySku});
				}
			}
		}
		
		resultJSON.AddField("Uncommitted", unconsumedList);
		resultJSON.AddField("Committed", consumedList);
		googleOrderStore.deleteAllOrder();

		if( _hasPurchasedCallBack != null )
			_hasPurchasedCallBack.Invoke(resultJSON);
	}

	// ============== amazon ===============

	public void initAmazonIAP(string[] skuList){
		AmazonIAP.initiateItemDataRequest(skuList);
	}
	
	/// <summary>
	/// Returns without doing anything until the Amazon manager has reported init success.
	/// </summary>
	public void doAmazonIAP(string requestID, string sku, JSONObject backendLog){
		if(!IAP_Init_Amazon){return;}
		IAP_RequestID = requestID;
		IAP_Quantity = 1;
		IAP_BackendLogInput = backendLog;
		AmazonIAPManager.purchaseResultEvent += purchaseResult_Verify;
		AmazonIAP.initiatePurchaseRequest(sku);
	}

	// ============== TaiwanSMS / TaiwanTelecom / So-net ===============
	
	public void initTaiwanSMS(){
		if(javaObject == null){return;}
		TaiwanSMS.initTaiwanSMS(IAP_TestMode);
	}

	public void doTaiwanSMS(string requestID, string sku, string price, JSONObject backendLog){
		if(!IAP_Init_TaiwanSMS_State){return;}
		IAP_RequestID = requestID;
		IAP_Quantity = 1;
		IAP_BackendLogInput = backendLog;
		TaiwanSMSManager.purchaseResultEvent += purchaseResult_Verify;
		TaiwanSMS.doTaiwanSMS(sku, price, requestID);
	}
	
	public void doTaiwanTelecomPay(string requestID, string postUrl, string postData, JSONObject backendLog){
		IAP_RequestID = requestID;
		IAP_Quantity = 1;
		IAP_BackendLogInput = backendLog;
		TaiwanTelecomPayManager.purchaseResultEvent += purchaseResult_Verify;
		// The result arrives through TaiwanTelecomPayManager, which the verify handler also
		// unsubscribes from.
		javaObject.Call("OpenWebView_TelecomPay", new object[]{"So-net 小額付費服務", postUrl, postData});
	}

	// ============== Hami ===============

	public void initHamiIAP(){
		if(javaObject == null){return;}
		HamiIAP.initHamiIAP();
	}

	public void doHamiIAP(string requestID, string sku, int quantity, int method, JSONObject backendLog){
		if(!IAP_Init_Hami_Status){return;}
		IAP_RequestID = requestID;
		IAP_Quantity = quantity;
		IAP_BackendLogInput = backendLog;
		// Method 2 first waits for a Hami state-request event, and doHamiStateRequest subscribes
		// the verify handler later. Method 1 and any other value subscribe the verify handler at
		// once.
		switch(method){
			case 1:
				HamiIAPManager.purchaseResultEvent += purchaseResult_Verify;
				break;
			case 2:
				HamiIAPManager.stateRequestEvent += doHamiStateRequest;
				break;
			default:
				HamiIAPManager.purchaseResultEvent += purchaseResult_Verify;
				break;
		}
		HamiIAP.doHamiIAP(sku, quantity);
	}

	/// <summary>
	/// When called from the state-request event, it saves the order ID and receipt and
	/// unsubscribes. When called with no arguments, it reuses the saved values. In both cases it
	/// then sends the state request with the verify handler attached.
	/// </summary>
	public void doHamiStateRequest(string Identifier = null,string Receipt = null){
		if(!IAP_Init_Hami_Status){return;}

		if(Identifier != null){
			IAP_Hami_OrderID = Identifier;
			IAP_Hami_AuthReceipt = Receipt;
			HamiIAPManager.stateRequestEvent -= doHamiStateRequest;
		}
		HamiIAPManager.purchaseResultEvent += purchaseResult_Verify;
		HamiIAP.doHamiStateRequest(IAP_Hami_OrderID, IAP_Hami_AuthReceipt);
	}
	
	// ============== EGame ===============
	
	public void doEGameTVPayment(string gameId, string gameName, string toolId, string price, string cpCode, string desc, string serialStr, JSONObject backendLog){
		IAP_BackendLogInput = backendLog;
		IAP_ItemID = toolId;
		EgameTVPaymentManager.purchaseResultEvent += purchaseResult_NonVerify;
		EgameTVPayment.doEgameTVPayment(gameId,gameName,toolId,price,cpCode,desc,serialStr);
	}
	
	
	// ============== ALiTV Payment ===============
	public void initALiTVPayment(string cpID, string cpURL, string appKey){
		if(javaObject == null){return;}
		ALiTVPayment.initALiTVPayment(cpID, cpURL, appKey);
	}
	
	public void doALiTVPayment(string sku, string skuName, string price, JSONObject backendLog, string orderID = null, string itemID = null){
		if(!IAP_Init_ALiTVPayment_State){return;}
		IAP_BackendLogInput = backendLog;
		IAP_RequestID = orderID;
		IAP_ItemID = itemID;
		ALiTVPaymentManager.purchaseResultEvent += purchaseResult_NonVerify;
		ALiTVPayment.doALiTVPayment(sku, skuName, price, orderID);
	}
	
	// ============== China Telecom ===============

	public void initChinaTelecom(){
		if(javaObject == null){return;}
		IAP_Init_ChinaTelecomSMS_Status = true;
	}

	public void doChinaTelecomSMS(string channelID, string sku, string skuName, string price, string screenHorizontal,JSONObject backendLog, string itemID = null){
		if(!IAP_Init_ChinaTelecomSMS_Status){ return; }
		// A channel ID longer than 4 characters is ignored without any result event, and a null
		// channel ID throws on Length.
		if(channelID.Length > 4){ return; }
		IAP_BackendLogInput = backendLog;
		IAP_ItemID = itemID;
		ChinaSMSManager.nonVerifyPurchaseResultEvent += purchaseResult_NonVerify;
		ChinaTelecomSMS.doChinaTelecomSMS(channelID,sku,skuName,price,screenHorizontal);
	}

	// ============== China Mobile ===============

	public void initChinaMobile(string appId, string appKey, int uiStyle){
		if(javaObject == null){return;}
		ChinaMobileSMS.initChinaMobileSMS(appId, appKey, uiStyle);
	}

	public void doChinaMobileSMS(string sku, JSONObject backendLog, string itemID = null){
		if(!IAP_Init_ChinaMobileSMS_Status){ return; }
		IAP_BackendLogInput = backendLog;
		IAP_ItemID = itemID;
		ChinaSMSManager.nonVerifyPurchaseResultEvent += purchaseResult_NonVerify;
		ChinaMobileSMS.doChinaMobileSMS(sku);
	}
	
	 // ============== China Unicom ===============

	public void initChinaUnicom(int type){
		if(javaObject == null){return;}
		ChinaUnicomSMS.initChinaUnicomSMS(type);
	}
	
	public void doChinaUnicomSMS(string sku, JSONObject backendLog, string itemID = null){
		if(!IAP_Init_ChinaUnicomSMS_Status){ return; }
		IAP_BackendLogInput = backendLog;
		IAP_ItemID = itemID;
		ChinaSMSManager.nonVerifyPurchaseResultEvent += purchaseResult_NonVerify;
		ChinaUnicomSMS.doChinaUnicomSMS(sku);
	}

	// ============== XiaoMi MiTalk Tool ===============
	
	public void initXiaoMiSDK(string appId,string appKey,int screenOrientation){
		if(javaObject == null){return;}
		XiaoMiIAP.initXiaoMiIAP(appId, appKey, screenOrientation);
		IAP_Init_XiaoMi_State = true;
	}

	public void updateXiaoMiScreenOrientation(int screenOrientation){
		if(javaObject == null){return;}
		XiaoMiIAP.updateXiaoMiScreenOrientation(screenOrientation);
	}

	public void doXiaoMiLogin(){
		if(javaObject == null){return;}
		XiaoMiIAP.doXiaoMiLogin();
	}
	
	// [itemID] XiaoMi cannot collect itemID and send back to us, so itemID is needed for local variable
	public void doXiaoMiIAP(string sku, int quantity, JSONObject backendLog, string itemID = null, string requestID = null){
		if(javaObject == null){return;}
		IAP_BackendLogInput = backendLog;
		IAP_ItemID = itemID;
		if(requestID == null){
			// Without a caller ID, a new 32-hex-digit GUID is used. The same value goes to XiaoMi
			// and is later attached as RequestID on success.
			IAP_RequestID = Guid.NewGuid().ToString("N");
		} else {
			IAP_RequestID = requestID;
		}
		
		XiaoMiIAPManager.nonVerifyPurchaseResultEvent += purchaseResult_NonVerify;
		XiaoMiIAP.doXiaoMiIAP(IAP_RequestID, sku, quantity);
	}
	
	// ============== E-Game ===============
	
	public void initEGame(){
		if(javaObject == null){return;}
		IAP_Init_EGame_State = true;
		EGameSMS.initEGameSMS();
	}
	
	public void doEGameSMS(string sku, JSONObject backendLog, string desc = null){
		if(javaObject == null){return;}
		IAP_BackendLogInput = backendLog;
		ChinaSMSManager.nonVerifyPurchaseResultEvent += purchaseResult_NonVerify;
		EGameSMS.doEGameSMS(sku, desc);
	}
	
	// ============== CMGame ===============
	
	public void initCMBilling(){
		if(javaObject == null){return;}
		CMGame.Instance.InitializeApp();
		IAP_Init_CMGame_State = true;
	}
	
	public void doCMBilling(bool useSms, bool isRepeated, string requestID, string sku, JSONObject backendLog, string itemID = null){
		if(javaObject == null){return;}
		IAP_BackendLogInput = backendLog;
		IAP_ItemID = itemID;
		ChinaSMSManager.nonVerifyPurchaseResultEvent += purchaseResult_NonVerify;
		// requestID is passed straight to the native call and not stored, and the result arrives
		// through ChinaSMSManager's non-verify event.
		CMGame.Instance.DoBilling(useSms, isRepeated, sku, requestID, "ChinaSMSManager", "purchaseResult");
	}
	
	// ============== AliPay ===============
	
	public void initAliPay(string privateKey, string partner, string notifyUrl = null, string appID = null){
		if(javaObject == null){return;}
		AliPay.initAliPay(privateKey, partner, notifyUrl, appID);
	}

	public void doAliPay(string requestID, string subject, string price, string body, JSONObject backendLog, string it_b_pay = null, string showUrl = null, string extrenToken = null, string itemID = null){
		if(!IAP_Init_AliPay_State){return;}
		IAP_BackendLogInput = backendLog;
		// The stored ID is the user ID, an underscore and the caller's ID. For example, user "42"
		// and request "abc" give "42_abc", which is also the RequestID attached on success.
		IAP_RequestID = IAP_UserID + "_" + requestID;
		IAP_ItemID = itemID;
		AliPayManager.purchaseResultEvent += purchaseResult_NonVerify;
		AliPay.doAliPay(IAP_RequestID, subject, price, body, it_b_pay, showUrl, extrenToken);
	}
	
	public bool checkAliPayAccount(){  	// true: existed; false: none
		// Returns false whenever no Android activity is available.
		if(javaObject == null){return false;}
		return AliPay.checkAliPayAccount();
	}
	
	// ============== UucunPayment ===============
	
	public void initUucunPay(string appKey, string secretKey, string channelId, string appName){
		UucunPayment.initUucunPayment(appKey, secretKey, channelId, appName);
		IAP_Init_UucunPayment_State = true;
	}
	
	public void doUucunPay(string productName, string amount, JSONObject backendLog){
		IAP_BackendLogInput = backendLog;
		UucunPayment.doUucunPayment(productName, amount);
		UucunPaymentManager.purchaseResultEvent += purchaseResult_NonVerify;
	}
}

public class ArkLoader : ArkEncoder{
	/// <summary>
	/// The key is derived once per loader from the UTF-8 bytes of this string by the inherited
	/// generateKey, before any decrypt call.
	/// </summary>
	private static string baseKey = "YOUR_ASSET_BUNDLE_KEY";
	public ArkLoader(){
		generateKey(System.Text.Encoding.UTF8.GetBytes(baseKey));
	}
	/// <summary>
	/// Must be run as a coroutine. It waits for the download, decrypts the downloaded bytes, waits
	/// for the bundle to load from memory, and then passes the bundle to the callback. The download
	/// object is disposed after the callback returns.
	/// </summary>
	public IEnumerator AssetBundleDecrypt(AssetBundleHandler callback, string path){
		using(WWW www = new WWW(path)){
			yield return www;
			byte[] decryptData = decrypt(www.bytes);
			AssetBundleCreateRequest abCreateRequest = AssetBundle.CreateFromMemory(decryptData);
			yield return abCreateRequest;
			callback(abCreateRequest.assetBundle);
		}
	}
	public delegate void AssetBundleHandler(AssetBundle assetbundle);
}
