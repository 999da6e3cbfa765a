using ProtoBuf;

/// <summary>
/// Saved race items: how many of each the player owns (…Num) and which are selected for the next
/// race. BoostCount is the boost stock of the race being run and is not saved.
/// </summary>
[ProtoContract]
public class PlayerItem
{
	[ProtoMember(1, IsRequired = true)]
	public int StartAccelerationNum { get; set; }
	[ProtoMember(2, IsRequired = true)]
	public int AccelerationEnhancedNum { get; set; }
	[ProtoMember(3, IsRequired = true)]
	public int IncreaseBoostCountNum { get; set; }
	[ProtoMember(4, IsRequired = true)]
	public int BoostEnhancedNum { get; set; }
	[ProtoMember(5, IsRequired = true)]
	public int ProtectiveCoverNum { get; set; }
	[ProtoMember(6, IsRequired = true)]
	public bool StartAcceleration { get; set; }
	[ProtoMember(7, IsRequired = true)]
	public bool AccelerationEnhanced { get; set; }
	[ProtoMember(8, IsRequired = true)]
	public bool IncreaseBoostCount { get; set; }
	[ProtoMember(9, IsRequired = true)]
	public bool BoostEnhanced { get; set; }
	[ProtoMember(10, IsRequired = true)]
	public bool ProtectiveCover { get; set; }
	[ProtoMember(11, IsRequired = true)]
	public bool MaxMotorEnhance { get; set; }

	public int BoostCount { get; set; }

	public void CreateNewOne()
	{
		Clear();
	}

	/// <summary>
	/// Fields missing from an older save read as 0 or false, which are valid here.
	/// </summary>
	public void CovertVersion(uint fromVersion)
	{
	}

	public void Clear()
	{
		StartAccelerationNum = 0;
		AccelerationEnhancedNum = 0;
		IncreaseBoostCountNum = 0;
		BoostEnhancedNum = 0;
		ProtectiveCoverNum = 0;
		StartAcceleration = false;
		AccelerationEnhanced = false;
		IncreaseBoostCount = false;
		BoostEnhanced = false;
		ProtectiveCover = false;
		MaxMotorEnhance = false;
		BoostCount = 0;
	}
}
