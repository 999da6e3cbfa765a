/*
 * Serves as the lookup data for vehicles, rider accessories, suits and the motor ability map, read
 * through index-based getters. A vehicle's stat at a given level is its base level plus the add
 * values of that level's entry in the vehicle's first item region, so itemRegion[0] also acts as
 * the level table. Boost counts combine this data with the current motor and level from
 * PlayerData2 and, in one game mode, with the current race content, so those singletons must be
 * ready before GetBoostCount is called. Most getters index arrays directly and throw on an
 * out-of-range id; the part-name getters instead wrap non-negative indices.
 */
using System;
using UnityEngine;

/// <summary>
/// 広場情報を提供するScriptableObjectClass
/// </summary>
public class PlazaConfig : ScriptableObject
{
	// プレイヤーのステータス上下範囲
	[System.Serializable]
	public class MinMaxFloat
	{
		public float min;
		public float max;

		/// <summary>
		/// The parameterless constructor and the static get() both return a new instance with min
		/// and max at zero.
		/// </summary>
		public MinMaxFloat() {}
		public static MinMaxFloat get()
		{
			return new MinMaxFloat();
		}
	}
	
	[System.Serializable]
	public class MinMax2Float
	{
		/// <summary>
		/// Following the DriftLvStuff comments, allLvMin is the lower bound shared by all levels,
		/// while minLvMax and maxLvMax bound the upper value at the lowest and the highest level.
		/// </summary>
		public float allLvMin;
		public float minLvMax;
		public float maxLvMax;
		
		public MinMax2Float() {}
		public static MinMax2Float get()
		{
			return new MinMax2Float();
		}
	}

	public VehicleStuffs		vehicleStuffs;				// 車要素
	public AccessoryStuffs		accessoryStuffs;			// アクセサリ要素
	public Suit[] suits;                // スーツ一覧
	public MotorAbilityMap		motorAbilityMap;

	// アクセサリーの各状態数を返す
	public int GetAccessoryLenght(TypeOfAccessoryRegion region, int riderID)
	{
		// riderID indexes riders, and the numeric value of the region enum indexes that rider's
		// region array, which starts with three slots.
		return this.accessoryStuffs.riders[riderID].region[(int)region].item.Length;
	}
	
	// アクセサリーのパーツ名を返す
	public string GetAccessoryPart(TypeOfAccessoryRegion region, int riderID, int index)
	{
		// The index wraps, so any non-negative value maps into range: index 7 with 5 items reads
		// item 2. A negative index stays negative after % and throws.
		index %= this.accessoryStuffs.riders[riderID].region[(int)region].item.Length;	// インデックスをモドス
		return this.accessoryStuffs.riders[riderID].region[(int)region].item[index].partName;
	}
	
	// 車のパーツ名を返す
	public string GetVehiclePart(int index)
	{
		// The same wrap applies here: with 4 vehicles, index 9 reads vehicle 1.
		index %= this.vehicleStuffs.region.Length;	// インデックスをモドス
		return this.vehicleStuffs.region[index].vehicleName;
	}

    /// <summary>
    /// 車の情報を取得する
    /// </summary>
    /// <param name="carID">CarID.</param>
    /// <param name="type">取得する情報のタイプ</param>
    public ItemRegion GetVehicleItemRegine(int carID, TypeOfItemRegion type)
    {
        // A linear search returns the first region of the requested type, or null if the car has
        // none, so callers must check the result for null.
        for (int i = 0; i < this.vehicleStuffs.region[carID].itemRegion.Length; ++i)
        {
            if (this.vehicleStuffs.region[carID].itemRegion[i].itemType == type)
            {
                return this.vehicleStuffs.region[carID].itemRegion[i];
            }
        }

        return null;
    }

	/// <summary>
	/// These are direct lookups with no bounds check, so an id outside the array throws.
	/// </summary>
	public Rider	GetRider(int riderID)		{ return	this.accessoryStuffs.riders[riderID];			}
	public VehicleRegion	GetVehicle(int carID)		{ return	this.vehicleStuffs.region[carID];				}
	// レベルアップによる能力値をすべて取得
	public void	GetVehicleLVDetail(int carID, int lv, ref int spdLV, ref int accLV, ref int hdlLV)
	{
		VehicleRegion vehicle = this.vehicleStuffs.region[carID];
		// Starting from the base levels means lv 0 returns the base stats unchanged.
		hdlLV = vehicle.baseHdlLV;
        accLV = vehicle.baseAccLV;
        spdLV = vehicle.baseSpdLV;

        if (lv > 0)
        {
            // Only entry lv - 1 is added, so each entry holds the whole bonus for its level rather
            // than a step. Example: baseSpdLV 2 plus item[2].addSpdLV 4 gives spdLV 6 for lv 3. An
            // lv larger than the item count throws.
            hdlLV = hdlLV + vehicle.itemRegion[0].item[lv - 1].addHdlLV;
            accLV = accLV + vehicle.itemRegion[0].item[lv - 1].addAccLV;
            spdLV = spdLV + vehicle.itemRegion[0].item[lv - 1].addSpdLV;
        }
	}

    /// <summary>
    /// レース中にメーターへ表示する最大レベルでの能力値を取得する
    /// </summary>
    /// <param name="carID"></param>
    /// <param name="spdMaxLV"></param>
    /// <param name="accMaxLV"></param>
    /// <param name="hdlMaxLV"></param>
    public void GetVehicleMaxLVDetail(int carID, ref int spdMaxLV, ref int accMaxLV, ref int hdlMaxLV)
    {
        VehicleRegion vehicle = this.vehicleStuffs.region[carID];
        // The last entry of the first item region is treated as the top level, so this method
        // ignores maxLevel in LevelUpStuffs.
        ColorItem[] colorItems = vehicle.itemRegion[0].item;

        hdlMaxLV = vehicle.baseHdlLV;
        accMaxLV = vehicle.baseAccLV;
        spdMaxLV = vehicle.baseSpdLV;

        hdlMaxLV = hdlMaxLV + colorItems[colorItems.Length - 1].addHdlLV;
        accMaxLV = accMaxLV + colorItems[colorItems.Length - 1].addAccLV;
        spdMaxLV = spdMaxLV + colorItems[colorItems.Length - 1].addSpdLV;
    }
	
	/// <summary>
	/// とりあえずコードからアクセス可能なMaxレベルを返し
	/// </summary>
	public int GetMaxLVNumber()
	{
		// Returns the configured maxLevel, which defaults to 20; this is separate from the
		// item-array length that the other max-level methods use.
		return this.vehicleStuffs.levelUpStuffs.maxLevel;
	}
	
	/// <summary>
	/// 現在出撃しているmotorのBoost使用回数
	/// </summary>
	public int GetBoostCount()
	{
		// In game mode 1, when the current race's m_SpecificMotorType is 0, the motor's top-level
		// count is returned instead of the count for its real level.
		if (SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode == 1 && SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent().m_SpecificMotorType == 0 )
			return GetBoostCountMax();
		int carID = SingletonClass<PlayerData2>.Singleton.CurMotor;
		int motorLV = SingletonClass<PlayerData2>.Singleton.Motors[carID].LV;
		// The vehicle is read through the GameConfig singleton's Plaza, not through this instance.
		VehicleRegion motorData = SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(carID);
		// Integer division adds one boost per boostIncreasePerNumLevelUp levels: boostCount 3, LV
		// 7 and a step of 3 give 3 + 2 = 5. A step of 0 throws DivideByZeroException.
		return motorData.boostCount + (int)(motorLV / motorData.boostIncreasePerNumLevelUp);
	}

	/// <summary>
	/// 現在出撃しているmotorのメーターレベルが最大だった時のBoost使用回数
	/// </summary>
	public int GetBoostCountMax()
	{
		int carID = SingletonClass<PlayerData2>.Singleton.CurMotor;
		VehicleRegion motorData = SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(carID);
		// The item count of the first region stands for the top level: 20 items with a step of 3
		// add 6 boosts.
		int maxLv = motorData.itemRegion[0].item.Length;
		return motorData.boostCount + (int)(maxLv / motorData.boostIncreasePerNumLevelUp);
	}
	
	// 車要素
	[System.Serializable]
	public class VehicleStuffs
	{
		public TypeOfTheStuffs stuffType;
		public LevelUpStuffs	levelUpStuffs;
		public GameObject boostEndEffect;	// boost効果終結時のエフェクト

		// クラッシュ範囲調整
		public float crashColliderRadius = 5f;
		public float raceEndBrakeRatio = 3f;
		public VehicleRegion[]	region;
	}
	
	// レベルアップ
	[System.Serializable]
	public class LevelUpStuffs	// レベルアップステータス上昇ステータス
	{
		/// <summary>
		/// Defaults to 20; only GetMaxLVNumber reads it.
		/// </summary>
		public int maxLevel = 20;
		public HandleLVStuffs handleLVStuffs;
	}

	// ハンドルレベルアップ
	[System.Serializable]
	public class HandleLVStuffs
	{
		/// <summary>
		/// One speed range is shared by all motor types, and each entry in driftLevelStuffs carries
		/// its own motoType.
		/// </summary>
		public MinMaxFloat	correspondingSpeed;		// ドリフトレベルが対応する速さの範囲(min/maxは全車共通)
		public DriftLvStuff[] driftLevelStuffs;

	}

	// ドリフトに関するもの
	[System.Serializable]
	public class DriftLvStuff
	{
		public Common.MOTOTYPE motoType;
		public PlazaConfig.MinMax2Float slideConst;			// 横滑りの強さ（全LVでのmin/max, 最大LVでのmax）
		public PlazaConfig.MinMax2Float spinConst;			// 先行スピンの強さ（全LVでのmin/max, 最大LVでのmax）
		public PlazaConfig.MinMax2Float maxDriftAngle;		// 最大入力角度（全LVでのmin/max, 最大LVでのmax）
		public PlazaConfig.MinMax2Float reducedRadius;		// ハンドリンスの最終的な値（全LVでのmin/max, 最大LVでのmax）
	}

	// 車リージョン
	[System.Serializable]
	public class VehicleRegion
	{
		public string chineseName;				// 説明用漢字
		public string vehicleName;
		public bool enable;
		public int sortIndex;
		public Common.MOTOTYPE vehicleType;		// 原付き二種、原付き一種、一種
		public Common.BoostType boostType;
		public GameObject effect;				// 車のエンジン火噴き
	    public GameObject DriftEffect;	        //<! ドリフト時の処理
	    public GameObject ProtectEffect;		// 結界エフェクト
		public GameObject FieldEffect;			// ブースト電撃エフェクト
		public GameObject WindLineEffect;		// ブースト放射線エフェクト
	    public Vector3 shadowScale = Vector3.one;	//<! 影のスケール
	    public Vector3 motorCamPos = Vector3.zero;
	    /// <summary>
	    /// Feeds GetBoostCount and GetBoostCountMax together with the field below; the defaults
	    /// give 3 boosts plus one for every 3 levels.
	    /// </summary>
	    public int boostCount = 3;              // 最初にリミットとなるブーストの回数
        public int boostIncreasePerNumLevelUp = 3;        // ブースト回数増加に必要なレベル+1の値(0910調整)
		// 車種能力上下範囲[LV]
		public int baseSpdLV;
		public int baseAccLV;
		public int baseHdlLV;
		public float		driftAngle;				// ドリフト中の角度(横向き角度はこれに影響されない)		
		public float		magicSpeedScale;		// マジックアワー専用：車を持った時の見た目の大きさ
		public TypeOfPrice priceType;
		public int		price;					// 値段
		public int		price_new;				// プレイヤーへ見せる出す新しい値段
		public int		starCondition;			// リース条件(0:最初のリース, N:Star-N)
		/// <summary>
		/// Element 0 is read as the level table by GetVehicleLVDetail, GetVehicleMaxLVDetail and
		/// GetBoostCountMax, so it should hold one ColorItem per level.
		/// </summary>
		public ItemRegion[]	itemRegion;
		public RentCarTicketRegion	RentCarTicket;	// 一時リースの料金、走行距離

		public CarLevelType	carLevel;				// 車の階級

		public bool				isGift;				// ギフトで貸与した車かどうか
		public bool				isGP;				// GP専用
	}

	// 車種レンタルチケット
	[System.Serializable]
	public class RentCarTicketRegion
	{
		public TypeOfTicket ticketType;		// レンタルチケットの種類
		public int			costOfTicket;	// レンタルチケット枚数
		public int			costOfGold;		// レンタルゴールド数
		public float		timeLimit;		// 有効期間（sec）
		// 装着したときの車のステータス
		public float		maxSpeed;	
		public float		acceleration;
		public float		handle;
		public int			LV;
	}

	// 色要素リージョン
	[System.Serializable]
	public class ItemRegion
	{
		public TypeOfItemRegion itemType;
		public ColorItem[]	item;
	}

	// アクセサリー要素
	[System.Serializable]
	public class AccessoryStuffs
	{
		public TypeOfTheStuffs stuffType = TypeOfTheStuffs.Accessory;
		public Rider[]	riders;

	}
	
	// アクセサリーリージョン
	[System.Serializable]
	public class AccessoryRegion
	{
		public TypeOfAccessoryRegion stuffRegion;
		public Item[]	item;
	}
	
	// 選手
	[System.Serializable]
	public class Rider {
		public string name;
		public string partName;
		public bool isFemale;
		public TypeOfPrice priceType;
		public int		price;				// 値段
		/// <summary>
		/// Starts with three region slots; the accessory getters index them by the numeric value of
		/// TypeOfAccessoryRegion.
		/// </summary>
		public AccessoryRegion[] region = new AccessoryRegion[3];
	}
	
	// アクセサリー
	[System.Serializable]
	public class Accessory {
		public string		name;
		public TypeOfAccessoryRegion	stuffRegion;
		public string		partName;
		public int			index;
	}

	// スーツ
	[System.Serializable]
	public class Suit {
		public string		suitName;
		public int			riderIdx;
        public string       riderName;
        public string       riderPartName;
        public bool         isFemale;
        public TypeOfPrice  priceType;
        public int          price;
		public SuitAbilityType suitAbility;
		public int          MaxLv;
		public GameObject	MaxLvEffect;
		/// <summary>
		/// Starts with three accessory slots per suit.
		/// </summary>
		public Accessory[] accessory = new Accessory[3];
	}

	/// <summary>
	/// モーター能力割合表
	/// </summary>
	[System.Serializable]
	public class MotorAbilityMap
	{
		public int baseSpd;
		public int baseAcc;
		public int baseHdl;

		public int[] addSpd;
		public int[] addAcc;
		public int[] addHdl;
	}
	
}
