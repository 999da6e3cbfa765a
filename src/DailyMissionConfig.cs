using UnityEngine;

/// <summary>
/// Daily missions (Resources "ScriptableObject/DailyMissionConfig"), indexed like
/// PlayerData2.DailyMissionProgress and DailyMissionType: 0 story race, 1 global race, 2 boosts,
/// 3 km, 4 bumps.
/// </summary>
public class DailyMissionConfig : ScriptableObject
{
	/// <summary>
	/// Order is the reward sprite index.
	/// </summary>
	public enum RewardType
	{
		COIN,
		HEART,
	}

	[System.Serializable]
	public class Reward
	{
		public RewardType m_Type;
		public int m_Value;
	}

	[System.Serializable]
	public class DailyMission
	{
		public string m_discription;
		public int m_maxValue;
		public Reward m_Reward;
	}

	public DailyMission[] m_dailyMission;
}
