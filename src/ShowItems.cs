/*
 * Shows one item's stored gain tallies in a text box when its index is picked from a popup. Update
 * polls the gameplay recorder until it returns the item consumption array. ShowDataAtIdx, hooked
 * to the popup's change event in Start, reads the entry at the picked index and lists its amounts
 * per source plus two timestamps.
 */
using ICSharpCode.SharpZipLib.GZip;
using UnityEngine;



public class ShowItems : MonoBehaviour
{
	[SerializeField]	private	TextBoxSelector		m_Text;
	
	[SerializeField]	private UIPopupList			m_List;

	ConsumptionData_Item[]	m_ListOfConsumptionData_Item;

	#region MonoBehaviour Functions

	void Start () 
	{
		EventDelegate.Add( m_List.onChange, ShowDataAtIdx );
	}
	
	void Update () 
	{
		// The fetch is retried each frame while the array is null, and once set it is kept for the
		// component's life.
		if( m_ListOfConsumptionData_Item == null ) {
			m_ListOfConsumptionData_Item = SingletonClass<GamePlayRecorder>.Singleton.GetConsumptionData_Items();
		}
	}
	
	#endregion // MonoBehaviour Functions
	
	void OnClick()
	{
	
	
	}
	
	void ShowDataAtIdx() {

		// A pick made before the array arrives does nothing.
		if( m_ListOfConsumptionData_Item == null ) { return; }
	
		// The popup value is the array position: "4" reads entry 4, which is labelled as item ID
		// 4.
		int iIdx = int.Parse( m_List.value );
		
		m_Text.GetCurLabel().text = "(k) 道具ID : " + iIdx;

		m_Text.GetCurLabel().text += "\n (a) 預設數量 : " + m_ListOfConsumptionData_Item[iIdx].m_gainFromDefault;
		
		m_Text.GetCurLabel().text += "\n (b) 由首充獲得的數量 : " + m_ListOfConsumptionData_Item[iIdx].m_gainFromFirstPay;

		m_Text.GetCurLabel().text += "\n (c) 由付費購買獲得 : " + m_ListOfConsumptionData_Item[iIdx].m_gainFromPay;

		m_Text.GetCurLabel().text += "\n (d) 由每日登錄獲得 : " + m_ListOfConsumptionData_Item[iIdx].m_gainFromDailyLogin;
		
		m_Text.GetCurLabel().text += "\n (e) 由生涯模式獲得 : " + m_ListOfConsumptionData_Item[iIdx].m_gainFromCareer;

		m_Text.GetCurLabel().text += "\n (f) 由成就獲得 : " + m_ListOfConsumptionData_Item[iIdx].m_gainFromQuest;

		m_Text.GetCurLabel().text += "\n (g) 由禮包碼獲得 : " + m_ListOfConsumptionData_Item[iIdx].m_gainFromGiftCode;

		m_Text.GetCurLabel().text += "\n (h) 由全國大賽獲得 : " + m_ListOfConsumptionData_Item[iIdx].m_gainFromGlobalContest;
		
		m_Text.GetCurLabel().text += "\n (i) 由全國大賽獎勵獲得 : " + m_ListOfConsumptionData_Item[iIdx].m_gainFromGlobalContestReward;
		
		m_Text.GetCurLabel().text += "\n (j) 由遊戲內貨幣獲得 : " + m_ListOfConsumptionData_Item[iIdx].m_gainFromUsingGameMoneyBuy;
		
		m_Text.GetCurLabel().text += "\n (l) 時間戳記 : " + m_ListOfConsumptionData_Item[iIdx].m_Timestamp;
		
		m_Text.GetCurLabel().text += "\n 上傳時間戳記 : " + m_ListOfConsumptionData_Item[iIdx].m_LastUploadStamp;
		
	}

}
