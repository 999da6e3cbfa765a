/*
 * Holds and persists the player's save data. PlayerChar is one rider's protobuf record: which
 * body, head and back accessories are owned and which are worn, with array sizes taken from the
 * Plaza accessory counts in GameConfig. PlayerData2 is a singleton facade over a PlayerDataHolder:
 * most of its properties read or write the holder directly, and the currency, heart and star
 * setters also broadcast Messenger events carrying the old and new values. Initial must run first;
 * it builds the key, IV and save path, loads or recreates the save, and applies per-day resets.
 * Save serializes the holder with protobuf-net, passes the bytes through DataCheck.In with the
 * same key and IV, writes the file, then copies gift package state into GameConfig.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The ProtoMember numbers below identify each field in the saved bytes, so they must stay
/// unchanged for existing saves to keep loading; IsRequired makes protobuf-net write a value even
/// when it equals the default.
/// </summary>
[ProtoBuf.ProtoContract]
[Serializable]
public class PlayerChar
{
	/// <summary>
	/// Each wear array holds one owned flag per accessory slot of this rider in that region.
	/// CreateNewOne sets its length from the config, and CovertVersion can only make it longer.
	/// </summary>
	[ProtoBuf.ProtoMember(1, IsRequired = true)]
	private bool[] m_bodyWear; // 身裝
	[ProtoBuf.ProtoMember(2, IsRequired = true)]
	private bool[] m_headWear; // 頭裝
	[ProtoBuf.ProtoMember(3, IsRequired = true)]
	private bool[] m_backWear; // 背裝
	[ProtoBuf.ProtoMember(4, IsRequired = true)]
	private int m_riderID; // 角色定義
	[ProtoBuf.ProtoMember(5, IsRequired = true)]
	private bool m_lock;
	[ProtoBuf.ProtoMember(6, IsRequired = true)]
	private bool m_enable;
	[ProtoBuf.ProtoMember(7, IsRequired = true)]
	private bool m_isNew;
	[ProtoBuf.ProtoMember(8, IsRequired = true)]
	private int m_curBodyWear; // 身裝
	[ProtoBuf.ProtoMember(9, IsRequired = true)]
	private int m_curHeadWear; // 頭裝
	[ProtoBuf.ProtoMember(10, IsRequired = true)]
	private int m_curBackWear; // 背裝
	public PlayerChar()
	{
	}
	/// <summary>
	/// Returns the live array rather than a copy, so a caller that sets an element changes the
	/// saved record directly.
	/// </summary>
	public bool[] BodyWear
	{
		get { return m_bodyWear; }
	}
	public bool[] HeadWear
	{
		get { return m_headWear; }
	}
	public bool[] BackWear
	{
		get { return m_backWear; }
	}
	public int RiderID
	{
		get { return m_riderID; }
		set { m_riderID = value; }
	}
	public bool Lock
	{
		get { return m_lock; }
		set { m_lock = value; }
	}
	public bool Enable
	{
		get { return m_enable; }
		set { m_enable = value; }
	}
	public bool IsNew
	{
		get { return m_isNew; }
		set { m_isNew = value; }
	}
	public int CurBodyWear
	{
		get { return m_curBodyWear; }
		set { m_curBodyWear = value; }
	}
	public int CurHeadWear
	{
		get { return m_curHeadWear; }
		set { m_curHeadWear = value; }
	}
	public int CurBackWear
	{
		get { return m_curBackWear; }
		set { m_curBackWear = value; }
	}
	////////////////////////////////////////////////////////////////////
	public void CreateNewOne(int riderID)
	{
		// Resets this record to a fresh rider that is not locked, not enabled and not new, and is
		// wearing slot 0 in every region. RiderID has to be assigned first because each
		// GetAccessoryLenght call below is keyed by it.
		RiderID = riderID;
		Lock = false;
		Enable = false;
		IsNew = false;
		CurBodyWear = 0;
		CurHeadWear = 0;
		CurBackWear = 0;

		// Each region gets an array of the configured length with only element 0 true. For
		// example, a length of 4 gives [true, false, false, false], and a length of 0 gives an
		// empty array with no owned slot.
		int len;
		len = SingletonClass<GameConfig>.Singleton.Plaza.GetAccessoryLenght(TypeOfAccessoryRegion.Body, RiderID);
		m_bodyWear = new bool[len];
		for (int i = 0;i < m_bodyWear.Length;++ i)
		{
			m_bodyWear[i] = (i == 0 ? true : false);
		}
		len = SingletonClass<GameConfig>.Singleton.Plaza.GetAccessoryLenght(TypeOfAccessoryRegion.Head, RiderID);
		m_headWear = new bool[len];
		for (int i = 0;i < m_headWear.Length;++ i)
		{
			m_headWear[i] = (i == 0 ? true : false);
		}
		len = SingletonClass<GameConfig>.Singleton.Plaza.GetAccessoryLenght(TypeOfAccessoryRegion.Back, RiderID);
		m_backWear = new bool[len];
		for (int i = 0;i < m_backWear.Length;++ i)
		{
			m_backWear[i] = (i == 0 ? true : false);
		}
	}
	/// <summary>
	/// Widens a wear array when the config now lists more accessories for this rider than the
	/// stored array holds. Arrays that are already as long or longer are left untouched, so
	/// ownership is never truncated. The three arrays must be non-null when this runs.
	/// </summary>
	public void CovertVersion(uint formVersion)
	{
		int len;
		len = SingletonClass<GameConfig>.Singleton.Plaza.GetAccessoryLenght(TypeOfAccessoryRegion.Body, RiderID);
		if(m_bodyWear.Length < len)
		{
			// The new array is first filled the way a fresh record would be, then the old flags
			// are copied over its front. For example, stored [true, false, true] with a configured
			// length of 5 becomes [true, false, true, false, false], so owned items keep their
			// indices.
			var temp2 = new bool[len];
			for (int i = 0;i < len;++ i)
			{
				temp2[i] = (i == 0 ? true : false);
			}
			Array.ConstrainedCopy(m_bodyWear, 0, temp2, 0, m_bodyWear.Length); 
			m_bodyWear = temp2;
		}
		
		len = SingletonClass<GameConfig>.Singleton.Plaza.GetAccessoryLenght(TypeOfAccessoryRegion.Head, RiderID);
		if(m_headWear.Length < len)
		{
			var temp2 = new bool[len];
			for (int i = 0;i < len;++ i)
			{
				temp2[i] = (i == 0 ? true : false);
			}
			Array.ConstrainedCopy(m_headWear, 0, temp2, 0, m_headWear.Length); 
			m_headWear = temp2;
		}
		
		len = SingletonClass<GameConfig>.Singleton.Plaza.GetAccessoryLenght(TypeOfAccessoryRegion.Back, RiderID);
		if(m_backWear.Length < len)
		{
			var temp2 = new bool[len];
			for (int i = 0;i < len;++ i)
			{
				temp2[i] = (i == 0 ? true : false);
			}
			Array.ConstrainedCopy(m_backWear, 0, temp2, 0, m_backWear.Length); 
			m_backWear = temp2;
		}
	}
	
	/// <summary>
	/// Drops the three wear arrays only; the rider ID, the flags and the worn indices are kept.
	/// </summary>
	public void Clear()
	{
		m_bodyWear = null;
		m_headWear = null;
		m_backWear = null;
	}
}

/// <summary>
/// Singleton through which other systems read and change player state. Nearly every member forwards
/// to m_playerData, so none of them works until Initial or Load has set it.
/// </summary>
public class PlayerData2 : SingletonClass<PlayerData2>
{
	// Index of the first downloadable stage package in DownloadFlags / DownloadList.
	public enum DownloadStage
	{
		Basic = 0,
	}
	public enum CtrlType
	{
		TouchScreen = 0,
		Rotation,
	}
	/// <summary>
	/// The deserialized save. _Load replaces it wholesale, and Load's failure path swaps in a new
	/// PlayerDataHolder before CreateNewOne fills it.
	/// </summary>
	private PlayerDataHolder m_playerData=null;
	public PlayerDataHolder RealPlayerData
	{
		get{
			return m_playerData;
		}
		set
		{
			m_playerData = value;
		}
	}
	private bool m_isInit = false;
	public bool IsInit
	{
		get { return m_isInit; }
		internal set { m_isInit = value; }
	}
	/// <summary>
	/// Set only by CreateNewOne, so it is true after a start that had to build a fresh save.
	/// </summary>
	public bool first_time = false;
	
	#region 資料存取
	/// <summary>
	/// Key and IV buffers of 32 and 16 bytes passed to DataCheck by Save and _Load. Initial fills
	/// them before it calls Load.
	/// </summary>
	private byte[] m_myKey = new byte[32];
	private byte[] m_myIV = new byte[16];
	/// <summary>
	/// Full path of the default save file, set in Initial. Save always writes here, while Load can
	/// also read another path.
	/// </summary>
	private string m_saveFilename;
	
 	/// <summary>
 	/// Current save format number. Load compares it with the Version stored in the holder and, when
 	/// the two differ, converts the data and stamps this value.
 	/// </summary>
 	public uint ClassVersion
	{
		get {return 57;}	// 往回兼容用
	}
	private uint Version
	{
        get { return m_playerData.Version; }
        set { m_playerData.Version = value; }
	}
	public string DeviceID
	{
		get { return m_playerData.DeviceID; }
	}
	public CtrlType Ctrl
	{
        get { return m_playerData.Ctrl; }
        set { m_playerData.Ctrl = value; }
	}
	public bool IsFirstSetOperating
	{
        get { return m_playerData.IsFirstSetOperating; }
        set { m_playerData.IsFirstSetOperating = value; }
	}
    public string TAGradeExpireTime
	{
        get { return m_playerData.GradeExpireTime; }
        set { m_playerData.GradeExpireTime = value; }
	}
	public string NickName
	{
        get { return m_playerData.NickName; }
        set { m_playerData.NickName = value; }
	}
	/// <summary>
	/// While this is true, Save returns without writing anything; no member of this class sets it.
	/// </summary>
	public bool IsProtectHasError;
	/// <summary>
	/// Negative values are dropped without any message, and an equal value does nothing. Otherwise
	/// the value is stored before the broadcast, so listeners that read Diamond see the new amount.
	/// For example, changing 50 to 30 sends PlayerReducedDiamond with (50, 30).
	/// </summary>
	public int Diamond
	{
		get { return m_playerData.Diamond; }
		set
		{
            if (value < 0) return; // 暫時性解法
			if(value != m_playerData.Diamond)
			{
                int preValue = m_playerData.Diamond;
                m_playerData.Diamond = value;
				if (value > preValue)
				{
					Messenger.Broadcast<int, int>("PlayerAddDiamond", preValue, value);
				}
				else
				{
					Messenger.Broadcast<int, int>("PlayerReducedDiamond", preValue, value);
				}
			}
		}
	}
	/// <summary>
	/// Follows the same rules as Diamond, using the PlayerAddCoin and PlayerReducedCoin messages.
	/// </summary>
	public int Coin
	{
		get { return m_playerData.Coin; }
		set
		{
            if (value < 0) return; // 暫時性解法
			if(value != m_playerData.Coin)
			{
                int preValue = m_playerData.Coin;
                m_playerData.Coin = value;
				if (value > preValue)
				{
					Messenger.Broadcast<int, int>("PlayerAddCoin", preValue, value);
				}
				else
				{
					Messenger.Broadcast<int, int>("PlayerReducedCoin", preValue, value);
				}
			}
		}
	}
	/// <summary>
	/// Follows the same rules as Diamond, using the PlayerAddTicket and PlayerReducedTicket
	/// messages.
	/// </summary>
	public int RentMotorTicket
	{
		get { return m_playerData.RentMotorTicket; }
		set
		{
            if (value < 0) return;	// 暫時性解法
			if(value != m_playerData.RentMotorTicket)
			{
                int preValue = m_playerData.RentMotorTicket;
                m_playerData.RentMotorTicket = value;
				if (value > preValue)
				{
					Messenger.Broadcast<int, int>("PlayerAddTicket",preValue,value);
				}
				else
				{
					Messenger.Broadcast<int, int>("PlayerReducedTicket",preValue,value);
				}
			}
		}
	}
    /// <summary>
    /// Like Coin, except that only increases are broadcast; a decrease is stored silently.
    /// </summary>
    public int Heart
    {
        get { return m_playerData.Heart; }
        set
        {
            if (value < 0) return; // 暫時性解法
            if (value != m_playerData.Heart)
            {
                int preValue = m_playerData.Heart;
                m_playerData.Heart = value;
                if (value > preValue)
                {
                    Messenger.Broadcast<int, int>("PlayerAddHeart", preValue, value);
                }
            }
        }
    }
    /// <summary>
    /// Unlike the currency setters, this has no sign check, so any value, including a negative one,
    /// is stored.
    /// </summary>
    public int HeartTime
    {
        get { return m_playerData.HeartTime; }
        set
        {
            if (value != m_playerData.HeartTime)
            {
                m_playerData.HeartTime = value;
            }
        }
    }
	/// <summary>
	/// Within this class, only SetStoryStar assigns this, after summing every stage's stars. Only a
	/// rise broadcasts PlayerAddStar.
	/// </summary>
	public int TotalStar
	{
		get { return m_playerData.TotalStar; }
		internal set
		{
			if(value != m_playerData.TotalStar)
			{
                int preValue = m_playerData.TotalStar;
                m_playerData.TotalStar = value;
				if (value > preValue)
				{
					Messenger.Broadcast<int, int>("PlayerAddStar", preValue, value);
				}
			}
		}
	}
	/// <summary>
	/// Maps the selected suit to its rider through GameConfig's suit table, so its value follows
	/// CurSuit. CurCharData and Name index by this rider number, not by the suit number.
	/// </summary>
	public int CurChar
	{
		get { return SingletonClass<GameConfig>.Singleton.Plaza.suits[m_playerData.CurSuit].riderIdx; }	// 3 : Rider Idx
	}
    /// <summary>
    /// Returns the suit index, the same value that CurSuit's getter returns.
    /// </summary>
    public int curRider
    {
        get { return m_playerData.CurSuit; }	// 3 : Rider Idx
    }
	public int CurMotor
	{
        get { return m_playerData.CurMotor; }
        set { m_playerData.CurMotor = value; }
	}
	public int CurMotorTemp
	{
        get { return m_playerData.CurMotorTemp; }
        set { m_playerData.CurMotorTemp = value; }
	}
	/// <summary>
	/// Indexes Chars by rider number, so Chars must have an entry for every riderIdx that the suit
	/// table can yield.
	/// </summary>
	public PlayerChar CurCharData
	{
		get { return Chars[CurChar]; }
	}
	public PlayerMotor CurMotorData
	{
		get { return Motors[CurMotor]; }
	}
	public PlayerMotor[] Motors
	{
        get { return m_playerData.Motors; }
	}
	public PlayerChar[] Chars
	{
        get { return m_playerData.Chars; }
	}
	public PlayerStage[] Storys
	{
        get { return m_playerData.Storys; }
	}
	public PlayerStage[] TAs
	{
        get { return m_playerData.TAs; }
	}
	
	/// <summary>
	/// Indexed by DownloadStage values. SetDownloadFlag writes an entry and saves immediately.
	/// </summary>
	public bool[] DownloadFlags
	{
        get { return m_playerData.DownloadFlags; }
	}
	public PlayerItem Item
	{
        get { return m_playerData.Item; }
	}
	public PlayerPurchased Purchased
	{
        get { return m_playerData.Purchased; }
	}
	public PlayerQuest Quest
	{
        get { return m_playerData.Quest; }
	}
	public float TotalDistance
	{
		get { return m_playerData.TotalDistance; }
		set
		{
            m_playerData.TotalDistance = value;
		}
	}
	public string Name
	{
		get {return SingletonClass<GameConfig>.Singleton.Plaza.GetRider(CurChar).name;}
	}
	/// <summary>
	/// Only a real change reaches SoundLoader. Its first argument is true when either audio channel
	/// is on.
	/// </summary>
	public bool AudioMusic
	{
		get {return m_playerData.AudioMusic;}
		set {
			if( m_playerData.AudioMusic != value )
			{
				m_playerData.AudioMusic = value;
				SingletonClass<SoundLoader>.Singleton.reloadVolume(AudioMusic || AudioEffect, AudioMusic, AudioEffect );
			} 
		}
	}
	
	/// <summary>
	/// Mirrors AudioMusic: it passes both current flags to SoundLoader only when this value
	/// actually changes.
	/// </summary>
	public bool AudioEffect
	{
		get {return m_playerData.AudioEffect;}
		set {
			if( m_playerData.AudioEffect != value )
			{
				m_playerData.AudioEffect = value;
				SingletonClass<SoundLoader>.Singleton.reloadVolume(AudioMusic || AudioEffect, AudioMusic, AudioEffect );
			}
		}
	}
	
	public bool VibrationEffect
	{
		get {return m_playerData.VibrationEffect;}
		set {
            m_playerData.VibrationEffect = value;
		}
	}
	
	/// <summary>
	/// Vibrates only when the saved vibration setting is on; otherwise nothing happens.
	/// </summary>
	public void DeviceVibrate()
	{
		if(m_playerData.VibrationEffect)
			Handheld.Vibrate();
	}
	
	public int DailyRewardGroupIdx
	{
		get { return m_playerData.DailyRewardGroupIdx; }
		set { m_playerData.DailyRewardGroupIdx = value; }
	}
	
	public int DailyRewardGroupRepeat
	{
		get { return m_playerData.DailyRewardGroupRepeat; }
		set { m_playerData.DailyRewardGroupRepeat = value; }
	}
	
	public int DailyRewardIdx
	{
		get { return m_playerData.DailyRewardIdx; }
		set { m_playerData.DailyRewardIdx = value; }
	}
	
	public int DailyRewardTime
	{
		get { return m_playerData.DailyRewardTime; }
		set { m_playerData.DailyRewardTime = value; }
	}
	public bool[] IsStageJustCompleted
	{
		get {return m_playerData.IsStageJustCompleted;}
		set {m_playerData.IsStageJustCompleted = value;}
	}
	public bool[] IsFirstIntoScene
	{
		get {return m_playerData.IsFirstIntoScene;}
		set {m_playerData.IsFirstIntoScene = value;}
	}
	public bool[] NoviceGuideFlags
	{
		get {return m_playerData.NoviceGuideFlag;}
		set {m_playerData.NoviceGuideFlag = value;}
	}
	public bool HasDoneIngameNovice
	{
        get { return m_playerData.HasDoneIngameNovice; }
        set { m_playerData.HasDoneIngameNovice = value; }
	}

	/// <summary>
	/// Broadcasts PlayerChangeChar with the derived rider index rather than the suit index, and
	/// does so even when the value is unchanged.
	/// </summary>
	public int CurSuit
	{
        get { return m_playerData.CurSuit; }
		set
		{
            m_playerData.CurSuit = value;
			Messenger.Broadcast<int>("PlayerChangeChar", CurChar);		// 3 : Rider Idx
		}
	}
	public bool[] Suits
	{
		get
		{
            return m_playerData.Suits;
		}
		set
		{
            m_playerData.Suits = value;
		}
	}
	public int[] SuitsLv
	{
		get
		{
            return m_playerData.SuitsLv;
		}
		set
		{
            m_playerData.SuitsLv = value;
		}
	}
	public string ArkId
	{
        get { return m_playerData.ArkId; }
        set { m_playerData.ArkId = value; }
	}
	public string Account
	{
        get { return m_playerData.Account; }
        set { m_playerData.Account = value; }
	}
	public int TAWinTimes
	{
        get { return m_playerData.TAWinTimes; }
        set { m_playerData.TAWinTimes = value; }
	}
	public int TotalRaceTimes
	{
        get { return m_playerData.TotalRaceTimes; }
        set { m_playerData.TotalRaceTimes = value; }
	}
	public int[] Rank
	{
        get { return m_playerData.CurRank; }
        set { m_playerData.CurRank = value; }
	}
	public DateTime GiftEndTime
	{
        get { return m_playerData.GiftEndTime; }
        set { m_playerData.GiftEndTime = value; }
	}
	public PlayerGift[] PlayerDataGiftPackageState
	{
        get { return m_playerData.GiftPackageState; }
        set { m_playerData.GiftPackageState = value; }
	}
	public bool IsJustBuyGift
	{
        get { return m_playerData.IsJustBuyGift; }
        set { m_playerData.IsJustBuyGift = value; }
	}
	public int GameTimeCounter
	{
        get { return m_playerData.GameTimeCounter; }
        set { m_playerData.GameTimeCounter = value; }
	}
	public DateTime LastTimeConnectedToInternet
	{
        get { return m_playerData.m_LastTimeConnectedToInternet; }
        set { m_playerData.m_LastTimeConnectedToInternet = value; }
	}
	public bool IsFirstDayUpload
	{
        get { return m_playerData.IsFirstDayUpload; }
        set { m_playerData.IsFirstDayUpload = value; }
	}
	public bool IsUploadedToday
	{
        get { return m_playerData.m_IsUploadToday; }
        set { m_playerData.m_IsUploadToday = value; }
	}
	public string GameVersion
	{
        get { return m_playerData.GameVersion; }
        set { m_playerData.GameVersion = value; }
	}
	public bool IsPlayedTaToday
	{
        get { return m_playerData.m_IsPlayedTaToday; }
        set { m_playerData.m_IsPlayedTaToday = value; }
	}
	public DateTime LastLoginTime
	{
        get { return m_playerData.m_LastLoginTime; }
        set { m_playerData.m_LastLoginTime = value; }
	}
	public float[] LastServerTime
	{
        get { return m_playerData.m_LastServerTime; }
        set { m_playerData.m_LastServerTime = value; }
	}
	public DailyPay PayMoney
	{
        get { return m_playerData.m_PayMoney; }
        set { m_playerData.m_PayMoney = value; }
	}
	public bool CompensateDimonds
	{
        get { return m_playerData.CompensateDimonds; }
        set { m_playerData.CompensateDimonds = value; }
	}
	public int CompensateDimondsNum
	{
        get { return m_playerData.CompensateDimondsNum; }
        set { m_playerData.CompensateDimondsNum = value; }
	}
	public int TotalBumpNum
	{
        get { return m_playerData.TotalBumpNum; }
        set { m_playerData.TotalBumpNum = value; }
	}
	public bool IsShowGhost
	{
        get { return m_playerData.IsShowGhost; }
        set { m_playerData.IsShowGhost = value; }
	}
	public bool[] HadShowGift
	{
        get { return m_playerData.m_HadShowGift; }
        set { m_playerData.m_HadShowGift = value; }
	}
	public bool IsAlreadySendPhone
	{
        get { return m_playerData.IsAlreadySendPhone; }
        set { m_playerData.IsAlreadySendPhone = value; }
	}
	public bool HasGetDownloadReward
	{
        get { return m_playerData.HasGetDownloadReward; }
        set { m_playerData.HasGetDownloadReward = value; }
	}
	public DateTime AchieveNewQuestTime
	{
        get { return m_playerData.AchieveNewQuestTime; }
        set { m_playerData.AchieveNewQuestTime = value; }
	}
	public bool HadRentMotorWhenLose
	{
        get { return m_playerData.HadRentMotorWhenLose; }
        set { m_playerData.HadRentMotorWhenLose = value; }
	}
	public GiftName LastGiftName
	{
        get { return m_playerData.m_LastGiftName; }
        set { m_playerData.m_LastGiftName = value; }
	}
	public bool IsFirstPayFor_6_Diamond
	{
		get {return m_playerData.IsFirstPayFor_6_Diamond;}
		set {m_playerData.IsFirstPayFor_6_Diamond = value;}
	}
	public bool IsFirstPayFor_21_Diamond
	{
        get { return m_playerData.IsFirstPayFor_21_Diamond; }
        set { m_playerData.IsFirstPayFor_21_Diamond = value; }
	}
	public bool IsFirstPayFor_SuperEnhancePackage
	{
        get { return m_playerData.IsFirstPayFor_SuperEnhancePackage; }
        set { m_playerData.IsFirstPayFor_SuperEnhancePackage = value; }
	}
	public bool IsDownloadCloudBackupdata
	{
		get {return m_playerData.IsDownloadCloudBackupdata;}
		set {m_playerData.IsDownloadCloudBackupdata = value;}
	}
	public bool IsNeverNoviceGuide_Menu
	{
        get { return m_playerData.IsNeverNoviceGuide_Menu; }
        set { m_playerData.IsNeverNoviceGuide_Menu = value; }
	}
	public DateTime MonthCardRequestTime
	{
        get { return m_playerData.MonthCardRequestTime; }
        set { m_playerData.MonthCardRequestTime = value; }
	}
	public string PhoneNumber
	{
        get { return m_playerData.PhoneNumber; }
        set { m_playerData.PhoneNumber = value; }
	}
	public DateTime MonthCardExpireTime
	{
        get { return m_playerData.MonthCardExpireTime; }
        set { m_playerData.MonthCardExpireTime = value; }
	}
	public bool IsFirstPayFor_60_Diamond
	{
        get { return m_playerData.IsFirstPayFor_60_Diamond; }
        set { m_playerData.IsFirstPayFor_60_Diamond = value; }
	}
	public bool IsFirstPayFor_122_Diamond
	{
        get { return m_playerData.IsFirstPayFor_122_Diamond; }
        set { m_playerData.IsFirstPayFor_122_Diamond = value; }
	}
	public bool IsFirstPayFor_220_Diamond
	{
        get { return m_playerData.IsFirstPayFor_220_Diamond; }
        set { m_playerData.IsFirstPayFor_220_Diamond = value; }
	}
	public int[] DailyMissionProgress
	{
        get { return m_playerData.DailyMissionProgress; }
        set { m_playerData.DailyMissionProgress = value; }
	}

	#endregion
	
	#region Global Method
	/// <summary>
	/// The order of steps matters. The key and IV are built before Load because decoding uses them,
	/// and the day check runs after Load so that it sees the saved LastLoginTime.
	/// </summary>
	public void Initial()
	{
		// 設定key
		string str = SystemInfo.deviceUniqueIdentifier;
		// Each of the 32 key bytes takes the low 8 bits of the matching character of the device
		// identifier. Positions past the end of the identifier take their own index instead; for
		// example, an identifier 20 characters long leaves bytes 20 through 31 holding the values
		// 20 through 31.
		int strlen = str.Length;
		for(int i = 0; i < 32;++ i)
		{
			if(i < strlen)
			{
				m_myKey[i] = (byte)str[i];
			}
			else
			{
				m_myKey[i] = (byte)(i);			// 加上一點變化吧!	
			}
			// The IV is a copy of the first 16 key bytes, so both depend on the device identifier,
			// and a save written on one device will not decode on another.
			if(i < 16)
			{
				m_myIV[i] = m_myKey[i];
			}
		}
		
		string filename = "garage.bin";
		// The file name is hashed by Common.GetStringSha1Hash before it is joined to Unity's
		// persistent data folder.
		m_saveFilename = Application.persistentDataPath + "/" +  Common.GetStringSha1Hash(filename, 16); 
		Load(); // 讀取存檔資料
		InitialSetting();
		// 檢查是否換日？-> 若有換日則重置當日TA及每日任務進度。
		if( DateTime.Now.Year > LastLoginTime.Year 
			|| DateTime.Now.Month > LastLoginTime.Month
			|| DateTime.Now.Day > LastLoginTime.Day )
		{
			// LastLoginTime is written only here, so it records the first launch of each new day
			// rather than every launch. The reset needs DailyMissionProgress to be non-null.
			Debuger.Log( "Day change");
			IsPlayedTaToday = false;
			LastLoginTime = DateTime.Now;
			
			for( int i = 0 ; i < DailyMissionProgress.Length ; ++i )
			{
				DailyMissionProgress[i] = 0;
			}
		}
		// Runs on every start, so every first-purchase diamond flag is true after Initial no
		// matter what the save held.
		SetAllFirstDiamondPaysTo(true);
		IsInit = true;
	}

	/// <summary>
	/// Deletes every .gbin and .bin file in GamePlayRecorder's log folder. Load calls this only
	/// when the default save could not be read.
	/// </summary>
	private void DeleteAllLogFiles()
	{
		System.IO.DirectoryInfo di = new System.IO.DirectoryInfo( SingletonClass<GamePlayRecorder>.Singleton.GetLogDataRootFolder()  );
		foreach( var file in di.GetFiles("*.gbin"))
		{
			file.Delete();	
		}
		
		foreach( var file in di.GetFiles("*.bin"))
		{
			file.Delete();	
		}
		Debuger.LogWarning("Delete all backend log files");
	}

	/// <summary>
	/// Restores CurMotor from CurMotorTemp and pushes the saved audio flags to SoundLoader; it runs
	/// after Load so that both come from the loaded holder.
	/// </summary>
	private void InitialSetting()		// 有關於玩家的設定初始化
	{
		SingletonClass<PlayerData2>.Singleton.CurMotor =  SingletonClass<PlayerData2>.Singleton.CurMotorTemp;

		SingletonClass<SoundLoader>.Singleton.reloadVolume( AudioMusic || AudioEffect, AudioMusic, AudioEffect);
	}

	public void Release()
    {
        m_playerData.Release();
	}
	
	/// <summary>
	/// Stamps ClassVersion before the holder builds its defaults, so the fresh data is saved in the
	/// current format. The holder must already exist, which Load's failure path guarantees.
	/// </summary>
	public void CreateNewOne()
	{
		Version = ClassVersion;
		first_time = true;
        m_playerData.CreateNewOne();
	}
	
    /// <summary>
    /// An empty filePath means the default save file. The method returns false when GameMgr reports
    /// a version error, or when a file other than the default cannot be read; in that second case
    /// the default file is loaded, or recreated, before false is returned.
    /// </summary>
    public bool Load(string filePath = "")
    {
        string saveFile = ((filePath != string.Empty) ? filePath : m_saveFilename);
        // Cleared before reading so that the flag reflects only CheckVersion's verdict on this
        // load.
        SingletonClass<GameMgr>.Singleton.VersionError = false;
		if(_Load(saveFile))
		{
			SingletonClass<GameMgr>.Singleton.CheckVersion();
			if(SingletonClass<GameMgr>.Singleton.VersionError)
			{
				return false;
			}
			else if (ClassVersion != Version)
			{
				Debuger.LogWarning("Version Change !!!!! ("+Version.ToString()+" to "+ClassVersion.ToString()+")");
                m_playerData.CovertVersion(Version);
				Version = ClassVersion;
				Save();
			}
        	return true;
		}
		else
		{
            if (filePath != string.Empty)
            {
                Load();
                return false;
            }
			// The default save is missing or unreadable, so the player starts over: a new holder,
			// deleted log files, built defaults and a written file. The result is whether that new
			// file now reads back.
			m_playerData = new PlayerDataHolder();
			Debuger.LogWarning ("Load Fail ResetToDefault");
			DeleteAllLogFiles();
			CreateNewOne();
			Save();
			return _Load(saveFile);
		}
	}
	
	/// <summary>
	/// Returns true only when the file exists, DataCheck.Out returns non-null bytes and
	/// deserialization succeeds. Any exception is logged and yields false, and m_playerData is left
	/// as it was.
	/// </summary>
	private bool _Load(string filePath)
	{
		string fname = filePath;
		if( System.IO.File.Exists(fname) )
		{
			try
			{
				byte[] data = System.IO.File.ReadAllBytes(fname);
				if(data!=null)
				{
					byte[] result = DataCheck.Out(data, m_myKey, m_myIV);
					if (result!=null)
					{
						System.IO.MemoryStream ms = new System.IO.MemoryStream();
						ms.Write(result,0,result.Length);
						ms.Flush();
						
						// 原文
						ms.Position = 0;
						
						PlayerDataHolder holder = ProtoBuf.Serializer.Deserialize<PlayerDataHolder>(ms);

                        // The old holder is cleared only after a new one has been deserialized, so
                        // a bad file does not wipe the state that is already loaded.
                        if (m_playerData != null)
                            m_playerData.Clear();

						m_playerData = holder;
						ms.Close();
						return true;
					}
				}
			}catch(Exception exception)
			{
				Debuger.Log("[ERROR] Load Player Data Exception: " + exception);
			}
		}
		return false;
	}
	
	public void Save()
	{
		// 暫時性
		if( IsProtectHasError )
		{
			return;
		}
		string fname = m_saveFilename;
		try{  
            using (System.IO.MemoryStream file = new System.IO.MemoryStream())
            {
                ProtoBuf.Serializer.Serialize<PlayerDataHolder>(file, m_playerData);
                file.Flush();
                byte[] orgData = file.ToArray();
                // DataCheck.In uses the same key and IV that _Load passes to DataCheck.Out, so the
                // file can be read back only with that pair.
                byte[] newData = DataCheck.In(orgData, m_myKey, m_myIV);
                System.IO.File.WriteAllBytes(fname, newData);
                file.Close();
            }
        }catch(Exception exception)
        {
    		Debuger.LogError("[ERROR] Save Player Data Exception: " + exception);
        }
		
		// 同步禮包狀態
		for(int i = 0 ; i < PlayerDataGiftPackageState.Length ; ++i)
		{
			// This runs even when writing failed. It copies each saved package's State and Active
			// into the GameConfig package at the same index, so m_Packages needs at least as many
			// entries as the saved array.
			SingletonClass<GameConfig>.Singleton.GiftPackage.m_Packages[i].m_state 
				= (GiftPackageConfig.PackageState)PlayerDataGiftPackageState[i].State;
			SingletonClass<GameConfig>.Singleton.GiftPackage.m_Packages[i].m_FirstShowInStage 
				= (GiftPackageConfig.PackageFirstShownInStage)PlayerDataGiftPackageState[i].Active;
		}
	}
    #endregion
	
	#region Method

	/// <summary>
	/// Every out flag starts false and stays false on an early return. A call changes state only
	/// when the new star count beats the stored one for a stage inside Storys.
	/// </summary>
	public void SetStoryStar(int stageIdx, int star, out bool isFirstTime, out bool isFirstThreeStar, out bool isNewStar, out bool unlockStage, out bool unlockCar)
	{
		ChallengeConfig.Stage[] stages = SingletonClass<GameConfig>.Singleton.Story.stage;
		int preStar = TotalStar;
		int aftStar = 0;
		isNewStar = false;
        unlockStage = false;
        unlockCar = false;

        isFirstTime = false;
        isFirstThreeStar = false;
		
		// Ignores out-of-range stages and scores that do not improve; for example, stored 2 with a
		// new 2 returns here.
		if( stageIdx >= Storys.Length ) return;
		if(Storys[stageIdx].Star >= star)
		{
			return;
		}
        // A stored 0 means the stage was never cleared, so this is the first clear, and IsJustPass
        // is set for it.
        if (Storys[stageIdx].Star == 0)
        {
            isFirstTime = true;
            Storys[stageIdx].IsJustPass = true;
        }
        if (star == 3) isFirstThreeStar = true;
		isNewStar = true;
		Storys[stageIdx].Star = star;
        
		// The total is recomputed over all stages instead of being adjusted by the difference. For
		// example, stages holding 3, 2 and 0 stars give 5.
		int totalStar=0;
		for(int i = 0;i < Storys.Length;++ i)
		{
			totalStar += Storys[i].Star;
		}
		
		TotalStar = totalStar;
		aftStar = TotalStar;
        
        for (int i = 0; i < Storys.Length; ++i)
        {
            if (Storys[i].Status == PlayerStage.State.Disable)
            {
				// 上關可破及星數可破
                if (i == stageIdx + 1 && stages[stageIdx + 1].limitStarsNum < 0)
				{
					// A disabled stage right after the cleared one opens without setting
					// unlockStage when its limitStarsNum is negative, that is, when it has no star
					// gate.
					Storys[i].Status = PlayerStage.State.Enable;
                	Storys[i].IsNew = true;
					Storys[i].IsJustUnlocked = true;
				}

                // Any disabled stage whose non-negative star gate the new total meets opens and
                // sets unlockStage, wherever it sits in the list.
                if (stages[i].limitStarsNum >= 0 && stages[i].limitStarsNum <= TotalStar)
                {
                    Storys[i].Status = PlayerStage.State.Enable;
					unlockStage = true;
                    Storys[i].IsNew = true;
					Storys[i].IsJustUnlocked = true;
                }
            }
        }
		
		// Area i begins at stage StageNumPerStoryArea times i. It is reported only when this call
		// carries the total across that stage's gate. For example, with 10 stages per area and a
		// gate of 20 at stage 10, going from 19 to 21 sets ShowUnlockArea to 1.
		int idx = 0;
		int num = 0;
		for(int i = 1;i < ChallengeConfig.StoryAreaNum;++i)
		{
			idx = ChallengeConfig.StageNumPerStoryArea*i;
            num = stages[idx].limitStarsNum;
			
			if( aftStar >= num && preStar < num )
			{
				SingletonClass<PlayerRunTimeData>.Singleton.NextStoryStage = -1;
				SingletonClass<PlayerRunTimeData>.Singleton.ShowUnlockArea = i;
			}
		}
		
        // Disabled motors become buyable, not owned, once the total meets their starCondition and
        // the config enables them.
        for (int i = 0; i < Motors.Length; ++i)
        {
            if (Motors[i].Status == PlayerMotor.State.Disable)
            {
                if (SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(i).starCondition <= TotalStar &&
                    SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(i).enable )
                {
                    Motors[i].Status = PlayerMotor.State.NeedBuy;
                    Motors[i].IsNew = true;
                    unlockCar = true;
                }
            }
        }
	}
	
	/// <summary>
	/// Counts the stages with at least one star, which are the stages that have been cleared.
	/// </summary>
	public int StoryPlayedNum()
	{
		int num = 0;
		for(int i = 0;i < Storys.Length;++ i)
		{
			if(Storys[i].Star > 0)
			{
				num ++;
			}
		}
		
		return num;
	}
	
	/// <summary>
	/// Counts motors in the Enable state; motors in NeedBuy or Disable are not counted.
	/// </summary>
	public int HasMotorNum()
	{
		int num = 0;
		for(int i = 0;i < Motors.Length;++ i)
		{
			if(Motors[i].Status == PlayerMotor.State.Enable)
			{
				num ++;
			}
		}
		
		return num;
	}
	
	/// <summary>
	/// A motor counts as maxed when its LV has reached the item count of its vehicle's first item
	/// region; for example, with 5 items, motors at LV 5 or higher are counted.
	/// </summary>
	public int HasMaxMotorNum()
	{
		int num = 0;
		for(int i = 0;i < Motors.Length;++ i)
		{
			if(Motors[i].Status == PlayerMotor.State.Enable && Motors[i].LV >= SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(i).itemRegion[0].item.Length)
			{
				num ++;
			}
		}
		
		return num;
	}
	
	/// <summary>
	/// An ID past the end returns false instead of throwing. Otherwise LV is compared for equality
	/// with the same first-region item count.
	/// </summary>
	public bool IsMaxLvMotor(int motorID)
	{
		if (motorID >= Motors.Length) {
			return false;
		}
		if (Motors [motorID].LV == SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle (motorID).itemRegion [0].item.Length) {
			return true;
				} else {
			return false;
		}

	}
	/// <summary>
	/// Saves straight away, so the flag survives even if the game stops before the next Save.
	/// </summary>
	public void SetDownloadFlag(int idx,bool isDownload)
	{
		m_playerData.DownloadFlags[idx] = isDownload;
		Save ();
	}

    /// <summary>
    /// True as soon as any mission's progress equals its configured m_maxValue. The config array is
    /// read at the same indices, so it must be at least as long as DailyMissionProgress.
    /// </summary>
    public bool IsReachAnyDailyMission()
    {
        for (int i = 0; i < DailyMissionProgress.Length; ++i)
        {
            if (DailyMissionProgress[i] == SingletonClass<GameConfig>.Singleton.DailyMission.m_dailyMission[i].m_maxValue)
            {
                return true;
            }
        }
        return false;
    }
	
	/// <summary>
	/// Sets all five first-purchase diamond flags to the same value. Initial calls it with true on
	/// every start.
	/// </summary>
	private void SetAllFirstDiamondPaysTo( bool b)
	{
		IsFirstPayFor_6_Diamond = b;
		IsFirstPayFor_21_Diamond = b;
		IsFirstPayFor_60_Diamond = b;
		IsFirstPayFor_122_Diamond = b;
		IsFirstPayFor_220_Diamond = b;
	}
	#endregion
}
