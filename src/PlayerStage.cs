using System;
using ProtoBuf;

/// <summary>
/// Saved state of one story or time-attack stage: lock, stars, grade and the money-stage
/// cooldown (m_requiringCDSecondTime &gt; 0 marks a stage with a cooldown).
/// </summary>
[ProtoContract]
public class PlayerStage
{
	public enum State
	{
		Disable = 0,
		Enable,
	}

	[ProtoMember(1, IsRequired = true)]
	public State Status { get; set; }
	[ProtoMember(2, IsRequired = true)]
	public int Star { get; set; }
	[ProtoMember(3, IsRequired = true)]
	public int Grade { get; set; }
	[ProtoMember(4, IsRequired = true)]
	public bool NeedDownload { get; set; }
	[ProtoMember(5, IsRequired = true)]
	public bool IsNew { get; set; }
	[ProtoMember(6, IsRequired = true)]
	public bool IsJustPass { get; set; }
	[ProtoMember(7, IsRequired = true)]
	public bool IsJustUnlocked { get; set; }
	[ProtoMember(8, IsRequired = true)]
	public int PlayNum { get; set; }
	[ProtoMember(9, IsRequired = true)]
	public DateTime m_tillTheEndOfCDTime;
	[ProtoMember(10, IsRequired = true)]
	public int m_requiringCDSecondTime;

	public void CreateNewOne()
	{
		Status = State.Disable;
		Star = 0;
		Grade = 0;
		NeedDownload = true;
		IsNew = false;
		IsJustPass = false;
		IsJustUnlocked = false;
		PlayNum = 0;
		m_tillTheEndOfCDTime = DateTime.MinValue;
		m_requiringCDSecondTime = 0;
	}

	/// <summary>
	/// Fields missing from an older save read as their defaults, which are valid here.
	/// </summary>
	public void ConvertVersion(uint fromVersion)
	{
	}
}
