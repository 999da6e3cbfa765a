using ProtoBuf;

/// <summary>
/// Where the player's coins came from and went (CM0X002.bin).
/// </summary>
[ProtoContract]
public class ConsumptionData_Money
{
	[ProtoMember(1)] public int m_gainFromDefault;
	[ProtoMember(2)] public int m_gainFromFirstPay;
	[ProtoMember(3)] public int m_gainFromPay;
	[ProtoMember(4)] public int m_gainFromDailyLogin;
	[ProtoMember(5)] public int m_gainFromCareer;
	[ProtoMember(6)] public int m_gainFromQuest;
	[ProtoMember(7)] public int m_gainFromGiftCode;
	[ProtoMember(8)] public int m_costFromBuyCar;
	[ProtoMember(9)] public int m_costFromEnhanceCar;
	[ProtoMember(10)] public int m_costFromBuyItem;
	[ProtoMember(11)] public int m_costFromBuySuit;
	[ProtoMember(12)] public int m_gainFromGlobalContest;
	[ProtoMember(13)] public int m_gainFromGlobalContestReward;
	[ProtoMember(14)] public int m_costInGlobalRace;
	[ProtoMember(15)] public float m_Timestamp;
	[ProtoMember(16)] public float m_LastUploadStamp;

	/// <summary>
	/// A fresh record holding the amount the player starts with.
	/// </summary>
	public void Initialize(int defaultNum)
	{
		m_gainFromDefault = defaultNum;
	}

	public void SyncTimeStamp()
	{
		m_LastUploadStamp = m_Timestamp;
	}
}
