/*
 * Two popup lists browse gift records: the first lists one index per day, the second one index per
 * gift of the chosen day, and picking a gift prints its fields. Update fills the first list from
 * the count of .gbin files in the recorder's log folder. ShowDailyAtIdx then loads that day's
 * array from the recorder's runtime gift data.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.GZip;
using UnityEngine;



public class ShowGiftData : MonoBehaviour
{
	[SerializeField]	private	TextBoxSelector		m_Text;
	
	[SerializeField]	private UIPopupList			m_GiftDailyList;
	
	[SerializeField]	private UIPopupList			m_GiftDataList;

	GiftData[]	m_ListOfGiftData;
	
	#region MonoBehaviour Functions

	void Start () 
	{
		EventDelegate.Add( m_GiftDailyList.onChange, ShowDailyAtIdx );
		
		EventDelegate.Add( m_GiftDataList.onChange, ShowDataAtIdx );
		
	}
	
	void Update () 
	{
		// This runs only while the daily list is empty, so the folder is rescanned every frame
		// until a .gbin file exists, and not after that.
		if( m_GiftDailyList.items.Count == 0 )
		{
			string	tDir = SingletonClass<GamePlayRecorder>.Singleton.GetLogDataRootFolder();
			
            String[] files = System.IO.Directory.GetFiles(tDir, "*.gbin");
			
			if( files.Length == 0 ) { return; }
			
			for (int i = 0; i < files.Length; i++)
			{
				// Entries are position strings only: three files give "0", "1" and "2".
				m_GiftDailyList.items.Add( i.ToString() );
			}
		}
		
	}
	
	#endregion // MonoBehaviour Functions
	
	void OnClick()
	{
	
	
	}
	
	void ShowDailyAtIdx() {
	
		m_GiftDataList.items.Clear();
	
		string	tDir	= SingletonClass<GamePlayRecorder>.Singleton.GetLogDataRootFolder();
		
		// The daily index is applied to the runtime gift list, not to the files, so that list
		// needs an entry at the chosen position.
		m_ListOfGiftData = SingletonClass<GamePlayRecorder>.Singleton.GetGiftData_InRuntime()[int.Parse( m_GiftDailyList.value )];
		
		for (int i = 0; i < m_ListOfGiftData.Length; i++)
		{
			m_GiftDataList.items.Add( i.ToString() );
		}
		
	}
	
	void ShowDataAtIdx() {
	
		int iIdx = int.Parse( m_GiftDataList.value );
		
		// A null gift shows a placeholder line instead of its fields.
		if( m_ListOfGiftData[iIdx] == null ) { m_Text.GetCurLabel().text = "禮包 null"; return; }
		
		m_Text.GetCurLabel().text = "(a) 禮包ID : " + m_ListOfGiftData[iIdx].m_Type.ToString();
		
		m_Text.GetCurLabel().text += "\n (b) 是否買 : " + m_ListOfGiftData[iIdx].m_IsBuy.ToString();
		
		m_Text.GetCurLabel().text += "\n (c) 跳出次數 : " + m_ListOfGiftData[iIdx].m_PopupTimes.ToString();
		
		m_Text.GetCurLabel().text += "\n (d) 點擊確定次數 : " + m_ListOfGiftData[iIdx].m_ClickConfirmCount.ToString();

        m_Text.GetCurLabel().text += "\n (e) 透過禮包頁付費補充鑽石次數 : " + m_ListOfGiftData[iIdx].m_TimesForSuccessPay.ToString();
		
		m_Text.GetCurLabel().text += "\n (f) 日期 : " + m_ListOfGiftData[iIdx].m_Date.toSting();
		
		m_Text.GetCurLabel().text += "\n (g) 時間戳記 : " + m_ListOfGiftData[iIdx].m_Timestamp;
		
		m_Text.GetCurLabel().text += "\n 上傳時間戳記 : " + m_ListOfGiftData[iIdx].m_LastUploadStamp;
		
	}

}
