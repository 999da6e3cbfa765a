/*
 * Keeps gameplay analytics in memory and stores them as protobuf files under
 * Application.persistentDataPath. The data sets are a per-play row of in-game choices, money,
 * diamond, rent-ticket and per-item gain and cost tallies, per-car star milestones, per-day gift
 * package counters, owned suits and custom timed events. Initialize must run first, because it
 * builds every file path and loads or seeds each data set that the Record* methods change. The
 * in-game row has its own cycle: a Create* method attaches it, Record* calls fill it, and
 * SaveThisInGameEvents appends it to the events file and detaches it, while most other data waits
 * in memory until SaveAll rewrites its files. Multi-record files put a four-byte length before
 * each protobuf message, and the loaders for those files walk that same layout.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using ProtoBuf;

/// <summary>
/// One shared instance holds every data set. Each Record* method writes into objects that
/// Initialize (or a Create* method, for the in-game row) has created, so calling one too early
/// finds a null field and throws NullReferenceException.
/// </summary>
public class GamePlayRecorder :SingletonClass<GamePlayRecorder>
{
    // Codes of the Record* arguments: attend cost types and item ids (RecordGlobalRaceAttendCost,
    // RecordItemGain*), game types (RecordGameType; story is 0) and star ranks (RecordStarRank).
    public enum ItemType { HEART = 0, COIN = 1, DIAMOND = 2, START_ACCELERATION = 0, ACCELERATION_ENHANCED = 1, BOOST_ENHANCED = 3, PROTECTIVE_COVER = 4 }
    public enum GameType { GLOBAL_RACE = 1 }
    /// <summary>
    /// -1 is also the number LoadCarStatusAtStarNum passes to Initialize for every car record after
    /// index 0.
    /// </summary>
    public enum StarType { NO_OBJ = -1 }
    /// <summary>
    /// Index 4 here is the slot that LoadConsumptionData seeds from PlayerData2's protective cover
    /// count when the items file holds fewer records than the configured item list.
    /// </summary>
    public static class ItemNumRecordIdType { public const int StartAccelerationNum = 0, AccelerateEnhancedNum = 1, BoostEnhancedNum = 3, ProtectiveCoverNum = 4; }

    /// <summary>
    /// Bare file names, which Initialize joins to the data folder. Changing one after Initialize
    /// has no effect, because the full paths are already built and cached in the private fields
    /// below.
    /// </summary>
    public string m_GameEventsFileName = "GP0X001.bin";
    
    public string m_MoneyFileName = "CM0X002.bin";
    public string m_DiamondFileName = "CD0X003.bin";
    public string m_ItemsFileName = "CI0X004.bin";
    public string m_CarStarFileName = "CS0X005.bin";
    /// <summary>
    /// Prefix only, with no extension. Initialize and SaveGiftData(GiftData) append the year, the
    /// month, the day and ".gbin", which gives one gift file per calendar day.
    /// </summary>
    public string m_GiftPrefixFileName = "GP0X006";
    public string m_RentTicketFileName = "CT0X007.bin";
    public string m_SuitFileName = "SU0X008.bin";
    public string m_CustomEventFileName = "CUS008.bin";
    /// <summary>
    /// Full paths of every .gbin file found at startup, plus today's path. Position i in this list
    /// matches position i in m_giftDataArray, because LoadGiftData adds exactly one set per name,
    /// in list order.
    /// </summary>
    private List<string> m_giftFullNames;

    private string m_gameEventsFullName = string.Empty;
    
    private string m_moneyConsumptionFullName = string.Empty;
    private string m_diamandConsumptionFullName = string.Empty;
    private string m_itemsConsumptionFullName = string.Empty;
    private string m_carStatusAtStarNumFullName = string.Empty;
    /// <summary>
    /// Path of the current day's gift file, fixed when Initialize runs. A session that crosses
    /// midnight keeps writing to the same file.
    /// </summary>
    private string m_TodayGiftFullName = string.Empty;
    private GiftData[] m_giftData = null;
    /// <summary>
    /// One GiftData[] per gift file, in the order of m_giftFullNames. Each array has one slot per
    /// package in GameConfig's GiftPackage list, indexed by gift id.
    /// </summary>
    private List<GiftData[]> m_giftDataArray = null;
    /// <summary>
    /// Position of today's set in m_giftDataArray. It stays -1 until LoadGiftData runs, and every
    /// gift Record* method and SaveGiftData() indexes with it.
    /// </summary>
    private int m_TodayGiftIdx = -1;

    private string m_rentTicketConsumptionFullName = string.Empty;
    private string m_suitStatusFullName = string.Empty;
	
	/// <summary>
	/// Full path of the custom-event file, built by Initialize and used by both SaveCustomEvent and
	/// LoadCustomGameEvent.
	/// </summary>
	private string m_CustomEventFileFullName = string.Empty;
	
	
    /// <summary>
    /// Row for the play in progress. It is null between plays, is set by the Create* methods, and
    /// is cleared once SaveThisInGameEvents has written it.
    /// </summary>
    private InGameEvents m_onceInGameEvents = null;
    /// <summary>
    /// Rows read back from the events file by LoadGameEvent. It stays null when no file existed at
    /// startup.
    /// </summary>
    private InGameEvents[] m_ArrayOfInGameEvents = null;
	/// <summary>
	/// Custom timed events recorded this session, together with those loaded from file. The indexes
	/// returned by RecordGameEvent point into this list.
	/// </summary>
	private List<GameEvent> m_ArrayOfGameEvents;

    private ConsumptionData_Money m_GameConsumption_Money = null;
    private ConsumptionData_Diamond m_GameConsumption_Diamond = null;
    /// <summary>
    /// One tally per configured item, indexed by item id. It is sized from GameConfig's Props.item
    /// list, in both the load and the seed paths.
    /// </summary>
    private ConsumptionData_Item[] m_GameConsumption_Items = null;
    private ConsumptionData_RentTicket m_GameConsumption_RentTicket = null;
    
    
    /// <summary>
    /// One record per entry of GameConfig's vehicleStuffs.region list, indexed by car id.
    /// </summary>
    private CarStatusAtStarNum[] m_ArrayOfCarStatusAtStarNum = null;

    private SuitStatus m_SuitStatus = null;

	public GamePlayRecorder()
	{
		// Gives RecordGameEvent a list to add to even before Initialize runs. LoadCustomGameEvent
		// later replaces this list with the stored events, or with a new empty list, so entries
		// added earlier are dropped.
		m_ArrayOfGameEvents = new List<GameEvent>();
	} 
	

    // MARK: - Public Get Functions(s)
    public InGameEvents GetCurInGameEvent()
    {
        return m_onceInGameEvents;
    }

    public InGameEvents[] GetArrayOfInGameEvents()
    {
        return m_ArrayOfInGameEvents;
    }
	
	public List<GameEvent> GetArrayOfGameEvents()
	{
	    return m_ArrayOfGameEvents;
	}

    public ConsumptionData_Money GetConsumptionData_Money()
    {
        return m_GameConsumption_Money;
    }

    public ConsumptionData_Diamond GetConsumptionData_Diamond()
    {
        return m_GameConsumption_Diamond;
    }

    public ConsumptionData_RentTicket GetConsumptionData_RentTicket()
    {
        return m_GameConsumption_RentTicket;
    }

    public ConsumptionData_Item[] GetConsumptionData_Items()
    {
        return m_GameConsumption_Items;
    }

    public CarStatusAtStarNum[] GetArrayOfCarStatusAtStarNum()
    {
        return m_ArrayOfCarStatusAtStarNum;
    }

    public GiftData[] GetGiftData()
    {
        return m_giftData;
    }

    /// <summary>
    /// Returns the live list, so units added through RecordSuitStatus appear in it. It throws while
    /// m_SuitStatus is still null, which is the case before Initialize has run.
    /// </summary>
    public List<SuitStatusUnit> GetSuitStatusUnitSet()
    {
        return m_SuitStatus.m_SuitStatusUnitSet;
    }

    public string GetLogDataRootFolder()
    {
        // The trailing slash lets bare file names be appended directly when the full paths are
        // built.
        return Application.persistentDataPath + "/";
    }

    /// <summary>
    /// Must be called once before any Record*, Save* or Get* use. It builds every path, lists the
    /// gift files, and then loads each data set, seeding defaults for any file that does not exist.
    /// </summary>
    public void Initialize()
    {
        string   mRootFolder = GetLogDataRootFolder();

        m_gameEventsFullName = mRootFolder + m_GameEventsFileName;
        m_moneyConsumptionFullName = mRootFolder + m_MoneyFileName;
        m_diamandConsumptionFullName = mRootFolder + m_DiamondFileName;
        m_itemsConsumptionFullName = mRootFolder + m_ItemsFileName;
        m_carStatusAtStarNumFullName = mRootFolder + m_CarStarFileName;
        m_rentTicketConsumptionFullName = mRootFolder + m_RentTicketFileName;
        m_suitStatusFullName = mRootFolder + m_SuitFileName;
		m_CustomEventFileFullName = mRootFolder + m_CustomEventFileName;

        System.DateTime sysNow = System.DateTime.Now;
        // Month and day are padded to two digits so that file names sort by date. For example,
        // month 3 becomes "03" while month 11 stays "11", and day 7 becomes "07".
        string strMonth = (sysNow.Month > 9) ? sysNow.Month.ToString() : "0" + sysNow.Month.ToString();
        string strDay = (sysNow.Day > 9) ? sysNow.Day.ToString() : "0" + sysNow.Day.ToString();
        m_TodayGiftFullName = mRootFolder + m_GiftPrefixFileName + sysNow.Year.ToString() + strMonth + strDay + ".gbin";

        // Directory.GetFiles returns paths that begin with the folder passed in. That keeps them
        // comparable with m_TodayGiftFullName, which is built from the same root string.
        string[] allGiftFullNames = Directory.GetFiles(mRootFolder, "*.gbin");
        m_giftFullNames = new List<string>();
        for (int i = 0; i < allGiftFullNames.Length; i++)
        {
            m_giftFullNames.Add(allGiftFullNames[i]);
        }
        // Today's file may not exist yet. Putting its path first gives LoadGiftData a name to
        // build a fresh set for, at index 0.
        if (!m_giftFullNames.Contains(m_TodayGiftFullName))
        {
            m_giftFullNames.Insert(0, m_TodayGiftFullName);
        }


        // The loaders depend on GameConfig and PlayerData2 already being available, because they
        // size their arrays from GameConfig and seed defaults from PlayerData2.
        LoadConsumptionData();
        LoadCarStatusAtStarNum();
        // Must exist before LoadGiftData runs, since LoadGiftData only adds to this list.
        m_giftDataArray = new List<GiftData[]>();
        LoadGiftData();
        LoadSuitStatusData();
		
		// LoadGameEvent only fills the history array. It does not attach a row, so a play still
		// needs a Create* call.
		LoadGameEvent();
		// Replaces the constructor's empty list with the stored custom events.
		LoadCustomGameEvent();
    }

    /// <summary>
    /// Rewrites the consumption, car, today's gift, suit and custom-event files from memory. The
    /// in-game row is not part of this and is written only by SaveThisInGameEvents.
    /// </summary>
    public void SaveAll()
    {
        SaveGameConsumption();
        SaveCarStatusAtStarNum();
        SaveGiftData();
        SaveSuitStatusData();
		SaveCustomEvent();
    }

    /// <summary>
    /// Starts a fresh row for a new play. Any row still attached and unsaved is dropped without
    /// being written.
    /// </summary>
    public void CreateAnInGameEventRowData()
    {
        m_onceInGameEvents = new InGameEvents();  
        m_onceInGameEvents.Initialize();
    }


    /// <summary>
    /// Starts a row with preset values: items 0 to 3 flagged as used, no heart cost or heart
    /// purchase, a fixed car id and level, the retry flag set, and the stage taken from
    /// PlayerRunTimeData's current story index.
    /// </summary>
    public void CreateAnInGameEventRowData_ForRentBatCar()
    {
        m_onceInGameEvents = new InGameEvents();
        m_onceInGameEvents.Initialize();

        m_onceInGameEvents.m_IsItems0Used = true;
        m_onceInGameEvents.m_IsItems1Used = true;
        m_onceInGameEvents.m_IsItems2Used = true;
        m_onceInGameEvents.m_IsItems3Used = true;
        m_onceInGameEvents.m_IsCostHeart = false;
        m_onceInGameEvents.m_IsBuyHeart = false;

        m_onceInGameEvents.m_UsedCarID = 11;
        m_onceInGameEvents.m_UsedCarLv = 4;
        m_onceInGameEvents.m_TryAgain = true;
        m_onceInGameEvents.m_Stage = SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex;
        // Raised once for the whole preset rather than once per field it sets.
        m_onceInGameEvents.m_Timestamp += 1;
    }

    public void DeattachAnInGameEventRowData()
    {
        // After this, every method that writes the row throws until a Create* method attaches a
        // new one.
        m_onceInGameEvents = null;
    }

    public void RecordGameType(int Type)
    {
        // Like every method that writes m_onceInGameEvents, this needs a row attached by a Create*
        // method first; otherwise the field is null and the call throws. Each such setter raises
        // m_Timestamp by one per call, even when the value does not change.
        m_onceInGameEvents.m_Type = Type;
        m_onceInGameEvents.m_Timestamp += 1;
    }
    

    public void RecordCostItems(int idx, bool isUsed)
    {
        // idx 0 to 4 each select one flag. Any other value changes no flag but still raises
        // m_Timestamp.
        if (idx == 0)
        {
            m_onceInGameEvents.m_IsItems0Used = isUsed;
        }
        else if (idx == 1)
        {
            m_onceInGameEvents.m_IsItems1Used = isUsed;
        }
        else if (idx == 2)
        {
            m_onceInGameEvents.m_IsItems2Used = isUsed;
        }
        else if (idx == 3)
        {
            m_onceInGameEvents.m_IsItems3Used = isUsed;
        }
        else if (idx == 4)
        {
            m_onceInGameEvents.m_IsItems4Used = isUsed;
        }
        m_onceInGameEvents.m_Timestamp += 1;
    }

    public void RecordCostHeart(bool isCost)
    {
        m_onceInGameEvents.m_IsCostHeart = isCost;
        m_onceInGameEvents.m_Timestamp += 1;
    }

    public void RecordBuyHeart(bool isBuy)
    {
        m_onceInGameEvents.m_IsBuyHeart = isBuy;
        m_onceInGameEvents.m_Timestamp += 1;
    }

    public void RecordUsedCarAndLv(int CarID, int Lv)
    {
        m_onceInGameEvents.m_UsedCarID = CarID;
        m_onceInGameEvents.m_UsedCarLv = Lv;
        m_onceInGameEvents.m_Timestamp += 1;
    }

    public void RecordPlayStage(int Stage)
    {
        m_onceInGameEvents.m_Stage = Stage;
        m_onceInGameEvents.m_Timestamp += 1;
    }
	
	/// <summary>
	/// Adds a timed event whose StartTime and EndTime are both set to the current moment;
	/// RecordGameEventSetEndTime later moves EndTime forward. The event is kept only in memory
	/// until SaveCustomEvent writes the whole list.
	/// </summary>
	public int  RecordGameEvent(int EventKey=0, 
								int StatValue=0,
								int DiffValue=0)
	{
	    GameEvent data = new GameEvent();
        data.EventDate = System.DateTime.Now;
	    data.EventKey = EventKey;
        data.StartTime = DateTime.Now;  
        data.EndTime = DateTime.Now;  
        data.StatValue = StatValue;
        data.DiffValue = DiffValue;
		
		this.m_ArrayOfGameEvents.Add(data);
		
		// IndexOf looks up the entry just added. Callers keep the result as a handle for
		// RecordGameEventSetEndTime and RecordGameEventData. The handle stops matching once
		// LoadCustomGameEvent replaces the list.
		return m_ArrayOfGameEvents.IndexOf(data);
	}
	
	public void RecordGameEventSetEndTime(int index)
	{
	    // An index outside the list throws ArgumentOutOfRangeException. GameEvent is a reference
	    // type here, so this assignment changes the stored entry itself.
	    m_ArrayOfGameEvents[index].EndTime = DateTime.Now;
	}
	
	public GameEvent RecordGameEventData(int index)
	{
		// Returns the stored object rather than a copy, so changes made through it are what
		// SaveCustomEvent writes.
		return m_ArrayOfGameEvents[index];
	}

    public void RecordGamePaidN2O(int N)
    {
        m_onceInGameEvents.m_GamePaidN2O = N;
        m_onceInGameEvents.m_Timestamp += 1;
    }

    public void IncreaseBonusN2O(int add)
    {
        // Accumulates rather than overwrites. A zero or negative add still changes the sum (a
        // negative one lowers it), but only a positive add counts as a change in m_Timestamp.
        m_onceInGameEvents.m_BonusN2OBuy += add;
        if (add > 0)
            m_onceInGameEvents.m_Timestamp += 1;
    }

    public void IncreaseBonusProtectiveCover(int add)
    {
        m_onceInGameEvents.m_BonusProtectiveCoverBuy += add;
        if (add > 0)
            m_onceInGameEvents.m_Timestamp += 1;
    }

    public void RecordStarRank(int star)
    {
        m_onceInGameEvents.m_StarRank = star;
        m_onceInGameEvents.m_Timestamp += 1;
    }

    public void RecordN2OFinalRemain(int N)
    {
        m_onceInGameEvents.m_N2OFinalRemain = N;
        m_onceInGameEvents.m_Timestamp += 1;
    }

    public void RecordTryAgain(bool isTryAgain)
    {
        m_onceInGameEvents.m_TryAgain = isTryAgain;
        m_onceInGameEvents.m_Timestamp += 1;
    }

    public void RecordExtendFor10SecTimes(int add)
    {
        // Same accumulate rule: for example, calls with 1, 1 and 0 raise the count by 2 and
        // m_Timestamp by 2.
        m_onceInGameEvents.m_ExtendFor10Sec += add;
        if (add > 0)
            m_onceInGameEvents.m_Timestamp += 1;
    }

    public void RecordPlayDate(int YY, int MM, int DD)
    {
        // Setting a year other than -1 here is what allows the parameterless SaveThisInGameEvents
        // to write the row.
        m_onceInGameEvents.m_Date.Set(YY, MM, DD);
        m_onceInGameEvents.m_Timestamp += 1;
    }

    public void RecordIsUseRentMotor(bool isUseRentMotor)
    {
        m_onceInGameEvents.m_IsUseRentMotor = isUseRentMotor;
        m_onceInGameEvents.m_Timestamp += 1;
    }

    public void RecordGlobalRaceAttendCost(int costType, int costvalue)
    {
        // The cost type picks one of three fields: 0 for heart, 1 for coin and 2 for diamond. Any
        // other type stores nothing but still raises m_Timestamp.
        switch (costType)
        {
            case 0:
                m_onceInGameEvents.m_HeartCostInGlobalRace = costvalue;
                break;
            case 1:
                m_onceInGameEvents.m_CoinCostInGlobalRace = costvalue;
                break;
            case 2:
                m_onceInGameEvents.m_DiamondCostInGlobalRace = costvalue;
                break;
            default:
                break;
        }
        m_onceInGameEvents.m_Timestamp += 1;
    }

    public void RecordGlobalRaceCycleID(int cycle_id)
    {
        m_onceInGameEvents.m_RaceCycleID = cycle_id;
        m_onceInGameEvents.m_Timestamp += 1;
    }

    /// <summary>
    /// All the tally methods from here through the item methods share one shape. Each adds the
    /// amount to one field and raises the record's m_Timestamp only when the amount is positive.
    /// For example, calls with 50 and then 0 leave the field 50 higher and m_Timestamp one higher.
    /// </summary>
    public void RecordMoneyGainFromFirstPay(int addMoney)
    {
        m_GameConsumption_Money.m_gainFromFirstPay += addMoney;
        if (addMoney > 0)
            m_GameConsumption_Money.m_Timestamp += 1;
    }

    public void RecordMoneyGainFromPay(int addMoney)
    {
        m_GameConsumption_Money.m_gainFromPay += addMoney;
        if (addMoney > 0)
            m_GameConsumption_Money.m_Timestamp += 1;
    }

    public void RecordMoneyGainFromDailyLogin(int addMoney)
    {
        m_GameConsumption_Money.m_gainFromDailyLogin += addMoney;
        if (addMoney > 0)
            m_GameConsumption_Money.m_Timestamp += 1;
    }

    public void RecordMoneyGainFromCareer(int addMoney)
    {
        m_GameConsumption_Money.m_gainFromCareer += addMoney;
        if (addMoney > 0)
            m_GameConsumption_Money.m_Timestamp += 1;
    }

    public void RecordMoneyGainFromQuest(int addMoney)
    {
        m_GameConsumption_Money.m_gainFromQuest += addMoney;
        if (addMoney > 0)
            m_GameConsumption_Money.m_Timestamp += 1;
    }

    public void RecordMoneyGainFromGiftCode(int addMoney)
    {
        m_GameConsumption_Money.m_gainFromGiftCode += addMoney;
        if (addMoney > 0)
            m_GameConsumption_Money.m_Timestamp += 1;
    }

    /// <summary>
    /// Cost methods also add: the spent amount is added, not subtracted, so this field is a running
    /// total of spending and expects a positive number.
    /// </summary>
    public void RecordMoneyCostFromBuyCar(int decMoney)
    {
        m_GameConsumption_Money.m_costFromBuyCar += decMoney;
        if (decMoney > 0)
            m_GameConsumption_Money.m_Timestamp += 1;
    }

    public void RecordMoneyCostFromEnhanceCar(int decMoney)
    {
        m_GameConsumption_Money.m_costFromEnhanceCar += decMoney;
        if (decMoney > 0)
            m_GameConsumption_Money.m_Timestamp += 1;
    }

    public void RecordMoneyCostFromBuyItem(int decMoney)
    {
        m_GameConsumption_Money.m_costFromBuyItem += decMoney;
        if (decMoney > 0)
            m_GameConsumption_Money.m_Timestamp += 1;
    }

    public void RecordMoneyCostFromBuySuit(int decMoney)
    {
        m_GameConsumption_Money.m_costFromBuySuit += decMoney;
        if (decMoney > 0)
            m_GameConsumption_Money.m_Timestamp += 1;
    }

    public void RecordMoneyGainFromGlobalContest(int addMoney)
    {
        m_GameConsumption_Money.m_gainFromGlobalContest += addMoney;
        if (addMoney > 0)
            m_GameConsumption_Money.m_Timestamp += 1;
    }

    public void RecordMoneyGainFromGlobalContestReward(int addMoney)
    {
        m_GameConsumption_Money.m_gainFromGlobalContestReward += addMoney;
        if (addMoney > 0)
            m_GameConsumption_Money.m_Timestamp += 1;
    }

    public void RecordMoneyCostInGlobalRace(int addMoney)
    {
        m_GameConsumption_Money.m_costInGlobalRace += addMoney;
        if (addMoney > 0)
            m_GameConsumption_Money.m_Timestamp += 1;
    }

    /// <summary>
    /// Diamond tallies follow the same add-and-count rule as the money tallies above. They live in
    /// m_GameConsumption_Diamond, which SaveGameConsumption writes to its own file.
    /// </summary>
    public void RecordDiamondGainFromFirstPay(int addDiamond)
    {
        m_GameConsumption_Diamond.m_gainFromFirstPay += addDiamond;
        if (addDiamond > 0)
            m_GameConsumption_Diamond.m_Timestamp += 1;
    }

    public void RecordDiamondGainFromPay(int addDiamond)
    {
        m_GameConsumption_Diamond.m_gainFromPay += addDiamond;
        if (addDiamond > 0)
            m_GameConsumption_Diamond.m_Timestamp += 1;
    }

    public void RecordDiamondGainFromDailyLogin(int addDiamond)
    {
        m_GameConsumption_Diamond.m_gainFromDailyLogin += addDiamond;
        if (addDiamond > 0)
            m_GameConsumption_Diamond.m_Timestamp += 1;
    }

    public void RecordDiamondGainFromCareer(int addDiamond)
    {
        m_GameConsumption_Diamond.m_gainFromCareer += addDiamond;
        if (addDiamond > 0)
            m_GameConsumption_Diamond.m_Timestamp += 1;
    }

    public void RecordDiamondGainFromQuest(int addDiamond)
    {
        m_GameConsumption_Diamond.m_gainFromQuest += addDiamond;
        if (addDiamond > 0)
            m_GameConsumption_Diamond.m_Timestamp += 1;
    }

    public void RecordDiamondGainFromGiftCode(int addDiamond)
    {
        m_GameConsumption_Diamond.m_gainFromGiftCode += addDiamond;
        if (addDiamond > 0)
            m_GameConsumption_Diamond.m_Timestamp += 1;
    }

    public void RecordDiamondCostFromBuyCar(int decDiamond)
    {
        m_GameConsumption_Diamond.m_costFromBuyCar += decDiamond;
        if (decDiamond > 0)
            m_GameConsumption_Diamond.m_Timestamp += 1;
    }

    public void RecordDiamondCostFromEnhanceCar(int decDiamond)
    {
        m_GameConsumption_Diamond.m_costFromEnhanceCar += decDiamond;
        if (decDiamond > 0)
            m_GameConsumption_Diamond.m_Timestamp += 1;
    }

    public void RecordDiamondCostFromBuyItem(int decDiamond)
    {
        m_GameConsumption_Diamond.m_costFromBuyItem += decDiamond;
        if (decDiamond > 0)
            m_GameConsumption_Diamond.m_Timestamp += 1;
    }

    public void RecordDiamondCostFromBuySuit(int decDiamond)
    {
        m_GameConsumption_Diamond.m_costFromBuySuit += decDiamond;
        if (decDiamond > 0)
            m_GameConsumption_Diamond.m_Timestamp += 1;
    }

    public void RecordDiamondGainFromGlobalContest(int addDiamond)
    {
        m_GameConsumption_Diamond.m_gainFromGlobalContest += addDiamond;
        if (addDiamond > 0)
            m_GameConsumption_Diamond.m_Timestamp += 1;
    }

    public void RecordDiamondGainFromGlobalContestReward(int addDiamond)
    {
        m_GameConsumption_Diamond.m_gainFromGlobalContestReward += addDiamond;
        if (addDiamond > 0)
            m_GameConsumption_Diamond.m_Timestamp += 1;
    }

    public void RecordDiamondCostFromGift(int addDiamond)
    {
        m_GameConsumption_Diamond.m_costFromGift += addDiamond;
        if (addDiamond > 0)
            m_GameConsumption_Diamond.m_Timestamp += 1;
    }

    public void RecordDiamondCostInGlobalRace(int addDiamond)
    {
        m_GameConsumption_Diamond.m_costInGlobalRace += addDiamond;
        if (addDiamond > 0)
            m_GameConsumption_Diamond.m_Timestamp += 1;
    }

    public void RecordDiamondCostInRechargeN2O(int addDiamond)
    {
        m_GameConsumption_Diamond.m_costInRechargeN2O += addDiamond;
        if (addDiamond > 0)
            m_GameConsumption_Diamond.m_Timestamp += 1;
    }

    public void RecordDiamondCostInRechargeProtectiveCover(int addDiamond)
    {
        m_GameConsumption_Diamond.m_costInRechargeProtectiveCover += addDiamond;
        if (addDiamond > 0)
            m_GameConsumption_Diamond.m_Timestamp += 1;
    }

    /// <summary>
    /// Rent-ticket tallies follow the same rule. They write into m_GameConsumption_RentTicket,
    /// which is created or loaded by LoadConsumptionData.
    /// </summary>
    public void RecordTicketGainFromDailyLogin(int add)
    {
        m_GameConsumption_RentTicket.m_gainFromDailyLogin += add;
        if (add > 0)
            m_GameConsumption_RentTicket.m_Timestamp += 1;
    }

    public void RecordTicketGainFromDailyLoginEveryday(int add)
    {
        m_GameConsumption_RentTicket.m_gainFromDailyLogin_Everyday += add;
        if (add > 0)
            m_GameConsumption_RentTicket.m_Timestamp += 1;
    }

    public void RecordTicketGainFromDownloadReward(int add)
    {
        m_GameConsumption_RentTicket.m_gainFromDownloadReward += add;
        if (add > 0)
            m_GameConsumption_RentTicket.m_Timestamp += 1;
    }

    public void RecordTicketGainFromQuest(int add)
    {
        m_GameConsumption_RentTicket.m_gainFromQuest += add;
        if (add > 0)
            m_GameConsumption_RentTicket.m_Timestamp += 1;
    }

    public void RecordTicketGainFromCareer(int add)
    {
        m_GameConsumption_RentTicket.m_gainFromCareer += add;
        if (add > 0)
            m_GameConsumption_RentTicket.m_Timestamp += 1;
    }

    public void RecordTicketGainFromGiftCode(int add)
    {
        m_GameConsumption_RentTicket.m_gainFromGiftCode += add;
        if (add > 0)
            m_GameConsumption_RentTicket.m_Timestamp += 1;
    }

    public void RecordItemGainFromFirstPay(int id, int add)
    {
        // id indexes the array sized from GameConfig's Props.item list. An id outside that array
        // throws IndexOutOfRangeException, and only the tally for that id is changed.
        m_GameConsumption_Items[id].m_gainFromFirstPay += add;
        if (add > 0)
            m_GameConsumption_Items[id].m_Timestamp += 1;
    }

    public void RecordItemGainFromPay(int id, int add)
    {
        m_GameConsumption_Items[id].m_gainFromPay += add;
        if (add > 0)
            m_GameConsumption_Items[id].m_Timestamp += 1;
    }

    public void RecordItemGainFromDailyLogin(int id, int add)
    {
        m_GameConsumption_Items[id].m_gainFromDailyLogin += add;
        if (add > 0)
            m_GameConsumption_Items[id].m_Timestamp += 1;
    }

    public void RecordItemGainFromCareer(int id, int add)
    {
        m_GameConsumption_Items[id].m_gainFromCareer += add;
        if (add > 0)
            m_GameConsumption_Items[id].m_Timestamp += 1;
    }

    public void RecordItemGainFromQuest(int id, int add)
    {
        m_GameConsumption_Items[id].m_gainFromQuest += add;
        if (add > 0)
            m_GameConsumption_Items[id].m_Timestamp += 1;
    }
    
    public void RecordItemGainFromGiftCode(int id, int add)
    {
        m_GameConsumption_Items[id].m_gainFromGiftCode += add;
        if (add > 0)
            m_GameConsumption_Items[id].m_Timestamp += 1;
    }

    public void RecordItemGainFromGlobalContest(int id, int add)
    {
        m_GameConsumption_Items[id].m_gainFromGlobalContest += add;
        if (add > 0)
            m_GameConsumption_Items[id].m_Timestamp += 1;
    }

    public void RecordItemGainFromGlobalContestReward(int id, int add)
    {
        m_GameConsumption_Items[id].m_gainFromGlobalContestReward += add;
        if (add > 0)
            m_GameConsumption_Items[id].m_Timestamp += 1;
    }

    public void RecordItemGainFromUsingGameMoneyBuy(int id, int add)
    {
        m_GameConsumption_Items[id].m_gainFromUsingGameMoneyBuy += add;
        if (add > 0)
            m_GameConsumption_Items[id].m_Timestamp += 1;
    }

    public void RecordIsUnsufficientWhenBuyCar(int carId, bool IsInSuff)
    {
        // The flag is stored in m_IsPayForIt. m_Timestamp rises on every call, whatever the flag
        // value.
        m_ArrayOfCarStatusAtStarNum[carId].m_IsPayForIt = IsInSuff;
        m_ArrayOfCarStatusAtStarNum[carId].m_Timestamp += 1;
    }

    public void RecordRentMotorCount(int carId, int add)
    {
        // carId indexes the array sized from GameConfig's vehicle region list. An id outside that
        // array throws IndexOutOfRangeException.
        m_ArrayOfCarStatusAtStarNum[carId].m_RentCount += add;
        if (add > 0)
            m_ArrayOfCarStatusAtStarNum[carId].m_Timestamp += 1;
    }

    public void RecordRentMotorTicketCount(int carId, int add)
    {
        m_ArrayOfCarStatusAtStarNum[carId].m_RentTicketCount += add;
        if (add > 0)
            m_ArrayOfCarStatusAtStarNum[carId].m_Timestamp += 1;
    }

    /// <summary>
    /// lv picks the field that stores the star count: 0 sets m_BuyAt and 1 to 20 set the matching
    /// m_Level_N_At. For example, lv 3 with star 12 stores 12 in m_Level_3_At. Other levels store
    /// nothing.
    /// </summary>
    public void RecordCarStatusAt(int carId, int lv, int star)
    {
        switch (lv)
        {
            case 0:
                m_ArrayOfCarStatusAtStarNum[carId].m_BuyAt = star;
                break;
            case 1:
                m_ArrayOfCarStatusAtStarNum[carId].m_Level_1_At = star;
                break;
            case 2:
                m_ArrayOfCarStatusAtStarNum[carId].m_Level_2_At = star;
                break;
            case 3:
                m_ArrayOfCarStatusAtStarNum[carId].m_Level_3_At = star;
                break;
            case 4:
                m_ArrayOfCarStatusAtStarNum[carId].m_Level_4_At = star;
                break;
            case 5:
                m_ArrayOfCarStatusAtStarNum[carId].m_Level_5_At = star;
                break;
            case 6:
                m_ArrayOfCarStatusAtStarNum[carId].m_Level_6_At = star;
                break;
            case 7:
                m_ArrayOfCarStatusAtStarNum[carId].m_Level_7_At = star;
                break;
            case 8:
                m_ArrayOfCarStatusAtStarNum[carId].m_Level_8_At = star;
                break;
            case 9:
                m_ArrayOfCarStatusAtStarNum[carId].m_Level_9_At = star;
                break;
            case 10:
                m_ArrayOfCarStatusAtStarNum[carId].m_Level_10_At = star;
                break;
            case 11:
                m_ArrayOfCarStatusAtStarNum[carId].m_Level_11_At = star;
                break;
            case 12:
                m_ArrayOfCarStatusAtStarNum[carId].m_Level_12_At = star;
                break;
            case 13:
                m_ArrayOfCarStatusAtStarNum[carId].m_Level_13_At = star;
                break;
            case 14:
                m_ArrayOfCarStatusAtStarNum[carId].m_Level_14_At = star;
                break;
            case 15:
                m_ArrayOfCarStatusAtStarNum[carId].m_Level_15_At = star;
                break;
            case 16:
                m_ArrayOfCarStatusAtStarNum[carId].m_Level_16_At = star;
                break;
            case 17:
                m_ArrayOfCarStatusAtStarNum[carId].m_Level_17_At = star;
                break;
            case 18:
                m_ArrayOfCarStatusAtStarNum[carId].m_Level_18_At = star;
                break;
            case 19:
                m_ArrayOfCarStatusAtStarNum[carId].m_Level_19_At = star;
                break;
            case 20:
                m_ArrayOfCarStatusAtStarNum[carId].m_Level_20_At = star;
                break;
        }
        // Raised even when lv matched no case, so an unknown level still counts as a change.
        m_ArrayOfCarStatusAtStarNum[carId].m_Timestamp += 1;
    }

    /// <summary>
    /// Gift ids outside the configured package list are ignored without error. Valid ids change
    /// today's set through m_TodayGiftIdx, so LoadGiftData must have run first.
    /// </summary>
    public void RecorGiftIsBuy(int giftID, bool isBuy)
    {
        if (giftID >= 0 && giftID < SingletonClass<GameConfig>.Singleton.GiftPackage.m_Packages.Length)
        {
            m_giftDataArray[m_TodayGiftIdx][giftID].m_IsBuy = isBuy;
            m_giftDataArray[m_TodayGiftIdx][giftID].m_Timestamp += 1;
        }
    }

    public void RecorGiftPopupTimes(int giftID, int add)
    {
        if (giftID >= 0 && giftID < SingletonClass<GameConfig>.Singleton.GiftPackage.m_Packages.Length)
        {
            // Popup, confirm and payment counters follow the accumulate rule: only a positive add
            // raises m_Timestamp.
            m_giftDataArray[m_TodayGiftIdx][giftID].m_PopupTimes += add;
            if (add > 0)
                m_giftDataArray[m_TodayGiftIdx][giftID].m_Timestamp += 1;
        }
    }

    public void RecorGiftClickConfirmCount(int giftID, int add)
    {
        if (giftID >= 0 && giftID < SingletonClass<GameConfig>.Singleton.GiftPackage.m_Packages.Length)
        {
            m_giftDataArray[m_TodayGiftIdx][giftID].m_ClickConfirmCount += add;
            if (add > 0)
                m_giftDataArray[m_TodayGiftIdx][giftID].m_Timestamp += 1;
        }
    }

    public void RecorGiftTimesForSuccessPay(int giftID, int add)
    {
        if (giftID >= 0 && giftID < SingletonClass<GameConfig>.Singleton.GiftPackage.m_Packages.Length)
        {
            m_giftDataArray[m_TodayGiftIdx][giftID].m_TimesForSuccessPay += add;
            if (add > 0)
                m_giftDataArray[m_TodayGiftIdx][giftID].m_Timestamp += 1;
        }
    }

    /// <summary>
    /// Appends a new unit on each call. A suit recorded twice appears twice, and SaveSuitStatusData
    /// writes every entry. The log line reads back the unit just added.
    /// </summary>
    public void RecordSuitStatus(int suitID, int lv)
    {
        m_SuitStatus.m_SuitStatusUnitSet.Add(new SuitStatusUnit(suitID, lv));
        Debuger.Log("Suit " + m_SuitStatus.m_SuitStatusUnitSet[m_SuitStatus.m_SuitStatusUnitSet.Count - 1].m_id.ToString()
            + " is " + m_SuitStatus.m_SuitStatusUnitSet[m_SuitStatus.m_SuitStatusUnitSet.Count - 1].m_Lv.ToString() + " Lv.");
    }

    // MARK: - Serialization to disk(s)
    public void SaveThisInGameEvents()
    {
        // Skips when there is no attached row or when its year is still -1. A row is written only
        // after its year has been set to another value, for example through RecordPlayDate.
        if (m_onceInGameEvents == null || m_onceInGameEvents.m_Date.m_Year == -1)
        {
            return;
        }

        try
        {
            // Append keeps earlier rows. Each row goes in as a four-byte length from
            // BinaryWriter.Write(int), followed by the protobuf bytes, which is the layout
            // LoadGameEvent reads back. For example, a 37-byte message adds 41 bytes to the file.
            using (var fileStream = new FileStream(m_gameEventsFullName, FileMode.Append, FileAccess.Write, FileShare.None))
            using (BinaryWriter bw = new BinaryWriter(fileStream))
            using (var stream = new MemoryStream())
            {
                stream.Flush();
                ProtoBuf.Serializer.Serialize(stream, m_onceInGameEvents);
                var bytesToSave = stream.ToArray();
                bw.Write(bytesToSave.Length);
                bw.Write(bytesToSave);
                stream.Close();

                // The detach happens only after the write; if anything above throws, the catch
                // below leaves the row attached so it can be saved again.
                DeattachAnInGameEventRowData();
            }

        }
        catch (Exception exception)
        {
            Debuger.LogError("[ERROR] Save Player Data Exception: " + exception);
        }
    }

    /// <summary>
    /// Writes any given row without the year check. It detaches the current row only when that same
    /// object was passed, so saving some other row leaves the play in progress untouched.
    /// </summary>
    public void SaveThisInGameEvents(InGameEvents assignedEvent)
    {
        if (assignedEvent == null)
        {
            return;
        }

        try
        {
            using (var fileStream = new FileStream(m_gameEventsFullName, FileMode.Append, FileAccess.Write, FileShare.None))
            using (BinaryWriter bw = new BinaryWriter(fileStream))
            using (var stream = new MemoryStream())
            {
                stream.Flush();
                ProtoBuf.Serializer.Serialize(stream, assignedEvent);
                var bytesToSave = stream.ToArray();
                bw.Write(bytesToSave.Length);
                bw.Write(bytesToSave);
                stream.Close();

                if (assignedEvent == m_onceInGameEvents)
                    DeattachAnInGameEventRowData();
            }
        }
        catch (Exception exception)
        {
            Debuger.LogError("[ERROR] Save Player Data Exception: " + exception);
        }
    }

    /// <summary>
    /// Each data set has its own try block, so a failure on one file does not stop the others.
    /// Money, diamond and ticket files each hold a single protobuf message with no length prefix,
    /// written by File.WriteAllBytes. The items file uses the length-prefixed layout.
    /// </summary>
    private void SaveGameConsumption()
    {
        try
        {
            using (var stream = new MemoryStream())
            {
                stream.Flush();
                ProtoBuf.Serializer.Serialize(stream, m_GameConsumption_Money);
                var bytesToSave = stream.ToArray();
                System.IO.File.WriteAllBytes(m_moneyConsumptionFullName, bytesToSave);
                stream.Close();               
            }                            
        }
        catch (Exception exception)
        {
            Debuger.LogError("[ERROR] Save Player Data Exception: " + exception);
        }

        try
        {
            using (var stream = new MemoryStream())
            {
                stream.Flush();
                ProtoBuf.Serializer.Serialize(stream, m_GameConsumption_Diamond);
                var bytesToSave = stream.ToArray();
                System.IO.File.WriteAllBytes(m_diamandConsumptionFullName, bytesToSave);
                stream.Close();
            }
        }
        catch (Exception exception)
        {
            Debuger.LogError("[ERROR] Save Player Data Exception: " + exception);
        }

        try
        {
            // The first record opens the file with Create, which truncates the old file. The loop
            // then reopens it with Append for each further record. The loop bound comes from
            // GameConfig rather than from the array, and both have the same length because
            // LoadConsumptionData sized the array from that config.
            using (var fileStream = new FileStream(m_itemsConsumptionFullName, FileMode.Create, FileAccess.Write, FileShare.None))
            using (BinaryWriter bw = new BinaryWriter(fileStream))
            using (var stream = new MemoryStream())
            {
                stream.Flush();
                ProtoBuf.Serializer.Serialize(stream, m_GameConsumption_Items[0]);
                var bytesToSave = stream.ToArray();
                bw.Write(bytesToSave.Length);
                bw.Write(bytesToSave);
                stream.Close();
            }
            // Records go out in id order, which LoadConsumptionData relies on to put each tally
            // back at its id.
            for (int i = 1; i < SingletonClass<GameConfig>.Singleton.Props.item.Length; i++)
            {
                using (var fileStream = new FileStream(m_itemsConsumptionFullName, FileMode.Append, FileAccess.Write, FileShare.None))
                using (BinaryWriter bw = new BinaryWriter(fileStream))
                using (var stream = new MemoryStream())
                {
                    stream.Flush();
                    ProtoBuf.Serializer.Serialize(stream, m_GameConsumption_Items[i]);
                    var bytesToSave = stream.ToArray();
                    bw.Write(bytesToSave.Length);
                    bw.Write(bytesToSave);
                    stream.Close();
                }
            }                    
        }
        catch (Exception exception)
        {
            Debuger.LogError("[ERROR] Save Player Data Exception: " + exception);
        }

        try
        {
            using (var stream = new MemoryStream())
            {
                stream.Flush();
                ProtoBuf.Serializer.Serialize(stream, m_GameConsumption_RentTicket);
                var bytesToSave = stream.ToArray();
                System.IO.File.WriteAllBytes(m_rentTicketConsumptionFullName, bytesToSave);
                stream.Close();
            }
        }
        catch (Exception exception)
        {
            Debuger.LogError("[ERROR] Save Player Data Exception: " + exception);
        }   
    }

    private void SaveCarStatusAtStarNum()
    {
        try
        {
            // Same truncate-then-append pattern as the items file, with one record per car in id
            // order. The file stays readable by LoadCarStatusAtStarNum, which reads records in
            // this same order.
            using (var fileStream = new FileStream(m_carStatusAtStarNumFullName, FileMode.Create, FileAccess.Write, FileShare.None))
            using (BinaryWriter bw = new BinaryWriter(fileStream))
            using (var stream = new MemoryStream())
            {
                stream.Flush();
                ProtoBuf.Serializer.Serialize(stream, m_ArrayOfCarStatusAtStarNum[0]);
                var bytesToSave = stream.ToArray();
                bw.Write(bytesToSave.Length);
                bw.Write(bytesToSave);
                stream.Close();
            }
            for (int i = 1; i < SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.region.Length; i++)
            {
                using (var fileStream = new FileStream(m_carStatusAtStarNumFullName, FileMode.Append, FileAccess.Write, FileShare.None))
                using (BinaryWriter bw = new BinaryWriter(fileStream))
                using (var stream = new MemoryStream())
                {
                    stream.Flush();
                    ProtoBuf.Serializer.Serialize(stream, m_ArrayOfCarStatusAtStarNum[i]);
                    var bytesToSave = stream.ToArray();
                    bw.Write(bytesToSave.Length);
                    bw.Write(bytesToSave);
                    stream.Close();
                }
            }            
        }
        catch (Exception exception)
        {
            Debuger.LogError("[ERROR] Save Player Data Exception: " + exception);
        }
    }

    /// <summary>
    /// Rewrites today's file from today's set, one length-prefixed record per configured package.
    /// This requires LoadGiftData to have set m_TodayGiftIdx; with -1, the list lookup throws and
    /// the catch logs it.
    /// </summary>
    public void SaveGiftData()
    {
        try
        {
            using (var fileStream = new FileStream(m_TodayGiftFullName, FileMode.Create, FileAccess.Write, FileShare.None))
            using (BinaryWriter bw = new BinaryWriter(fileStream))
            using (var stream = new MemoryStream())
            {
                stream.Flush();
                ProtoBuf.Serializer.Serialize(stream, m_giftDataArray[m_TodayGiftIdx][0]);
                var bytesToSave = stream.ToArray();
                bw.Write(bytesToSave.Length);
                bw.Write(bytesToSave);
                stream.Close();
            }
            for (int i = 1; i < SingletonClass<GameConfig>.Singleton.GiftPackage.m_Packages.Length; i++)
            {
                using (var fileStream = new FileStream(m_TodayGiftFullName, FileMode.Append, FileAccess.Write, FileShare.None))
                using (BinaryWriter bw = new BinaryWriter(fileStream))
                using (var stream = new MemoryStream())
                {
                    stream.Flush();
                    ProtoBuf.Serializer.Serialize(stream, m_giftDataArray[m_TodayGiftIdx][i]);
                    var bytesToSave = stream.ToArray();
                    bw.Write(bytesToSave.Length);
                    bw.Write(bytesToSave);
                    stream.Close();
                }
            }             
        }
        catch (Exception exception)
        {
            Debuger.LogError("[ERROR] Save Player Data Exception: " + exception);
        }
    }

    /// <summary>
    /// Adds one gift record to the file for that record's own m_Date, rather than to today's file.
    /// It creates the file when there is none and appends to it otherwise, so repeated calls for
    /// the same day stack up several records in one file.
    /// </summary>
    public void SaveGiftData(GiftData assignedGiftData)
    {
        try
        {
            CDate sysNow = assignedGiftData.m_Date;

            string strMonth = sysNow.NormalizedMonth();
            string strDay = sysNow.NormalizedDay();
            // The name is assembled the same way Initialize builds today's name, but from the
            // gift's date parts as returned by the CDate Normalized* methods.
            string mTmpGiftFullName = GetLogDataRootFolder() + m_GiftPrefixFileName + sysNow.NormalizedYear() + strMonth + strDay + ".gbin";

            FileMode thisOperation;
            if (!System.IO.File.Exists(mTmpGiftFullName))
            {
                thisOperation = FileMode.Create;
            }
            else
            {
                thisOperation = FileMode.Append;
            }
            using (var fileStream = new FileStream(mTmpGiftFullName, thisOperation, FileAccess.Write, FileShare.None))
            using (BinaryWriter bw = new BinaryWriter(fileStream))
            using (var stream = new MemoryStream())
            {
                stream.Flush();
                ProtoBuf.Serializer.Serialize(stream, assignedGiftData);
                var bytesToSave = stream.ToArray();
                bw.Write(bytesToSave.Length);
                bw.Write(bytesToSave);
                stream.Close();
            } 
        }
        catch (Exception exception)
        {
            Debuger.LogError("[ERROR] Save Player Data Exception: " + exception);
        }
    }

    /// <summary>
    /// Create truncates the file, so after a successful run it holds exactly the in-memory units in
    /// list order. An empty list leaves an empty file, which loads back as no suits.
    /// </summary>
    public void SaveSuitStatusData()
    {
        List<SuitStatusUnit> thisSetOfSuitStatusUnit = m_SuitStatus.m_SuitStatusUnitSet;

        try
        {
            using (var fileStream = new FileStream(m_suitStatusFullName, FileMode.Create, FileAccess.Write, FileShare.None))
            using (BinaryWriter bw = new BinaryWriter(fileStream))
            using (var stream = new MemoryStream())
            {
                stream.Flush();
                for (int i = 0; i < thisSetOfSuitStatusUnit.Count; i++)
                {
                    // SetLength(0) empties the shared buffer, so each record holds only its own
                    // message. Without it, ToArray would also return every earlier message and the
                    // length prefixes would cover the wrong bytes.
                    stream.SetLength(0);
                    ProtoBuf.Serializer.Serialize(stream, thisSetOfSuitStatusUnit[i]);
                    var bytesToSave = stream.ToArray();
                    bw.Write(bytesToSave.Length);
                    bw.Write(bytesToSave);
                }
                stream.Close();
            }                     
        }
        catch (Exception exception)
        {
            Debuger.LogError("[ERROR] Save Suit Data Exception: " + exception);
        }
    }

    /// <summary>
    /// Same layout as the suit file: one length-prefixed GameEvent per list entry, written in list
    /// order over a truncated file. After loading, the positions therefore match the handles
    /// RecordGameEvent returned.
    /// </summary>
    public void SaveCustomEvent()
	{
        FileStream fileStream = new FileStream(m_CustomEventFileFullName, FileMode.Create, FileAccess.Write, FileShare.None);
        try
        {
            using (BinaryWriter bw = new BinaryWriter(fileStream))
            using (var stream = new MemoryStream())
            {
                stream.Flush();
				
                for (int i = 0; i < m_ArrayOfGameEvents.Count; i++)
                {
                    stream.SetLength(0);
                    ProtoBuf.Serializer.Serialize(stream, m_ArrayOfGameEvents[i]);
                    var bytesToSave = stream.ToArray();
                    bw.Write(bytesToSave.Length);
                    bw.Write(bytesToSave);
                }
				
				
                stream.Close();
            }                     
        }
        catch (Exception exception)
        {
            Debuger.LogError("[ERROR] Save Suit Data Exception: " + exception);
        }
	}

    /// <summary>
    /// Returns false and leaves m_ArrayOfInGameEvents unchanged when the file does not exist.
    /// Otherwise it replaces that array with every stored row, in file order.
    /// </summary>
    public bool LoadGameEvent()
    {
        if (!File.Exists(m_gameEventsFullName))
        {
            return false;
        }
        byte[] bytes = File.ReadAllBytes(m_gameEventsFullName);
        if (bytes != null)
        {
            List<InGameEvents> thisListEvents = new List<InGameEvents>();
            int offset = 0;
            while (offset < bytes.Length)
            {
                // Each step reads the four-byte length, moves past it, copies that many bytes into
                // a fresh stream and rewinds to position 0 so Deserialize reads from the start.
                // For example, lengths 37 and 20 give record starts at offsets 0 and 41, and the
                // loop ends at offset 65, the end of the file.
                int size = BitConverter.ToInt32(bytes, offset);
                MemoryStream stream = new MemoryStream();
                offset += 4;
                stream.Write(bytes, offset, size);
                offset += (int)size;
                stream.Flush();
                stream.Position = 0;
                thisListEvents.Add(Serializer.Deserialize<InGameEvents>(stream));
                stream.Close();
            }
            m_ArrayOfInGameEvents = thisListEvents.ToArray();
        }
        return true;
    }
	
	/// <summary>
	/// Returns false when the file does not exist, and in that case leaves an empty list so
	/// RecordGameEvent can keep adding.
	/// </summary>
	public bool LoadCustomGameEvent()
    {
        if (!File.Exists(m_CustomEventFileFullName))
        {
            m_ArrayOfGameEvents = new List<GameEvent>();
            return false;
        }
        byte[] bytes = File.ReadAllBytes(m_CustomEventFileFullName);
        if (bytes != null)
        {
            List<GameEvent> thisListEvents = new List<GameEvent>();
            int offset = 0;
            while (offset < bytes.Length)
            {
                int size = BitConverter.ToInt32(bytes, offset);
                MemoryStream stream = new MemoryStream();
                offset += 4;
                stream.Write(bytes, offset, size);
                offset += (int)size;
                stream.Flush();
                stream.Position = 0;
                thisListEvents.Add(Serializer.Deserialize<GameEvent>(stream));
                stream.Close();
            }
            // The loaded list replaces any events recorded before Initialize.
            m_ArrayOfGameEvents = thisListEvents;
        }
        return true;
    }

    // MARK: - Deserialization from disk(s)
    private void LoadConsumptionData()
    {
        #region Analysis Consumption Money

        // A missing money file starts a new tally through Initialize(1000). The diamond, items and
        // ticket branches below do the same with their own starting arguments.
        if (!System.IO.File.Exists(m_moneyConsumptionFullName))
        {
            Debuger.LogWarning("Cant load from " + m_moneyConsumptionFullName + ", because it is not exsist. Initialize it.");
            m_GameConsumption_Money = new ConsumptionData_Money();
            m_GameConsumption_Money.Initialize(1000);

        }
        else {

            byte[] bytes = System.IO.File.ReadAllBytes(m_moneyConsumptionFullName);
            if (bytes != null)
            {
                MemoryStream stream = new MemoryStream();
                stream.Write(bytes, 0, (int)bytes.Length);
                stream.Flush();
                stream.Position = 0;
                // The whole file is one message, so it is read without a length prefix, matching
                // the File.WriteAllBytes save.
                m_GameConsumption_Money = Serializer.Deserialize<ConsumptionData_Money>(stream);
                // A stored m_Timestamp of 0 is raised to 1, so a loaded record never starts at 0.
                // The other loaders apply the same rule.
                if (m_GameConsumption_Money.m_Timestamp == 0f)
                {
                    m_GameConsumption_Money.m_Timestamp = 1f;
                }
                stream.Close();
            }
        }

        #endregion
        
        #region Analysis Consumption Diamond

        if (!System.IO.File.Exists(m_diamandConsumptionFullName))
        {
            Debuger.LogWarning("Cant load from " + m_diamandConsumptionFullName + ", because it is not exsist. Initialize it.");
            m_GameConsumption_Diamond = new ConsumptionData_Diamond();
            m_GameConsumption_Diamond.Initialize(0);

        }
        else {

            byte[] bytes = System.IO.File.ReadAllBytes(m_diamandConsumptionFullName);
            if (bytes != null)
            {
                MemoryStream stream = new MemoryStream();
                stream.Write(bytes, 0, (int)bytes.Length);
                stream.Flush();
                stream.Position = 0;
                m_GameConsumption_Diamond = Serializer.Deserialize<ConsumptionData_Diamond>(stream);
                if (m_GameConsumption_Diamond.m_Timestamp == 0f)
                {
                    m_GameConsumption_Diamond.m_Timestamp = 1f;
                }
                stream.Close();
            }

        }

        #endregion

        #region Analysis Consumption Items

        if (!System.IO.File.Exists(m_itemsConsumptionFullName))
        {
            Debuger.LogWarning("Cant load from " + m_itemsConsumptionFullName + ", because it is not exsist. Initialize it.");
            m_GameConsumption_Items = new ConsumptionData_Item[SingletonClass<GameConfig>.Singleton.Props.item.Length];
            for (int i = 0; i < m_GameConsumption_Items.Length; i++)
            {
                m_GameConsumption_Items[i] = new ConsumptionData_Item();
                // Seeding with no file: item 0 gets Initialize(1) and every other item gets
                // Initialize(0).
                if (i == 0)
                {
                    m_GameConsumption_Items[i].Initialize(1);
                }
                else
                {
                    m_GameConsumption_Items[i].Initialize(0);
                }
            }
        }
        else
        {
            byte[] bytes = System.IO.File.ReadAllBytes(m_itemsConsumptionFullName);
            if (bytes != null)
            {
                // Records fill slots in file order starting at 0, so each item id equals its
                // record's position, matching the order SaveGameConsumption writes.
                m_GameConsumption_Items = new ConsumptionData_Item[SingletonClass<GameConfig>.Singleton.Props.item.Length];
                int offset = 0;
                int itemIdx = 0;
                while (offset < bytes.Length)
                {
                    MemoryStream stream = new MemoryStream();
                    int size = BitConverter.ToInt32(bytes, offset);
                    offset += 4;
                    stream.Write(bytes, offset, size);
                    offset += size;
                    stream.Flush();
                    stream.Position = 0;
                    m_GameConsumption_Items[itemIdx] = Serializer.Deserialize<ConsumptionData_Item>(stream);
                    if (m_GameConsumption_Items[itemIdx].m_Timestamp == 0f)
                    {
                        m_GameConsumption_Items[itemIdx].m_Timestamp = 1f;
                    }
                    itemIdx++;                    
                    stream.Close();
                }
                // A file with fewer records than the configured item list gets fresh tallies for
                // the missing ids. Id 4 starts from PlayerData2's current protective cover count,
                // and i == 0 occurs only when the file had no records. For example, 3 records with
                // 5 configured items leave ids 3 and 4 to be created here.
                for (int i = itemIdx; i < SingletonClass<GameConfig>.Singleton.Props.item.Length; i++)
                {
                    m_GameConsumption_Items[i] = new ConsumptionData_Item();
                    if (i == 0)
                    {
                        m_GameConsumption_Items[i].Initialize(1);
                    }
                    else if (i == 4)
                    {
                        m_GameConsumption_Items[i].Initialize(SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCoverNum);
                    }
                    else {
                        m_GameConsumption_Items[i].Initialize(0);
                    }
                }
                
            }
        }


        #endregion

        #region Analysis Consumption Ticket

        if (!System.IO.File.Exists(m_rentTicketConsumptionFullName))
        {
            Debuger.LogWarning("Cant load from " + m_rentTicketConsumptionFullName + ", because it is not exsist. Initialize it.");
            m_GameConsumption_RentTicket = new ConsumptionData_RentTicket();
            // The ticket tally starts through Initialize(1) when no file exists; a stored file is
            // read whole, like the money and diamond files.
            m_GameConsumption_RentTicket.Initialize(1);

        }
        else
        {

            byte[] bytes = System.IO.File.ReadAllBytes(m_rentTicketConsumptionFullName);
            if (bytes != null)
            {
                MemoryStream stream = new MemoryStream();
                stream.Write(bytes, 0, (int)bytes.Length);
                stream.Flush();
                stream.Position = 0;
                m_GameConsumption_RentTicket = Serializer.Deserialize<ConsumptionData_RentTicket>(stream);
                if (m_GameConsumption_RentTicket.m_Timestamp == 0f)
                {
                    m_GameConsumption_RentTicket.m_Timestamp = 1f;
                }
                stream.Close();
            }

        }

        #endregion
    }

    /// <summary>
    /// Loads per-car records from the length-prefixed file, or seeds them when there is no file.
    /// Either way the array ends up sized from GameConfig's vehicle region list.
    /// </summary>
    private void LoadCarStatusAtStarNum()
    {
        if (!System.IO.File.Exists(m_carStatusAtStarNumFullName))
        {
            Debuger.LogWarning("Cant load from " + m_carStatusAtStarNumFullName + ", because it is not exsist. Initialize it.");
            m_ArrayOfCarStatusAtStarNum = new CarStatusAtStarNum[SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.region.Length];
            for (int i = 0; i < m_ArrayOfCarStatusAtStarNum.Length; i++)
            {
                m_ArrayOfCarStatusAtStarNum[i] = new CarStatusAtStarNum();
                // Car 0 is seeded with 0 and every other car with -1, the same number as
                // StarType.NO_OBJ.
                if (i == 0)
                {
                    m_ArrayOfCarStatusAtStarNum[i].Initialize(0);
                }
                else
                {
                    m_ArrayOfCarStatusAtStarNum[i].Initialize(-1);
                }
            }
        }
        else
        {
            byte[] bytes = System.IO.File.ReadAllBytes(m_carStatusAtStarNumFullName);
            if (bytes != null)
            {
                m_ArrayOfCarStatusAtStarNum = new CarStatusAtStarNum[SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.region.Length];
                int offset = 0;
                int itemIdx = 0;
                while (offset < bytes.Length)
                {
                    MemoryStream stream = new MemoryStream();
                    int size = BitConverter.ToInt32(bytes, offset);
                    offset += 4;
                    stream.Write(bytes, offset, size);
                    offset += size;
                    stream.Flush();
                    stream.Position = 0;
                    // Records go into slots in file order, so car ids line up with the save order
                    // of SaveCarStatusAtStarNum.
                    m_ArrayOfCarStatusAtStarNum[itemIdx] = Serializer.Deserialize<CarStatusAtStarNum>(stream);
                    if (m_ArrayOfCarStatusAtStarNum[itemIdx].m_Timestamp == 0f)
                    {
                        m_ArrayOfCarStatusAtStarNum[itemIdx].m_Timestamp = 1f;
                    }
                    itemIdx++;
                    stream.Close();
                }
                // Slots past the last stored record get the same seeds as a missing file. This
                // covers vehicles added to the config after the file was written.
                for (int i = itemIdx; i < SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.region.Length; i++)
                {
                    m_ArrayOfCarStatusAtStarNum[i] = new CarStatusAtStarNum();
                    if (i == 0)
                    {
                        m_ArrayOfCarStatusAtStarNum[i].Initialize(0);
                    }
                    else
                    {
                        m_ArrayOfCarStatusAtStarNum[i].Initialize(-1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds one GiftData[] per name in m_giftFullNames and adds each to m_giftDataArray at the
    /// same position. While doing so, it records which position holds today's file.
    /// </summary>
    private void LoadGiftData()
    {
        for (int fileCounter = 0; fileCounter < m_giftFullNames.Count; fileCounter++)
        {
            string sourceGiftName = m_giftFullNames[fileCounter];
            if (sourceGiftName == m_TodayGiftFullName)
            {
                // Today's name is always in the list, either found by Directory.GetFiles or
                // inserted at 0 by Initialize, so this sets m_TodayGiftIdx during the loop.
                m_TodayGiftIdx = fileCounter;
            }
            // Files listed by Directory.GetFiles existed when they were listed, so this branch
            // serves mainly today's name added by Initialize. Each package slot i gets
            // Initialize(i).
            if (!File.Exists(sourceGiftName))
            {
                Debuger.LogWarning("Cant load from " + sourceGiftName + ", because it is not exsist. Initialize it.");
                GiftData[] thisData = new GiftData[SingletonClass<GameConfig>.Singleton.GiftPackage.m_Packages.Length];
                for (int i = 0; i < thisData.Length; i++)
                {
                    thisData[i] = new GiftData();
                    thisData[i].Initialize(i);
                }
                m_giftDataArray.Add(thisData);
            }
            else
            {
                byte[] bytes = File.ReadAllBytes(sourceGiftName);
                if (bytes != null)
                {
                    GiftData[] thisData = new GiftData[SingletonClass<GameConfig>.Singleton.GiftPackage.m_Packages.Length];
                    int offset = 0;
                    int giftIdx = 0;
                    while (offset < bytes.Length)
                    {
                        MemoryStream stream = new MemoryStream();
                        int size = BitConverter.ToInt32(bytes, offset);
                        offset += 4;
                        stream.Write(bytes, offset, size);
                        offset += size;
                        stream.Flush();
                        stream.Position = 0;
                        // The gift id equals the record's position in the file, matching the
                        // package order that SaveGiftData writes.
                        thisData[giftIdx] = Serializer.Deserialize<GiftData>(stream);
                        if (thisData[giftIdx].m_Timestamp == 0f)
                        {
                            thisData[giftIdx].m_Timestamp = 1f;
                        }
                        giftIdx++;
                        stream.Close();
                    }
                    // Packages added to the config after the file was written get fresh records,
                    // so every slot is filled and the gift Record* methods can index any valid id.
                    for (int i = giftIdx; i < SingletonClass<GameConfig>.Singleton.GiftPackage.m_Packages.Length; i++)
                    {
                        thisData[i] = new GiftData();
                        thisData[i].Initialize(i);
                    }
                    m_giftDataArray.Add(thisData);
                }
            }
        }

    }

    /// <summary>
    /// Reads any gift file by full path into a new array sized by the configured package count,
    /// without touching m_giftDataArray. Slots past the stored records stay null, m_Timestamp is
    /// left as stored, and a missing file returns null.
    /// </summary>
    public GiftData[] LoadGiftData(string giftDataName)
    {
        if (!File.Exists(giftDataName))
        {
            return null;
        }
        
        byte[] bytes = File.ReadAllBytes(giftDataName);
        GiftData[] loadedOnce = new GiftData[SingletonClass<GameConfig>.Singleton.GiftPackage.m_Packages.Length];
        if (bytes != null)
        {
            int offset = 0;
            int giftIdx = 0;
            while (offset < bytes.Length)
            {
                MemoryStream stream = new MemoryStream();
                int size = BitConverter.ToInt32(bytes, offset);
                offset += 4;
                stream.Write(bytes, offset, size);
                offset += size;
                stream.Flush();
                stream.Position = 0;
                loadedOnce[giftIdx] = Serializer.Deserialize<GiftData>(stream);
                giftIdx++;
                stream.Close();
            }

            return loadedOnce;
        }
        return null;
    }

    /// <summary>
    /// Returns the live list, one set per gift file, with today's set at m_TodayGiftIdx. Changes
    /// made through it reach what SaveGiftData writes for today.
    /// </summary>
    public List<GiftData[]> GetGiftData_InRuntime()
    {
        return m_giftDataArray;
    }

    /// <summary>
    /// Loads owned suits from the length-prefixed file, or builds the list from PlayerData2 when
    /// there is no file. Either way, m_SuitStatus is recreated before any unit is added.
    /// </summary>
    private void LoadSuitStatusData()
    {
        if (!System.IO.File.Exists(m_suitStatusFullName))
        {
            Debuger.LogWarning("Cant load from " + m_suitStatusFullName + ", because it is not exsist. Initialize it.");
            m_SuitStatus = new SuitStatus();
            m_SuitStatus.Initialize();
            // With no file, each true entry in PlayerData2.Suits is recorded at level 1 through
            // RecordSuitStatus. That call needs the m_SuitStatus created just above.
            for (int i = 0; i < SingletonClass<PlayerData2>.Singleton.Suits.Length; i++)
            {
                if (SingletonClass<PlayerData2>.Singleton.Suits[i])
                {
                    RecordSuitStatus(i, 1);
                }
            }
        }
        else
        {
            byte[] bytes = File.ReadAllBytes(m_suitStatusFullName);
            if (bytes != null)
            {
                // With a file present, PlayerData2 is not consulted: units are added in file
                // order, including any duplicates that were saved.
                m_SuitStatus = new SuitStatus();
                m_SuitStatus.Initialize();
                int offset = 0;
                while (offset < bytes.Length)
                {
                    MemoryStream stream = new MemoryStream();
                    int size = BitConverter.ToInt32(bytes, offset);
                    offset += 4;
                    stream.Write(bytes, offset, size);
                    offset += size;
                    stream.Flush();
                    stream.Position = 0;
                    m_SuitStatus.m_SuitStatusUnitSet.Add(Serializer.Deserialize<SuitStatusUnit>(stream));
                    stream.Close();
                }
            }
        }
    }
}
