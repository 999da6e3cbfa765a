/*
 * Keeps a queue of log entries, each a collection name paired with a JSONObject, in PlayerPrefs
 * under the key "ArkBackendLogStore" as Base64 text of BinaryFormatter output. Every change loads
 * the whole list, changes it in memory and writes the whole list back through saveLog. The outcome
 * is reported through a DataHandler callback rather than a return value. The only shared state is
 * the PlayerPrefs key; the size limit belongs to each instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;

/// <summary>
/// 暗約伺服器:離線時存取 Log 資料
/// </summary>
public class ArkLogStore
{
    /// <summary>
    /// Largest number of stored entries that addLog accepts; 0 turns the check off. It is also used
    /// as the starting capacity of a new empty list.
    /// </summary>
    private int logDataLimit;

    /// <summary>
    /// 離線時存取Log
    /// </summary>
    /// <param name="dataLimit">最大資料筆數: 預設100筆, 無上限: 0</param>
    public ArkLogStore(int dataLimit = 100)
    {
        this.logDataLimit = dataLimit;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public List<ArkBackendLog> initArkBackendLogList()
    {
        List<ArkBackendLog> arkBackendLogList = loadLog();

        if(arkBackendLogList == null)
        {
            // No stored data gives an empty list. logDataLimit only sets its capacity, so Count is
            // still 0.
            arkBackendLogList = new List<ArkBackendLog>(logDataLimit);
        }

        return arkBackendLogList;
    }

    /// <summary>
    /// 是否有 LogStore
    /// </summary>
    public bool haveLogStore()
    {
        // An empty or missing value counts as no store, which matches saveLog removing the key
        // once the list is empty.
        string logDataListBase64 = PlayerPrefs.GetString("ArkBackendLogStore");

        if (!string.IsNullOrEmpty(logDataListBase64))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 增加Log
    /// </summary>
    public void addLog(DataHandler callbackFun, string collection, JSONObject logData)
    {
        string type = "add";
        int status = -1;
        string message = string.Empty;

        List<ArkBackendLog> arkBackendLogList = initArkBackendLogList();
        
        // With the default limit of 100 and 100 stored entries, the new entry is refused with
        // status 1 and nothing is written.
        if (logDataLimit != 0 && arkBackendLogList.Count >= logDataLimit)
        {
            status = 1;
            message = "LogData has over the limit.";
            // Only this refusal passes collection and logData back, so the caller gets the
            // rejected entry. A successful add reports type "save" from saveLog.
            callbackFun(type, status, message, collection, logData);
            return;
        }

        // add Log to list last
        arkBackendLogList.Add(new ArkBackendLog { collection = collection, jsonLogData = logData });

        // 執行保存
        saveLog(callbackFun, arkBackendLogList);
    }

    /// <summary>
    /// 保存 Log
    /// </summary>
    public void saveLog(DataHandler callbackFun, List<ArkBackendLog> logDataList)
    {
        string type = "save";
        int status = -1;
        string message = string.Empty;

        if (logDataList == null || logDataList.Count <= 0)
        {
            // Deleting the key instead of storing an empty list makes loadLog return null and
            // haveLogStore return false.
            PlayerPrefs.DeleteKey("ArkBackendLogStore");

            status = 0;
            message = "All of Log are deleted.";
        }
        else
        {
            // serialize flow
            BinaryFormatter binaryFmt = new BinaryFormatter();
            MemoryStream memStream = new MemoryStream();
            // BinaryFormatter walks every field of every entry, which is why ArkBackendLog is
            // marked Serializable.
            binaryFmt.Serialize(memStream, logDataList);

            // base64 encode for MemoryStream.GetBuffer()
            PlayerPrefs.SetString("ArkBackendLogStore", Convert.ToBase64String(memStream.GetBuffer()));

            status = 0;
            message = "LogData is added/saved/deleted successfully.";
        }
        
        // Both branches report status 0.
        callbackFun(type, status, message);
    }

    /// <summary>
    /// 讀取 Log
    /// </summary>
    public List<ArkBackendLog> loadLog()
    {
        string logDataListBase64 = PlayerPrefs.GetString("ArkBackendLogStore");

        if (!string.IsNullOrEmpty(logDataListBase64))
        {
            // deserialize flow
            BinaryFormatter binaryFmt = new BinaryFormatter();

            // base64 decode for MemoryStream.GetBuffer()
            MemoryStream memStream = new MemoryStream(Convert.FromBase64String(logDataListBase64));

            // The cast expects the stored bytes to hold a List<ArkBackendLog> written by saveLog.
            List<ArkBackendLog> logDataList = (List<ArkBackendLog>)binaryFmt.Deserialize(memStream);

            return logDataList;
        }

        return null;
    }

    /// <summary>
    /// 刪除最前/最後/全部 Log
    /// </summary>
    /// <param name="deleteType">0: 最前, 1: 最後, 2: 全部</param>
    public void deleteLog(DataHandler callbackFun, int deleteType)
    {
        List<ArkBackendLog> arkBackendLogList = initArkBackendLogList();

        // Any value other than 1 or 2 falls through to default and removes the first entry, just
        // as 0 does.
        switch (deleteType)
        {
            // 最前
            case 0:
            default:
                arkBackendLogList.RemoveAt(0);
                break;

            // 最後
            case 1:
                arkBackendLogList.RemoveAt(arkBackendLogList.Count - 1);
                break;

            // 全部
            case 2:
                // Clearing the list makes saveLog delete the key rather than write an empty list.
                arkBackendLogList.RemoveRange(0, arkBackendLogList.Count);
                break;
        }

        // 執行保存
        saveLog(callbackFun, arkBackendLogList);
    }

    /// <summary>
    /// 回傳 HANDLER
    /// </summary>
    public delegate void DataHandler(string type, int status, string message, string collection = null, JSONObject logData = null);

    /// <summary>
    /// 暗約 Log 主要資料欄位
    /// </summary>
    [Serializable]
    public class ArkBackendLog
    {
        /// <summary>
        /// collection name
        /// </summary>
        public string collection;

        /// <summary>
        /// JSONObject LogData
        /// </summary>
        public JSONObject jsonLogData;
    }
}
