/*
 * Prints the coin ledger in a text box on click: default and earned amounts by source, amounts
 * spent by purpose, and two timestamps. Update fetches the coin record from the gameplay recorder,
 * retrying each frame while it is null, and OnClick reads that cached record.
 */
using ICSharpCode.SharpZipLib.GZip;
using UnityEngine;



public class ShowMoney : MonoBehaviour
{
	[SerializeField]	private	TextBoxSelector		m_Text;

	/// <summary>
	/// Shared between Update, which fills it, and OnClick, which reads it.
	/// </summary>
	ConsumptionData_Money		m_Money;

	#region MonoBehaviour Functions

	void Start () 
	{

	}
	
	void Update () 
	{
		// Once non-null, the record is kept and not fetched again.
		if( m_Money == null ) {
			m_Money = SingletonClass<GamePlayRecorder>.Singleton.GetConsumptionData_Money();
		}
	}
	
	#endregion // MonoBehaviour Functions
	
	void OnClick()
	{
		// This resets the label, and each following statement appends one newline-separated line.
		m_Text.GetCurLabel().text = "金幣 : ";

		m_Text.GetCurLabel().text += "\n (a) 預設數量 : " + m_Money.m_gainFromDefault;
		
		m_Text.GetCurLabel().text += "\n (b) 由首充獲得的數量 : " + m_Money.m_gainFromFirstPay;

		m_Text.GetCurLabel().text += "\n (c) 由付費購買獲得 : " + m_Money.m_gainFromPay;

		m_Text.GetCurLabel().text += "\n (d) 由每日登錄獲得 : " + m_Money.m_gainFromDailyLogin;
		
		m_Text.GetCurLabel().text += "\n (e) 由生涯模式獲得 : " + m_Money.m_gainFromCareer;

		m_Text.GetCurLabel().text += "\n (f) 由成就獲得 : " + m_Money.m_gainFromQuest;

		m_Text.GetCurLabel().text += "\n (g) 由禮包碼獲得 : " + m_Money.m_gainFromGiftCode;
		
		m_Text.GetCurLabel().text += "\n (l) 由全國大賽獲得 : " + m_Money.m_gainFromGlobalContest;
		
		m_Text.GetCurLabel().text += "\n (m) 由全國大賽獎勵獲得 : " + m_Money.m_gainFromGlobalContestReward;
		
		m_Text.GetCurLabel().text += "\n (h) 由買車時消耗 : " + m_Money.m_costFromBuyCar;

		m_Text.GetCurLabel().text += "\n (i) 由強化車輛時消耗 : " + m_Money.m_costFromEnhanceCar;

		m_Text.GetCurLabel().text += "\n (j) 由買道具時消耗 : " + m_Money.m_costFromBuyItem;

		m_Text.GetCurLabel().text += "\n (k) 由買套裝時消耗 : " + m_Money.m_costFromBuySuit;
		
		m_Text.GetCurLabel().text += "\n (o) 全國大賽消耗 : " + m_Money.m_costInGlobalRace;
		
		m_Text.GetCurLabel().text += "\n (n) 時間戳記 : " + m_Money.m_Timestamp;
		
		m_Text.GetCurLabel().text += "\n 上傳時間戳記 : " + m_Money.m_LastUploadStamp;
		
	}

}
