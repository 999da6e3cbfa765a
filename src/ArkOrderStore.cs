/*
 * Keeps a list of order strings in PlayerPrefs under the key "ArkOrderStore", stored as one string
 * joined with '&'. The list is added to at the end and removed from by index or from the end. Each
 * change reloads the full list, changes it, and writes it back through saveOrder. Results go to a
 * DataHandler callback as type "add", "save" or "delete", with status 0 for success and 1 for
 * refusal.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System;

/// <summary>
/// 暗約伺服器:離線時存取 Order 資料
/// </summary>
public class ArkOrderStore
{
    /// <summary>
    /// Largest order count accepted by addOrder; the default of 0 means no limit.
    /// </summary>
    private int logDataLimit;

    /// <summary>
    /// 離線時存取Order
    /// </summary>
    /// <param name="dataLimit">最大資料筆數: 預設無上限, 無上限: 0</param>
    public ArkOrderStore(int dataLimit = 0)
    {
        this.logDataLimit = dataLimit;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public List<string> initArkOrderList()
    {
        List<string> arkOrderList = loadOrder();

        if (arkOrderList == null)
        {
            arkOrderList = new List<string>();
        }

        return arkOrderList;
    }

    /// <summary>
    /// 是否有 OrderStore
    /// </summary>
    public bool haveOrderStore()
    {
        string logDataListBase64 = PlayerPrefs.GetString("ArkOrderStore");

        if (!string.IsNullOrEmpty(logDataListBase64))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 增加Order
    /// </summary>
    public void addOrder(DataHandler callbackFun, string orderData)
    {
        string type = "add";
        int status = -1;
        string message = string.Empty;

        List<string> arkOrderList = initArkOrderList();

        // For example, with a limit of 5 and 5 stored orders, the order is refused with status 1.
        if (logDataLimit != 0 && arkOrderList.Count >= logDataLimit)
        {
            status = 1;
            message = "OrderData has over the limit.";
            // The refused order is returned as the fourth argument so the caller still has it.
            callbackFun(type, status, message, orderData);
            return;
        }

        // add Order to list last
        arkOrderList.Add(orderData);

        // 執行保存
        saveOrder(callbackFun, arkOrderList);
    }

    /// <summary>
    /// 保存 Order
    /// </summary>
    public void saveOrder(DataHandler callbackFun, List<string> orderDataList)
    {
        string type = "save";
        int status = -1;
        string message = string.Empty;

        if (orderDataList == null || orderDataList.Count <= 0)
        {
            // An empty list removes the key, so loadOrder then returns null and initArkOrderList
            // returns a new empty list.
            PlayerPrefs.DeleteKey("ArkOrderStore");

            status = 0;
            message = "All of Order are deleted.";
        }
        else
        {
            // For example, ["a","b"] is stored as "a&b" and loadOrder splits it back into two
            // entries. The round trip keeps entries unchanged only when none of them contains '&'.
            PlayerPrefs.SetString("ArkOrderStore", string.Join("&", orderDataList.ToArray()));

            status = 0;
            message = "OrderData is added/saved/deleted successfully.";
        }

        callbackFun(type, status, message);
    }

    /// <summary>
    /// 讀取 Order
    /// </summary>
    public List<string> loadOrder()
    {
        string logDataListBase64 = PlayerPrefs.GetString("ArkOrderStore");

        if (!string.IsNullOrEmpty(logDataListBase64))
        {
            List<string> orderDataList = logDataListBase64.Split('&').ToList();

            return orderDataList;
        }

        return null;
    }

    /// <summary>
    /// 刪除指定 Order
    /// </summary>
    /// <param name="deleteIndex">要刪除的索引</param>
    public void deleteOrder(DataHandler callbackFun, int deleteIndex)
    {
        List<string> arkOrderList = initArkOrderList();

        string type = "delete";
        int status = -1;
        string message = string.Empty;

        // 檢查規格(這裡跟後台操作規格可能不同)
        if (deleteIndex > arkOrderList.Count - 1)
        {
            status = 1;
            message = "deleteIndex Error!";
            callbackFun(type, status, message);
            return;
        }
        
        // Later orders move down one index, so stored indices shift after each delete.
        arkOrderList.RemoveAt(deleteIndex);
        
        // 執行保存
        saveOrder(callbackFun, arkOrderList);
    }

    /// <summary>
    /// 刪除最後 Order
    /// </summary>
    public void deleteFinalOrder(DataHandler callbackFun)
    {
        List<string> arkOrderList = initArkOrderList();

        // An empty list is still passed to saveOrder, which removes the key and reports "All of
        // Order are deleted."
        if (arkOrderList.Count > 0)
        {
            arkOrderList.RemoveAt(arkOrderList.Count - 1);
        }

        // 執行保存
        saveOrder(callbackFun, arkOrderList);
    }

	/// <summary>
    /// 回傳 HANDLER
    /// </summary>
    public delegate void DataHandler(string type, int status, string message, string orderData = null);
}
