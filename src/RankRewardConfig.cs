/*
 * Maps each rank label to a list of rewards, each made of an icon type and an amount, in a
 * ScriptableObject asset.
 */
using UnityEngine;

	/// <summary>
	/// ランキング報酬データを持つコンフィグ
	/// </summary>
public class RankRewardConfig : ScriptableObject
{
	[System.Serializable]
	public class RewardType
	{
		public string rank;
		public Rewards[] rewards;
	}
	[System.Serializable]
	public class Rewards
	{
		public UILogicResults.IconType type;
		public int amount;
	}

	public RewardType[] m_RankRewards;
}
