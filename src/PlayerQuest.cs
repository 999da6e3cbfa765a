using System;
using ProtoBuf;

/// <summary>
/// Saved quest progress, one slot per QuestConfig quest: progress, target (set by QuestMgr) and
/// whether the reward was claimed.
/// </summary>
[ProtoContract]
public class PlayerQuest
{
	[ProtoMember(1, IsRequired = true)]
	public int[] AchievedNum { get; set; }
	[ProtoMember(2, IsRequired = true)]
	public int[] AchievedMax { get; set; }
	[ProtoMember(3, IsRequired = true)]
	public bool[] GotReward { get; set; }

	/// <summary>
	/// A quest is done and waits for its reward.
	/// </summary>
	public bool NewReward
	{
		get
		{
			for (int i = 0; i < GotReward.Length; ++i)
			{
				if (IsAchieved(i) && !GotReward[i])
					return true;
			}
			return false;
		}
	}

	public bool IsAchieved(int idx)
	{
		return AchievedMax[idx] > 0 && AchievedNum[idx] >= AchievedMax[idx];
	}

	public void CreateNewOne()
	{
		int num = SingletonClass<GameConfig>.Singleton.Quest.QuestNum;
		AchievedNum = new int[num];
		AchievedMax = new int[num];
		GotReward = new bool[num];
		for (int i = 0; i < num; ++i)
			AchievedMax[i] = 1;
	}

	/// <summary>
	/// Quests added since the save get fresh slots; existing progress is kept.
	/// </summary>
	public void CovertVersion(uint fromVersion)
	{
		int num = SingletonClass<GameConfig>.Singleton.Quest.QuestNum;
		int old = (AchievedMax == null) ? 0 : AchievedMax.Length;
		int[] num2 = AchievedNum ?? new int[0];
		int[] max = AchievedMax ?? new int[0];
		bool[] got = GotReward ?? new bool[0];
		if (num2.Length < num) Array.Resize(ref num2, num);
		if (max.Length < num) Array.Resize(ref max, num);
		if (got.Length < num) Array.Resize(ref got, num);
		for (int i = old; i < num; ++i)
			max[i] = 1;
		AchievedNum = num2;
		AchievedMax = max;
		GotReward = got;
	}

	public void Clear()
	{
		AchievedNum = null;
		AchievedMax = null;
		GotReward = null;
	}
}
