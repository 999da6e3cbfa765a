using UnityEngine;

/// <summary>
/// Updates quest progress (PlayerData2.Quest) from QuestConfig: totals from the save at boot and
/// after the garage, and the one-race conditions after a won story race. The Check* calls say
/// whether a quest was newly achieved.
/// </summary>
public class QuestMgr : SingletonClass<QuestMgr>
{
	private QuestMgr()
	{
	}

	public void Initial()
	{
		Refresh(false);
	}

	public bool CheckQuestEndRace()
	{
		return Refresh(SingletonClass<RaceData>.Singleton.m_result == RaceData.RaceResult.Win);
	}

	public bool CheckQuestEndPlaza()
	{
		return Refresh(false);
	}

	private bool Refresh(bool raceWon)
	{
		QuestConfig.Quest[] quests = SingletonClass<GameConfig>.Singleton.Quest.QuestList;
		PlayerQuest quest = SingletonClass<PlayerData2>.Singleton.Quest;
		bool isNew = false;
		for (int i = 0; i < quests.Length && i < quest.AchievedNum.Length; ++i)
		{
			bool wasAchieved = quest.IsAchieved(i);
			int max = 1;
			int num = Total(quests[i], ref max);
			if (num < 0)
				num = (raceWon && RaceMet(quests[i])) ? 1 : 0;
			quest.AchievedMax[i] = max;
			// Progress never goes back, so a one-race quest stays done.
			quest.AchievedNum[i] = Mathf.Max(quest.AchievedNum[i], Mathf.Min(num, max));
			if (!wasAchieved && quest.IsAchieved(i))
				isNew = true;
		}
		return isNew;
	}

	/// <summary>
	/// Progress of a quest counted over the whole save, or -1 for a quest met within one race.
	/// </summary>
	private int Total(QuestConfig.Quest q, ref int max)
	{
		PlayerData2 player = SingletonClass<PlayerData2>.Singleton;
		max = Mathf.Max(q.x, 1);
		switch (q.type)
		{
		case QuestType.TotalStarX:
			int threeStars = 0;
			for (int i = 0; i < player.Storys.Length; ++i)
				if (player.Storys[i].Star >= 3)
					threeStars++;
			return threeStars;
		case QuestType.TotalDistanceX:
			return (int)(player.TotalDistance / 1000f);
		case QuestType.MotorNumX:
			return player.HasMotorNum();
		case QuestType.MotorMaxNumX:
			return player.HasMaxMotorNum();
		case QuestType.PlayAllStory:
			max = player.Storys.Length;
			return player.StoryPlayedNum();
		case QuestType.TotalBumpX:
			return player.TotalBumpNum;
		}
		max = 1;
		return -1;
	}

	private bool RaceMet(QuestConfig.Quest q)
	{
		RaceData race = SingletonClass<RaceData>.Singleton;
		switch (q.type)
		{
		case QuestType.LimitBelowXCollision:
			return race.m_collisionCount <= q.x;
		case QuestType.LimitRemainXs:
			return race.m_gameTime <= q.x;
		case QuestType.DistanceOverXkm:
			return race.m_dis >= q.x * 1000f;
		case QuestType.OvertakeXCar:
			return race.m_overtakeStreetCarCount >= q.x;
		case QuestType.OvertakXCombos:
			return race.m_maxOvertakeStreetCarCount >= q.x;
		case QuestType.BoostBelowXBoost:
			return race.m_usedBoostNum < q.x;
		case QuestType.ThreeStarUseXMotorInYLevel:
			return race.m_stars >= 3 && SingletonClass<PlayerData2>.Singleton.CurMotorData.LV <= q.y;
		case QuestType.BumpXScore:
			return race.m_score >= q.x;
		case QuestType.BumpXCombo:
			return race.m_bumpMaxCombo >= q.x;
		}
		return false;
	}
}
