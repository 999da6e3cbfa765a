using UnityEngine;

/// <summary>
/// Daily login calendar (Resources "ScriptableObject/DailyRewardConfig"): groups of rewards, one
/// per consecutive login day. A group is run repeat times (negative: for ever) before the next.
/// </summary>
public class DailyRewardConfig : ScriptableObject
{
	[System.Serializable]
	public class Reward
	{
		public string name;
		public DailyRewardType type;
		public int num;
		public DailyRewardType type2;
		public int num2;
	}

	[System.Serializable]
	public class RewardGroup
	{
		public int repeat;
		public Reward[] rewards;
	}

	public RewardGroup[] Group;

	public int GetGroupNum()
	{
		return Group.Length;
	}

	public int GetRewardNum(int group)
	{
		return Group[group].rewards.Length;
	}

	public Reward GetReward(int group, int idx)
	{
		return Group[group].rewards[idx];
	}
}
