using UnityEngine;

using System;
using System.Collections.Generic;

/// <summary>
/// SMS課金の際に使用するSMSパッケージ名、パッケージ価格の対応表を保持する
/// </summary>
public class SMSPayConfig : ScriptableObject
{
	[System.Serializable]
	//! 課金アイテムデータ
	public class PayItem
	{
		public string m_name;				//!< 商品名
		public SMSPayType m_type;			//!< 課金タイプ
		public int m_price;					//!< 値段
		public int m_addNum;				//!< 追加数
		/// <summary>
		/// True means the item is hidden once the player has bought it before.
		/// </summary>
		public bool m_isCanBeFirstPay;		//!< 初回限定商品かどうか(true: 過去に購入してると表示しない, false: 過去に購入していても表示する)
	}
	
	public List<PayItem> m_items;			//!< 課金アイテム配列
}
