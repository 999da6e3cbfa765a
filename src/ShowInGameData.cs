/*
 * Lists recorded in-game events in a popup and prints the chosen event's fields into a text box,
 * such as stage, item and heart use, car, N2O and star results. Update loads the events from the
 * gameplay recorder and adds one popup entry per event. OnDisable drops both the array and the
 * entries, so each time the object is enabled again the events are reloaded and listed afresh.
 */
using ICSharpCode.SharpZipLib.GZip;
using UnityEngine;


public class ShowInGameData : MonoBehaviour
{
	
	[SerializeField]	private	TextBoxSelector	m_Text;
	
	[SerializeField]	private UIPopupList		m_List;
	
	/// <summary>
	/// Null means the events are not loaded; Update fills it and OnDisable resets it.
	/// </summary>
	InGameEvents[]	m_ArrayOfInGameEvents;
	
	#region MonoBehaviour Functions

	void Start () 
	{
		EventDelegate.Add( m_List.onChange, ShowDataAtIdx );
	}
	
	void Update () 
	{
		// The order of the short-circuit checks matters: the singleton is checked before use, and
		// LoadGameEvent runs each frame only while the array is still null, until a load succeeds
		// and yields an array.
		if( m_ArrayOfInGameEvents == null && SingletonClass<GamePlayRecorder>.Singleton != null && SingletonClass<GamePlayRecorder>.Singleton.LoadGameEvent() ) 
		{
			m_ArrayOfInGameEvents = SingletonClass<GamePlayRecorder>.Singleton.GetArrayOfInGameEvents();
			
			// A successful load that yields no array leaves the field null, so the next frame
			// tries LoadGameEvent again.
			if( m_ArrayOfInGameEvents == null ) { return; }
			
			for( int i=0; i < m_ArrayOfInGameEvents.Length; i++ )
			{
				m_List.items.Add( i.ToString() );
			}
            
		}
		
	}
	
	void OnDisable() {
	
		// Clearing the entries here is what keeps Update, which only adds, from listing each event
		// twice after a disable and re-enable.
		m_ArrayOfInGameEvents = null; m_List.items.Clear();
	
	}
	
	#endregion // MonoBehaviour Functions
	
	void OnClick()
	{
	
	
	}
	
	void ShowDataAtIdx() {
		
		// The popup value is parsed as the event's position: "2" shows the third event.
		int iIdx = int.Parse( m_List.value );
		
		// The header line holds the index, and the rest append one field per line in this order.
		m_Text.GetCurLabel().text = "遊戲中事件 : " + iIdx;
		
		m_Text.GetCurLabel().text += "\n (a) 類型 : " + m_ArrayOfInGameEvents[iIdx].m_Type.ToString();

		m_Text.GetCurLabel().text += "\n (b) 關卡 : " + m_ArrayOfInGameEvents[iIdx].m_Stage.ToString();

        m_Text.GetCurLabel().text += "\n (cycle) 循環序數 : " + m_ArrayOfInGameEvents[iIdx].m_RaceCycleID.ToString();

		m_Text.GetCurLabel().text += "\n (c) 是否消耗愛心 : " + m_ArrayOfInGameEvents[iIdx].m_IsCostHeart.ToString();
		
		m_Text.GetCurLabel().text += "\n (d) 是否買愛心 : " + m_ArrayOfInGameEvents[iIdx].m_IsBuyHeart.ToString();
		
		m_Text.GetCurLabel().text += "\n (e) 是否使用道具0 : " + m_ArrayOfInGameEvents[iIdx].m_IsItems0Used.ToString();

		m_Text.GetCurLabel().text += "\n (f) 是否使用道具1 : " + m_ArrayOfInGameEvents[iIdx].m_IsItems1Used.ToString();
		
		m_Text.GetCurLabel().text += "\n (g) 是否使用道具2 : " + m_ArrayOfInGameEvents[iIdx].m_IsItems2Used.ToString();

		m_Text.GetCurLabel().text += "\n (h) 是否使用道具3 : " + m_ArrayOfInGameEvents[iIdx].m_IsItems3Used.ToString();
		
		m_Text.GetCurLabel().text += "\n (r) 是否使用道具4 : " + m_ArrayOfInGameEvents[iIdx].m_IsItems4Used.ToString();
		
		m_Text.GetCurLabel().text += "\n (s) 是否使用租用車 : " + m_ArrayOfInGameEvents[iIdx].m_IsUseRentMotor.ToString();

		m_Text.GetCurLabel().text += "\n (t) 參加全國大賽時消耗的愛心量 : " + m_ArrayOfInGameEvents[iIdx].m_HeartCostInGlobalRace.ToString();
		
		m_Text.GetCurLabel().text += "\n (u) 參加全國大賽時消耗的金幣量 : " + m_ArrayOfInGameEvents[iIdx].m_CoinCostInGlobalRace.ToString();
		
		m_Text.GetCurLabel().text += "\n (v) 參加全國大賽時消耗的鑽石量 : " + m_ArrayOfInGameEvents[iIdx].m_DiamondCostInGlobalRace.ToString();

		m_Text.GetCurLabel().text += "\n (i) 使用的車輛ID : " + m_ArrayOfInGameEvents[iIdx].m_UsedCarID.ToString();

		m_Text.GetCurLabel().text += "\n (j) 使用的車輛等級 : " + m_ArrayOfInGameEvents[iIdx].m_UsedCarLv.ToString();

		m_Text.GetCurLabel().text += "\n (k) 遊戲預付的N2O數量 : " + m_ArrayOfInGameEvents[iIdx].m_GamePaidN2O.ToString();
		
		m_Text.GetCurLabel().text += "\n (l) 遊戲達成的星等 : " + m_ArrayOfInGameEvents[iIdx].m_StarRank.ToString();

		m_Text.GetCurLabel().text += "\n (m) 額外購買N2O的次數 : " + m_ArrayOfInGameEvents[iIdx].m_BonusN2OBuy.ToString();
		
		m_Text.GetCurLabel().text += "\n (n) 遊戲結束時剩餘的N2O數量 : " + m_ArrayOfInGameEvents[iIdx].m_N2OFinalRemain.ToString();
		
		m_Text.GetCurLabel().text += "\n (o) 是否是使用黑暗騎士再次挑戰 : " + m_ArrayOfInGameEvents[iIdx].m_TryAgain.ToString();
		
		m_Text.GetCurLabel().text += "\n (p) 延長10秒次數 : " + m_ArrayOfInGameEvents[iIdx].m_ExtendFor10Sec.ToString();
		
		m_Text.GetCurLabel().text += "\n (q) 遊玩日期 : " + m_ArrayOfInGameEvents[iIdx].m_Date.toSting();

		m_Text.GetCurLabel().text += "\n 時間戳記 : " + m_ArrayOfInGameEvents[iIdx].m_Timestamp;

		m_Text.GetCurLabel().text += "\n 上傳時間戳記 : " + m_ArrayOfInGameEvents[iIdx].m_LastUploadStamp;
		
	}

}
