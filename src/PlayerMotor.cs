using System;
using ProtoBuf;

/// <summary>
/// Saved state of one motor: lock/buy/rent status, upgrade level, colour and the ability levels
/// a rent ticket writes over them.
/// </summary>
[ProtoContract]
public class PlayerMotor
{
	public enum State
	{
		Disable = 0,	// needs more stars
		NeedBuy,
		Enable,
		InRenting,
	}

	[ProtoMember(1, IsRequired = true)]
	public State Status { get; set; }
	[ProtoMember(2, IsRequired = true)]
	public int LV { get; set; }
	[ProtoMember(3, IsRequired = true)]
	public bool IsNew { get; set; }
	[ProtoMember(4, IsRequired = true)]
	public int CarColor { get; set; }
	[ProtoMember(5, IsRequired = true)]
	public int AccelerationLV { get; set; }
	[ProtoMember(6, IsRequired = true)]
	public int SpeedLV { get; set; }
	[ProtoMember(7, IsRequired = true)]
	public int HandleLV { get; set; }
	[ProtoMember(8, IsRequired = true)]
	public DateTime RentDeadLine { get; set; }

	/// <summary>
	/// Motor 0 is owned from the start; a motor that needs no stars can be bought at once.
	/// </summary>
	public void CreateNewOne(int motorID)
	{
		Status = State.Disable;
		if (motorID == 0)
			Status = State.Enable;
		else if (SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(motorID).enable
			&& SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(motorID).starCondition <= 0)
			Status = State.NeedBuy;
		LV = 0;
		IsNew = false;
		CarColor = 0;
		AccelerationLV = 0;
		SpeedLV = 0;
		HandleLV = 0;
		RentDeadLine = DateTime.MinValue;
	}

	/// <summary>
	/// Fields missing from an older save read as their defaults, which are valid here.
	/// </summary>
	public void CovertVersion(uint fromVersion)
	{
	}
}
