/*
 * Shows the stored statistics of one car in a text box when a car index is picked from a popup
 * list. Update keeps asking the gameplay recorder for the per-car status array until it gets one,
 * and Start hooks ShowDataAtIdx to the popup's change event. The picked index reads the player's
 * motor list for the level and the status array for purchase, upgrade, rental and timestamp
 * values.
 */
using ICSharpCode.SharpZipLib.GZip;
using UnityEngine;



public class ShowCar : MonoBehaviour
{
	[SerializeField]	private	TextBoxSelector		m_Text;
	
	[SerializeField]	private UIPopupList			m_List;

	/// <summary>
	/// Null until the recorder supplies it; after that, no code here replaces or clears it.
	/// </summary>
	CarStatusAtStarNum[]	m_ListOfCarStatusAtStarNum;

	#region MonoBehaviour Functions

	void Start () 
	{
		// Because the handler is hooked in Start, a selection made before the status array arrives
		// hits the null check in ShowDataAtIdx and shows nothing.
		EventDelegate.Add( m_List.onChange, ShowDataAtIdx );
	}
	
	void Update () 
	{
		if( m_ListOfCarStatusAtStarNum == null ) {
			m_ListOfCarStatusAtStarNum = SingletonClass<GamePlayRecorder>.Singleton.GetArrayOfCarStatusAtStarNum();
		}
	}
	
	#endregion // MonoBehaviour Functions
	
	void OnClick()
	{
	
	
	}
	
	void ShowDataAtIdx() {
	
		if( m_ListOfCarStatusAtStarNum == null ) { return; }
	
		// The popup value must be an integer string: "3" reads Motors[3] and status entry 3, so
		// both collections need more than three entries.
		int iIdx = int.Parse( m_List.value );
		
		// This assignment resets the label, and each later line appends after a newline, so
		// statement order is display order.
		m_Text.GetCurLabel().text = "(a) 車輛ID : " + iIdx;
		
		m_Text.GetCurLabel().text += "\n (b) 車輛等級 : " + SingletonClass<PlayerData2>.Singleton.Motors[ iIdx ].LV;
		
		m_Text.GetCurLabel().text += "\n (c) 是否儲值購買 : " + m_ListOfCarStatusAtStarNum[iIdx].m_IsPayForIt;
		
		m_Text.GetCurLabel().text += "\n (d) 於幾星時購買 : " + m_ListOfCarStatusAtStarNum[iIdx].m_BuyAt;
		
		// Each level line shows, as its label says, the star count recorded when the car reached
		// that level, for levels 1 through 20.
		m_Text.GetCurLabel().text += "\n (e) 於幾星時強化到等級 1 : " + m_ListOfCarStatusAtStarNum[iIdx].m_Level_1_At;
		
		m_Text.GetCurLabel().text += "\n (f) 於幾星時強化到等級 2 : " + m_ListOfCarStatusAtStarNum[iIdx].m_Level_2_At;
		
		m_Text.GetCurLabel().text += "\n (g) 於幾星時強化到等級 3 : " + m_ListOfCarStatusAtStarNum[iIdx].m_Level_3_At;
		
		m_Text.GetCurLabel().text += "\n (h) 於幾星時強化到等級 4 : " + m_ListOfCarStatusAtStarNum[iIdx].m_Level_4_At;
		
		m_Text.GetCurLabel().text += "\n (i) 於幾星時強化到等級 5 : " + m_ListOfCarStatusAtStarNum[iIdx].m_Level_5_At;
		
		m_Text.GetCurLabel().text += "\n (k) 於幾星時強化到等級 6 : " + m_ListOfCarStatusAtStarNum[iIdx].m_Level_6_At;
		
		m_Text.GetCurLabel().text += "\n (l) 於幾星時強化到等級 7 : " + m_ListOfCarStatusAtStarNum[iIdx].m_Level_7_At;
		
		m_Text.GetCurLabel().text += "\n (m) 於幾星時強化到等級 8 : " + m_ListOfCarStatusAtStarNum[iIdx].m_Level_8_At;
		
		m_Text.GetCurLabel().text += "\n (n) 於幾星時強化到等級 9 : " + m_ListOfCarStatusAtStarNum[iIdx].m_Level_9_At;
		
		m_Text.GetCurLabel().text += "\n (o) 於幾星時強化到等級 10 : " + m_ListOfCarStatusAtStarNum[iIdx].m_Level_10_At;
		
		m_Text.GetCurLabel().text += "\n (p) 於幾星時強化到等級 11 : " + m_ListOfCarStatusAtStarNum[iIdx].m_Level_11_At;
		
		m_Text.GetCurLabel().text += "\n (q) 於幾星時強化到等級 12 : " + m_ListOfCarStatusAtStarNum[iIdx].m_Level_12_At;
		
		m_Text.GetCurLabel().text += "\n (r) 於幾星時強化到等級 13 : " + m_ListOfCarStatusAtStarNum[iIdx].m_Level_13_At;
		
		m_Text.GetCurLabel().text += "\n (s) 於幾星時強化到等級 14 : " + m_ListOfCarStatusAtStarNum[iIdx].m_Level_14_At;
		
		m_Text.GetCurLabel().text += "\n (t) 於幾星時強化到等級 15 : " + m_ListOfCarStatusAtStarNum[iIdx].m_Level_15_At;
		
		m_Text.GetCurLabel().text += "\n (u) 於幾星時強化到等級 16 : " + m_ListOfCarStatusAtStarNum[iIdx].m_Level_16_At;
		
		m_Text.GetCurLabel().text += "\n (v) 於幾星時強化到等級 17 : " + m_ListOfCarStatusAtStarNum[iIdx].m_Level_17_At;
		
		m_Text.GetCurLabel().text += "\n (w) 於幾星時強化到等級 18 : " + m_ListOfCarStatusAtStarNum[iIdx].m_Level_18_At;
		
		m_Text.GetCurLabel().text += "\n (x) 於幾星時強化到等級 19 : " + m_ListOfCarStatusAtStarNum[iIdx].m_Level_19_At;
		
		m_Text.GetCurLabel().text += "\n (y) 於幾星時強化到等級 20 : " + m_ListOfCarStatusAtStarNum[iIdx].m_Level_20_At;
		
		m_Text.GetCurLabel().text += "\n (z) 租用次數 : " + m_ListOfCarStatusAtStarNum[iIdx].m_RentCount;

        m_Text.GetCurLabel().text += "\n (aa)租用券消耗數量: " + m_ListOfCarStatusAtStarNum[iIdx].m_RentTicketCount;

		m_Text.GetCurLabel().text += "\n (j) 時間戳記 : " + m_ListOfCarStatusAtStarNum[iIdx].m_Timestamp;
		
		m_Text.GetCurLabel().text += "\n 上傳時間戳記 : " + m_ListOfCarStatusAtStarNum[iIdx].m_LastUploadStamp;
		
	}

}
