using ProtoBuf;

/// <summary>
/// One race row of the analytics (GP0X001.bin). m_Timestamp counts the writes to the row;
/// m_LastUploadStamp is the count at the last upload.
/// </summary>
[ProtoContract]
public class InGameEvents
{
	[ProtoMember(1)] public int m_Type;
	[ProtoMember(2)] public int m_Stage;
	[ProtoMember(3)] public bool m_IsCostHeart;
	[ProtoMember(4)] public bool m_IsBuyHeart;
	[ProtoMember(5)] public bool m_IsItems0Used;
	[ProtoMember(6)] public bool m_IsItems1Used;
	[ProtoMember(7)] public bool m_IsItems2Used;
	[ProtoMember(8)] public bool m_IsItems3Used;
	[ProtoMember(9)] public bool m_IsItems4Used;
	[ProtoMember(10)] public int m_UsedCarID;
	[ProtoMember(11)] public int m_UsedCarLv;
	[ProtoMember(12)] public int m_GamePaidN2O;
	[ProtoMember(13)] public int m_StarRank;
	[ProtoMember(14)] public int m_BonusN2OBuy;
	[ProtoMember(15)] public int m_BonusProtectiveCoverBuy;
	[ProtoMember(16)] public int m_N2OFinalRemain;
	[ProtoMember(17)] public bool m_TryAgain;
	[ProtoMember(18)] public int m_ExtendFor10Sec;
	[ProtoMember(19)] public CDate m_Date;
	[ProtoMember(20)] public bool m_IsUseRentMotor;
	[ProtoMember(21)] public int m_HeartCostInGlobalRace;
	[ProtoMember(22)] public int m_CoinCostInGlobalRace;
	[ProtoMember(23)] public int m_DiamondCostInGlobalRace;
	[ProtoMember(24)] public int m_RaceCycleID;
	[ProtoMember(25)] public float m_Timestamp;
	[ProtoMember(26)] public float m_LastUploadStamp;
	// Rewards won in the race.
	[ProtoMember(27)] public int coin;
	[ProtoMember(28)] public int diamond;
	[ProtoMember(29)] public int ticket;
	[ProtoMember(30)] public int startAcceleration;
	[ProtoMember(31)] public int accelerationEnhanced;
	[ProtoMember(32)] public int boostEnhanced;
	[ProtoMember(33)] public int protectiveCover;

	/// <summary>
	/// A new row: everything 0 or false, and no date (year -1) until RecordPlayDate.
	/// </summary>
	public void Initialize()
	{
		m_Date = new CDate();
	}
}
