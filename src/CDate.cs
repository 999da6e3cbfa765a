using System;
using ProtoBuf;

/// <summary>
/// A calendar day in the analytics records. m_Year is -1 until Set is called.
/// </summary>
[ProtoContract]
public class CDate
{
	[ProtoMember(1)] public int m_Year;
	[ProtoMember(2)] public int m_Month;
	[ProtoMember(3)] public int m_Day;

	public CDate()
	{
		m_Year = -1;
	}

	public void Set(int year, int month, int day)
	{
		m_Year = year;
		m_Month = month;
		m_Day = day;
	}

	public string NormalizedYear()
	{
		return m_Year.ToString("0000");
	}

	public string NormalizedMonth()
	{
		return m_Month.ToString("00");
	}

	public string NormalizedDay()
	{
		return m_Day.ToString("00");
	}

	public string toSting()
	{
		return NormalizedYear() + "/" + NormalizedMonth() + "/" + NormalizedDay();
	}
}
