using ProtoBuf;

/// <summary>
/// Where one kind of prop came from (CI0X004.bin, one record per Props item, in index order).
/// </summary>
[ProtoContract]
public class ConsumptionData_Item
{
	[ProtoMember(1)] public int m_gainFromDefault;
	[ProtoMember(2)] public int m_gainFromFirstPay;
	[ProtoMember(3)] public int m_gainFromPay;
	[ProtoMember(4)] public int m_gainFromDailyLogin;
	[ProtoMember(5)] public int m_gainFromCareer;
	[ProtoMember(6)] public int m_gainFromQuest;
	[ProtoMember(7)] public int m_gainFromGiftCode;
	[ProtoMember(8)] public int m_gainFromGlobalContest;
	[ProtoMember(9)] public int m_gainFromGlobalContestReward;
	[ProtoMember(10)] public int m_gainFromUsingGameMoneyBuy;
	[ProtoMember(11)] public float m_Timestamp;
	[ProtoMember(12)] public float m_LastUploadStamp;

	/// <summary>
	/// A fresh record holding the number the player starts with.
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
