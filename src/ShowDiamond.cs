/*
 * Prints the diamond ledger in a text box on click: default and earned amounts by source, amounts
 * spent by purpose, and two timestamps. Update polls the gameplay recorder until it returns the
 * diamond record and then keeps it, so OnClick depends on that having happened first.
 */
using ICSharpCode.SharpZipLib.GZip;
using UnityEngine;



public class ShowDiamond : MonoBehaviour
{
	[SerializeField]	private	TextBoxSelector		m_Text;

	/// <summary>
	/// Shared state: Update fills it and OnClick reads it.
	/// </summary>
	ConsumptionData_Diamond	m_Diamond;

	#region MonoBehaviour Functions

	void Start () 
	{

	}
	
	void Update () 
	{
		// The record is fetched here rather than in Start, so a null result is simply retried on
		// every frame.
		if( m_Diamond == null ) {
			m_Diamond = SingletonClass<GamePlayRecorder>.Singleton.GetConsumptionData_Diamond();
		}
	}
	
	#endregion // MonoBehaviour Functions
	
	void OnClick()
	{
		// This assignment resets the label, and each following append adds one newline-separated
		// line in the order written here.
		m_Text.GetCurLabel().text = "鑽石 : ";

		m_Text.GetCurLabel().text += "\n (a) 預設數量 : " + m_Diamond.m_gainFromDefault;
		
		m_Text.GetCurLabel().text += "\n (b) 由首充獲得的數量 : " + m_Diamond.m_gainFromFirstPay;

		m_Text.GetCurLabel().text += "\n (c) 由付費購買獲得 : " + m_Diamond.m_gainFromPay;

		m_Text.GetCurLabel().text += "\n (d) 由每日登錄獲得 : " + m_Diamond.m_gainFromDailyLogin;
		
		m_Text.GetCurLabel().text += "\n (e) 由生涯模式獲得 : " + m_Diamond.m_gainFromCareer;

		m_Text.GetCurLabel().text += "\n (f) 由成就獲得 : " + m_Diamond.m_gainFromQuest;

		m_Text.GetCurLabel().text += "\n (g) 由禮包碼獲得 : " + m_Diamond.m_gainFromGiftCode;
		
		m_Text.GetCurLabel().text += "\n (l) 由全國大賽獲得 : " + m_Diamond.m_gainFromGlobalContest;
		
		m_Text.GetCurLabel().text += "\n (m) 由全國大賽獎勵獲得 : " + m_Diamond.m_gainFromGlobalContestReward;
		
		m_Text.GetCurLabel().text += "\n (h) 由買車時消耗 : " + m_Diamond.m_costFromBuyCar;

		m_Text.GetCurLabel().text += "\n (i) 由強化車輛時消耗 : " + m_Diamond.m_costFromEnhanceCar;

		m_Text.GetCurLabel().text += "\n (j) 由買道具時消耗 : " + m_Diamond.m_costFromBuyItem;

		m_Text.GetCurLabel().text += "\n (k) 由買套裝時消耗 : " + m_Diamond.m_costFromBuySuit;
		
		m_Text.GetCurLabel().text += "\n (o) 由禮包購買消耗 : " + m_Diamond.m_costFromGift;
		
		m_Text.GetCurLabel().text += "\n (p) 全國大賽消耗 : " + m_Diamond.m_costInGlobalRace;
		
		m_Text.GetCurLabel().text += "\n (rechargeN2O) 補充氮氣消耗 : " + m_Diamond.m_costInRechargeN2O;
		
		m_Text.GetCurLabel().text += "\n (n) 時間戳記 : " + m_Diamond.m_Timestamp;
		
		m_Text.GetCurLabel().text += "\n 上傳時間戳記 : " + m_Diamond.m_LastUploadStamp;
		
	}

}
