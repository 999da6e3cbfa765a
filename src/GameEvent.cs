using System;
using ProtoBuf;

/// <summary>
/// A custom analytics event (CUS008.bin), such as a HUD button use counted in StatValue.
/// </summary>
[ProtoContract]
public class GameEvent
{
	[ProtoMember(1)] public DateTime EventDate;
	[ProtoMember(2)] public int EventKey;
	[ProtoMember(3)] public DateTime StartTime;
	[ProtoMember(4)] public DateTime EndTime;
	[ProtoMember(5)] public int StatValue;
	[ProtoMember(6)] public int DiffValue;
}
