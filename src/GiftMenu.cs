/*
 * Shows a timed gift offer. SetGiftMenuPromptOut raises two flags, and Update opens the gift
 * window once the gift manager allows a purchase and the UI check passes. After that only the
 * countdown flag stays on, and each frame shows the time left until the player's gift end time.
 * When that time is reached, the display is set to zero, the manager is told the gift timed out,
 * and both flags clear.
 */
using UnityEngine;

public class GiftMenu : MonoBehaviour {
	/// <summary>
	/// =================================================================================
	/// 變數
	/// =================================================================================
	/// </summary>

	/// <summary>
	/// =================================================================================
	/// 其他變數
	/// =================================================================================
	/// </summary>
	bool _GiftMenu_Promp_Out = false;	// 提示玩家購買禮物組啟動 
	bool _GiftMenu_Promp_Start = false;	// 提示玩家購買啟動
	GiftManager temp_GiftMgr;

	/// <summary>
	/// =================================================================================
	/// 功能函式
	/// =================================================================================
	/// </summary>

	/// <summary>
	/// =================================================================================
	/// 系統函式
	/// =================================================================================
	/// </summary>
	void Awake () {
		// The manager is looked up once from the SRMobile singleton, so that object must already
		// carry a GiftManager when this component wakes.
		temp_GiftMgr = SingletonMonoBehaviour<SRMobile>.Instance.GetComponent<GiftManager>();
	}

	void Update () {
		if(_GiftMenu_Promp_Start){
			if( System.DateTime.Now >= SingletonClass<PlayerData2>.Instance.GiftEndTime ){
				UIProxy.Instance.GiftMenu_SetTime( 0, 0, 0 );
				temp_GiftMgr.SetGiftTimeOut(true);
				SetGiftMenuPromptOut(false);
			}
			else{
				// TimeSpan.Hours drops whole days, so 1 day and 2 hours left is shown as 2 hours.
				System.TimeSpan ts = SingletonClass<PlayerData2>.Instance.GiftEndTime - System.DateTime.Now;
				UIProxy.Instance.GiftMenu_SetTime( ts.Hours, ts.Minutes, ts.Seconds );
			} 
		}


		// Prompt 
		if(_GiftMenu_Promp_Out && SingletonMonoBehaviour<UIMenuUnit>.Instance != null && temp_GiftMgr.GetCanBuyGiftCondition()){
			if(!SingletonMonoBehaviour<UIMenuUnit>.Instance.CoinGotWindow.activeSelf){
				SingletonMonoBehaviour<UIMenuUnit>.Instance.CoinGotWindow.SetActive(true);
			}
			// 只在UI是正確的時候 才開啓
			if( UIProxy.Instance.GiftMenu_CheckGiftMenuUI() )
			{
				// Show gift window 
				UIProxy.Instance.GiftMenu_ShowGiftMenu( true, SingletonClass<PlayerRunTimeData>.Instance.gift_part_num );
				UIProxy.Instance.GiftMenu_RegistAllButtons();

				// The prompt is consumed only after the window opens; if the UI check fails, the
				// prompt is retried on the next frame.
				_GiftMenu_Promp_Out = false;
				_GiftMenu_Promp_Start = true;
			}
		}
	}

	public void SetGiftMenuPromptOut( bool SwitchOnOff ) {
		_GiftMenu_Promp_Out = SwitchOnOff;
		_GiftMenu_Promp_Start = SwitchOnOff;
	}

	void OnEnable(){}

	/// <summary>
	/// Only the prompt flag is cleared, so a countdown that was already running carries on if the
	/// component is enabled again.
	/// </summary>
	void OnDisable(){
		_GiftMenu_Promp_Out = false;
		UIProxy.Instance.GiftMenu_ShowGiftMenu( false, 0 );
	}
}
