using ProtoBuf;

/// <summary>
/// Where the player's rent tickets came from (CT0X007.bin).
/// </summary>
[ProtoContract]
public class ConsumptionData_RentTicket
{
	[ProtoMember(1)] public int m_gainFromDefault;
	[ProtoMember(2)] public int m_gainFromDailyLogin;
	[ProtoMember(3)] public int m_gainFromDailyLogin_Everyday;
	[ProtoMember(4)] public int m_gainFromDownloadReward;
	[ProtoMember(5)] public int m_gainFromQuest;
	[ProtoMember(6)] public int m_gainFromCareer;
	[ProtoMember(7)] public int m_gainFromGiftCode;
	[ProtoMember(8)] public float m_Timestamp;
	[ProtoMember(9)] public float m_LastUploadStamp;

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
