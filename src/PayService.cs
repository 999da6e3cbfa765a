/*
 * Runs in-app purchases for a game. At startup it reads the SIM operator code, picks a PayType and
 * initialises the matching payment SDK through ArkIAPService. SMSPay takes a product name, checks
 * the player's spending quota, finds the product row in the table for the current PayType and
 * hands it to SMSPayProc, which calls that channel's SDK. Results arrive later as SDK events
 * (iapResult, nonVerifyPurchaseResultEvent) that move the shared CurPayResult from WAIT to SUCCESS
 * or FAILURE, so callers poll that property rather than trusting a return value alone.
 * GameConsumeLog builds the purchase record passed along with each SDK call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EltaNor;
using UnityEngine;

public class PayService : SingletonMonoBehaviour<PayService>
{
	/// <summary>
	/// Purchase state read by callers. NOPAY is only the property's default value, since nothing
	/// here assigns it; WAIT marks an outstanding request until an event handler, the test path or
	/// a failure branch replaces it.
	/// </summary>
	public enum PayResult
	{
		NOPAY = 0,
		WAIT = 1,
		SUCCESS = 2,
		FAILURE = 3
	}
	
	/// <summary>
	/// CurPayTypeStr indexes m_payStr by this integer, so the values 0 to 12 must stay in step with
	/// that array.
	/// </summary>
	public enum PayType
	{
		NoDetect		= 0,	// 未检测过SIM卡类型
		Test			= 1,	// 测试，不需检测
		None			= 2,	// SIM卡未知，即无SIM卡
		ChinaTelecom	= 3,	// 中国电信
		ChinaMobile		= 4,	// 中国移动
		ChinaUnicom		= 5,	// 中国联通
		XiaoMi			= 6,	// 小米支付
		ALiTV			= 7,	// 阿里TV
		ChinaEGame		= 8,	// 电信e游支付
		ChinaCM			= 9,	// 中国移动基地
		EGameTV			= 10,	// 电信TV
		ALi				= 11,	// 阿里
		Uucun			= 12,	// 天巡
	}

	/// <summary>
	/// Indexed by (int)CurPayType to fill the Distributor field in GameConsumeLog, e.g.
	/// PayType.ChinaMobile (4) yields "B"; a new PayType member needs a matching entry here or the
	/// index goes out of range.
	/// </summary>
	private string[] m_payStr = new string[]{"Non","Test","Other","A","B","C","D","E","F","G","H","I","J"};
	
	public enum TelephonyType
	{
		NoDetect		= 0,	// 未检测过SIM卡类型
		None			= 1,	// SIM卡未知，即无SIM卡
		ChinaTelecom	= 2,	// 中国电信
		ChinaMobile		= 3,	// 中国移动
		ChinaUnicom		= 4,	// 中国联通
	}

	/// <summary>
	/// One purchasable product on one payment channel. m_name is the key GetSkuData matches, m_sku
	/// is the code passed to the SDK, m_price is a numeric string read with int.Parse and
	/// float.Parse, and m_chargePoint feeds getBuyTypeFromChargePoint.
	/// </summary>
	public class SkuData
	{
		public	string m_sku;
		public	string m_code;
		public	string m_name;
		public	string m_type;
		public	string m_price;
		public int m_chargePoint;

		public SkuData(string sku, string code, string name, string type, string price,int cp)
		{
			this.m_sku = sku;
			this.m_code = code;
			this.m_name = name;
			this.m_type = type;
			this.m_price = price;
			this.m_chargePoint = cp;
		}

		/// <summary>
		/// Drops the first five characters, which strips the "暴力狂飙_" prefix used in
		/// ALi_SkuDataList: "暴力狂飙_6钻石" becomes "6钻石", matching the plain names of the other tables.
		/// A name shorter than five characters makes Substring throw ArgumentOutOfRangeException.
		/// </summary>
		public string GetNameForAliPay()
		{
			return m_name.Substring(5);
		}
	}
	private AndroidJavaObject unityPlayer;
	
	//中国电信商品定义
	private string ChinaTelecom_AppId = "YOUR_CHINATELECOM_APP_ID";
	
	/// <summary>
	/// Product tables, one per channel, chosen by GetSkuData from CurPayType. Rows for the same
	/// product share m_name, m_price and m_chargePoint across the carrier tables, so a single name
	/// resolves on whichever channel is active.
	/// </summary>
	private SkuData[] CT_SkuDataList = new SkuData[]
	{
		new SkuData("F5E2689CED8E694BE0430100007F13E4", "135000000000000213254", "超级强化包", "道具", "2", 1),
		new SkuData("F5E2689CED8D694BE0430100007F13E4", "135000000000000213254", "补充体力", "道具", "2", 0),
		new SkuData("06A05FC9E6FC690DE0530100007F3B30", "135000000000000213261", "新手礼包", "道具", "6", 10),
		new SkuData("06A05FC9E6FD690DE0530100007F3B30", "135000000000000213261", "6钻石", "钻石", "6", 11),
		new SkuData("06A05FC9E6FE690DE0530100007F3B30", "135000000000000213268", "21钻石", "钻石", "18", 12),
		new SkuData("06A05FC9E6FF690DE0530100007F3B30", "135000000000000213269", "超值月卡", "道具", "20", 13)
	};
	
	private SkuData[] CEI_SkuDataList = new SkuData[]
	{
		new SkuData("154114", string.Empty, "超级强化包", "道具", "2", 1),
		new SkuData("154106", string.Empty, "补充体力", "道具", "2", 0),
		new SkuData("5062780", string.Empty, "新手礼包", "道具", "6", 10),
		new SkuData("5062781", string.Empty, "6钻石", "钻石", "6", 11),
		new SkuData("5062782", string.Empty, "21钻石", "钻石", "18", 12),
		new SkuData("5062783", string.Empty, "超值月卡", "道具", "20", 13)
	};
	
	/// <summary>
	/// Table used when CurPayType is ChinaEGame, which is what CheckPayType assigns for telecom
	/// operator codes.
	/// </summary>
	private SkuData[] CEO_SkuDataList = new SkuData[]
	{
		new SkuData("5004286", string.Empty, "超级强化包", "道具", "2", 1),
		new SkuData("5004284", string.Empty, "补充体力", "道具", "2", 0),
		new SkuData("5062765", string.Empty, "新手礼包", "道具", "6", 10),
		new SkuData("5062766", string.Empty, "6钻石", "钻石", "6", 11),
		new SkuData("5062767", string.Empty, "21钻石", "钻石", "18", 12),
		new SkuData("5062768", string.Empty, "超值月卡", "道具", "20", 13)
	};

	//中国移动商品定义，计费点如下：
	private string ChinaMobile_AppId = "YOUR_CHINAMOBILE_APP_ID";
	private string ChinaMobile_AppKey = "YOUR_CHINAMOBILE_APP_KEY";
	
	/// <summary>
	/// Table for PayType.ChinaMobile; the m_sku value is what doChinaMobileSMS receives.
	/// </summary>
	private SkuData[] CM_SkuDataList = new SkuData[]
	{
		new SkuData("30000820512401", string.Empty, "补充体力", "道具", "2", 0),
		new SkuData("30000820512402", string.Empty, "超级强化包", "道具", "2", 1),
		new SkuData("30000820512411", string.Empty, "新手礼包", "道具", "6", 10),
		new SkuData("30000820512412", string.Empty, "6钻石", "钻石", "6", 11),
		new SkuData("30000820512413", string.Empty, "21钻石", "钻石", "18", 12),
		new SkuData("30000820512414", string.Empty, "超值月卡", "道具", "20", 13)
	};
	
	private SkuData[] CCM_SkuDataList = new SkuData[]
	{
		new SkuData("002", string.Empty, "补充体力", "道具", "2", 0),
		new SkuData("015", string.Empty, "超级强化包", "道具", "2", 1),
		new SkuData("011", string.Empty, "新手礼包", "道具", "6", 10),
		new SkuData("012", string.Empty, "6钻石", "钻石", "6", 11),
		new SkuData("013", string.Empty, "21钻石", "钻石", "18", 12),
		new SkuData("014", string.Empty, "超值月卡", "道具", "20", 13)
	};
	
	//中国联通商品定义，计费点如下：
	private string ChinaUnicom_AppId = "YOUR_CHINAUNICOM_APP_ID";
	private string ChinaUnicom_CPCode = "YOUR_CHINAUNICOM_CP_CODE";
	private string ChinaUnicom_CPID = "YOUR_CHINAUNICOM_CP_ID";
	private string ChinaUnicom_CPName = "示例游戏有限公司";
	private string ChinaUnicom_CPTelephone = "000-00000000";
	private string ChinaUnicom_AppName = "暴力狂飙";
	
	/// <summary>
	/// For PayType.ChinaUnicom it is m_sku, not m_code, that SMSPayProc passes to doChinaUnicomSMS.
	/// </summary>
	private SkuData[] CU_SkuDataList = new SkuData[]
	{
		new SkuData("001", "140121022973", "补充体力", "道具", "2", 0),
		new SkuData("002", "140121022974", "超级强化包", "道具", "2", 1),
		new SkuData("011", "141030066352", "新手礼包", "道具", "6", 10),
		new SkuData("013", "141030066354", "6钻石", "钻石", "6", 11),
		new SkuData("014", "141030066355", "21钻石", "钻石", "18", 12),
		new SkuData("012", "141030066353", "超值月卡", "道具", "20", 13)
	};
	
	private string aliPay_PrivateKey = "YOUR_ALIPAY_PRIVATE_KEY";
	private string aliPay_Partner = "YOUR_ALIPAY_PARTNER_ID";
	private string aliPay_NotifyURL = "http://203.0.113.10:6610/alipay";
	
	/// <summary>
	/// Searched by GetSkuDataALi against prefix-stripped names.
	/// </summary>
	private SkuData[] ALi_SkuDataList = new SkuData[]
	{
		new SkuData("001", string.Empty, "暴力狂飙_补充体力", "道具", "2", 0),
		new SkuData("002", string.Empty, "暴力狂飙_超级强化包", "道具", "2", 1),
		new SkuData("003", string.Empty, "暴力狂飙_新手礼包", "道具", "6", 10),
		new SkuData("004", string.Empty, "暴力狂飙_6钻石", "钻石", "6", 11),
		new SkuData("005", string.Empty, "暴力狂飙_21钻石", "钻石", "18", 12),
		new SkuData("006", string.Empty, "暴力狂飙_超值月卡", "道具", "20", 13),
		new SkuData("007", string.Empty, "暴力狂飙_60钻石", "钻石", "80", 14),
		new SkuData("008", string.Empty, "暴力狂飙_122钻石", "钻石", "98", 15),
		new SkuData("009", string.Empty, "暴力狂飙_220钻石", "钻石", "168", 16),
	
	};

	
	//小米支付商品定义
	private int XiaoMi_AppId = 0;
	private string XiaoMi_AppKey = "YOUR_XIAOMI_APP_KEY";
	
	

	/// <summary>
	/// Written by xiaoMiLoginResultEvent; -1 means no login result yet, and XiaoMiPay waits for it
	/// to change.
	/// </summary>
	private int m_xiaoMiIsLogin = -1;			//小米是否登录
	/// <summary>
	/// Only the XM and ALiTV tables hold charge points 2 to 9 (coin, diamond, nitro and retry
	/// products), so those names resolve only when CurPayType selects one of these tables.
	/// </summary>
	private SkuData[] XM_SkuDataList = new SkuData[]
	{
		new SkuData("mitalin.speedriderCN.code1", string.Empty, "补充体力", "道具", "2", 0),
		new SkuData("mitalin.speedriderCN.code2", string.Empty, "超级强化包", "道具", "2", 1),
		new SkuData("mitalin.speedriderCN.code3", string.Empty, "10000金币", "金币", "2", 2),
		new SkuData("mitalin.speedriderCN.code4", string.Empty, "30000金币", "金币", "5", 3),
		new SkuData("mitalin.speedriderCN.code5", string.Empty, "75000金币", "金币", "10", 4),
		new SkuData("mitalin.speedriderCN.code6", string.Empty, "2钻石", "钻石", "2", 5),
		new SkuData("mitalin.speedriderCN.code7", string.Empty, "6钻石", "钻石", "5", 6),
		new SkuData("mitalin.speedriderCN.code8", string.Empty, "15钻石", "钻石", "10", 7),
		new SkuData("mitalin.speedriderCN.code9", string.Empty, "补充氮气", "道具", "2", 8),
		new SkuData("mitalin.speedriderCN.code10", string.Empty, "再次挑战", "道具", "2", 9),
	};
	
	//阿里支付商品定义
	private string ALiTV_ContentProviderID = "YOUR_ALITV_CONTENT_PROVIDER_ID";
	private string ALiTV_ContentProviderURL = "http://paydemo.yundev.cn/index.php";
	private string ALiTV_PriKey = "YOUR_ALITV_PRIVATE_KEY";

	private SkuData[] ALiTV_SkuDataList = new SkuData[]
	{
		new SkuData("001", string.Empty, "补充体力", "道具", "2", 0),
		new SkuData("002", string.Empty, "超级强化包", "道具", "2", 1),
		new SkuData("003", string.Empty, "10000金币", "金币", "2", 2),
		new SkuData("004", string.Empty, "30000金币", "金币", "5", 3),
		new SkuData("005", string.Empty, "75000金币", "金币", "10", 4),
		new SkuData("006", string.Empty, "2钻石", "钻石", "2", 5),
		new SkuData("007", string.Empty, "6钻石", "钻石", "5", 6),
		new SkuData("008", string.Empty, "15钻石", "钻石", "10", 7),
		new SkuData("009", string.Empty, "补充氮气", "道具", "2", 8),
		new SkuData("010", string.Empty, "再次挑战", "道具", "2", 9),
	};

	private SkuData[] Uucun_SkuDataList = new SkuData[]
	{
		new SkuData("Uucun", "Uucun", "超级强化包", "道具", "2", 1),
		new SkuData("Uucun", "Uucun", "补充体力", "道具", "2", 0),
		new SkuData("Uucun", "Uucun", "新手礼包", "道具", "6", 10),
		new SkuData("Uucun", "Uucun", "6钻石", "钻石", "6", 11),
		new SkuData("Uucun", "Uucun", "21钻石", "钻石", "18", 12),
		new SkuData("Uucun", "Uucun", "超值月卡", "道具", "20", 13)
	};

	/// <summary>
	/// Created in Awake before Init runs, because Init and the pay methods call through it.
	/// </summary>
	public ArkIAPService IAPService { get; internal set; }
	
	private ArkLogStore PayLog { get; set; }								// 支付日志
	public PayService.PayResult CurPayResult { get; internal set; }			// 当前支付结果
	public PayService.PayType CurPayType { get; internal set; }				// 当前支付类型
	/// <summary>
	/// Set only by CheckPayType when it recognises an operator code.
	/// </summary>
	private PayService.TelephonyType CurTelephoneType { get; set; }			// 当前SIM卡类型

	
	/// <summary>
	/// Maps a product's charge point to the buy-type code written to the purchase log, and reports
	/// the coin amount of coin packs through buyCoin: cp 3 returns 1 with buyCoin 30000, cp 11
	/// returns 2 with buyCoin 0. A charge point with no case, such as 14, returns -1 and leaves
	/// buyCoin at 0.
	/// </summary>
	private int getBuyTypeFromChargePoint(int cp, out int buyCoin)
	{
		// Assigned before the switch because an out parameter must be set on every path, and most
		// cases leave it at 0.
		buyCoin = 0;
		
		switch(cp)
		{
			case 0:										return 3;		// 补充体力
			case 1:										return 4;		// 超级强化包
			case 2:				buyCoin = 10000;		return 1;		// 金币
			case 3:				buyCoin = 30000;		return 1;		// 金币
			case 4:				buyCoin = 75000;		return 1;		// 金币
			case 5:
			case 6:
			case 7:										return 2;		// 钻石
			case 8:										return 5;		// 补充氮气
			case 9:										return 6;		// 再次挑战
			case 10:									return 7;		// 新手礼包
			case 11:									return 2;		// 6钻石
			case 12:									return 2;		// 21钻石
			case 13:									return 8;		// 超值月卡
			default:									return -1;
		}
	}

	/// <summary>
	/// 返回渠道码
	/// </summary>
	public string PayChannel
	{
		// Written to the Channel field of every purchase log built by GameConsumeLog.
		get {return SRMobile.Singleton.m_agentID;}
	}

	private string CurPayTypeStr
	{
		get {return m_payStr[(int)CurPayType];}
	}
	
	/// <summary>
	/// 小米登录状态
	/// </summary>
	/// <param name='state'> 
	/// 返回码<para/>
	///	MiCommplatform.ONLINE_ACCOUNT_LOGIN_SUCCESS(0）<para/>
	///	在线账号登陆成功 <para/>
	///
	///	MiCommplatform.ONLINE_ACCOUNT_LOGIN_NOT_VERIFY(1）<para/>
	///	在线账号未实名认证 <para/>
	///
	///	MiCommplatform.ONLINE_ACCOUNT_LOGIN_ERROR(-1019）<para/>
	///	在线账号登录失败（未知原因） <para/>
	///
	///	MiCommplatform.ONLINE_ACCOUNT_LOGIN_CANCEL(-2016）<para/>
	///	用户取消登录
	///	</param>
	public void xiaoMiLoginResultEvent(int state, string json)
	{
		// Storing the state ends the wait loop in XiaoMiPay, which treats 0 as a successful login
		// and any other value as failure.
		m_xiaoMiIsLogin = state;
		SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("xiaoMiLoginResultEvent state:" + state.ToString() + "," + json);
		Debuger.Log(state + "\n" + json);
	}
	
	/// <summary>
	/// 小米支付，节操不足的流程@-@
	/// </summary>
	/// <param name='data'>
	/// Data.
	/// </param>
	private IEnumerator XiaoMiPay(SkuData data)
	{
		// Must be run with StartCoroutine. It fails at once when the SDK init flag is unset or the
		// price fails the quota check; otherwise it logs in and starts the purchase, leaving
		// CurPayResult at WAIT for the SDK event.
		SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("In XiaoMiPay:" + data.m_name);
		if(!IAPService.IAP_Init_XiaoMi || !SingletonClass<PlayerData2>.Singleton.PayMoney.CanBuyGoods(float.Parse(data.m_price)))
		{
			SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("XiaoMiPay: Init: fail: SkuData.m_name=" + data.m_name);
			CurPayResult = PayResult.FAILURE;
			yield break;
		}
		// Reset to the sentinel before the login call so that a result left from an earlier login
		// cannot end the wait loop early.
		this.m_xiaoMiIsLogin = -1;
		IAPService.doXiaoMiLogin();
		// Yields one frame at a time for as long as no login event has arrived.
		while (m_xiaoMiIsLogin == -1)
		{
			yield return null;
		}
		if(m_xiaoMiIsLogin == 0)
		{
			IAPService.doXiaoMiIAP(data.m_sku, 1, GameConsumeLog(data), null, null);
			SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("wait...");
			CurPayResult = PayResult.WAIT;
		}
		else
		{
			SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("XiaoMiPay: m_xiaoMiIsLogin: " + m_xiaoMiIsLogin.ToString());
			CurPayResult = PayResult.FAILURE;
		}
	}

	/// <summary>
	/// Tip coin not enough for 120s
	/// </summary>
	/// <param name="_isConfirm"></param>
	private void ConfirmOverPay(bool _isConfirm)
	{
		// When MenuCore.Singleton is null, the pause menu is resumed and timeScale restored to 1
		// so play continues once the prompt closes.
		if(null == MenuCore.Singleton)
		{
			PauseMenu.Singleton.OnClickResume();
			// Resume Game
			Time.timeScale = 1.0f;
		}
		//设置为空，下次继续显示提示
		UILogicPromptMsg.OnConfirm = null;
		// Closes the prompt using the false form of Msg_ShowMsg, the opposite of the true used to
		// show it.
		UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
	}
	
	/// <summary>
	/// SMS pay with SkuData
	/// </summary>
	/// <param name="name"></param>
	/// <returns></returns>
	public bool SMSPay(string name)
	{
		
		bool isALiPay = true;
		
		// The price for the quota check comes from the ALi table row whose stripped name matches.
		// Every name passed in therefore needs a row there even when the purchase goes through a
		// carrier table; otherwise data is null and reading m_price throws.
		SkuData data = GetSkuDataALi(name);
		if(int.Parse(data.m_price) > 20)
		{
			isALiPay = true;
		}
		
		// 节操解锁
		if(CurPayType == PayType.NoDetect)
		{
			// With no detected pay type, a failure result (state 1) goes through
			// nonVerifyPurchaseResultEvent, which sets CurPayResult to FAILURE, yet the method
			// returns true, so callers see the failure only in CurPayResult. CheckPayType leaves
			// NoDetect when an operator code is present but unrecognised, so such SIMs take this
			// branch.
			JSONObject resultInfo = new JSONObject(JSONObject.Type.OBJECT);
			resultInfo.AddField("Code", 0);
			resultInfo.AddField("Msg", "PayFail");
			resultInfo.AddField("ThirdParty", "NoDetect");
			JSONObject _str = new JSONObject();
			nonVerifyPurchaseResultEvent(1, resultInfo, _str);
			return true;
		}
		
		isALiPay = false;

		// True when CanBuyGoods refuses this product's price.
		bool payoutQuota = !SingletonClass<PlayerData2>.Singleton.PayMoney.CanBuyGoods(float.Parse(data.m_price));
		// 禁用110及120重写充值
		if(payoutQuota && !isALiPay)
		{
			// The callback is set before the prompt is shown so that dismissing it runs
			// ConfirmOverPay; CurPayResult becomes FAILURE immediately rather than on dismissal.
			UILogicPromptMsg.OnConfirm = ConfirmOverPay;
			UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_OVER_PAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			Debug.Log("Over 100 dollars, buy item failure");
			CurPayResult = PayResult.FAILURE;
			return false;
		}
		
		// alipay
		if(isALiPay)
		{
			data = GetSkuDataALi(name);
		}
		else
		{
			// Re-reads the product from the table for CurPayType. It is null when that table lacks
			// the name, and SMSPayProc then returns false.
			data = GetSkuData(name);
		}
		
		// Set before sending so that callers polling CurPayResult see WAIT until an SDK event or
		// the can't-pay confirm replaces it.
		CurPayResult = PayResult.WAIT;
		
		// PayType.Test skips the SDK and reports success at once, with no consume log and no quota
		// change.
		if(CurPayType == PayType.Test)
		{
			SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("success: " + name);
			
			// 支付成功
			CurPayResult = PayResult.SUCCESS;
			
			return true;
		}
		
		// True means a request went to an SDK; the outcome arrives later through the event
		// handlers.
		bool isSend = SMSPayProc(data, isALiPay);
		
		if(isSend)
		{
			SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("wait...");
			return true;
		}
		
		// When nothing was sent, CurPayResult stays WAIT until the player confirms this prompt and
		// OnConfirmCantPay sets FAILURE.
		UILogicPromptMsg.OnConfirm = OnConfirmCantPay;	
		
		// 支付不适合的运营商
		if(CurPayType == PayType.None)
		{
			UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CANT_PAY_NO_SIM, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		}
		else
		{
			UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CANT_PAY_NO_SUPPORT, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		}
		
		return false;
	}
	
	private void OnConfirmCantPay(bool isConfirm)
	{
		// Closes the prompt, clears the callback so it runs only once, and ends the pending
		// purchase as FAILURE.
		UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		UILogicPromptMsg.OnConfirm = null;
		CurPayResult = PayResult.FAILURE;
		
		// 挑战菜单里面直购商品，为了避免选关，需要关闭菜单
		if(PauseMenu.Singleton != null)
		{
			PauseMenu.Singleton.OnClickResume();
		}
	}
	
	/// <summary>
	/// SMS pay proc 
	/// </summary>
	/// <param name="data"></param>
	/// <param name="isALiPay"></param>
	/// <returns></returns>
	private bool SMSPayProc(SkuData data, bool isALiPay)
	{	// send to platform
		// Null means the name was missing from the table GetSkuData chose.
		if(data == null)
		{
			SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("fail: SkuData==null");
			return false;
		}
		
		// alipay
		if(isALiPay)
		{
			return true;
		}
		
		// telephone pay
		switch(CurPayType)
		{
		// Unlike the two carrier cases below, there is no init-flag check before this call.
		case PayType.ChinaEGame:
			IAPService.doEGameSMS(data.m_sku, GameConsumeLog(data), null);	// 电信e游
			break;
		case PayType.ChinaMobile:
			// Refuses to send while IAP_Init_ChinaMobileSMS is unset, so a purchase started before
			// SDK init completes returns false.
			if(!IAPService.IAP_Init_ChinaMobileSMS)
			{
				SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("ChinaMobile: SMSPay: fail: SkuData.m_name=" + data.m_name);
				return false;
			}

			IAPService.doChinaMobileSMS(data.m_sku, GameConsumeLog(data), null);	// 中国移动
			break;
		case PayType.ChinaUnicom:
			if(!IAPService.IAP_Init_ChinaUnicomSMS)
			{
				SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("ChinaUnicom: SMSPay: fail: SkuData.m_name=" + data.m_name);
				return false;
			}
			IAPService.doChinaUnicomSMS(data.m_sku, GameConsumeLog(data), null);	// 中国联通
			break;
		// Every other PayType, including ChinaCM, XiaoMi and ALiTV, lands here, so SMSPay shows
		// the no-support prompt for them.
		default:
			SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("fail: pay type not support!!");
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// 检查SIM卡类型
	/// </summary>
	private void CheckPayType()
	{
		// Starting from NoDetect means a non-null but unrecognised operator code leaves NoDetect;
		// a failed TelephonyInfo init or a null code gives None.
		CurPayType = PayType.NoDetect;
		
		// 无法获取SIM卡状态
		if(!TelephonyInfo.getInitOk())
		{
			CurPayType = PayType.None;
			return;
		}
		
		// SIM卡操作员
		string simOperator = TelephonyInfo.getSimOperator();
		string simOperatorName = TelephonyInfo.getSimOperatorName();
		
		// Null becomes empty so the Equals checks below run without a null reference; none of them
		// match an empty string, so None stays.
		if(simOperator == null)
		{
			CurPayType = PayType.None;
			simOperator = string.Empty;
		}
		
		if(simOperatorName == null)
		{
			simOperatorName = string.Empty;
		}
		
		Debuger.Log("TelephonyInfo.getSimOperator() = " + simOperator + " ; getSimOperatorName() = " + simOperatorName);
		// 0 China Mobile 46000, 46002, 46007, 46020
		// 1 China Unicom 46001, 46006
		// 2 China Telecom 46003, 46005, 46011
		
		// 中国移动
		if( simOperator.Equals("46000") || simOperator.Equals("46002") ||
			simOperator.Equals("46007") || simOperator.Equals("46020") )
		{
			// The code sets of the three checks are disjoint, so at most one of them assigns
			// CurPayType.
			CurPayType = PayType.ChinaMobile;
			CurTelephoneType = TelephonyType.ChinaMobile;
		}
		
		// 中国联通
		if( simOperator.Equals("46001") || simOperator.Equals("46006"))
		{
			CurPayType = PayType.ChinaUnicom;
			CurTelephoneType = TelephonyType.ChinaUnicom;
		}
		
		// 中国电信
		if(simOperator.Equals("46003") || simOperator.Equals("46005") || simOperator.Equals("46011"))
		{
			// Telecom codes select ChinaEGame, not ChinaTelecom, so Init calls initEGame and
			// GetSkuData uses CEO_SkuDataList.
			CurPayType = PayType.ChinaEGame;
			CurTelephoneType = TelephonyType.ChinaTelecom;
		}
	}

	//通过商品名获取商品
	//一般用于各运营商计费
	public SkuData GetSkuData(string name)
	{
		// The table comes from CurPayType, and types without a case (NoDetect, None, Test, ALi and
		// others) fall back to CT_SkuDataList. The loop returns the first row whose m_name equals
		// name exactly, or null.
		SkuData[] skuDataList = null;
		switch(CurPayType)
		{
			case PayType.ChinaTelecom:
				skuDataList = CT_SkuDataList;
				break;
			case PayType.ChinaMobile:
				skuDataList = CM_SkuDataList;
				break;
			case PayType.ChinaCM:
				skuDataList = CCM_SkuDataList;
				break;
			case PayType.ChinaUnicom:
				skuDataList = CU_SkuDataList;
				break;
			case PayType.XiaoMi:
				skuDataList = XM_SkuDataList;
				break;
			case PayType.ALiTV:
				skuDataList = ALiTV_SkuDataList;
				break;
			case PayType.ChinaEGame:
				skuDataList = CEO_SkuDataList;
				break;
			case PayType.Uucun:
				skuDataList = Uucun_SkuDataList;
				break;
		    default:
				skuDataList = CT_SkuDataList;
				break;
		}
		
		if(skuDataList == null)
		{
			return null;
		}
		
		foreach(SkuData item in skuDataList)
		{
			if(item.m_name == name)
			{
				return item;
			}
		}
		
		return null;
	}
	
	//通过商品名获取商品
	//一般用于支付宝计费
	public SkuData GetSkuDataALi(string name)
	{
		// Searches only ALi_SkuDataList, comparing prefix-stripped names, and returns the first
		// match or null.
		SkuData[] skuDataList = null;
		skuDataList = ALi_SkuDataList;
		
		if(skuDataList == null)
		{
			return null;
		}
		
		foreach(SkuData item in skuDataList)
		{
			if(item.GetNameForAliPay() == name)
			{
				return item;
			}
		}
		
		return null;
	}


	/// <summary>
	/// 初始化
	/// </summary>
	private void Init()
	{
		// CurPayType must be set before the switch, since it picks which SDK to initialise;
		// NoDetect and None reach the default branch and no SDK is initialised.
		CheckPayType();
		
		switch(CurPayType)
		{
			case PayType.ChinaTelecom:
				IAPService.initChinaTelecom();
				SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("init ChinaTelecom...");
				break;
			
			case PayType.ChinaEGame:
				IAPService.initEGame();
				SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("init ChinaEGame...");
				break;
			
			case PayType.ChinaMobile:
				IAPService.initChinaMobile(ChinaMobile_AppId, ChinaMobile_AppKey, 1);
				SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("init ChinaMobile...");
				break;
			
			case PayType.ChinaCM:
				IAPService.initCMBilling();
				SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("init ChinaCMGame...");
				break;
			
			case PayType.ChinaUnicom:
				IAPService.initChinaUnicom(1);
				SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("init ChinaUnicom...");
				break;
		
			case PayType.XiaoMi:
				IAPService.initXiaoMiSDK(XiaoMi_AppId.ToString(), XiaoMi_AppKey, 1);
				SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("init XiaoMi...");
				break;
			
			case PayType.ALiTV:
				IAPService.initALiTVPayment(ALiTV_ContentProviderID, ALiTV_ContentProviderURL, ALiTV_PriKey);
				SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("init ALiTVPayment...");
				break;
			case PayType.Uucun:
				break;
			default:
				SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("Unknown Pay Type...");
				break;
		}
	}
	
	private IEnumerator InitKuyou ()
	{
		// Each step is separated by a one-second wait, so Init comes before the guest entry and
		// the statistics call comes last; must be run as a coroutine.
		KugouManager.Init ();
		yield return new WaitForSeconds (1.0f);
		KugouManager.EnterGameByGuest ();
		yield return new WaitForSeconds (1.0f);
		KugouManager.SendEnterGameStatics ();
	}
	
	/// <summary>
	/// The awake
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		Common.LoadPrefab("Prefabs/EltaNor/ChinaSMSManager");
		
		CurPayType = PayType.NoDetect;
		
		// Handlers are subscribed before IAPService is created and Init runs, so results raised
		// during initialisation are not missed.
		ArkIAPService.initRequestFinishedEvent	+= new Action<int, string> (initIAPResult);
		ArkIAPService.iapResultEvent_Verify		+= new Action<int, JSONObject> (iapResult);
		ArkIAPService.iapResultEvent_NonVerify	+= new Action<int, JSONObject, JSONObject> (nonVerifyPurchaseResultEvent);
		ChinaSMSManager.initRequestFinishedEvent+= new Action<int, string> (initChinaSMSResult);
		ALiTVPaymentManager.initRequestFinishedEvent	+= new Action<int, string> (initALiTVResult);
		XiaoMiIAPManager.loginResultEvent		+= new Action<int, string>(xiaoMiLoginResultEvent);
		
		// Must exist before Init, which calls its init methods.
		IAPService = new ArkIAPService("jaguar", ArkIAPService.VerifyMode.Test, true, string.Empty);
		
		Init();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// Removing a newly created delegate works because delegates with the same target and
		// method compare equal; without these removals the static events would keep calling this
		// destroyed object.
		ArkIAPService.initRequestFinishedEvent	-= new Action<int, string> (initIAPResult);
		ArkIAPService.iapResultEvent_Verify		-= new Action<int, JSONObject>(iapResult);
		ArkIAPService.iapResultEvent_NonVerify	-= new Action<int, JSONObject, JSONObject> (nonVerifyPurchaseResultEvent);
		ChinaSMSManager.initRequestFinishedEvent-= new Action<int, string> (initChinaSMSResult);
		ALiTVPaymentManager.initRequestFinishedEvent	-= new Action<int, string> (initALiTVResult);
		XiaoMiIAPManager.loginResultEvent		-= new Action<int, string>(xiaoMiLoginResultEvent);
	}

	private void initIAPResult(int status, string msg)
	{
		SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText(string.Format("initIAPResult Status:{0}\nMessage:{1}", status.ToString(), msg));
		
		Debuger.Log(string.Format("initIAPResult Status:{0}\nMessage:{1}", status.ToString(), msg));
	}
	
	private void initChinaSMSResult(int status, string msg)
	{
		SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText(string.Format("initChinaSmsResult Status:{0}\nMessage:{1}", status.ToString(), msg));
		
		Debuger.Log(string.Format("initChinaSmsResult Status:{0}\nMessage:{1}", status.ToString(), msg));
	}
	
	private void initALiTVResult(int status, string msg)
	{
		SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText(string.Format("initAliTVResult Status:{0}\nMessage:{1}", status.ToString(), msg));
		
		Debuger.Log(string.Format("initAliTVResult Status:{0}\nMessage:{1}", status.ToString(), msg));
	}

	private void iapResult(int status, JSONObject orderInfo)
	{
		SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText(string.Format ("iapResult: Status:{0}\nMessage:{1}", status.ToString(), orderInfo.print()));
		// Status 0 is success: the order is logged with a result tagged "ALiTV", CurPayResult
		// becomes SUCCESS and the quota is reduced. Any other status gives FAILURE with no consume
		// log.
		if(status == 0)
		{
			JSONObject resultInfo = new JSONObject(JSONObject.Type.OBJECT);
			resultInfo.AddField("Code", 0);
			resultInfo.AddField("Msg", "PaySuccess");
			resultInfo.AddField("ThirdParty", "ALiTV");
			
			LogService.Singleton.GameConsumeOff(orderInfo, resultInfo);
			
			CurPayResult = PayResult.SUCCESS;
			
			SingletonClass<PlayerData2>.Singleton.PayMoney.ReduceQuota();
			
			SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("PayResult.SUCCESS\n" + orderInfo.print());
		}
		else
		{
			CurPayResult = PayResult.FAILURE;
			SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText(
				string.Format("PayResult.FAILURE: Status:{0}\nMessage:{1}", status.ToString(), orderInfo.print()));
		}
	}

	/// <summary>
	/// emm。。。非支付SDK接口。。。就在这里吧
	/// </summary>
	/// <param name="state"></param>
	/// <param name="result"></param>
	/// <param name="logData"></param>
	private void nonVerifyPurchaseResultEvent(int state, JSONObject result, JSONObject logData)
	{
		SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText ("nonVerifyPurchaseResultEvent: \n" +
			string.Format ("Status:{0}\nMessage:{1}", state, result.print()));
		// Same outcome rule as iapResult, but the log data arrives with the event. SMSPay's
		// NoDetect branch calls this with state 1 and an empty logData, which only reaches the
		// failure branch, so that logData is never read.
		if (state == 0)
		{
			SingletonMonoBehaviour<LogService>.Singleton.GameConsumeOff(logData, result);
			
			CurPayResult = PayResult.SUCCESS;
			SingletonClass<PlayerData2>.Singleton.PayMoney.ReduceQuota();
			
			SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("PayResult.SUCCESS\n" + result.ToString());
		}
		else
		{
			CurPayResult = PayResult.FAILURE;
			SingletonMonoBehaviour<SRMGameClient>.Singleton.GUIMessageText("PayResult.FAILURE\n" + result.ToString());
		}
	}
	

	/// <summary>
	/// 创建游戏消费Log初始数据
	/// </summary>
	/// <returns>
	/// The consume log.
	/// </returns>
	private JSONObject GameConsumeLog(SkuData skudata)
	{
		// Built for each SDK call. For the CM_SkuDataList row "6钻石" with CurPayType ChinaMobile it
		// gives BuyNumber 6, ChargePoint 11, BuyType 2 and Distributor "B". m_price must parse as
		// a float, or float.Parse throws.
		JSONObject logData = new JSONObject(JSONObject.Type.OBJECT);
		
		// 得到计费点
		int buyCoin = 0;
		int bt = getBuyTypeFromChargePoint(skudata.m_chargePoint, out buyCoin);
		
		logData.AddField("BuyNumber", float.Parse(skudata.m_price));
		logData.AddField("ChargePoint", skudata.m_chargePoint);
		logData.AddField("CurrencyName", "CNY");
		logData.AddField("Channel", PayChannel);
		logData.AddField("BuyType", bt);
		logData.AddField("Distributor",CurPayTypeStr);
		logData.AddField("UserLevel", SingletonClass<PlayerData2>.Singleton.TotalStar);
		logData.AddField("UserPublishVer", SRMobile.Singleton.Version);
		
		return logData;
	}
}
