/*
 * Tracks a daily spending quota of 100 that is saved with protobuf and refilled when the calendar
 * day changes. CanBuyGoods first refreshes the day, then remembers the price if it fits.
 * ReduceQuota then deducts that remembered price, so it must follow a successful check.
 */
using System;
using UnityEngine;
using ProtoBuf;

[ProtoContract]
[Serializable]
public class DailyPay
{
	private const float quota = 100.0f;
	[ProtoMember( 1, IsRequired = true )]
	private DateTime m_lastPayDate = new DateTime( 1999, 1, 1 );
	[ProtoMember( 2, IsRequired = true )]
	private float m_remainQuota = DailyPay.quota;
	private float m_price;
	private bool m_lastBuyResult;

	public DailyPay()
	{
	}

	public DateTime LastPayDate
	{
		get
		{
			return m_lastPayDate;
		}
		set
		{
			m_lastPayDate = value;
		}
	}

	public float RemainQuota
	{
		get
		{
			return m_remainQuota;
		}
		set
		{
			m_remainQuota = value;
		}
	}

    public bool LastBuyResult
    {
        get{
            return m_lastBuyResult;
        }
    }

	public void CreatNewOne()
	{
		Reset();
	}

	public bool CanBuyGoods(float _price)
	{
		HasChangeDate();

		// Example: 30 remaining and a price of 40 gives -10, so the purchase is refused.
		if( RemainQuota - _price >= 0.0f )
		{
			m_price = _price;
			
			m_lastBuyResult = true;
			return m_lastBuyResult;
		}
		else
		{
			m_lastBuyResult = false;
			return m_lastBuyResult;
		}
	}

	/// <summary>
	/// 扣除额度
	/// </summary>
	public void ReduceQuota()
	{
		if( m_price == 0.0f )
		{
			Debug.LogWarning( "**********Price Error**********" );
		}

		RemainQuota -= m_price;
		m_price = 0.0f;
	}

	private bool HasChangeDate()
	{
		if( LastPayDate.Date != DateTime.Now.Date )
		{
			Reset();
			return true;
		}

		return false;
	}

	/// <summary>
	/// 每天重置
	/// </summary>
	private void Reset()
	{
		// 最后支付时间 
		LastPayDate = DateTime.Now.Date;
		RemainQuota = DailyPay.quota;
	}

	public void Clear()
	{

	}

	public void CovertVersion( uint formVersion )
	{
	}
}
