using ProtoBuf;

/// <summary>
/// One motor's history (CS0X005.bin, one record per vehicle region): the player's star count when
/// it was bought (m_BuyAt) and when each level was reached (m_Level_n_At), -1 where not yet, and
/// how often it was rented.
/// </summary>
[ProtoContract]
public class CarStatusAtStarNum
{
	[ProtoMember(1)] public bool m_IsPayForIt;
	[ProtoMember(2)] public int m_RentCount;
	[ProtoMember(3)] public int m_RentTicketCount;
	[ProtoMember(4)] public float m_Timestamp;
	[ProtoMember(5)] public int m_BuyAt;
	[ProtoMember(6)] public int m_Level_1_At;
	[ProtoMember(7)] public int m_Level_2_At;
	[ProtoMember(8)] public int m_Level_3_At;
	[ProtoMember(9)] public int m_Level_4_At;
	[ProtoMember(10)] public int m_Level_5_At;
	[ProtoMember(11)] public int m_Level_6_At;
	[ProtoMember(12)] public int m_Level_7_At;
	[ProtoMember(13)] public int m_Level_8_At;
	[ProtoMember(14)] public int m_Level_9_At;
	[ProtoMember(15)] public int m_Level_10_At;
	[ProtoMember(16)] public int m_Level_11_At;
	[ProtoMember(17)] public int m_Level_12_At;
	[ProtoMember(18)] public int m_Level_13_At;
	[ProtoMember(19)] public int m_Level_14_At;
	[ProtoMember(20)] public int m_Level_15_At;
	[ProtoMember(21)] public int m_Level_16_At;
	[ProtoMember(22)] public int m_Level_17_At;
	[ProtoMember(23)] public int m_Level_18_At;
	[ProtoMember(24)] public int m_Level_19_At;
	[ProtoMember(25)] public int m_Level_20_At;
	[ProtoMember(26)] public float m_LastUploadStamp;

	/// <summary>
	/// buyAt is the star count the motor was owned at (0 for the starting motor), or -1.
	/// </summary>
	public void Initialize(int buyAt)
	{
		m_BuyAt = buyAt;
		m_Level_1_At = -1;
		m_Level_2_At = -1;
		m_Level_3_At = -1;
		m_Level_4_At = -1;
		m_Level_5_At = -1;
		m_Level_6_At = -1;
		m_Level_7_At = -1;
		m_Level_8_At = -1;
		m_Level_9_At = -1;
		m_Level_10_At = -1;
		m_Level_11_At = -1;
		m_Level_12_At = -1;
		m_Level_13_At = -1;
		m_Level_14_At = -1;
		m_Level_15_At = -1;
		m_Level_16_At = -1;
		m_Level_17_At = -1;
		m_Level_18_At = -1;
		m_Level_19_At = -1;
		m_Level_20_At = -1;
	}

	public void SyncTimeStamp()
	{
		m_LastUploadStamp = m_Timestamp;
	}

	/// <summary>
	/// Stars only grow: each level reached must be at no fewer stars than the purchase and the
	/// levels reached before it, and the rent counts are not negative.
	/// </summary>
	public bool Checklegality()
	{
		if (m_BuyAt < -1 || m_RentCount < 0 || m_RentTicketCount < 0)
			return false;
		int last = m_BuyAt;
		int[] levels = { m_Level_1_At, m_Level_2_At, m_Level_3_At, m_Level_4_At, m_Level_5_At, m_Level_6_At, m_Level_7_At, m_Level_8_At, m_Level_9_At, m_Level_10_At, m_Level_11_At, m_Level_12_At, m_Level_13_At, m_Level_14_At, m_Level_15_At, m_Level_16_At, m_Level_17_At, m_Level_18_At, m_Level_19_At, m_Level_20_At };
		for (int i = 0; i < levels.Length; i++)
		{
			if (levels[i] == -1)
				continue;
			if (levels[i] < last)
				return false;
			last = levels[i];
		}
		return true;
	}
}
