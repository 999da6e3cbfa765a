/*
 * Shows a debug breakdown of rent-ticket counts by source. Update fetches the data from the play
 * recorder, and a click writes the counts and two timestamps to whichever text box the
 * TextBoxSelector has selected.
 */
using UnityEngine;

public class ShowRentTicket : MonoBehaviour 
{  	
	[SerializeField]
	TextBoxSelector m_Text=null;

	ConsumptionData_RentTicket m_RentTicket=null;

	void Start () 
	{
	
	}
	
	void Update () 
	{
		// The fetch is retried each frame until the recorder returns a non-null object, then never
		// repeated.
		if(m_RentTicket==null)
			m_RentTicket = SingletonClass<GamePlayRecorder>.Singleton.GetConsumptionData_RentTicket();
		
	}

	void OnClick()
	{
		// The first assignment replaces the old text and later lines append. Each line calls
		// GetCurLabel again, so the text goes to the box selected at click time.
		m_Text.GetCurLabel().text = "租車券 : ";
		m_Text.GetCurLabel().text += "\n (a) 預設數量 : " + m_RentTicket.m_gainFromDefault;
		m_Text.GetCurLabel().text += "\n (b) 由登入獎勵獲得 : " + m_RentTicket.m_gainFromDailyLogin;
		m_Text.GetCurLabel().text += "\n (c) 由每日登入獎勵獲得 : " + m_RentTicket.m_gainFromDailyLogin_Everyday;
		m_Text.GetCurLabel().text += "\n (e) 由成就獲得 : " + m_RentTicket.m_gainFromQuest;
		m_Text.GetCurLabel().text += "\n (f) 由生涯模式獲得 : " + m_RentTicket.m_gainFromCareer;

		m_Text.GetCurLabel().text += "\n (d) 由下載獎勵獲得 : " + m_RentTicket.m_gainFromDownloadReward;
		m_Text.GetCurLabel().text += "\n (g) 由禮包碼獲得 : " + m_RentTicket.m_gainFromGiftCode;
		
		m_Text.GetCurLabel().text += "\n (h) 時間戳記 : " + m_RentTicket.m_Timestamp;
		m_Text.GetCurLabel().text += "\n 上傳時間戳記 : " + m_RentTicket.m_LastUploadStamp;
	}

}
