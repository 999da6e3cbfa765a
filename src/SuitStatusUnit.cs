using System;
using ProtoBuf;

/// <summary>
/// A suit reaching a level, dated (SU0X008.bin holds one per change).
/// </summary>
[ProtoContract]
public class SuitStatusUnit
{
	[ProtoMember(1)] public int m_id;
	[ProtoMember(2)] public int m_Lv;
	[ProtoMember(3)] public CDate m_date;

	// For the deserializer.
	private SuitStatusUnit()
	{
	}

	public SuitStatusUnit(int id, int lv)
	{
		m_id = id;
		m_Lv = lv;
		m_date = new CDate();
		m_date.Set(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
	}
}
