using UnityEngine;

/// <summary>
/// GiftPackage情報を提供するScriptableObjectClass
/// </summary>
public class GiftPackageConfig : ScriptableObject 
{
	public PackageConfig[] m_Packages;

	[System.Serializable]
	public class PackageConfig
	{
		public GiftName			m_giftName;							//ギフト名称
		/// <summary>
		/// Lower numbers are shown first.
		/// </summary>
		public int		 		m_priority = 0;						//表示優先度、数字が小さい方が優先して表示される
		public PackageFirstShownInStage	m_FirstShowInStage = PackageFirstShownInStage.Unactive;		//ステージでの初回表示状態
		public PackageState		m_state = PackageState.CanBuy;		//購入状態（購入不可、購入可能、購入済み）
		/// <summary>
		/// Total stars needed before the package unlocks.
		/// </summary>
		public int 				m_ConstraintStarNum = 0;			//開放に必要な総獲得走法評価	
		public TypeOfPrice 		m_PriceType;						//パッケージ値段のデノミネーション
		/// <summary>
		/// Shown together with m_OriginalCost so the discount can be seen.
		/// </summary>
		public int 				m_OnSaleCost = 0;					//現在の値段
		public int 				m_OriginalCost = 0;					//定価
		public double			m_TimeLength_hr;					//N時間お得
		public string			m_Contents;							//パッケージの内容
		public int		 		m_GivenMoney = 0;					//Coin付与数
		/// <summary>
		/// An entry of 0 means no car is given.
		/// </summary>
		public int[] 			m_GivenCarID = null;				//車種付与ID Inspectorで指定する。(0:なし)
		public int 				m_GivenCarOrigPrice = 0;			//車種付与の定価（今回仕様だと指定しない）
		public int		 		m_GivenSuitID = 0;					//スーツID
		public int		 		m_GivenSuitOrigPrice = 0;			//スーツの定価（今回仕様だと指定しない）
		public int		 		m_GivenStartAccelerationNum;		//スタートブースト付与数
		public int 				m_GivenAccelerationEnhancedNum;		//加速アップ付与数
		public int 				m_GivenBoostEnhancedNum;			//Boost強化付与数
		/// <summary>
		/// Each m_Given*Num field is a count of that item added on purchase.
		/// </summary>
		public int		 		m_GivenProtectiveCoverNum;			//結界付与数
	}

	public enum PackageState
	{
		CanBuy,	//購入可能
		Abandon,	//購入不可
		Bought,		//購入済み
	}

	public enum PackageFirstShownInStage
	{
		Unactive,	// パッケージ非アクティブ
		Active,		// パッケージアクティブ
		Shown,		// パッケージ表示済み
	}
}
