using System;
using ProtoBuf;

/// <summary>
/// One gift package's day of analytics (GP0X006yyyyMMdd.gbin, one record per package).
/// m_Type is the package id.
/// </summary>
[ProtoContract]
public class GiftData
{
	[ProtoMember(1)] public int m_Type;
	[ProtoMember(2)] public bool m_IsBuy;
	[ProtoMember(3)] public int m_PopupTimes;
	[ProtoMember(4)] public int m_ClickConfirmCount;
	[ProtoMember(5)] public int m_TimesForSuccessPay;
	[ProtoMember(6)] public CDate m_Date;
	[ProtoMember(7)] public float m_Timestamp;
	[ProtoMember(8)] public float m_LastUploadStamp;

	/// <summary>
	/// A fresh record for package giftID, dated today.
	/// </summary>
	public void Initialize(int giftID)
	{
		m_Type = giftID;
		m_Date = new CDate();
		m_Date.Set(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
	}

	public void SyncTimeStamp()
	{
		m_LastUploadStamp = m_Timestamp;
	}
}
