using UnityEngine;

/// <summary>
/// 課金ポップアップメニューの商品のデータクラス
/// </summary>
public class PayMenuConfig : ScriptableObject
{
	[System.Serializable]
	/// <summary>
	/// 課金ポップアップ画面の単品商品のデータクラス
	/// </summary>
	public class PayMenuItem_new
	{
		public PayMenuItemData_new items;		// 単品商品のデータ
	}

	/// <summary>
	///  課金ポップアップ画面マンスリー商品のデータクラス
	/// </summary>
	[System.Serializable]
	public class PayMenuMonthCardItem
	{
		public MonthCardData items;		// 定期購入の商品データ
	}

	public enum GoodsType
    {
        GoldCoin,	// コイン商品
        Diamond,	// ダイヤ商品
        Item,		// アイテム商品
		/// <summary>
		/// Payment in real currency rather than in-game goods.
		/// </summary>
		RMB,		// RMB決済
		None,
		Heart,		// hearts (the props menu's entry cost icon)
    }

	[System.Serializable]
	public class MonthCardData
	{
		public int imageID = 0;						// UI表示するアイコンID
		/// <summary>
		/// The card pays this amount every day for numOfDay days.
		/// </summary>
		public int goodsValuePerDay = 0;			// 1日何枚
		public int numOfDay = 0;					// 何日分のカード
		public GoodsType goodsValueType = GoodsType.None;	// 商品価値のタイプ
		public GoodsType goodsPriceType = GoodsType.None;	// 商品価格のタイプ
		public int goodsOriginalPrice = 0;			// 商品の原価
		/// <summary>
		/// Discount on goodsOriginalPrice.
		/// </summary>
		public int discount = 0;					// 割引率
        public string goodsName;
	}
	/// <summary>
	/// Subscription items for the normal payment route.
	/// </summary>
	public PayMenuMonthCardItem[] monthCardItem;		// 定期購入商品のデータ配列

	[System.Serializable]
	public class PayMenuItemData_new
	{
		public int imageID = 0;                  // UI表示するアイコンID
		public int goodsValue = 0;				// 商品の価値（量）
        public GoodsType goodsValueType = GoodsType.None;	// 商品価値のタイプ
        public GoodsType goodsPriceType = GoodsType.None;	// 商品価格のタイプ
		public int goodsOriginalPrice = 0;		// 商品の原価
		public int discount = 0;				// 割引率
        public string goodsName;
	}

	public PayMenuItem_new[] goldCoinItem_new;	// コイン商品のデータ配列
	public PayMenuItem_new[] diamondItem_new;	// ダイヤ商品のデータ配列
    /// <summary>
    /// 破損金の価格設定クラス
    /// </summary>
    [System.Serializable]
    public class LoseRentMotorPrice
    {
        /// <summary>
        /// Level range key written as a string, such as 2_3.
        /// </summary>
        public string Level;                // ２_３などレベルを定義する
        public int price = 0;              // 破損金の価格
    }
    public LoseRentMotorPrice[] loseRentMotorPrice;	// 破損金の価格データ配列

	/// <summary>
	/// ALI決済MonthCard商品リスト
	/// </summary>
	public PayMenuMonthCardItem[] monthCardItem_SMSALI;		// 定期購入商品

	/// <summary>
	/// ALI決済単品商品リスト
	/// </summary>
	public PayMenuItem_new[] diamondItem_SMSALI;	// ダイヤ商品
}
