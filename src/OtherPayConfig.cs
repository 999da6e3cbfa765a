/*
 * ScriptableObject asset holding a list of serializable pay entries, each with a name, a PayType,
 * a price, text and m_addNum.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OtherPayConfig : ScriptableObject
{
	[Serializable]
	public class OtherPay
	{
		public string m_name;
		public PayType m_type;
		public int m_price;
		public string m_text;
		public int m_addNum;
	}
	
	public List<OtherPay> m_data;
}
