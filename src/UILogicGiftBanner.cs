/*
 * Shows a gift-package banner with a countdown and a tip animation, and opens the gift popup when
 * the banner is clicked.
 */
using UnityEngine;


public class UILogicGiftBanner : MonoBehaviour
{

	[SerializeField]
	NGUINumberAssign m_Time_hour;
	[SerializeField]
	NGUINumberAssign m_Time_minute;
	[SerializeField]
	NGUINumberAssign m_Time_second;
	[SerializeField]
	UITimeLine m_GiftPromptTipsGoIn;
	[SerializeField]
	UIEventListener event_TriggerGiftMenu;
	[SerializeField]
	NGUISpriteChange m_Background;

	public void RegistAllButtons(bool isReg )
    {
        RegistBtn(isReg);
    }

    void RegistBtn(bool isReg)
	{
		if( isReg )
		{
			event_TriggerGiftMenu.onClick = ShowGiftMenu;
		}
		else
		{
			// Unregistering points the click at UC.Wait rather than clearing the handler.
			event_TriggerGiftMenu.onClick = UC.Wait;
		}

	}

	void ShowGiftMenu(GameObject go )
    {
        // While this novice-guide flag is set the click is ignored.
        if (SingletonClass<PlayerData2>.Singleton.IsNeverNoviceGuide_Menu)
        {
            return;
        }
        GiftManager Gift_Controller = SingletonMonoBehaviour<UIMenuUnit>.Singleton.GiftPackage.GetComponent<GiftManager>();
		Gift_Controller.CurPopOut = Gift_Controller.CurBanner;
		// The ID stored here is what UILogicGiftPopup.Buy later uses to look up the package.
		SingletonClass<PlayerRunTimeData>.Singleton.CurrentGiftPackageID = (int)Gift_Controller.CurBanner;
	
		Gift_Controller.ShowGiftPopOut( true );

		SingletonClass<GamePlayRecorder>.Singleton.RecordGameEvent( 1, 0, 0 );
	}

	public void SetTime( int H, int M, int S )
	{
		if( m_Time_hour )
			m_Time_hour.AssignNumber( H );
		if( m_Time_minute )
			m_Time_minute.AssignNumber( M );
		if( m_Time_second )
			m_Time_second.AssignNumber( S );
	}

	/// <summary>
	/// giftID is not read; showing restarts the tip animation from its first frame.
	/// </summary>
	public void ShowGiftPromptTips(bool isShow, int giftID)
	{
		m_GiftPromptTipsGoIn.gameObject.SetActive( isShow );
		
		if(isShow)
		{
			m_GiftPromptTipsGoIn.GotoAndStop(0);
			m_GiftPromptTipsGoIn.Play();
		}
	}



}
