/*
 * Builds JSON entries from the records held by GamePlayRecorder and from the current PlayerData2
 * state, and sends each one through SRMGameClient's doBackendLog coroutine. Upload starts one-off
 * sends for player property, money, diamond, rent ticket, items, cars and suits, plus three
 * chains: custom events, gifts and stage events. In each chain, every success callback sends the
 * next entry. Every callback except the custom-event one raises the shared m_IsStopUpload flag on
 * a transport error, which stops both the gift and stage chains. Per-frame coroutines watch the
 * chain indexes and stop flags, then delete local log files and save back what was not
 * acknowledged. Finally they set the three m_IsFinshedResaving flags that CanBeRemoved checks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

public class BackendUploader : MonoBehaviour {
    #region Some import data
    /// <summary>
    /// Caps how many of the newest in-game events Add_InGameEvent queues, and offsets the save-back
    /// loop in DeleteStageFileHandler. At the default of -1 the start index works out to Length +
    /// 1, so no stage entry is queued. SetMaxGameEventCase has to run before Upload_Stage for stage
    /// data to be sent.
    /// </summary>
    private int m_MaxGameEventCase = -1;
    public void SetMaxGameEventCase(int Max) { m_MaxGameEventCase = Max; }
    private string[] m_giftFiles;
    /// <summary>
    /// Gift records fetched by Upload_Gift, one array per slot. Null slots are skipped both when
    /// queuing and when saving back after a stop.
    /// </summary>
    private List<GiftData[]> m_GiftDataArray;
    private ConsumptionData_Money m_Money;
    private ConsumptionData_Diamond m_Diamond;
    private ConsumptionData_RentTicket m_RentTicket;
    private ConsumptionData_Item[] m_Items;
    private CarStatusAtStarNum[] m_CarStatus;
    private InGameEvents[] m_GameEvents;
    /// <summary>
    /// Suit entries fetched by Upload_Suit; Add_SuitStatus empties this list once its payload is
    /// built.
    /// </summary>
    private List< SuitStatusUnit > m_SuitStatusUnitSet;
    private List<GameEvent> CustomGameEvent;
    #endregion
    #region Some Uploading data
    /// <summary>
    /// Stage payloads in send order. m_CurIdxOfStageList indexes into this list, and both
    /// DataHandlerFunc_Stage and DeleteStageFileHandler compare that index with Count to detect the
    /// end.
    /// </summary>
    List<CUploadedDataWithTag> m_StageDataList;
    /// <summary>
    /// Custom event payloads in the same order as CustomGameEvent. DeleteEvent depends on that
    /// order when it removes the first CurUploadEvent events from the recorder.
    /// </summary>
    List<CUploadedDataWithTag> m_CustomEventList;
    CUploadedDataWithTag m_MoneyData;
    CUploadedDataWithTag m_DiamondData;
    CUploadedDataWithTag m_RentTicketData;
    CUploadedDataWithTag m_ItemsData;
    CUploadedDataWithTag m_CarStarData;
    List<CUploadedDataWithTag> m_GiftDataList;
    /// <summary>
    /// Every GiftData that Add_GiftData queued, in queue order. After a stop, DeleteGiftFileHandler
    /// clears the upload stamp of those from m_CurIdxOfGiftList onward.
    /// </summary>
    List<GiftData> m_GiftDataQueued = new List<GiftData>();
    CUploadedDataWithTag m_SuitStatusData;
    CUploadedDataWithTag m_PlayerProperty;
    #endregion
    #region Some checking Flag
    /// <summary>
    /// Shared by the property, money, diamond, rent ticket, item, car, gift, suit and stage
    /// callbacks. It is set on a transport error, on status 1, and for stage and gift also on any
    /// other non-zero status. The gift and stage chains read it, so a failure in any one-off send
    /// also ends them.
    /// </summary>
    private bool m_IsStopUpload;
    /// <summary>
    /// Used only by the custom event chain. It is raised both on error and after the last event is
    /// acknowledged, so DeleteEvent handles both cases the same way and trims by CurUploadEvent.
    /// </summary>
    private bool m_IsStopEventUpload;
    private bool m_IsFinshedResavingStageData;
    private bool m_IsFinshedResavingGiftData;
    private bool m_IsFinshedResavingEventData;
    /// <summary>
    /// Index of the stage entry now in flight. It only advances on a status-0 reply, so after a
    /// stop it points at the first entry that was not acknowledged.
    /// </summary>
    private int m_CurIdxOfStageList;
    /// <summary>
    /// Same role as m_CurIdxOfStageList, for m_GiftDataList and DeleteGiftFileHandler.
    /// </summary>
    private int m_CurIdxOfGiftList;
    #endregion
    /// <summary>
    /// Number of custom events acknowledged so far; Upload_GameEvents resets it to zero. It is both
    /// the index of the next event to send and the count that DeleteEvent removes.
    /// </summary>
    private int CurUploadEvent;
    /// <summary>
    /// True only once the stage, gift and custom-event handlers have each saved back their data, or
    /// found nothing to send. The one-off sends such as property and money are not tracked here.
    /// </summary>
    public bool CanBeRemoved()
    {
        if ( m_IsFinshedResavingStageData && m_IsFinshedResavingGiftData && m_IsFinshedResavingEventData ) return true;
        return false; 
    }
    void Start()
    {
    }
    /// <summary>
    /// The lists are created here, before any Upload call, because the Add_ methods append to them
    /// and the chains index into them.
    /// </summary>
    void Awake()
    {
        m_StageDataList = new List<CUploadedDataWithTag>();
        m_StageDataList.Clear();

        m_GiftDataList = new List<CUploadedDataWithTag>();
        m_GiftDataList.Clear();
        m_CustomEventList = new List<CUploadedDataWithTag>();
        m_GiftDataList.Clear();
    }

    /// <summary>
    /// Starts the request as a coroutine on this component and does not wait for the reply.
    /// callBack runs later with the result, and that is the point where each chain sends its next
    /// entry.
    /// </summary>
    private void Uploading(ArkClient.DataHandler callBack, string collectionName, JSONObject data)
    {
        Debug.Log("uploading.....");
        StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.Client.doBackendLog(callBack, collectionName, data));
        Debug.Log("uploading.....2");
    }

    //---------------------------------
    // Uploading Data Handler
    //---------------------------------
    void DataHandlerFunc_Event(String ark_type, int ark_status, JSONObject ark_data, String serialNum, String errorMsg)
    {
        Debug.Log("uploaded");
        // A transport error ends only the custom event chain, not the shared m_IsStopUpload.
        // Events acknowledged before it are already counted in CurUploadEvent, so DeleteEvent
        // removes just those.
        if (errorMsg != null)
        {
            Debug.Log("error");
            SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            Debuger.LogError(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            m_IsStopEventUpload = true;
        }
        else
        {
            if (ark_type == "backend_log" || ark_type == "ArkService")
            {
                switch (ark_status)
                {
                    case 0:
                        Debug.Log("upload event..."+CurUploadEvent+"success");
                        Debuger.Log("doBackendLog success: Status: " + CurUploadEvent);
                        // Counts this event as acknowledged before choosing the next step. With
                        // three events, the third reply takes CurUploadEvent to 3, which equals
                        // Count, so the chain stops and DeleteEvent removes all three.
                        CurUploadEvent ++;
                        if (CurUploadEvent==m_CustomEventList.Count)
                        {
                            m_IsStopEventUpload = true;
                            Debug.Log("upload finish...");
                        }
                        else
                        {
                            Debug.Log("upload next event..." + CurUploadEvent);
                            // Sending from inside the callback keeps the custom events strictly
                            // one after another, in list order.
                            Uploading(DataHandlerFunc_Event, m_CustomEventList[CurUploadEvent].m_collectionName, m_CustomEventList[CurUploadEvent].m_data);
                        }
                        break;
                    // Status 1 and any other non-zero status stop the chain the same way, and the
                    // failed event is not counted.
                    case 1:
                        Debuger.Log("doBackendLog error: Status: " + ark_status + "\n" + ark_data.print());
                        m_IsStopEventUpload = true;
                        break;
                    default:
                        Debuger.Log("doBackendLog error: Status: " + ark_status + "\n" + ark_data.print());
                        m_IsStopEventUpload = true;
                        break;
                }
            }
        }
    }
    
    /// <summary>
    /// Callback for the stage chain. A status-0 reply advances m_CurIdxOfStageList and sends the
    /// next entry, unless the list is finished or m_IsStopUpload is already set. An error reply
    /// leaves the index on the failed entry and sets the stop flag, which DeleteStageFileHandler
    /// sees on its next frame.
    /// </summary>
    void DataHandlerFunc_Stage(String ark_type, int ark_status, JSONObject ark_data, String serialNum, String errorMsg)
    {
        if (errorMsg != null)
        {
            SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            Debuger.LogError(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            m_IsStopUpload = true;
            return;
        }
        else
        {
            // A reply with any other ark_type falls through to the final log line without moving
            // the index or setting the stop flag.
            if (ark_type == "backend_log" || ark_type == "ArkService")
            {
                switch (ark_status)
                {
                    case 0:
                        Debuger.Log("doBackendLog success: Status: " + ark_status + "\n" + ark_data.print());
                        // On the last acknowledged entry the index is still advanced, so it equals
                        // the list size. DeleteStageFileHandler reads that as full success and
                        // deletes the file. A stop also ends the chain here, since the entries not
                        // yet sent are saved again for the next pass.
                        if (m_CurIdxOfStageList + 1 >= m_StageDataList.Count || m_IsStopUpload)
                        {
                            m_CurIdxOfStageList++;
                            return;
                        }
                        else{
                            m_CurIdxOfStageList++;
                            Uploading(DataHandlerFunc_Stage, m_StageDataList[m_CurIdxOfStageList].m_collectionName, m_StageDataList[m_CurIdxOfStageList].m_data);
                        }
                        break;
                    case 1:
                        Debuger.Log("doBackendLog error: Status: " + ark_status + "\n" + ark_data.print());
                        m_IsStopUpload = true;
                        break;
                    default:
                        Debuger.Log("doBackendLog error: Status: " + ark_status + "\n" + ark_data.print());
                        m_IsStopUpload = true;
                        break;
                }
            }
        }
        Debuger.Log(ark_type + "(" + ark_status + ")");
    }

    /// <summary>
    /// Callback for the single property send. Status 0 only logs. A transport error or status 1
    /// sets m_IsStopUpload, which also ends the gift and stage chains if they are still running.
    /// Other statuses are only logged.
    /// </summary>
    void DataHandlerFunc_property(String ark_type, int ark_status, JSONObject ark_data, String serialNum, String errorMsg)
    {
        if (errorMsg != null)
        {
            SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            Debuger.LogError(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            m_IsStopUpload = true;
            return;
        }
        else
        {
            if (ark_type == "backend_log" || ark_type == "ArkService")
            {
                switch (ark_status)
                {
                    case 0:
                        Debuger.Log("doBackendLog success: Status: " + ark_status + "\n" + ark_data.print());
                        break;
                    case 1:
                        Debuger.Log("doBackendLog error: Status: " + ark_status + "\n" + ark_data.print());
                        m_IsStopUpload = true;
                        break;
                    default:
                        Debuger.Log("doBackendLog error: Status: " + ark_status + "\n" + ark_data.print());
                        break;
                }
            }
        }
        Debuger.Log(ark_type + "(" + ark_status + ")");
    }

    /// <summary>
    /// Same handling as the property callback, for the CoinLog payload. No resave is tied to it; a
    /// failure only raises the shared stop flag.
    /// </summary>
    void DataHandlerFunc_Money(String ark_type, int ark_status, JSONObject ark_data, String serialNum, String errorMsg)
    {
        if (errorMsg != null)
        {
            SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            Debuger.LogError(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            m_IsStopUpload = true;
            return;
        }
        else
        {
            if (ark_type == "backend_log" || ark_type == "ArkService")
            {
                switch (ark_status)
                {
                    case 0:
                        Debuger.Log("doBackendLog success: Status: " + ark_status + "\n" + ark_data.print());
                        break;
                    case 1:
                        Debuger.Log("doBackendLog error: Status: " + ark_status + "\n" + ark_data.print());
                        m_IsStopUpload = true;
                        break;
                    default:
                        Debuger.Log("doBackendLog error: Status: " + ark_status + "\n" + ark_data.print());
                        break;
                }
            }
        }
        Debuger.Log(ark_type + "(" + ark_status + ")");
    }
    /// <summary>
    /// Same handling as the property callback, for the DiamondLog payload.
    /// </summary>
    void DataHandlerFunc_Diamond(String ark_type, int ark_status, JSONObject ark_data, String serialNum, String errorMsg)
    {
        if (errorMsg != null)
        {
            SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            Debuger.LogError(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            m_IsStopUpload = true;
            return;
        }
        else
        {
            if (ark_type == "backend_log" || ark_type == "ArkService")
            {
                switch (ark_status)
                {
                    case 0:
                        Debuger.Log("doBackendLog success: Status: " + ark_status + "\n" + ark_data.print());
                        break;
                    case 1:
                        Debuger.Log("doBackendLog error: Status: " + ark_status + "\n" + ark_data.print());
                        m_IsStopUpload = true;
                        break;
                    default:
                        Debuger.Log("doBackendLog error: Status: " + ark_status + "\n" + ark_data.print());
                        break;
                }
            }
        }
        Debuger.Log(ark_type + "(" + ark_status + ")");
    }
    /// <summary>
    /// Same handling as the property callback, for the RentTicketLog payload.
    /// </summary>
    void DataHandlerFunc_RentTicket(String ark_type, int ark_status, JSONObject ark_data, String serialNum, String errorMsg)
    {
        if (errorMsg != null)
        {
            SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            Debuger.LogError(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            m_IsStopUpload = true;
            return;
        }
        else
        {
            if (ark_type == "backend_log" || ark_type == "ArkService")
            {
                switch (ark_status)
                {
                    case 0:
                        Debuger.Log("doBackendLog success: Status: " + ark_status + "\n" + ark_data.print());
                        break;
                    case 1:
                        Debuger.Log("doBackendLog error: Status: " + ark_status + "\n" + ark_data.print());
                        m_IsStopUpload = true;
                        break;
                    default:
                        Debuger.Log("doBackendLog error: Status: " + ark_status + "\n" + ark_data.print());
                        break;
                }
            }
        }
        Debuger.Log(ark_type + "(" + ark_status + ")");
    }
    /// <summary>
    /// Same handling as the property callback, for the EnhanceItemLog payload.
    /// </summary>
    void DataHandlerFunc_Items(String ark_type, int ark_status, JSONObject ark_data, String serialNum, String errorMsg)
    {
        if (errorMsg != null)
        {
            SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            Debuger.LogError(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            m_IsStopUpload = true;
            return;
        }
        else
        {
            if (ark_type == "backend_log" || ark_type == "ArkService")
            {
                switch (ark_status)
                {
                    case 0:
                        Debuger.Log("doBackendLog success: Status: " + ark_status + "\n" + ark_data.print());
                        break;
                    case 1:
                        Debuger.Log("doBackendLog error: Status: " + ark_status + "\n" + ark_data.print());
                        m_IsStopUpload = true;
                        break;
                    default:
                        Debuger.Log("doBackendLog error: Status: " + ark_status + "\n" + ark_data.print());
                        break;
                }
            }
        }
        Debuger.Log(ark_type + "(" + ark_status + ")");
    }
    /// <summary>
    /// Same handling as the property callback, for the Motors payload.
    /// </summary>
    void DataHandlerFunc_CarStar(String ark_type, int ark_status, JSONObject ark_data, String serialNum, String errorMsg)
    {
        if (errorMsg != null)
        {
            SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            Debuger.LogError(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            m_IsStopUpload = true;
            return;
        }
        else
        {
            if (ark_type == "backend_log" || ark_type == "ArkService")
            {
                switch (ark_status)
                {
                    case 0:
                        Debuger.Log("doBackendLog success: Status: " + ark_status + "\n" + ark_data.print());
                        break;
                    case 1:
                        Debuger.Log("doBackendLog error: Status: " + ark_status + "\n" + ark_data.print());
                        m_IsStopUpload = true;
                        break;
                    default:
                        Debuger.Log("doBackendLog error: Status: " + ark_status + "\n" + ark_data.print());
                        break;
                }
            }
        }
        Debuger.Log(ark_type + "(" + ark_status + ")");
    }

    /// <summary>
    /// Callback for the gift chain, built like the stage one. Status 0 advances m_CurIdxOfGiftList
    /// and sends the next entry. Errors and non-zero statuses set m_IsStopUpload and leave the
    /// index on the failed entry for DeleteGiftFileHandler.
    /// </summary>
    void DataHandlerFunc_Gift(String ark_type, int ark_status, JSONObject ark_data, String serialNum, String errorMsg)
    {
        if (errorMsg != null)
        {
            SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            Debuger.LogError(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            m_IsStopUpload = true;
            return;
        }
        else
        {
            if (ark_type == "backend_log" || ark_type == "ArkService")
            {
                switch (ark_status)
                {
                    case 0:
                        Debuger.Log("doBackendLog success: Status: " + ark_status + "\n" + ark_data.print());
                        // On the last acknowledged entry the index becomes Count, which
                        // DeleteGiftFileHandler reads as success. With two entries, the second
                        // reply finds 1 + 1 >= 2, moves the index to 2 and returns.
                        if (m_CurIdxOfGiftList + 1 >= m_GiftDataList.Count || m_IsStopUpload)
                        {
                            m_CurIdxOfGiftList++;
                            return;
                        }
                        else
                        {
                            m_CurIdxOfGiftList++;
                            Uploading(DataHandlerFunc_Gift, m_GiftDataList[m_CurIdxOfGiftList].m_collectionName, m_GiftDataList[m_CurIdxOfGiftList].m_data);
                        }
                        break;
                    case 1:
                        Debuger.Log("doBackendLog error: Status: " + ark_status + "\n" + ark_data.print());
                        m_IsStopUpload = true;
                        break;
                    default:
                        Debuger.Log("doBackendLog error: Status: " + ark_status + "\n" + ark_data.print());
                        m_IsStopUpload = true;
                        break;
                }
            }
        }
        Debuger.Log(ark_type + "(" + ark_status + ")");
    }
    /// <summary>
    /// Callback for the suit send. No chain or save-back depends on it; a failure only raises the
    /// shared stop flag.
    /// </summary>
    void DataHandlerFunc_Suit(String ark_type, int ark_status, JSONObject ark_data, String serialNum, String errorMsg)
    {
        if (errorMsg != null)
        {
            SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            Debuger.LogError(string.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            m_IsStopUpload = true;
            return;
        }
        else
        {
            if (ark_type == "backend_log" || ark_type == "ArkService")
            {
                switch (ark_status)
                {
                    case 0:
                        Debuger.Log("doBackendLog success: Status: " + ark_status + "\n" + ark_data.print());
                        break;
                    case 1:
                        Debuger.Log("doBackendLog error: Status: " + ark_status + "\n" + ark_data.print());
                        m_IsStopUpload = true;
                        break;
                    default:
                        Debuger.Log("doBackendLog error: Status: " + ark_status + "\n" + ark_data.print());
                        break;
                }
            }
        }
        Debuger.Log(ark_type + "(" + ark_status + ")");
    }
    /// <summary>
    /// Runs one full pass. Each Upload_ method builds its payload and starts its first request
    /// without waiting, so replies can arrive in any order. A failing one-off send can stop the
    /// gift or stage chain while it is still in progress.
    /// </summary>
    public void Upload()
    {
        SingletonClass<GamePlayRecorder>.Singleton.SaveAll();
        Upload_property();
        Upload_Money();
        Upload_Diamond();
        Upload_RentTicket();
        Upload_Items();
        Upload_CarStar();
        Upload_Gift();
        Upload_Suit();
        Upload_GameEvents();
        Upload_Stage();
    }
    #region Add Upload data
    /// <summary>
    /// Loads custom events and, if any exist, queues all of them but sends only the first;
    /// DataHandlerFunc_Event sends the rest. With no events, the event flag is set here so that
    /// CanBeRemoved does not wait for it.
    /// </summary>
    public void Upload_GameEvents()
    {
        // Reset before queuing, because the first request below uses it as its index.
        CurUploadEvent = 0;
        if (SingletonClass<GamePlayRecorder>.Singleton.LoadCustomGameEvent())
        {
            CustomGameEvent = SingletonClass<GamePlayRecorder>.Singleton.GetArrayOfGameEvents();
        }
        Debug.Log("Starting upload event..." + (CustomGameEvent == null ? 0 : CustomGameEvent.Count).ToString());
        if (CustomGameEvent != null && CustomGameEvent.Count > 0)
        {
            m_IsStopEventUpload = false;
            Add_GameEvent();
            Uploading(DataHandlerFunc_Event, m_CustomEventList[CurUploadEvent].m_collectionName, m_CustomEventList[CurUploadEvent].m_data);
            // DeleteEvent runs on the SRMGameClient singleton, not on this component as the gift
            // and stage handlers do, and it waits for m_IsStopEventUpload.
            SingletonMonoBehaviour<SRMGameClient>.Singleton.StartCoroutine(DeleteEvent());
        }
        else m_IsFinshedResavingEventData = true;
    }
    /// <summary>
    /// Loads in-game events, queues the newest m_MaxGameEventCase of them, then sends the entry at
    /// m_CurIdxOfStageList and starts the handler that waits for the chain to end. With no events
    /// loaded, the stage flag is set directly. If events exist but none are queued, neither a
    /// request nor the handler starts.
    /// </summary>
    public void Upload_Stage()
    {
        if (SingletonClass<GamePlayRecorder>.Singleton.LoadGameEvent())
        {
            m_GameEvents = SingletonClass<GamePlayRecorder>.Singleton.GetArrayOfInGameEvents();
        }
        if (m_GameEvents != null && m_GameEvents.Length > 0)
        {
            Add_InGameEvent();
            if (m_StageDataList.Count > 0){
                // Only the first entry is sent here; DataHandlerFunc_Stage sends each following
                // one after the previous reply.
                Uploading(DataHandlerFunc_Stage, m_StageDataList[m_CurIdxOfStageList].m_collectionName, m_StageDataList[m_CurIdxOfStageList].m_data);
                StartCoroutine(DeleteStageFileHandler());
            }
        }
        else m_IsFinshedResavingStageData = true;
    }
    /// <summary>
    /// Always sends a fresh snapshot of current holdings. Unlike the log uploads below, it does no
    /// timestamp check.
    /// </summary>
    public void Upload_property()
    {
        Add_propert();
        Uploading(DataHandlerFunc_property, m_PlayerProperty.m_collectionName, m_PlayerProperty.m_data);
    }


    /// <summary>
    /// A payload is built only if the record changed since its last upload. Otherwise m_MoneyData
    /// keeps its earlier value, which is null on a fresh component, so nothing is sent.
    /// </summary>
    public void Upload_Money()
    {
        m_Money = SingletonClass<GamePlayRecorder>.Singleton.GetConsumptionData_Money();
        Add_Money();
        if (m_MoneyData != null) Uploading(DataHandlerFunc_Money, m_MoneyData.m_collectionName, m_MoneyData.m_data);
    }
    /// <summary>
    /// Same pattern as Upload_Money: fetch, build only if changed, send only if a payload exists.
    /// </summary>
    public void Upload_Diamond()
    {
        m_Diamond = SingletonClass<GamePlayRecorder>.Singleton.GetConsumptionData_Diamond();
        Add_Diamond();
        if (m_DiamondData != null) Uploading(DataHandlerFunc_Diamond, m_DiamondData.m_collectionName, m_DiamondData.m_data);
    }
    public void Upload_RentTicket()
    {
        m_RentTicket = SingletonClass<GamePlayRecorder>.Singleton.GetConsumptionData_RentTicket();
        Add_RentTicket();
        if (m_RentTicketData != null) Uploading(DataHandlerFunc_RentTicket, m_RentTicketData.m_collectionName, m_RentTicketData.m_data);
    }
    /// <summary>
    /// The item and car uploads batch every changed record into a single request instead of one
    /// request per record.
    /// </summary>
    public void Upload_Items()
    {
        m_Items = SingletonClass<GamePlayRecorder>.Singleton.GetConsumptionData_Items();
        Add_Items();
        if (m_ItemsData != null) Uploading(DataHandlerFunc_Items, m_ItemsData.m_collectionName, m_ItemsData.m_data);
    }
    public void Upload_CarStar()
    {
        m_CarStatus = SingletonClass<GamePlayRecorder>.Singleton.GetArrayOfCarStatusAtStarNum();
        Add_CarStatus();
        if (m_CarStarData != null) Uploading(DataHandlerFunc_CarStar, m_CarStarData.m_collectionName, m_CarStarData.m_data);
    }
    /// <summary>
    /// Queues changed gift records and sends the first; DataHandlerFunc_Gift sends the rest and
    /// DeleteGiftFileHandler waits for the end. When nothing is loaded, or no record changed, the
    /// gift flag is set at once.
    /// </summary>
    public void Upload_Gift()
    {
        m_GiftDataArray = SingletonClass<GamePlayRecorder>.Singleton.GetGiftData_InRuntime();
        if (m_GiftDataArray.Count > 0)
        {
            Add_GiftData();
            if (m_GiftDataList.Count > 0){
                Uploading(DataHandlerFunc_Gift, m_GiftDataList[m_CurIdxOfGiftList].m_collectionName, m_GiftDataList[m_CurIdxOfGiftList].m_data);
                // Started only after a first request exists, so the handler never sees an empty
                // list as finished.
                StartCoroutine(DeleteGiftFileHandler());
            }
            else m_IsFinshedResavingGiftData = true;
        }
        else m_IsFinshedResavingGiftData = true;
    }
    /// <summary>
    /// Sends the collected suit entries only when the set is non-empty. No finished flag belongs to
    /// this upload, so CanBeRemoved ignores it.
    /// </summary>
    public void Upload_Suit()
    {
        m_SuitStatusUnitSet = SingletonClass<GamePlayRecorder>.Singleton.GetSuitStatusUnitSet();
        if( m_SuitStatusUnitSet.Count > 0 )
        {
            Add_SuitStatus();
            if (m_SuitStatusData != null) Uploading(DataHandlerFunc_Suit, m_SuitStatusData.m_collectionName, m_SuitStatusData.m_data);
        }
    }
    #endregion
    #region Coroutine handler
    /// <summary>
    /// Waits one frame at a time until the event chain stops, then removes the first CurUploadEvent
    /// events from the recorder and saves the rest. With five events where the fourth fails,
    /// CurUploadEvent is 3: three RemoveAt(0) calls leave the last two, and SaveCustomEvent keeps
    /// them for the next pass.
    /// </summary>
    IEnumerator DeleteEvent()
    {
        while (!(m_IsStopEventUpload)) yield return null;
        Debug.Log("starting delete event...");
        // Removing at index 0 each time is correct because the events were sent from the front of
        // the same list, in order.
        for (int i=0;i<CurUploadEvent;i++)
        {
            Debug.Log("delete event..." + i + "  remain:"+SingletonClass<GamePlayRecorder>.Singleton.GetArrayOfGameEvents().Count);
            List<GameEvent> temp = SingletonClass<GamePlayRecorder>.Singleton.GetArrayOfGameEvents();
            temp.RemoveAt(0);
        }
        Debug.Log("all done");
        SingletonClass<GamePlayRecorder>.Singleton.SaveCustomEvent();
        // Set only after the save, so CanBeRemoved cannot report true before the remaining events
        // are written.
        m_IsFinshedResavingEventData = true;
    }
    /// <summary>
    /// Polls once per frame. Completion is tested first, so if every entry was acknowledged the
    /// file is just deleted, even when m_IsStopUpload was raised meanwhile by another upload.
    /// </summary>
    IEnumerator DeleteStageFileHandler()
    {
        while (true)
        {
            if (m_CurIdxOfStageList >= m_StageDataList.Count)
            {
                Delete_GamePlay_File();
                m_IsFinshedResavingStageData = true;
                break;
            }
            else if (m_IsStopUpload) //if error occoured, re-saving the residual data for next time sending
            {
                // The whole game-play file is removed first; the loop below then saves back only
                // the events not yet acknowledged.
                Delete_GamePlay_File();
                int beginIdx = 0;
                // Repeats Add_InGameEvent's start index so that list positions map back to
                // m_GameEvents. With 10 events and a cap of 4, beginIdx is 6 and four entries were
                // queued. If the chain stopped at index 2, events 8 and 9 are saved again. Events
                // before beginIdx were never queued and are not saved back.
                if (m_GameEvents.Length >= m_MaxGameEventCase) beginIdx = m_GameEvents.Length - m_MaxGameEventCase;
                for (int i = beginIdx + m_CurIdxOfStageList; i < beginIdx + m_StageDataList.Count; i++)
                {
                    SingletonClass<GamePlayRecorder>.Singleton.SaveThisInGameEvents(m_GameEvents[i]);
                }
                m_IsFinshedResavingStageData = true;
                break;
            }
            yield return null;
        }
    }
    /// <summary>
    /// Polls once per frame like the stage handler; the completion test runs before the stop test.
    /// </summary>
    IEnumerator DeleteGiftFileHandler()
    {
        while (true)
        {
            if (m_CurIdxOfGiftList >= m_GiftDataList.Count)
            {
                Delete_Gift_File();
                m_IsFinshedResavingGiftData = true;
                break;
            }
            else if (m_IsStopUpload) //if error occoured, re-saving the residual data for next time sending
            {
                // On failure the gift files are deleted and every loaded GiftData is saved again,
                // including those already acknowledged in this pass. Those not acknowledged get
                // their stamp cleared first, so the next pass sends them again.
                Delete_Gift_File();
                // With four queued records and a stop while the index is 1, records 1 to 3 get a
                // zero stamp and record 0 keeps its synced one.
                for (int k = m_CurIdxOfGiftList; k < m_GiftDataQueued.Count; ++k)
                {
                    m_GiftDataQueued[k].m_LastUploadStamp = 0;
                }
                // Every loaded record is saved back, not just the unsent ones, because
                // Delete_Gift_File removed all gift files.
                for (int i = 0; i < m_GiftDataArray.Count; ++i)
                {
                    if (m_GiftDataArray[i] == null) continue;
                    for (int j = 0; j < m_GiftDataArray[i].Length; ++j)
                    {
                        SingletonClass<GamePlayRecorder>.Singleton.SaveGiftData(m_GiftDataArray[i][j]);
                    }
                }
                m_IsFinshedResavingGiftData = true;
                break;
            }
            yield return null;
        }
    }
    #endregion

    #region Add data to upload time series
    /// <summary>
    /// Builds one payload per custom event in list order, adding the ark id, version and channel to
    /// each. The list index must match CustomGameEvent for the chain and DeleteEvent to agree.
    /// </summary>
    void Add_GameEvent()
    {
        if (CustomGameEvent == null) return;
        foreach (var newEvent in CustomGameEvent)
        {
                JSONObject GameEventJSON = new JSONObject(JSONObject.Type.OBJECT);
                GameEventJSON.AddField("ark_id", SingletonMonoBehaviour<SRMGameClient>.Singleton.ArkId);
                GameEventJSON.AddField("UserPublishVer", SingletonMonoBehaviour<SRMobile>.Singleton.Version);
            // The HH format is a 24-hour clock, so a morning time and an evening time differ.
            GameEventJSON.AddField("EventDate",newEvent.EventDate.ToString("yyyy/MM/dd HH:mm:ss"));
            GameEventJSON.AddField("EventKey",newEvent.EventKey);
            GameEventJSON.AddField("StartTime",newEvent.StartTime.ToString("yyyy/MM/dd HH:mm:ss"));
            GameEventJSON.AddField("EndTime",newEvent.EndTime.ToString("yyyy/MM/dd HH:mm:ss"));
            GameEventJSON.AddField("Channel",SingletonMonoBehaviour<SRMobile>.Singleton.m_agentID);
            GameEventJSON.AddField("StatValue",newEvent.StatValue);
            GameEventJSON.AddField("DiffValue",newEvent.DiffValue);
            m_CustomEventList.Add(new CUploadedDataWithTag(GameEventJSON, "CustomEvent"));
        }
    }
    /// <summary>
    /// Queues stage payloads for the newest events only. With 10 events and a cap of 4, originIdx
    /// is 10 - 4 = 6 and events 6 to 9 are queued. With 3 events and a cap of 4, the test 3 &gt;= 4
    /// fails, originIdx stays 0 and all three are queued.
    /// </summary>
    void Add_InGameEvent()
    {
        if (m_GameEvents == null) return;
        int originIdx = 0;
        if (m_GameEvents.Length >= m_MaxGameEventCase) originIdx = m_GameEvents.Length - m_MaxGameEventCase;
        for (int i = originIdx; i < m_GameEvents.Length; ++i)
        {
            if ((m_GameEvents.Length - 1 - i) >= m_MaxGameEventCase) break;

            JSONObject GameEventJSON = new JSONObject(JSONObject.Type.OBJECT);
            #region 主要資訊
            GameEventJSON.AddField("ark_id", SingletonMonoBehaviour<SRMGameClient>.Singleton.ArkId);
            GameEventJSON.AddField("a", m_GameEvents[i].m_Type);
            GameEventJSON.AddField("b", m_GameEvents[i].m_Stage);
            GameEventJSON.AddField("c", m_GameEvents[i].m_IsCostHeart);
            GameEventJSON.AddField("d", m_GameEvents[i].m_IsBuyHeart);
            GameEventJSON.AddField("e", m_GameEvents[i].m_IsItems0Used);
            GameEventJSON.AddField("f", m_GameEvents[i].m_IsItems1Used);
            GameEventJSON.AddField("g", m_GameEvents[i].m_IsItems2Used);
            GameEventJSON.AddField("h", m_GameEvents[i].m_IsItems3Used);
            GameEventJSON.AddField("i", m_GameEvents[i].m_UsedCarID);
            GameEventJSON.AddField("j", m_GameEvents[i].m_UsedCarLv);
            GameEventJSON.AddField("k", m_GameEvents[i].m_GamePaidN2O);
            GameEventJSON.AddField("l", m_GameEvents[i].m_StarRank);
            GameEventJSON.AddField("m", m_GameEvents[i].m_BonusN2OBuy);
            GameEventJSON.AddField("n", m_GameEvents[i].m_N2OFinalRemain);
            GameEventJSON.AddField("o", m_GameEvents[i].m_TryAgain);
            GameEventJSON.AddField("p", m_GameEvents[i].m_ExtendFor10Sec);
            // Concatenates the normalized year, month and day of the record's date with no
            // separator.
            string dateStr = m_GameEvents[i].m_Date.NormalizedYear() + m_GameEvents[i].m_Date.NormalizedMonth() + m_GameEvents[i].m_Date.NormalizedDay();
            GameEventJSON.AddField("q", dateStr);
            GameEventJSON.AddField("UserPublishVer", SingletonMonoBehaviour<SRMobile>.Singleton.Version);
            GameEventJSON.AddField("r", m_GameEvents[i].m_IsItems4Used);
            
            GameEventJSON.AddField("s", m_GameEvents[i].m_IsUseRentMotor);

            GameEventJSON.AddField("t", m_GameEvents[i].m_HeartCostInGlobalRace);
            GameEventJSON.AddField("u", m_GameEvents[i].m_CoinCostInGlobalRace);
            GameEventJSON.AddField("v", m_GameEvents[i].m_DiamondCostInGlobalRace);
            GameEventJSON.AddField("cycle", m_GameEvents[i].m_RaceCycleID);
            #endregion

            #region 玩家道具資訊
            // Each holding becomes an object with a fixed ItemID and its count as ItemValue. The
            // layout matches the first seven IDs that Add_propert uses for current holdings.
            JSONObject itemJSON = new JSONObject(JSONObject.Type.ARRAY);
            itemJSON.Add(new JSONObject("{'ItemID':1,'ItemValue':" + m_GameEvents[i].coin + "}"));
            itemJSON.Add(new JSONObject("{'ItemID':2,'ItemValue':" + m_GameEvents[i].diamond + "}"));
            itemJSON.Add(new JSONObject("{'ItemID':3,'ItemValue':" + m_GameEvents[i].startAcceleration + "}"));
            itemJSON.Add(new JSONObject("{'ItemID':4,'ItemValue':" + m_GameEvents[i].accelerationEnhanced + "}"));
            itemJSON.Add(new JSONObject("{'ItemID':6,'ItemValue':" + m_GameEvents[i].boostEnhanced + "}"));
            itemJSON.Add(new JSONObject("{'ItemID':7,'ItemValue':" + m_GameEvents[i].protectiveCover + "}"));
            itemJSON.Add(new JSONObject("{'ItemID':8,'ItemValue':" + m_GameEvents[i].ticket + "}"));
            GameEventJSON.AddField("item", itemJSON);
            #endregion
            m_StageDataList.Add(new CUploadedDataWithTag(GameEventJSON, "Stage"));
        }
    }
    /// <summary>
    /// Deletes every file in the log root that matches the recorder's game-events file name, used
    /// here as a search pattern.
    /// </summary>
    void Delete_GamePlay_File()
    {
        DirectoryInfo theFolder = new DirectoryInfo(SingletonClass<GamePlayRecorder>.Singleton.GetLogDataRootFolder());
        FileInfo[] fileInfo = theFolder.GetFiles(SingletonClass<GamePlayRecorder>.Singleton.m_GameEventsFileName);
        foreach (FileInfo NextFile in fileInfo)
        {
            NextFile.Delete();
        }
    }
    /// <summary>
    /// Builds the money payload only when m_Timestamp is newer than m_LastUploadStamp.
    /// SyncTimeStamp runs as soon as the payload is built, not in the reply callback, and nothing
    /// in this class restores the stamp if the send fails.
    /// </summary>
    void Add_Money()
    {
        if (m_Money.m_Timestamp > m_Money.m_LastUploadStamp)
        {
            JSONObject MoneyJSON = new JSONObject(JSONObject.Type.OBJECT);
            MoneyJSON.AddField("ark_id", SingletonMonoBehaviour<SRMGameClient>.Singleton.ArkId);
            MoneyJSON.AddField("a", m_Money.m_gainFromDefault);
            MoneyJSON.AddField("b", m_Money.m_gainFromFirstPay);
            MoneyJSON.AddField("c", m_Money.m_gainFromPay);
            MoneyJSON.AddField("d", m_Money.m_gainFromDailyLogin);
            MoneyJSON.AddField("e", m_Money.m_gainFromCareer);
            MoneyJSON.AddField("f", m_Money.m_gainFromQuest);
            MoneyJSON.AddField("g", m_Money.m_gainFromGiftCode);
            MoneyJSON.AddField("h", m_Money.m_costFromBuyCar);
            MoneyJSON.AddField("i", m_Money.m_costFromEnhanceCar);
            MoneyJSON.AddField("j", m_Money.m_costFromBuyItem);
            MoneyJSON.AddField("k", m_Money.m_costFromBuySuit);
            MoneyJSON.AddField("l", m_Money.m_gainFromGlobalContest);
            MoneyJSON.AddField("m", m_Money.m_gainFromGlobalContestReward);
            // The timestamp goes out as a float here, while Add_Items and Add_CarStatus send
            // theirs as an int.
            MoneyJSON.AddField("n", (float)m_Money.m_Timestamp);
            MoneyJSON.AddField("UserPublishVer", SingletonMonoBehaviour<SRMobile>.Singleton.Version);
            MoneyJSON.AddField("o", (float)m_Money.m_costInGlobalRace);
            m_MoneyData = new CUploadedDataWithTag(MoneyJSON, "CoinLog");
            m_Money.SyncTimeStamp();
        }
    }
    /// <summary>
    /// Builds the PlayerProperty snapshot from PlayerData2. Currencies and item counts get fixed
    /// IDs, followed by one entry per enabled motor and one per owned suit.
    /// </summary>
    void Add_propert()
    {
        JSONObject tmpJSON = new JSONObject(JSONObject.Type.OBJECT);
        // Uses a 24-hour clock (HH), as the custom event dates do.
        tmpJSON.AddField("update_time", System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
        tmpJSON.AddField("UserPublishVer", SingletonMonoBehaviour<SRMobile>.Singleton.Version);
        tmpJSON.AddField("ark_id", SingletonMonoBehaviour<SRMGameClient>.Singleton.ArkId);
        JSONObject itemJSON = new JSONObject(JSONObject.Type.ARRAY);
        JSONObject POJSON = new JSONObject(JSONObject.Type.OBJECT);
        itemJSON.Add(new JSONObject("{'ItemID':1,'ItemValue':" + SingletonClass<PlayerData2>.Singleton.Coin + "}"));
        itemJSON.Add(new JSONObject("{'ItemID':2,'ItemValue':" + SingletonClass<PlayerData2>.Singleton.Diamond + "}"));
        itemJSON.Add(new JSONObject("{'ItemID':3,'ItemValue':" + SingletonClass<PlayerData2>.Singleton.RealPlayerData.Item.StartAccelerationNum + "}"));
        itemJSON.Add(new JSONObject("{'ItemID':4,'ItemValue':" + SingletonClass<PlayerData2>.Singleton.RealPlayerData.Item.AccelerationEnhancedNum + "}"));
        itemJSON.Add(new JSONObject("{'ItemID':6,'ItemValue':" + SingletonClass<PlayerData2>.Singleton.RealPlayerData.Item.BoostEnhancedNum + "}"));
        itemJSON.Add(new JSONObject("{'ItemID':7,'ItemValue':" + SingletonClass<PlayerData2>.Singleton.RealPlayerData.Item.ProtectiveCoverNum + "}"));
        itemJSON.Add(new JSONObject("{'ItemID':8,'ItemValue':" + SingletonClass<PlayerData2>.Singleton.RentMotorTicket + "}"));
        // Motor IDs follow the position in Motors, not the count of enabled motors, because iMotor
        // advances for every motor. If only the third motor is enabled, it is sent as ItemID 102.
        int iMotor = 100;
        foreach (PlayerMotor M in SingletonClass<PlayerData2>.Singleton.Motors)
        {
            if (M.Status == PlayerMotor.State.Enable)
            {
                JSONObject TmpJ = new JSONObject(JSONObject.Type.OBJECT);
                TmpJ.AddField("ItemID", iMotor);
                TmpJ.AddField("ItemValue", M.LV);
                itemJSON.Add(TmpJ);
            }
            iMotor++;
        }
        // Suits 0 to 3 become IDs 200 to 203 and suits 4 to 7 become 300 to 303, so Suits and
        // SuitsLv need at least eight entries. An owned Suits[5] is sent as 301, with SuitsLv[5]
        // as its value.
        int iSuit = 200;
        for (int i = 0; i < 4; i++)
        {
            bool tmpb = SingletonClass<PlayerData2>.Singleton.Suits[i];
            if (tmpb)
            {
                JSONObject TmpJ = new JSONObject(JSONObject.Type.OBJECT);
                TmpJ.AddField("ItemID", iSuit);
                TmpJ.AddField("ItemValue", SingletonClass<PlayerData2>.Singleton.SuitsLv[i]);
                itemJSON.Add(TmpJ);
            }
            iSuit++;
        }
        iSuit = 300;
        for (int i = 4; i < 8; i++)
        {
            bool tmpb = SingletonClass<PlayerData2>.Singleton.Suits[i];
            if (tmpb)
            {
                JSONObject TmpJ = new JSONObject(JSONObject.Type.OBJECT);
                TmpJ.AddField("ItemID", iSuit);
                TmpJ.AddField("ItemValue", SingletonClass<PlayerData2>.Singleton.SuitsLv[i]);
                itemJSON.Add(TmpJ);
            }
            iSuit++;
        }
        tmpJSON.AddField("item", itemJSON);
        m_PlayerProperty = new CUploadedDataWithTag(tmpJSON, "PlayerProperty");
    }

    /// <summary>
    /// Same changed-since-upload rule as Add_Money, with the diamond fields and SyncTimeStamp
    /// called right after building.
    /// </summary>
    void Add_Diamond()
    {
        if (m_Diamond.m_Timestamp > m_Diamond.m_LastUploadStamp)
        {
            JSONObject DiamondJSON = new JSONObject(JSONObject.Type.OBJECT);
            DiamondJSON.AddField("ark_id", SingletonMonoBehaviour<SRMGameClient>.Singleton.ArkId);
            DiamondJSON.AddField("a", m_Diamond.m_gainFromDefault);
            DiamondJSON.AddField("b", m_Diamond.m_gainFromFirstPay);
            DiamondJSON.AddField("c", m_Diamond.m_gainFromPay);
            DiamondJSON.AddField("d", m_Diamond.m_gainFromDailyLogin);
            DiamondJSON.AddField("e", m_Diamond.m_gainFromCareer);
            DiamondJSON.AddField("f", m_Diamond.m_gainFromQuest);
            DiamondJSON.AddField("g", m_Diamond.m_gainFromGiftCode);
            DiamondJSON.AddField("h", m_Diamond.m_costFromBuyCar);
            DiamondJSON.AddField("i", m_Diamond.m_costFromEnhanceCar);
            DiamondJSON.AddField("j", m_Diamond.m_costFromBuyItem);
            DiamondJSON.AddField("k", m_Diamond.m_costFromBuySuit);
            DiamondJSON.AddField("l", m_Diamond.m_gainFromGlobalContest);
            DiamondJSON.AddField("m", m_Diamond.m_gainFromGlobalContestReward);
            DiamondJSON.AddField("n", (float)m_Diamond.m_Timestamp);
            DiamondJSON.AddField("o", m_Diamond.m_costFromGift);
            DiamondJSON.AddField("UserPublishVer", SingletonMonoBehaviour<SRMobile>.Singleton.Version);
            DiamondJSON.AddField("p", m_Diamond.m_costInGlobalRace);
            DiamondJSON.AddField("rechargeN2O", m_Diamond.m_costInRechargeN2O);
            m_DiamondData = new CUploadedDataWithTag(DiamondJSON, "DiamondLog");
            m_Diamond.SyncTimeStamp();
        }
    }
    /// <summary>
    /// Same changed-since-upload rule as Add_Money, for the rent ticket fields.
    /// </summary>
    void Add_RentTicket()
    {
        if (m_RentTicket.m_Timestamp > m_RentTicket.m_LastUploadStamp)
        {
            JSONObject RentTicket = new JSONObject(JSONObject.Type.OBJECT);
            RentTicket.AddField("ark_id", SingletonMonoBehaviour<SRMGameClient>.Singleton.ArkId);
            RentTicket.AddField("a", m_RentTicket.m_gainFromDefault);
            RentTicket.AddField("b", m_RentTicket.m_gainFromDailyLogin);
            RentTicket.AddField("c", m_RentTicket.m_gainFromDailyLogin_Everyday);
            RentTicket.AddField("d", m_RentTicket.m_gainFromDownloadReward);
            RentTicket.AddField("e", m_RentTicket.m_gainFromQuest);
            RentTicket.AddField("f", m_RentTicket.m_gainFromCareer);
            RentTicket.AddField("g", m_RentTicket.m_gainFromGiftCode);
            RentTicket.AddField("h", (float)m_RentTicket.m_Timestamp);
            RentTicket.AddField("UserPublishVer", SingletonMonoBehaviour<SRMobile>.Singleton.Version);
            m_RentTicketData = new CUploadedDataWithTag(RentTicket, "RentTicketLog");
            m_RentTicket.SyncTimeStamp();
        }
    }
    /// <summary>
    /// Collects only the item records newer than their last upload into one array, with the array
    /// position i sent as key k. If none changed, m_ItemsData is left as it was and Upload_Items
    /// sends nothing on a fresh component.
    /// </summary>
    void Add_Items()
    {
        JSONObject all = new JSONObject(JSONObject.Type.OBJECT);
        all.AddField("ark_id", SingletonMonoBehaviour<SRMGameClient>.Singleton.ArkId);
        JSONObject Items = new JSONObject(JSONObject.Type.ARRAY);
        bool IsMatchwithServer = true;
        for (int i = 0; i < m_Items.Length; i++)
        {
            if (m_Items[i].m_Timestamp > m_Items[i].m_LastUploadStamp)
            {
                IsMatchwithServer = false;
                JSONObject a = new JSONObject(JSONObject.Type.OBJECT);
                a.AddField("a", m_Items[i].m_gainFromDefault);
                a.AddField("b", m_Items[i].m_gainFromFirstPay);
                a.AddField("c", m_Items[i].m_gainFromPay);
                a.AddField("d", m_Items[i].m_gainFromDailyLogin);
                a.AddField("e", m_Items[i].m_gainFromCareer);
                a.AddField("f", m_Items[i].m_gainFromQuest);
                a.AddField("g", m_Items[i].m_gainFromGiftCode);
                a.AddField("h", m_Items[i].m_gainFromGlobalContest);
                a.AddField("i", m_Items[i].m_gainFromGlobalContestReward);
                a.AddField("j", m_Items[i].m_gainFromUsingGameMoneyBuy);
                a.AddField("k", i);
                a.AddField("l", (int)m_Items[i].m_Timestamp);
                a.AddField("UserPublishVer", SingletonMonoBehaviour<SRMobile>.Singleton.Version);
                Items.Add(a);
                m_Items[i].SyncTimeStamp();
            }
        }
        all.AddField("items", Items);
        // The payload is kept only when at least one record changed, which is how Upload_Items
        // knows whether to send.
        if (!IsMatchwithServer) m_ItemsData = new CUploadedDataWithTag(all, "EnhanceItemLog");
    }
    /// <summary>
    /// Works like Add_Items, but a changed car is included only when m_BuyAt is not -1 or
    /// m_RentCount is non-zero, and Checklegality passes. IsMatchwithServer is cleared before those
    /// checks. A pass where every changed car is filtered out still sets m_CarStarData, with an
    /// empty motors array, and those cars keep their old stamp.
    /// </summary>
    void Add_CarStatus()
    {
        JSONObject all = new JSONObject(JSONObject.Type.OBJECT);
        all.AddField("ark_id", SingletonMonoBehaviour<SRMGameClient>.Singleton.ArkId);
        JSONObject motors = new JSONObject(JSONObject.Type.ARRAY);
        bool IsMatchwithServer = true;
        for (int i = 0; i < m_CarStatus.Length; i++)
        {
            if (m_CarStatus[i].m_Timestamp > m_CarStatus[i].m_LastUploadStamp)
            {
                IsMatchwithServer = false;
                if (m_CarStatus[i].m_BuyAt != -1 || m_CarStatus[i].m_RentCount != 0)
                {
                    if (m_CarStatus[i].Checklegality())
                    {
                        JSONObject a = new JSONObject(JSONObject.Type.OBJECT);
                        a.AddField("a", i);
                        // Index i is used for both m_CarStatus and the PlayerData2 Motors list, so
                        // the two must line up by position.
                        a.AddField("b", SingletonClass<PlayerData2>.Singleton.Motors[i].LV);
                        a.AddField("c", m_CarStatus[i].m_IsPayForIt);
                        a.AddField("d", m_CarStatus[i].m_BuyAt);
                        a.AddField("e", m_CarStatus[i].m_Level_1_At);
                        a.AddField("f", m_CarStatus[i].m_Level_2_At);
                        a.AddField("g", m_CarStatus[i].m_Level_3_At);
                        a.AddField("h", m_CarStatus[i].m_Level_4_At);
                        a.AddField("i", m_CarStatus[i].m_Level_5_At);
                        a.AddField("j", (int)m_CarStatus[i].m_Timestamp);
                        a.AddField("UserPublishVer", SingletonMonoBehaviour<SRMobile>.Singleton.Version);
                        a.AddField("k", m_CarStatus[i].m_Level_6_At);
                        a.AddField("l", m_CarStatus[i].m_Level_7_At);
                        a.AddField("m", m_CarStatus[i].m_Level_8_At);
                        a.AddField("n", m_CarStatus[i].m_Level_9_At);
                        a.AddField("o", m_CarStatus[i].m_Level_10_At);
                        a.AddField("p", m_CarStatus[i].m_Level_11_At);
                        a.AddField("q", m_CarStatus[i].m_Level_12_At);
                        a.AddField("r", m_CarStatus[i].m_Level_13_At);
                        a.AddField("s", m_CarStatus[i].m_Level_14_At);
                        a.AddField("t", m_CarStatus[i].m_Level_15_At);
                        a.AddField("u", m_CarStatus[i].m_Level_16_At);
                        a.AddField("v", m_CarStatus[i].m_Level_17_At);
                        a.AddField("w", m_CarStatus[i].m_Level_18_At);
                        a.AddField("x", m_CarStatus[i].m_Level_19_At);
                        a.AddField("y", m_CarStatus[i].m_Level_20_At);
                        a.AddField("z", m_CarStatus[i].m_RentCount);
                        a.AddField("aa", m_CarStatus[i].m_RentTicketCount);
                        motors.Add(a);
                        m_CarStatus[i].SyncTimeStamp();
                    }
                }
            }
        }
        all.AddField("motors", motors);
        if (!IsMatchwithServer) m_CarStarData = new CUploadedDataWithTag(all, "Motors");
    }
    /// <summary>
    /// Walks every gift slot and queues changed records in slot order, then entry order. Each
    /// queued record is synced, remembered in m_GiftDataQueued and passed to
    /// Delete_Gift_File_IfOutOfDate.
    /// </summary>
    void Add_GiftData()
    {
        for (int i = 0; i < m_GiftDataArray.Count; i++)
        {
            if (m_GiftDataArray[i] == null) continue;
            for (int j = 0; j < m_GiftDataArray[i].Length; j++)
            {
                // Only entries that changed since the last upload are queued. The stamp is synced
                // at once, before the server answers; a failed pass clears it for those not sent.
                if (m_GiftDataArray[i][j].m_Timestamp > m_GiftDataArray[i][j].m_LastUploadStamp)
                {
                    JSONObject giftJSON = new JSONObject(JSONObject.Type.OBJECT);
                    giftJSON.AddField("ark_id", SingletonMonoBehaviour<SRMGameClient>.Singleton.ArkId);
                    giftJSON.AddField("a", m_GiftDataArray[i][j].m_Type);
                    giftJSON.AddField("b", m_GiftDataArray[i][j].m_IsBuy);
                    giftJSON.AddField("c", m_GiftDataArray[i][j].m_PopupTimes);
                    giftJSON.AddField("d", m_GiftDataArray[i][j].m_ClickConfirmCount);
                    giftJSON.AddField("e", m_GiftDataArray[i][j].m_TimesForSuccessPay);
                    string dateStr = m_GiftDataArray[i][j].m_Date.NormalizedYear() + m_GiftDataArray[i][j].m_Date.NormalizedMonth() + m_GiftDataArray[i][j].m_Date.NormalizedDay();
                    giftJSON.AddField("f", dateStr);
                    giftJSON.AddField("g", (float)m_GiftDataArray[i][j].m_Timestamp);
                    giftJSON.AddField("UserPublishVer", SingletonMonoBehaviour<SRMobile>.Singleton.Version);
                    m_GiftDataList.Add(new CUploadedDataWithTag(giftJSON, "MotorGifts"));
                    m_GiftDataArray[i][j].SyncTimeStamp();
                    m_GiftDataQueued.Add(m_GiftDataArray[i][j]);
                    // May append one more entry to m_GiftDataList and delete this record's dated
                    // file.
                    Delete_Gift_File_IfOutOfDate(m_GiftDataArray[i][j]);
                }
            }
        }
    }
    /// <summary>
    /// Packs every suit entry into one array payload with its id, level and normalized date, then
    /// empties the set.
    /// </summary>
    void Add_SuitStatus()
    {
        JSONObject suitJSON = new JSONObject(JSONObject.Type.OBJECT);
        suitJSON.AddField("ark_id", SingletonMonoBehaviour<SRMGameClient>.Singleton.ArkId);
        suitJSON.AddField("UserPublishVer", SingletonMonoBehaviour<SRMobile>.Singleton.Version);
        JSONObject suits = new JSONObject(JSONObject.Type.ARRAY);
        for (int i = 0; i < m_SuitStatusUnitSet.Count; ++i)
        {
            JSONObject suit = new JSONObject(JSONObject.Type.OBJECT);
            suit.AddField("id", m_SuitStatusUnitSet[i].m_id);
            suit.AddField("lv", m_SuitStatusUnitSet[i].m_Lv);
            string dateStr = m_SuitStatusUnitSet[i].m_date.NormalizedYear() + m_SuitStatusUnitSet[i].m_date.NormalizedMonth() + m_SuitStatusUnitSet[i].m_date.NormalizedDay();
            suit.AddField("date", dateStr);
            suits.Add(suit);
        }
        suitJSON.AddField("suits", suits);
        m_SuitStatusData = new CUploadedDataWithTag(suitJSON, "SuitStatusLog");
        m_SuitStatusUnitSet.Clear();
    }
    /// <summary>
    /// Treats a record as older than today by comparing year, then month, then day. For such a
    /// record, one with both stamps at zero gets an extra payload queued. Any file named with the
    /// fixed prefix plus the record's normalized date is then deleted.
    /// </summary>
    private void Delete_Gift_File_IfOutOfDate(GiftData G)
    {
        bool NotToday = false;
        // Each later test runs only when the earlier ones fail. The same year with an earlier
        // month is caught at the month test; the same year and month with an earlier day is caught
        // at the day test.
        if (G.m_Date.m_Year < DateTime.Now.Year) NotToday = true;
        else if (G.m_Date.m_Month < DateTime.Now.Month) NotToday = true;
        else if (G.m_Date.m_Day < DateTime.Now.Day) NotToday = true;
        if (NotToday)
        {
            if (G.m_Timestamp == 0 && G.m_LastUploadStamp == 0)
            {
                JSONObject giftJSON = new JSONObject(JSONObject.Type.OBJECT);
                giftJSON.AddField("ark_id", SingletonMonoBehaviour<SRMGameClient>.Singleton.ArkId);
                giftJSON.AddField("a", G.m_Type);
                giftJSON.AddField("b", G.m_IsBuy);
                giftJSON.AddField("c", G.m_PopupTimes);
                giftJSON.AddField("d", G.m_ClickConfirmCount);
                giftJSON.AddField("e", G.m_TimesForSuccessPay);
                string dateStr = G.m_Date.NormalizedYear() + G.m_Date.NormalizedMonth() + G.m_Date.NormalizedDay();
                giftJSON.AddField("f", dateStr);
                giftJSON.AddField("g", (float)G.m_Timestamp);
                giftJSON.AddField("UserPublishVer", SingletonMonoBehaviour<SRMobile>.Singleton.Version);
                m_GiftDataList.Add(new CUploadedDataWithTag(giftJSON, "MotorGifts"));
            }

            DirectoryInfo theFolder = new DirectoryInfo(SingletonClass<GamePlayRecorder>.Singleton.GetLogDataRootFolder());
            // The mask matches a single dated gift file, unlike Delete_Gift_File, which removes
            // every gift file.
            String fileNameMask = "GP0X006" + G.m_Date.NormalizedYear() + G.m_Date.NormalizedMonth() + G.m_Date.NormalizedDay() + ".gbin";
            FileInfo[] fileInfo = theFolder.GetFiles(fileNameMask);
            foreach (FileInfo NextFile in fileInfo)
            {
                NextFile.Delete();
            }
        }
    }
    /// <summary>
    /// Deletes every file in the log root with the gbin extension. Both gift-handler outcomes call
    /// it, whether the chain finished or stopped.
    /// </summary>
    void Delete_Gift_File()
    {
        DirectoryInfo theFolder = new DirectoryInfo(SingletonClass<GamePlayRecorder>.Singleton.GetLogDataRootFolder());
        FileInfo[] fileInfo = theFolder.GetFiles("*.gbin");
        foreach (FileInfo NextFile in fileInfo)
        {
            NextFile.Delete();
        }
    }
    #endregion
}
