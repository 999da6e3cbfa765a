/*
 * Drives a Unity test screen for the Ark client, backend log store, order store and in-app
 * purchase service, with one IMGUI button per server call. Each button starts a coroutine on the
 * shared ArkClient and passes a callback such as dataHandlerFunc, which branches on ark_type and
 * writes the result to the on-screen text. Several flows chain through shared fields: authenticate
 * sets ark_id for logs and purchases, an upload sets data_id for the next download, and a failed
 * command stores its serial number so that Refresh Token can replay it. Queued backend logs and
 * orders are sent one at a time, and each success callback starts the next send.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class ClientTest : MonoBehaviour
{
	//Backend & IAP test

	string cmdSerialNum;
	/// <summary>
	/// Base address for the ArkClient built in Start. On the first OnGUI frame the server grid
	/// overwrites it, and if the value changed a new client is built.
	/// </summary>
	public string URL = "http://127.0.0.1:8080/";
	public string BackEndURL = "http://127.0.0.1:8080/";
	public string gameCode = "ArkSample";
	
	/// <summary>
	/// Sent as arg2 by the Command button and then incremented, so the first press sends 0, the
	/// next sends 1, and so on.
	/// </summary>
	int Counter; //for example
	
	string Account = "tester001";
	string Password = "123456";
	
	string role = string.Empty;
	string time = string.Empty;
	string car_model = string.Empty;
	string nickName = string.Empty;
	string email = string.Empty;
	string ark_id = string.Empty;
	string ghostNo = string.Empty;
	string stageNo = string.Empty;
	string stageName = string.Empty;
	string robotNum = string.Empty;
	
	string fileName;
	string data_id;
	
	/// <summary>
	/// Index into the order store list used by the recommit chain. Recommitted Order resets it to
	/// 0; it advances only when a commit fails.
	/// </summary>
	int orderNumber;

    // Nonverify MCoin
    string[] amazon_SkuList = new string[]{
        "200001", 
        "100001",
		"1234"
    };
    
    string[] hami_SkuList = new string[]{
        "com.dalverex.acdrd6.testCoin01",
        "com.dalverex.acdrd6.testCoin02",
        "com.dalverex.acdrd6.testProduct01",
        "com.dalverex.acdrd6.testProduct02",
    };

    string[] ChinaTelecom_SkuList = new string[]{
		"F07327F84AE76F22E0430100007F4853",
		"F07327F84AE86F22E0430100007F4853"
    };

    string chinaMobile_AppId = "YOUR_CHINA_MOBILE_APP_ID";
    string chinaMobile_AppKey = "YOUR_CHINA_MOBILE_APP_KEY";
    string[] chinaMobile_SkuList = new string[]{
        "30000813587302",
        "30000813587303"
    };

    string[] chinaUnicom_SkuList = new string[]{
        "001", 
        "002"
    };

    string[] skuList_AppStore = new string[]{
        "com.dalverex.slotsparadise.coin01", 
        "com.dalverex.slotsparadise.gem01",
        "com.dalverex.slotsparadise.spec01",
        "10020000093"
    };

    string GooglePublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    string[] googlePlay_SkuList = new string[]{
        "item_1", 
        "item_2",
        "200001"
    };

    string aLiTV_ContentProviderID = "YOUR_ALITV_CONTENT_PROVIDER_ID";
	string aLiTV_ContentProviderURL = "http://paydemo.yundev.cn/index.php";
	string aLiTV_AppKey = "YOUR_ALITV_APP_KEY";
    string[] aLiTV_SkuList = new string[]{
        "123"
    };

    /// <summary>
    /// Extra fields passed to doAuth. The Auth button and RobotConnect add Channel and ChargePoint
    /// to this shared object, and onGetUserInfo replaces it with a new object when the platform
    /// supplies a birth date.
    /// </summary>
    JSONObject arkLogJSON = new JSONObject(JSONObject.Type.OBJECT);
    string userCountry = string.Empty;
    /// <summary>
    /// Copied into the static BackendLog settings in Start, before any log is built.
    /// </summary>
    string userAPPVer = "0.0.0.1";
    string userPublishVer = "0.0.1";

    /// <summary>
    /// Base name for verified ghost downloads, which are written as Test.dat and Test_header.dat
    /// under Common.GhostDownloadDataPath.
    /// </summary>
    string ghostDataName = "Test";

	/// <summary>
	/// Replaced whenever the selected server changes, so coroutines already started keep the
	/// previous instance.
	/// </summary>
	ArkClient arkClient;
    ArkIAPService arkIAPService;
    ArkLogStore arkLogStore;
    ArkOrderStore arkOrderStore;
    
	//20120801
	void dataHandlerFunGetKeyResult(bool isGetKeySuccessful)
    {
        // Called when getKey finishes. getKey runs in Start and again after every server switch,
        // before the other calls on that client.
        GUIMessageText("isGetKeySuccessful: " + isGetKeySuccessful.ToString());
    }

	/// <summary>
	/// Main callback for most ArkClient calls. A non-null errorMsg only shows the error and skips
	/// every branch; the closing status log runs either way. Each ark_type branch is tested on its
	/// own, so exactly one matches for a given call.
	/// </summary>
	void dataHandlerFunc(string ark_type, int ark_status, JSONObject ark_data, string serialNum, string errorMsg)
	{
		if (errorMsg != null)
		{
			GUIMessageText(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
		}
		else
		{
	        if (ark_type == "register")
	        {
	            GUIMessageText("doRegister:" + ark_data.print());
	        }
			if (ark_type == "login")
			{
				GUIMessageText("doLogin:" + ark_data.print());
			}
			if (ark_type == "member_modify" || ark_type == "member_get")
			{
				// Each field is copied only when the reply carries it as a string, so a reply
				// without e_mail leaves the e-mail typed earlier in place for the next
				// Member_Modify.
				if(ark_data.GetField("nick_name").str != null) 
					nickName = ark_data.GetField("nick_name").str;

				if(ark_data.GetField("e_mail").str != null)
					email = ark_data.GetField("e_mail").str;

				GUIMessageText("doMember:" + ark_data.print());
			}
			if (ark_type == "auth")
			{
				GUIMessageText("doAuth:" + ark_data.print());
				//Extend Logic, typing me.ark_id to extendParameter
				if (ark_status == 0)
				{
					// The ark_id saved here is the one later used to fill UserAutoID in backend
					// logs and to start or switch the IAP user.
					ark_id = ark_data.GetField("ark_id").str;
					// After a successful auth, sends an o_commit command carrying an empty auth
					// field and a log built by BackendLog. Its reply comes back through this same
					// method under the command branch.
					JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
					json_data.AddField("cmd_type", "o_commit");
					JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
                    cmd_data.AddField("auth",string.Empty);
                    cmd_data.AddField("log", 
                                      BackendLog.logDataFormat(string.Empty)
                                      );
					json_data.AddField("cmd_data", cmd_data);
					StartCoroutine(arkClient.doCommand(dataHandlerFunc, json_data));
				}
			}
			if (ark_type == "command")
			{
				GUIMessageText("doCommand:" + ark_data.print());

				Debug.Log("doCommand:" + ark_data.print());

                // The cmd_type checks below run only when both cmd_data and cmd_status are
                // present; otherwise the reply is only logged as missing cmd_data.
                if (ark_data.HasField ("cmd_data") && ark_data.HasField ("cmd_status"))
                {
                    // Gift reply: logs the batch name and shows each itemlist entry's itemid and
                    // amount in order. This assumes the shape described in the comment below.
                    if (ark_data.GetField ("cmd_type").str == "g_get")//Gift
                    {
                        /* Well formed JSON returned by server, where

                            cmd_data
                                batchname (String)
                                itemlist (Array)
                                    itemid (String)
                                    amount (String)
                        */

						byte[] bs = System.Text.Encoding.Unicode.GetBytes(ark_data.GetField("cmd_data").GetField("batchname").ToString());
						// Round-trips the batch name through UTF-16 and UTF-8 bytes before logging
						// it.
						bs = System.Text.Encoding.Convert(System.Text.Encoding.Unicode, System.Text.Encoding.UTF8, bs);
						string batchName = Encoding.UTF8.GetString(bs);
						Debuger.Log(batchName);

                        ArrayList itemlist =  ark_data.GetField("cmd_data").GetField ("itemlist").list;
                        for(int i = 0; i < itemlist.Count; i++)
						{
							JSONObject item = (JSONObject)itemlist[i];
							Debuger.Log (item.GetField ("itemid").ToString ());
							Debuger.Log (item.GetField ("amount").ToString ());

							GUIMessageText("Get gift :" + item.GetField ("itemid").ToString()  + " amount : " + item.GetField ("amount").ToString());
						}
                    }
					// The server time is shown only when cmd_data carries a ServerTime field;
					// other t_getTime replies fall through silently.
					if (ark_data.GetField ("cmd_type").str == "t_getTime" && ark_data.GetField ("cmd_data").HasField ("ServerTime"))
					{
						GUIMessageText("Get Server time : " + ark_data.GetField ("cmd_data").GetField ("ServerTime").str);
					}

					if(ark_data.GetField("cmd_type").str == "r_rank_list")
					{
						Debug.Log(ark_data.GetField("cmd_data").GetField("Rank_List").str);
					}


				}
                else
                {
                    Debuger.Log ("cmd_data not exist");
                }

				// Keeps the serial number of the last failed command so that the refresh branch
				// can replay it; any successful command clears it. Because this runs after the
				// branches above, it reflects only the latest reply.
				if (ark_status != 0)
				{
					cmdSerialNum = serialNum;
				} 
				else
				{
					cmdSerialNum = null;
				}
			}
			
			//20120928 Construct Parameter
			if (ark_type == "refresh")
			{
				// Runs after doRefresh. If an earlier call failed and left cmdSerialNum set, its
				// saved CommandInfo is reloaded and the same call is issued again.
				GUIMessageText("doRefresh:" + ark_data.print());
				
				if (cmdSerialNum != null)
				{
					// reloadCommand may return null, for example when nothing was saved under that
					// serial, and then no replay happens.
					ArkClient.CommandInfo cmdInfo = arkClient.reloadCommand(cmdSerialNum);
					if (cmdInfo != null)
					{
	                    // Commands are replayed with their original serial number, while uploads
	                    // and downloads are reissued from their saved file name, bytes, data id
	                    // and store method. Any other saved type is ignored.
	                    switch (cmdInfo.ark_type) {
	                    case "command":
	                        StartCoroutine(arkClient.doCommand(cmdInfo.callBackFunc, cmdInfo.ark_command, cmdSerialNum));
	                        break;
	                    case "upload":
	                        StartCoroutine(arkClient.doUpload(cmdInfo.callBackFunc, cmdInfo.fileName, cmdInfo.bytes, cmdInfo.storeMethod));
	                        break;
	                    case "download":
	                        StartCoroutine(arkClient.doDownload(cmdInfo.callBackFuncDownload, cmdInfo.data_id, cmdInfo.storeMethod));
	                        break;
	                    default:
	                        break;
	                    }
					}
				}
			}
			
			//20120906 Upload data
			if (ark_type == "upload")
			{
				// On success, the server id of the stored file is read from the $oid member of
				// data_id and kept for the Download buttons.
				GUIMessageText("doUpload:" + ark_data.print());
				
				if (ark_status == 0)
				{
					JSONObject tempJSON = ark_data.GetField("data_id");
					data_id = tempJSON.GetField("$oid").str;
				}
			}

            // Reply to a backend log sent by deliverBackendLogSample. Index 0, the entry just
            // sent, is deleted and the next entry is sent, so the queue drains one log per round
            // trip until haveLogStore reports false.
            if (ark_type == "ArkService")
            {
                GUIMessageText("doBackendLog:" + ark_data.print());
                arkLogStore.deleteLog(dataHandlerFuncLogStore, 0);
                deliverBackendLogSample();
            }
		}

        Debuger.Log(ark_type + "(" + ark_status + ")");
	}

	/// <summary>
	/// Callback for the r_download ghost command. The reply holds two Base64 blobs and their
	/// expected MD5 hex strings in cmd_data, and ark_status is not checked, so the reply is assumed
	/// to carry all four fields.
	/// </summary>
	void dataHandler_CommandDownload(string ark_type, int ark_status, JSONObject ark_data, string serialNum, string errorMsg)
	{
		if (errorMsg != null)
		{
			GUIMessageText(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
		}
		else
		{
			GUIMessageText("doCommand:" + ark_data.print());

            JSONObject Temp1 = ark_data.GetField("cmd_data");

            string ghost_car_dat = Temp1.GetField("ghost_car_dat").str;
            string ghost_car_header = Temp1.GetField("ghost_car_header").str;

            string ghost_car_dat_md5 = Temp1.GetField("md5_ghost_car_dat").str;
            string ghost_car_header_md5 = Temp1.GetField("md5_ghost_car_header").str;



            // Convert.FromBase64String throws a FormatException on text that is not valid Base64.
            byte[] ghostCarDatBytes = Convert.FromBase64String(ghost_car_dat);
            byte[] ghostCarHeaderBytes = Convert.FromBase64String(ghost_car_header);

            // Hashes each decoded blob and renders it as lowercase hex, two digits per byte
            // ("x2"); a byte 0x0A becomes "0a", giving 32 characters for the 16-byte MD5.
            System.Security.Cryptography.MD5CryptoServiceProvider md5Hasher = new System.Security.Cryptography.MD5CryptoServiceProvider();

            byte[] hashedData1 = md5Hasher.ComputeHash(ghostCarDatBytes);

            System.Text.StringBuilder sbuilder1 = new System.Text.StringBuilder();
            for (int i = 0; i < hashedData1.Length; i++)
            {
                sbuilder1.Append(hashedData1[i].ToString("x2"));
            }

            string gcdmd5 = sbuilder1.ToString();
            hashedData1 = md5Hasher.ComputeHash(ghostCarHeaderBytes);

            sbuilder1= new System.Text.StringBuilder();
            for (int i = 0; i < hashedData1.Length; i++)
            {
                sbuilder1.Append(hashedData1[i].ToString("x2"));
            }
            string gchmd5 = sbuilder1.ToString();

            // The comparison is case-sensitive, so an expected hash in uppercase hex would not
            // match the lowercase string built above.
            bool datVerified = String.Compare(ghost_car_dat_md5 , gcdmd5 , false)==0;
            bool headerVerified = String.Compare(ghost_car_header_md5 , gchmd5 , false)==0;

            if(datVerified)
            {
                Debuger.Log("dat Verify MD5 Success");
            }else{
                Debuger.Log("dat Verify MD5 Failed");
            }

            if(headerVerified)
            {
                Debuger.Log("header Verify MD5 Success");
            }else{
                Debuger.Log("header Verify MD5 Failed");
            }

            // Both files are written only when both hashes match; if either check fails, nothing
            // is written and only the two log lines report it.
            if(datVerified && headerVerified)
            {
                // File.WriteAllBytes replaces any existing file of the same name, so each verified
                // download overwrites the previous Test ghost.
                File.WriteAllBytes(Common.GhostDownloadDataPath+ghostDataName+".dat"  , ghostCarDatBytes);
                File.WriteAllBytes(Common.GhostDownloadDataPath+ghostDataName+"_header.dat"  , ghostCarHeaderBytes);
            }
            
		}

        Debuger.Log(ark_type + "(" + ark_status + ")");
	}

    /// <summary>
    /// Download callback. The serial bookkeeping runs before the error check, so even a failed
    /// download can be replayed by the refresh branch of dataHandlerFunc.
    /// </summary>
    void dataHandlerFuncDownload(string ark_type, int ark_status, JSONObject ark_data, string serialNum, string errorMsg, byte[] data)
	{
		// A failed download leaves its serial number for the refresh replay, and a successful one
		// clears it.
		if (ark_status != 0)
		{
			cmdSerialNum = serialNum;
		} 
		else
		{
			cmdSerialNum = null;
		}

        if (errorMsg != null)
        {
            GUIMessageText(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
        } else
        {
	        if (ark_status != 0)
	        {
	            GUIMessageText("doDownload:" + ark_data.print());
	        }
	        else
	        {				
				// Saves under the file name of the most recent upload button press. Android writes
				// to persistentDataPath; other platforms write to a download folder inside
				// dataPath, which must already exist or WriteAllBytes throws.
				if (Application.platform == RuntimePlatform.Android)
					File.WriteAllBytes(Application.persistentDataPath + "/" + fileName, data);
				else
					File.WriteAllBytes(Application.dataPath + "/download/" + fileName, data);
				
				GUIMessageText("doDownload OK");
	        } 
        }

        Debuger.Log(ark_type + "(" + ark_status + ")");
	}
	//20120801
	
	//20120810
    //Get UID and AccessToken
    string openPlatformType;
    //GoogleIab Unique ID
    string uid;
    string accessToken;
    /// <summary>
    /// Keeps the platform name, UID and access token that the Auth button and RobotConnect pass to
    /// doAuth; until this runs, those fields are null.
    /// </summary>
    void onGetUserInfo(string platform, JSONObject json)
    {
        openPlatformType = platform;
		uid = json.GetField ("UID").str;
		accessToken = json.GetField ("AccessToken").str;

		// Only a reply with BirthDate rebuilds arkLogJSON, which drops any Channel or ChargePoint
		// added earlier. Such a reply must also carry a non-empty Sex, since Substring(0,1) throws
		// on an empty string.
		if(json.HasField("BirthDate"))
		{
			arkLogJSON = new JSONObject(JSONObject.Type.OBJECT);
			
			arkLogJSON.AddField("BirthDate", json.GetField("BirthDate").str);
			
			// Maps the first letter of Sex case-sensitively: "female" gives 2, "male" gives 1, and
			// "Male" or anything else gives 0.
			switch(json.GetField("Sex").str.Substring(0,1))
			{
			case "f":
				arkLogJSON.AddField("Sex", 2);
				break;
			case "m":
				arkLogJSON.AddField("Sex", 1);
				break;
			default:
				arkLogJSON.AddField("Sex", 0);
				break;
			}
			
		}

		Debuger.Log("ThirdParty: " + platform + arkLogJSON.print());
    }
    
    //IAP Init Finished
    void initIAPResult(int status, string msg)
    {
        // Shared by the init events of ArkIAPService and every store manager subscribed in
        // OnEnable, so the message does not say which one finished.
        GUIMessageText(string.Format("Status:{0}\nMessage:{1}", status.ToString(), msg));
        Debuger.Log(string.Format("Status:{0}\nMessage:{1}", status.ToString(), msg));
    }

    //Verification Type [Verify]
    void iapResult(int status, JSONObject orderInfo)
    {
        GUIMessageText(string.Format("iapResultStatus:{0}\nMessage:{1}", status.ToString(), orderInfo.print()));

        // A successful purchase is first written to the local order store, so it survives a failed
        // commit and can be resent later with Recommitted Order.
        if (status == 0)
        {
            arkOrderStore.addOrder(dataHandlerFuncOrderStore, orderInfo.ToString());

            // Orders whose ThirdParty is CCNET are only stored; every other order is committed at
            // once with o_commit.
            if (orderInfo.GetField("ThirdParty").str != "CCNET")
            {
                JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
                json_data.AddField("cmd_type", "o_commit");
                json_data.AddField("cmd_data", orderInfo);

                StartCoroutine(arkClient.doCommand(dataHandlerFuncIAP, json_data));
            }
        }
    }

    //Non Verification Type [NonVerify]
    void nonVerifyPurchaseResultEvent(int state, JSONObject result, JSONObject logData)
    {
        // Purchases that are not verified with the server are not committed; on success they are
        // only queued as a GameConsume backend log for the log delivery chain.
        GUIMessageText("nonVerifyPurchaseResultEvent: \n" + string.Format("iapResultStatus:{0}\nMessage:{1}", state, result.print()));

        if (state == 0)
        {
            arkLogStore.addLog(dataHandlerFuncLogStore, "GameConsume", logData);
        }
    }

    void dataHandlerFuncIAP(string ark_type, int ark_status, JSONObject ark_data, string serialNum, string errorMsg)
    {
        if (errorMsg != null)
        {
            GUIMessageText(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
        } else
        {
	        GUIMessageText("doCommand(commit):" + ark_data.print());
	        
	        // A confirmed commit removes the stored order through deleteFinalOrder. On failure the
	        // order stays in the store for the recommit chain.
	        if (ark_status == 0)
	        {
	            arkOrderStore.deleteFinalOrder(dataHandlerFuncOrderStore);
	        }
        }
    }

    /// <summary>
    /// Keeps the same failed-serial bookkeeping as the other callbacks, then logs cmd_data on
    /// success and shows the whole reply in both cases.
    /// </summary>
    void dataHandlerFuncSearch(string ark_type, int ark_status, JSONObject ark_data, string serialNum, string errorMsg)
    {
		if (ark_status != 0)
		{
			cmdSerialNum = serialNum;
		} 
		else
		{
			cmdSerialNum = null;
		}

        if (errorMsg != null)
        {
            GUIMessageText(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
        } else
        {
            if (ark_status == 0)
            {
				Debuger.Log(ark_data.GetField ("cmd_data"));
            }

	        GUIMessageText("Search Item Result:" + ark_data.print());
        }
    }

	/// <summary>
	/// Callback for a carrier payment command. On failure with cmd_status PayAuthAgain, it reloads
	/// the saved command by its serial number and sends it again under the same serial.
	/// </summary>
	void dataHandlerFuncTelecomPay(string ark_type, int ark_status, JSONObject ark_data, string serialNum, string errorMsg)
	{
		if (ark_status != 0)
		{
			cmdSerialNum = serialNum;
		} 
		else
		{
			cmdSerialNum = null;
		}

		if (errorMsg != null)
		{
			GUIMessageText(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
		} else
		{
			Debuger.Log(ark_data.GetField("cmd_data"));

			// cmd_status is read before ark_status is checked, so the reply must carry that field
			// even when the call succeeded.
			string cmd_status = ark_data.GetField("cmd_status").str;

			if (ark_status != 0)
			{
				if(cmd_status == "PayAuthAgain")
				{
					// reloadCommand's result is used without a null check here, unlike in the
					// refresh branch.
					ArkClient.CommandInfo cmdInfo = arkClient.reloadCommand(cmdSerialNum);
					StartCoroutine(arkClient.doCommand(cmdInfo.callBackFunc, cmdInfo.ark_command, cmdSerialNum));
				}

				Debuger.Log("[o_produce] Failed: " + ark_data.print());
				GUIMessageText("[o_produce] Failed: " + ark_data.print());

			}
			return;
		}
	}

	/// <summary>
	/// Used after the network comes back: once a fresh key is obtained, the first queued backend
	/// log is sent, which starts the drain chain.
	/// </summary>
	void getKeyResult_DeliverLogSample(bool isGetKeySuccessful)
	{
		if (isGetKeySuccessful)
		{
			deliverBackendLogSample();
		}
	}

	//BackendLogStore Status Callback
	void dataHandlerFuncLogStore(string type, int status, string message, string collection, JSONObject logData)
    {
        // Status 1 carries the collection and log data, so only then are they printed.
        if (status == 1)
        {
	        Debuger.Log(string.Format("{0}({1}):{2}\ncollection:{3}\nlogData:{4}", type, status, message, collection, logData.print()));
        } else
        {
	        Debuger.Log(string.Format("{0}({1}):{2}", type, status, message));
        }
    }

    //Send Backend Log (Sample)
    void deliverBackendLogSample()
    {
        // Sends only the first stored log. The ArkService branch of dataHandlerFunc deletes it on
        // success and calls this method again for the next one.
        if (arkLogStore.haveLogStore())
        {
            List<ArkLogStore.ArkBackendLog> backLogStoreList = arkLogStore.loadLog();

            // A log queued before authentication has an empty UserAutoID; it is filled with the
            // ark_id known now, which is empty itself if no auth has succeeded yet.
            if (backLogStoreList[0].jsonLogData.GetField("UserAutoID").str == string.Empty) {
                backLogStoreList[0].jsonLogData.SetField("UserAutoID", new JSONObject(){type = JSONObject.Type.STRING, str = ark_id});
            }
            Debuger.Log(string.Format("Collection:{0}\nLogData:{1}", backLogStoreList[0].collection, backLogStoreList[0].jsonLogData));
                    
            StartCoroutine(arkClient.doBackendLog(dataHandlerFunc, backLogStoreList[0].collection, backLogStoreList[0].jsonLogData));
        } else
        {
            // Also shown when the drain chain has emptied the store.
            GUIMessageText("Have Log Store: false");
        }
    }
    
    //Order Store Status Callback
    void dataHandlerFuncOrderStore(string type, int status, string message, string orderData)
    {
        // Status 1 carries the order text, so only then is it printed.
        if (status == 1)
        {
	        Debuger.Log(string.Format("{0}({1}):{2}\norderData:{3}", type, status, message, orderData));
        } else
        {
	        Debuger.Log(string.Format("{0}({1}):{2}", type, status, message));
        }
    }

    /// <summary>
    /// Callback for each resent order. A network error ends the chain without calling
    /// deliverOrderSample again, and orderNumber keeps its value until the next Recommitted Order
    /// press.
    /// </summary>
    void dataHandlerFuncIAPRecommitted(string ark_type, int ark_status, JSONObject ark_data, string serialNum, string errorMsg)
    {
        if (errorMsg != null)
        {
            GUIMessageText(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
        } else
        {
	        GUIMessageText("doCommand(recommit):" + ark_data.print());
	        
	        // On success the order at orderNumber is deleted and the index is left as it is; on
	        // failure the index moves past that order, leaving it stored.
	        if (ark_status == 0)
	        {
	            arkOrderStore.deleteOrder(dataHandlerFuncOrderStore, orderNumber);
	        } else
	        {
	            orderNumber++;
	        }
	        // Continues the chain. It stops when orderNumber reaches the length of the freshly
	        // loaded list, and the "End" message then reports how many orders remain.
	        deliverOrderSample();
        }
    }

    void deliverOrderSample()
    {
        if (arkOrderStore.haveOrderStore())
        {
            List<string> orderStoreList = arkOrderStore.loadOrder();
            
            // Example: three stored orders, where the first fails and the others succeed. Index 0
            // fails and moves to 1; index 1 is deleted twice in a row as the list shrinks to 1;
            // then 1 >= 1 ends with "Uncommitted: 1".
            if (orderNumber >= orderStoreList.Count)
            {
                GUIMessageText("End. Uncommitted: " + orderStoreList.Count);
                return;
            }
            
            // Each stored order is a JSON string; it is parsed back and sent as the cmd_data of an
            // o_commit command, the same shape that iapResult sends.
            JSONObject orderStore = new JSONObject(orderStoreList[orderNumber]);
            Debuger.Log(string.Format("OrderStore({0})\n{1}", orderNumber, orderStore));
                    
            JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
            json_data.AddField("cmd_type", "o_commit");
            json_data.AddField("cmd_data", orderStore);
                    
            StartCoroutine(arkClient.doCommand(dataHandlerFuncIAPRecommitted, json_data));
        } else
        {
            GUIMessageText("Have Order Store: false");
        }
    }
    
    //20140127 Network Available Delieved Backend log
    void networkStateListener(string json)
    {
        // Receives network state as JSON text. Only when HaveNetworkInfo is true and
        // Message.IsAvailable is true does it fetch a new key and then start delivering queued
        // logs.
        GUIMessageText(json);
        
        JSONObject js = new JSONObject(json);
        
        if (js.GetField("HaveNetworkInfo").b)
        {
        	JSONObject msg = js.GetField("Message");
        	
            if (msg.GetField("IsAvailable").b)
            {
               StartCoroutine(arkClient.getKey(getKeyResult_DeliverLogSample));
            }
        }
    }

	string UnicodeToString(string srcText)
	{
		string dst = "";
		string src = srcText;
		int len = srcText.Length / 6;
		for (int i = 0; i <= len - 1; i++)
		{
			string str = "";
			str = src.Substring(0, 6).Substring(2);
			src = src.Substring(6);
			byte[] bytes = new byte[2];
			bytes[1] = byte.Parse(int.Parse(str.Substring(0, 2), System.Globalization.NumberStyles.HexNumber).ToString());
			bytes[0] = byte.Parse(int.Parse(str.Substring(2, 2), System.Globalization.NumberStyles.HexNumber).ToString());
			dst += Encoding.Unicode.GetString(bytes);
		}
		return dst;
	}


	//Function
	void GUIMessageText(string str)
	{
		// Looks up the GUIPrint object on every call, so the scene must contain it with a GUIText
		// component, or the property access throws.
		GameObject guiField;
		guiField = GameObject.Find("GUIPrint");
		guiField.GetComponent<GUIText>().guiText.text = str;
	}

	JSONObject paymentBackendLog(int type){
		JSONObject json = new JSONObject (JSONObject.Type.OBJECT);

		json.AddField ("BuyNumber", 1f);
		json.AddField ("EventNumber", 123f);

		json.AddField ("CurrencyName", "TWD");
		switch (type) {
		case 1:
			json.AddField ("Balance", 10000f);
			json.AddField ("BuyType", 1);
			break;
		}

		return json;
	}
	
	#region GUI
	
	//GUI
	void labelAndTextField(string label, ref string text) {
		
		// Immediate-mode field: each OnGUI pass draws the current value and writes the edited text
		// back through ref, so the bound field always holds what is on screen.
		GUILayout.Label(label,GUILayout.MaxWidth (150));
		text = GUILayout.TextField(text);
		
	}

	/// <summary>
	/// Labels for the two-button server grid; their order must match the cases in OnGUI's switch,
	/// where 0 and 1 select the address pair.
	/// </summary>
	string[] servers = new string[]{
		"Dev_Server",
		"Test_Server"
	};
	int m_selectedServer;
	void Start() {
		// Seeds Unity's random generator used for the ghost rank in GhostTest and the role in
		// DefaultGhost.
		UnityEngine.Random.seed = (int)Time.time;
		
		// The BackendLog statics are set before any client or log store exists, so every log built
		// later carries these versions.
		BackendLog.userAPPVer = userAPPVer;
		BackendLog.userCountry = userCountry;
		BackendLog.userPublishVer = userPublishVer;


		// Builds the first client on the field URL and requests its key; OnGUI rebuilds both as
		// soon as the selected server's address differs.
		arkClient = new ArkClient(URL, true, true);
        StartCoroutine(arkClient.getKey(dataHandlerFunGetKeyResult));
        // The order store and log store persist data that later recommit and log delivery chains
        // read.
        arkLogStore = new ArkLogStore(100);
        arkOrderStore = new ArkOrderStore(0);
    }

	/// <summary>
	/// Every handler added here is removed in OnDisable; the events are static, so a handler left
	/// subscribed would keep this component referenced after it is disabled.
	/// </summary>
	void OnEnable() {
        ArkIAPService.initRequestFinishedEvent += initIAPResult;
        ArkIAPService.iapResultEvent_Verify += iapResult;
        ArkIAPService.iapResultEvent_NonVerify += nonVerifyPurchaseResultEvent;
        AmazonIAPManager.initRequestFinishedEvent += initIAPResult;
        ChinaSMSManager.initRequestFinishedEvent += initIAPResult;
        GoogleIabManager.initRequestFinishedEvent += initIAPResult;
        HamiIAPManager.initRequestFinishedEvent += initIAPResult;
        TaiwanSMSManager.initRequestFinishedEvent += initIAPResult;
		ALiTVPaymentManager.initRequestFinishedEvent += initIAPResult;
        NetworkInfoManager.networkStateEvent += networkStateListener;
	}
	
	void OnDisable() {
        ArkIAPService.initRequestFinishedEvent -= initIAPResult;
        ArkIAPService.iapResultEvent_Verify -= iapResult;
        ArkIAPService.iapResultEvent_NonVerify -= nonVerifyPurchaseResultEvent;
        AmazonIAPManager.initRequestFinishedEvent -= initIAPResult;
        ChinaSMSManager.initRequestFinishedEvent -= initIAPResult;
        GoogleIabManager.initRequestFinishedEvent -= initIAPResult;
        HamiIAPManager.initRequestFinishedEvent -= initIAPResult;
        TaiwanSMSManager.initRequestFinishedEvent -= initIAPResult;
		ALiTVPaymentManager.initRequestFinishedEvent -= initIAPResult;
        NetworkInfoManager.networkStateEvent -= networkStateListener;
	}


	void test()
	{
		Debug.Log (">> fuck");
	}

	/// <summary>
	/// Load-test sequence for one account: register, login, auth, rank list, backend log, then
	/// ghost upload. Each yield waits for the previous call's coroutine to finish, so the steps run
	/// strictly in order.
	/// </summary>
	IEnumerator RobotConnect(string _Account , string _Password)
	{

        // Resets the time scale to 1 so that the scaled half-second wait below actually elapses.
        Time.timeScale = 1.0f;
        yield return new WaitForSeconds(0.5f);

        // The logged duration covers the steps from register through the backend log, not the
        // upload.
        float timeStart = Time.time;
		
		//doRegister
		yield return StartCoroutine(arkClient.doRegister(dataHandlerFunc, _Account, _Password, "12345678", 2));

        //doLogin
        yield return StartCoroutine(arkClient.doLogin(dataHandlerFunc, _Account, _Password));


		//doAuth
		arkLogJSON.AddField("Channel", "0011_Test");
		arkLogJSON.AddField("ChargePoint", 1);
		// Uses the shared uid and accessToken fields, so every robot authenticates with the same
		// platform credentials.
		yield return StartCoroutine(arkClient.doAuth(dataHandlerFunc, openPlatformType, uid, accessToken, arkLogJSON));

		//Test Get


		JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
		json_data.AddField("cmd_type", "r_rank_list");
		JSONObject CMD_Data = new JSONObject(JSONObject.Type.OBJECT);
		CMD_Data.AddField("specific_rank",6);
		CMD_Data.AddField("autodrome","GreatDam");
		CMD_Data.AddField("this_week",true);
		json_data.AddField("cmd_data", CMD_Data);
		// Replies go to dataHandlerFunc, where the r_rank_list case logs Rank_List.
		yield return StartCoroutine(arkClient.doCommand(dataHandlerFunc, json_data));



        JSONObject jsonLog = new JSONObject(JSONObject.Type.OBJECT);
        jsonLog.AddField("test", 0);

        // The backend log reply goes to call, which only logs "Call", so this does not trigger the
        // log store drain chain.
        yield return StartCoroutine(arkClient.doBackendLog(call, "test", jsonLog));


		float timeEnd = Time.time;
		Debug.Log(_Account + " : " + (timeEnd - timeStart).ToString());

		#region Upload
		string[] stageNameList = new string[8] {
			"GreatDam", "GreatDamA", "Taipei", "TaipeiA", "HeyLong", "HeyLongA", "ShangHai", "ShangHaiA"
		};
		
		int index;
		int.TryParse(stageNo, out index);
		
		json_data = new JSONObject(JSONObject.Type.OBJECT);
		json_data.AddField("cmd_type", "r_upload");
		CMD_Data = new JSONObject(JSONObject.Type.OBJECT);
		CMD_Data.AddField("grade", 1000f);		//grade = int => show leader board grade
		CMD_Data.AddField("nick_name", "robot");
		CMD_Data.AddField("role", 1);		//1 ~ 7
		CMD_Data.AddField("car_model", 2);
		CMD_Data.AddField("autodrome", "GreatDam");
		
		
		string _upload_token = string.Empty;

		CMD_Data.AddField("upload_token", _upload_token);
		
		// The dictionary keys become the binary part names, ghost_car_dat and ghost_car_header,
		// the same names the download handler reads back.
		Dictionary<string, byte[]> binaryData = new System.Collections.Generic.Dictionary<string, byte[]>();
		string d = string.Empty;
		string filePath = Common.GhostDownloadDataPath + "s0_01.dat";
		string headerPath = Common.GhostDownloadDataPath + "s0_01Header.dat";
		// Both local ghost files must exist; if either is missing, the coroutine ends here and the
		// upload is not sent.
		if (File.Exists(filePath) && File.Exists (headerPath)) {
			byte[] ghostData = File.ReadAllBytes (filePath);
			byte[] ghostHeadData = File.ReadAllBytes (headerPath);
			binaryData.Add ("ghost_car_dat", ghostData);
			binaryData.Add ("ghost_car_header", ghostHeadData);

		} else {
			Debuger.LogError ("WTF!!!");
			yield break;
		}
		
		json_data.AddField("cmd_data", CMD_Data);
		
		// The null argument is passed for the serial number, with the ghost files attached as
		// binary data.
		yield return StartCoroutine(arkClient.doCommand(dataHandlerFunc, json_data, null , binaryData));
		#endregion
	}

    #region TestBackend
    /// <summary>
    /// Sends a single test log to the "test" collection with a fixed ark_id; the reply goes to
    /// call.
    /// </summary>
    IEnumerator TestBackend()
    {
        JSONObject temp = new JSONObject(JSONObject.Type.OBJECT);
        temp.AddField("test", 0);
        temp.AddField("ark_id", "000000");
        yield return StartCoroutine(arkClient.doBackendLog(call, "test", temp));
    }

    /// <summary>
    /// Minimal callback that ignores every argument and only logs that it ran.
    /// </summary>
    void call(string ark_type, int ark_status, JSONObject ark_data, string serialNum, string errorMsg)
    {
        Debug.Log("Call");
    }
    #endregion

    /// <summary>
    /// Redrawn every frame. Each button press only starts a coroutine or calls a method, and the
    /// results arrive later through the callbacks.
    /// </summary>
    void OnGUI() {
		GUILayout.BeginArea(new Rect(0, 0, 150, 900));
		// start position(x,y) , width , height
		//Sever
		GUILayout.Label("Server");
		
        GUILayout.BeginHorizontal();
        // Compared after the grid below, so a new client is built only on the frame when the
        // selection actually changes the address.
        string prevURL = URL;
        // SelectionGrid with two columns returns 0 or 1, and each value sets both the ArkClient
        // URL and the BackEndURL used by the gmtool requests.
        m_selectedServer = GUILayout.SelectionGrid(m_selectedServer, servers , 2 );
        switch(m_selectedServer){
            case 0:
                URL = "http://192.168.131.47:6610";
                BackEndURL = "http://192.168.131.47:1234";
            break;
            case 1:
                URL = "http://203.0.113.10:6610";
                BackEndURL = "http://203.0.113.10:1234";
            break;
            default:
            break;
        }
        
        if (URL != prevURL) {
            arkClient = new ArkClient(URL, true, true);
            StartCoroutine(arkClient.getKey(dataHandlerFunGetKeyResult));
        }
        
        GUILayout.EndHorizontal();
	
		labelAndTextField ("RobotNum: ", ref robotNum);
		
		if (GUILayout.Button("Clear Message")) {
			GUIMessageText(string.Empty);
		}
		if (GUILayout.Button("Log Console")) {
			ArkDebugLog.ShowLog = !ArkDebugLog.ShowLog;
		}
		GUI.enabled = true;
		
		GUILayout.Label("ArkClient");
		labelAndTextField("Account: ", ref Account);
		labelAndTextField("Password: ", ref Password);

		if(GUILayout.Button("Robot Start"))
		{
			// int.Parse throws if RobotNum is empty or not a number.
			int start = int.Parse(robotNum);
			int i = 0;
			// Starts every robot at once. For example, "3" runs tester0/12340, tester1/12341 and
			// tester2/12342 concurrently, all sharing arkLogJSON and dataHandlerFunc.
			for(i = 0 ; i<start ; i++)
				StartCoroutine(RobotConnect("tester" + i, "1234" + i));
				
		}

        if (GUILayout.Button("TestBackend"))
        {
            StartCoroutine(TestBackend());
        }
		
		if (GUILayout.Button("Register")) {
			StartCoroutine(arkClient.doRegister(dataHandlerFunc, Account, Password, "12345678", 2));
		}		
		if (GUILayout.Button("Login")) {
			StartCoroutine(arkClient.doLogin(dataHandlerFunc, Account, Password));
		}

		labelAndTextField("Nick_Name: ", ref nickName);
		if (GUILayout.Button("Member_Get")) {
			StartCoroutine(arkClient.doMember(dataHandlerFunc, Account, Password));
		}
		// Sends the nick name from the text field together with the e-mail last read from a member
		// reply.
		if (GUILayout.Button("Member_Modify")) {
			JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
			json_data.AddField("nick_name", nickName);
			json_data.AddField("e_mail", email);
			StartCoroutine(arkClient.doMember(dataHandlerFunc, Account, Password, json_data));
		}
		
		if (GUILayout.Button("GetRaceData")) {
			StartCoroutine(getRaceData());
		}

		if (GUILayout.Button("GhostTest"))
		{
			StartCoroutine(GhostTest());
		}

		// Requests rival ghosts for GreatDam, with rivals sent as an array of objects that each
		// hold one ark_id.
		if (GUILayout.Button("GhostTest2"))
		{
			JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
			json_data.AddField("cmd_type", "r_get_rival_ghost");

			JSONObject friend_ark_id = new JSONObject(JSONObject.Type.ARRAY);

			{
				JSONObject temp1 = new JSONObject(JSONObject.Type.OBJECT);
				temp1.AddField("ark_id","597144");
				friend_ark_id.Add(temp1);
			}
			{
				JSONObject temp1 = new JSONObject(JSONObject.Type.OBJECT);
				temp1.AddField("ark_id","643475");
				friend_ark_id.Add(temp1);
			}
			{
				JSONObject temp1 = new JSONObject(JSONObject.Type.OBJECT);
				temp1.AddField("ark_id","709524");
				friend_ark_id.Add(temp1);
			}

			JSONObject temp = new JSONObject(JSONObject.Type.OBJECT);
			temp.AddField("autodrome", "GreatDam");
			temp.AddField("rivals", friend_ark_id);

			json_data.AddField("cmd_data", temp);
			StartCoroutine(arkClient.doCommand(dataHandlerFunc, json_data));
		}
		
		// Fields are added to the shared arkLogJSON on every press before it is sent with the
		// stored platform credentials.
		if (GUILayout.Button("Auth")) {
			arkLogJSON.AddField("Channel", "0011_Test");
			arkLogJSON.AddField("ChargePoint", 1);
			Debuger.Log("AUTH!!");
			StartCoroutine(arkClient.doAuth(dataHandlerFunc, openPlatformType, uid, accessToken, arkLogJSON));
		}
		
		if (GUILayout.Button("Command")) {
			JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
            json_data.AddField("cmd_type", "example");
            JSONObject CMD_Data = new JSONObject(JSONObject.Type.OBJECT);
            CMD_Data.AddField("arg1", "counter");
            // The value is captured in the JSON before the increment below, so each press sends
            // the count of earlier presses.
            CMD_Data.AddField("arg2", Counter);
			json_data.AddField("cmd_data", CMD_Data);
			
			StartCoroutine(arkClient.doCommand(dataHandlerFunc, json_data));
			
			//data test
			Counter++;
		}

		// This and Search Gift SN post to the gmtool endpoint directly instead of going through
		// ArkClient.
		if (GUILayout.Button("Gm_GetRankList")) {
			StartCoroutine (GmGetRankList());


		}

		if (GUILayout.Button("Search Gift SN")) {
			StartCoroutine(GiftSearchSN());
		}

		if (GUILayout.Button("Generate Gift")) {
			StartCoroutine(arkClient.doTestGift());
		}

		if (GUILayout.Button("Send Gift Code")) {
			//ark_data:{"cmd_type":"g_get", "cmd_data":{"giftcode":"e27754d54"}}
			JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
			json_data.AddField("cmd_type", "g_get");

			JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
			cmd_data.AddField("giftcode","e27754d54");

			json_data.AddField("cmd_data", cmd_data);
			StartCoroutine(arkClient.doCommand(dataHandlerFunc, json_data));
		}

		if (GUILayout.Button("Get Server Time")) {
			JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
			json_data.AddField("cmd_type", "t_getTime");
			
			StartCoroutine(arkClient.doCommand(dataHandlerFunc, json_data));
		}

		if (GUILayout.Button("WriteGhostFile"))
		{
			JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
			json_data.AddField("cmd_type", "r_write_ghost");
			StartCoroutine(arkClient.doCommand(dataHandlerFunc, json_data));
		}

		if (GUILayout.Button("Get Ranking List")) {
			JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
			json_data.AddField("cmd_type", "r_rank_list");
			JSONObject CMD_Data = new JSONObject(JSONObject.Type.OBJECT);
			CMD_Data.AddField("specific_rank",6);
			CMD_Data.AddField("autodrome","GreatDam");
			CMD_Data.AddField("this_week",true);
			json_data.AddField("cmd_data", CMD_Data);
			StartCoroutine(arkClient.doCommand(dataHandlerFunc, json_data));
		}
		
		// A successful refresh replays the last failed command, if there is one, through the
		// refresh branch of dataHandlerFunc.
		if (GUILayout.Button("Refresh Token")) {
			StartCoroutine(arkClient.doRefresh(dataHandlerFunc));
		}
		//20140220 Using Function For Back End Log
		if (GUILayout.Button("deliver BackendLog Sample")) {
            // Starts the log delivery chain by hand; it stops when the store is empty or a send
            // fails.
            deliverBackendLogSample();
		}
		
		GUILayout.Label("ArkIAPService");
		
		if (GUILayout.Button("init ArkIAPService")) {
            // Uses ark_id at the time of the press, so authenticate first; otherwise the service
            // starts with an empty user id.
            arkIAPService = new ArkIAPService(gameCode, ArkIAPService.VerifyMode.Test, true, ark_id);
		}
		
		// Calls the service created by init ArkIAPService, so that button must be pressed first.
		if (GUILayout.Button("ChangeUserID")) {
            arkIAPService.changeUserID(ark_id);
		}
		
		if (GUILayout.Button("Recommitted Order")) {
            // Restarts the recommit chain from the first stored order.
            orderNumber = 0;
            deliverOrderSample();
		}
		GUI.enabled = true;
		
		GUILayout.Label("OpenPlatform_Login");

		GUILayout.Label("Upload / Download (GridFS)");
		if (GUILayout.Button("Upload a File")) {
			TextAsset text = Resources.Load( "Data" ) as TextAsset; 
			// fileName is shared state: the download callback saves the next download under this
			// name.
			fileName = "test.txt";
			StartCoroutine(arkClient.doUpload(dataHandlerFunc, fileName, text.bytes, "1"));
		}

		// Uses the data_id from the last successful upload; before any upload it is null. The
		// store method "1" matches the GridFS upload above.
		if (GUILayout.Button("Download")) {
			StartCoroutine(arkClient.doDownload(dataHandlerFuncDownload, data_id, "1"));
		}

		GUILayout.Label("Upload / Download (BinaryData)");
		if (GUILayout.Button("Uplaod a ScreenShot")) {
			int width = Screen.width;
			int height = Screen.height;
			// Captures the screen into an RGB texture, encodes it as PNG, then destroys the
			// texture so that only the PNG bytes are kept.
			Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
			screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			screenShot.Apply();
			byte[] pngData = screenShot.EncodeToPNG();
			Destroy(screenShot);
			
			fileName = "test.png";
			StartCoroutine(arkClient.doUpload(dataHandlerFunc, fileName, pngData, "2"));
		}
		
		if (GUILayout.Button("Upload a File")) {
			TextAsset text = Resources.Load( "Data" ) as TextAsset; 
			fileName = "test.txt";
			StartCoroutine(arkClient.doUpload(dataHandlerFunc, fileName, text.bytes, "2"));
		}
		
		if (GUILayout.Button("Download")) {
			StartCoroutine(arkClient.doDownload(dataHandlerFuncDownload, data_id, "2"));
		}

		GUILayout.EndArea();
		
		GUILayout.BeginArea(new Rect(160, 0, 150, 800));
		// start position(x,y) , width , height
		GUI.enabled = true;
		
		GUI.enabled = true;
		// Requests the ghost at rank 3 of Rank1; the reply goes to dataHandler_CommandDownload,
		// which checks the MD5 of both blobs before saving.
		if (GUILayout.Button("Download GhostData")) {
			JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
			json_data.AddField("cmd_type", "r_download");
			JSONObject temp = new JSONObject (JSONObject.Type.OBJECT);
			temp.AddField("rank", 3);
			temp.AddField("autodrome", "Rank1");
			json_data.AddField("cmd_data", temp);
			StartCoroutine(arkClient.doCommand(dataHandler_CommandDownload, json_data));
		}
		
		
		labelAndTextField("Nick_Name: ", ref nickName);
		labelAndTextField("Car_model: ", ref car_model);
		labelAndTextField("time: ", ref time);
		labelAndTextField("stageNO: ", ref stageNo);
		if (GUILayout.Button("Update")) {
			string[] stageNameList = new string[8] {
				"GreatDam", "GreatDamA", "Taipei", "TaipeiA", "HeyLong", "HeyLongA", "ShangHai", "ShangHaiA"
			};
			
			// stageNo picks a track name from the eight-entry list, so "3" gives TaipeiA; a value
			// outside 0 to 7 throws, and non-numeric text makes int.Parse throw.
			int index = int.Parse(stageNo);
			JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
			json_data.AddField("cmd_type", "r_update");
			JSONObject temp_= new JSONObject (JSONObject.Type.OBJECT);
			temp_.AddField("autodrome", stageNameList[index]);
			
			json_data.AddField("cmd_data", temp_);
			StartCoroutine(arkClient.doCommand(dataHandlerFunc, json_data));
		}
		// Uses the Nick_Name, Car_model, time and stageNO fields above; DefaultGhost parses the
		// last three.
		if (GUILayout.Button("Upload Default GhostData")) {
			
			StartCoroutine(DefaultGhost());
		}
		
		if (GUILayout.Button("Download GhostData")) {
			JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
			json_data.AddField("cmd_type", "r_download");
			JSONObject temp = new JSONObject (JSONObject.Type.OBJECT);
			temp.AddField("rank", 3);
			temp.AddField("autodrome", "Rank1");
			
			json_data.AddField("cmd_data", temp);
			StartCoroutine(arkClient.doCommand(dataHandler_CommandDownload, json_data));
		}
		
		// Sends a fixed phone number with the r_upload_phone command.
		if (GUILayout.Button("Upload phone")) {
			JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
			json_data.AddField("cmd_type", "r_upload_phone");
			JSONObject temp = new JSONObject (JSONObject.Type.OBJECT);
			temp.AddField("phone", "123456789");
			
			json_data.AddField("cmd_data", temp);
			StartCoroutine(arkClient.doCommand(dataHandlerFunc, json_data));
		}
		
		GUILayout.EndArea();
		
		GUILayout.BeginArea(new Rect(320, 0, 150, 800));
		// start position(x,y) , width , height
		
		GUILayout.EndArea();
	}
	
	/// <summary>
	/// Asks for 3 rivals near a random rank; Random.Range with integers excludes the upper bound,
	/// so the rank falls in 1 to 999.
	/// </summary>
	IEnumerator GhostTest()
	{
		JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
		json_data.AddField("cmd_type", "r_get_rival");
		JSONObject temp = new JSONObject (JSONObject.Type.OBJECT);
		temp.AddField("rank", UnityEngine.Random.Range(1, 1000));
		temp.AddField ("autodrome", "GreatDam");
		temp.AddField("rival_no", 3);
		json_data.AddField("cmd_data", temp);
		UnityEngine.Debug.Log ("get rival cmd >> " + temp.ToString() );
		yield return StartCoroutine(arkClient.doCommand(dataHandlerFunc, json_data));
	}

	private void ThreadUpload(object ghostID)
	{
		#region ThreadUpload
		StartCoroutine(arkClient.doRegister(dataHandlerFunc, Account + "_robot_" + ((int)ghostID).ToString(), Password, "12345678", 2));
		
		//doLogin
		StartCoroutine(arkClient.doLogin(dataHandlerFunc, Account + "_robot_" + ((int)ghostID).ToString(), Password));
		
		//doAuth
		arkLogJSON.AddField("Channel", "0011_Test");
		arkLogJSON.AddField("ChargePoint", 1);
		Debuger.Log("AUTH!!");
		StartCoroutine(arkClient.doAuth(dataHandlerFunc, openPlatformType, uid, accessToken, arkLogJSON));
		
		#region Upload
		string[] stageNameList = new string[8] {
			"GreatDam", "GreatDamA", "Taipei", "TaipeiA", "HeyLong", "HeyLongA", "ShangHai", "ShangHaiA"
		};
		
		int index = int.Parse(stageNo);
		
		JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
		json_data.AddField("cmd_type", "r_upload");
		JSONObject CMD_Data = new JSONObject(JSONObject.Type.OBJECT);
		CMD_Data.AddField("grade", 70.6f);
		CMD_Data.AddField("nick_name", "robot");
		CMD_Data.AddField("role", 1);		//1 ~ 7
		CMD_Data.AddField("car_model", 2);
		CMD_Data.AddField("autodrome", "GreatDam");
		CMD_Data.AddField("upload_token", string.Empty);
		
		Dictionary<string, byte[]> binaryData = new Dictionary<string, byte[]>();
		string d = string.Empty;
		string filePath = Common.GhostDownloadDataPath + "s0_01.dat";
		string headerPath = Common.GhostDownloadDataPath + "s0_01Header.dat";
		if (File.Exists(filePath) && File.Exists (headerPath)) {
			byte[] ghostData = File.ReadAllBytes (filePath);
			byte[] ghostHeadData = File.ReadAllBytes (headerPath);
			binaryData.Add ("ghost_car_dat", ghostData);
			binaryData.Add ("ghost_car_header", ghostHeadData);
			
		} else {
			Debuger.LogError ("WTF!!!");
			return;
		}
		
		json_data.AddField("cmd_data", CMD_Data);
		
		StartCoroutine(arkClient.doCommand(dataHandlerFunc, json_data, null , binaryData));
		#endregion
		#endregion
	}
	
	/// <summary>
	/// Builds {"cmd":"GetRankList","data":{"autodrome":"GreatDam"}}, Base64-encodes its UTF-8 text
	/// and posts it as the ark_data form field.
	/// </summary>
	IEnumerator GmGetRankList() {
		string cmd = "GetRankList";
		string ark_type = "gmtool";
		
		JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
		JSONObject data = new JSONObject (JSONObject.Type.OBJECT);
		
		data.AddField ("autodrome", "GreatDam");
		
		json_data.AddField ("cmd", cmd);
		json_data.AddField ("data", data);
		
		Debuger.LogWarning (json_data.print ());
		
		string ark_data = System.Convert.ToBase64String(
			System.Text.Encoding.UTF8.GetBytes(json_data.print()));
		
		WWWForm form = new WWWForm();
		
		form.AddField("ark_data", ark_data);
		string strUrl = string.Format("{0}/{1}/", BackEndURL, ark_type);
		WWW www = new WWW(strUrl, form); /* Create a WWW object with the URL */
		
		yield return www; /* Wait until the download is done */
		
		string error = www.error;
		if (error == null){error = "SUCCESS";}
		Debuger.LogWarning("gmtool ret: " + error + ", " + www.text);
	}
		
	/// <summary>
	/// Same gmtool request shape as GmGetRankList, with the GiftSearchByBatchSN command and a fixed
	/// batchsn.
	/// </summary>
	IEnumerator GiftSearchSN() {
		string cmd = "GiftSearchByBatchSN";
		string ark_type = "gmtool";
		
		JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
		JSONObject data = new JSONObject (JSONObject.Type.OBJECT);
		
		data.AddField ("batchsn", "100000");
		
		json_data.AddField ("cmd", cmd);
		json_data.AddField ("data", data);
		
		Debuger.LogWarning (json_data.print ());
		
		string ark_data = System.Convert.ToBase64String(
			System.Text.Encoding.UTF8.GetBytes(json_data.print()));
		
		WWWForm form = new WWWForm();
		
		form.AddField("ark_data", ark_data);
		string strUrl = string.Format("{0}/{1}/", BackEndURL, ark_type);
		WWW www = new WWW(strUrl, form); /* Create a WWW object with the URL */
		
		yield return www; /* Wait until the download is done */
		
		string error = www.error;
		if (error == null){error = "SUCCESS";}
		Debuger.LogWarning("gmtool ret: " + error + ", " + www.text);
	}
	
	/// <summary>
	/// Builds a gmtool ContestRankDefaultUpsert request from the text fields and attaches the ghost
	/// files as binary form parts.
	/// </summary>
	IEnumerator DefaultGhost() {
		GUIMessageText("Start upload Default Ghost");

		string ark_type = "gmtool";
		string cmd_type = "ContestRankDefaultUpsert";
		
		string[] stageNameList = new string[8] {
			"GreatDam", "GreatDamA", "Taipei", "TaipeiA", "HeyLong", "HeyLongA", "ShangHai", "ShangHaiA"
		};
		
		int index = int.Parse(stageNo);
		
		JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
		JSONObject cmd_data = new JSONObject (JSONObject.Type.OBJECT);
		
		// float.Parse and the int.Parse calls here throw on empty or non-numeric text, ending the
		// coroutine before any request is built.
		cmd_data.AddField("grade", float.Parse(time));
		cmd_data.AddField("nick_name", nickName);
		// Integer Random.Range excludes the upper bound, so 1 to 8 gives the 1 to 7 range noted
		// beside it.
		cmd_data.AddField("role", UnityEngine.Random.Range(1, 8));		//1 ~ 7
		cmd_data.AddField("car_model", int.Parse(car_model));
		cmd_data.AddField("autodrome", stageNameList[index]);
		
		Dictionary<string, byte[]> binaryData = new Dictionary<string, byte[]>();
		string filePath = string.Empty;
		string headerPath = string.Empty;

		if (File.Exists (filePath) && File.Exists (headerPath)) {
			byte[] ghostData = File.ReadAllBytes (filePath);
			byte[] ghostHeadData = File.ReadAllBytes (headerPath);
			binaryData.Add ("ghost_car_dat", ghostData);
			binaryData.Add ("ghost_car_header", ghostHeadData);
		} else {
			Debuger.LogError ("WTF!!!");
			yield break;
		}
		json_data.AddField ("cmd", cmd_type);
		json_data.AddField ("data", cmd_data);



		if (binaryData != null) {
			// binary_name lists the part names inside the encoded JSON, so the server can find
			// each file part in the form.
			JSONObject dataName = new JSONObject (JSONObject.Type.ARRAY);
			foreach (KeyValuePair<string, byte[]> data in binaryData) {
				dataName.Add (new JSONObject () {
					type = JSONObject.Type.STRING,
					str = data.Key
				});
			}
			json_data.AddField ("binary_name", dataName);
		}
		string ark_data = System.Convert.ToBase64String (
			System.Text.Encoding.UTF8.GetBytes (json_data.print ()));
		
		WWWForm form = new WWWForm ();
		form.AddField ("ark_data", ark_data);
		if (binaryData != null) {
			foreach (KeyValuePair<string, byte[]> data in binaryData) {
				form.AddBinaryData (data.Key, data.Value);
				// Each file part is paired with an md5_<name> field holding its lowercase hex MD5,
				// such as md5_ghost_car_dat, the same naming the download handler reads.
				string data_md5 = buildMD5 (data.Value);
				form.AddField ("md5_" + data.Key, data_md5);
			}
		}
		
		string strUrl = string.Format("{0}/{1}/", BackEndURL, ark_type);
		Debug.Log (">> " + form + " >> " + ark_data);
		WWW www = new WWW (strUrl, form); /* Create a WWW object with the URL */
		
		yield return www; /* Wait until the download is done */
		
		string error = www.error;
		if (error == null) {
			error = "SUCCESS";
			Debug.Log ("gmtool ret: " + error);
			Debug.Log (">> " + www.text);
			GUIMessageText ("gmtool ret: " + error);
		} else {
			GUIMessageText ("gmtool ret: error " + error);
			Debug.LogError ("gmtool ret: " + error);
		}


		
	}
	
	/// <summary>
	/// Returns the 32-character lowercase hex MD5 of the bytes, for example a leading byte 0x0F
	/// becomes "0f"; the same formatting as the download check, so the strings compare equal.
	/// </summary>
	string buildMD5(byte[] binary)
	{
		MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
		byte[] hashedData = md5Hasher.ComputeHash(binary);
		
		StringBuilder sbuilder = new System.Text.StringBuilder();
		for (int i = 0; i < hashedData.Length; i++)
		{
			sbuilder.Append(hashedData[i].ToString("x2"));
		}



		return sbuilder.ToString();
	}
	
	/// <summary>
	/// Sends an r_get_event command with no cmd_data; the reply goes to dataHandlerFunc's command
	/// branch.
	/// </summary>
	public IEnumerator getRaceData()
	{
		JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);

		json_data.AddField("cmd_type", "r_get_event");
		
		JSONObject temp = new JSONObject (JSONObject.Type.OBJECT);
		
		yield return StartCoroutine(arkClient.doCommand(dataHandlerFunc, json_data));
	}
    #endregion
}
