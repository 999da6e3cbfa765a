/*
 * Works out story-race rewards and unlock rules from fixed tables indexed by story level. Call
 * initial with the story level first: it picks the reward-pool table and stores the level that
 * getReward's lookups use. getReward rates the finish time against per-level thresholds, picks
 * first-clear or regular payouts, and may draw a weighted random bonus.
 */
using UnityEngine;

public class RewardStory  {
	/// <summary>
	/// A lower value is a better rating; Max means no rating and yields zero payouts.
	/// </summary>
	public enum ScoreLevel{
		S,
		A,
		B,
		Max
	}
	/// <summary>
	/// The story is unlocked only when lvNum has a table entry and _level reaches it. For example,
	/// lvNum 4 needs 8, so a _level of 7 stays locked, and any lvNum past the table is locked.
	/// </summary>
	public bool getStoryLock(int _level, int lvNum)
	{
		if( lvNum < storyLock.Length && _level>= storyLock[lvNum])
		{
			return false;
		}

		return true;
		
	}

	/// <summary>
	/// The index is the story level and the value is the minimum _level needed; the static setter
	/// replaces the table for all callers.
	/// </summary>
	private static int[] _storyLock = new int[]{0, 0, 0, 5, 8, 13, 16, 20, 23, 26, 30, 33};
	private static int[] _perStoryLock = new int[]{0, 0, 0, 5, 5, 10, 10, 20, 20, 30, 30, 50};

	public static int[] storyLock {
		get{return _storyLock;}
		set{_storyLock = value;}
	}

	public static int[] perStoryLock{
		get{return _perStoryLock;}
		set{_perStoryLock = value;}
	}

	private ScoreLevel m_curMaxlevel;


	/// <summary>
	/// Takes the index of the group containing the level. A level in no group leaves m_stage and
	/// m_reward as they were, and m_reward stays null if no earlier call set it.
	/// </summary>
	public void initial(int mycurStoryLevel){
		for (int i = 0; i < m_groups.Length; i++) {
			for(int j = 0; j < m_groups[i].Length; j++)
			{
				if(mycurStoryLevel == m_groups[i][j])
				{
					m_stage = i;
				}
			}
		}

		switch (m_stage) {
		case 0:
			m_reward = m_reward0;
				break;
		case 1:
			m_reward = m_reward1;
			break;
		case 2:
			m_reward = m_reward2;
			break;
		case 3:
			m_reward = m_reward3;
			break;
		case 4:
			m_reward = m_reward4;
			break;
		default:
			break;
		}

		m_curStoryLevel = mycurStoryLevel;


	}
	
	/// <summary>
	/// mylevel turns S, A, B and Max into 3, 2, 1 and 0. Example: at story level 0 a time of 160 is
	/// not under 150 but is under 181, so it rates A and mylevel is 2. If dTAstatus is below 2, the
	/// first-clear tables pay 0 dollars and 500 coins.
	/// </summary>
	public bool getReward(float mytime,int dTAstatus,ref int mylevel,ref int coins,ref int dollars,ref int Randdollars,ref int randcoins)
	{
		ScoreLevel _level = getScore (mytime);

		mylevel = 3 - (int)_level;

		// Only a rating better than dTAstatus pays from the first-clear tables; otherwise the
		// player gets regular coins and no dollars.
		if (mylevel > dTAstatus) {
			dollars = getFirstDollar(_level);
			coins   = getFirstCoin (_level);
		} else {
			coins   = getCoin (_level);
			dollars = 0;
		}

		
		// m_curMaxlevel is private and not assigned in this class, so it holds S, and only an S
		// rating draws the random bonus and returns true.
		if (_level <= m_curMaxlevel) {
			getRandomReward (ref Randdollars, ref randcoins);
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Returns the first rating whose threshold exceeds the time. The B threshold of 99999 catches
	/// almost any time, and an unknown level gives Max.
	/// </summary>
	ScoreLevel getScore(float mytime)
	{
		if( m_curStoryLevel >= m_scoreConfigure.Length )
		{
			return ScoreLevel.Max;
		}
		
		for(int i=0; i<(int)ScoreLevel.Max; ++i)
		{
			if(mytime < m_scoreConfigure [m_curStoryLevel][i])
            {
				return (ScoreLevel)i;
			}
		}
		
		return ScoreLevel.Max;
	}
	
	/// <summary>
	/// An out-of-range story level or a Max rating pays 0; getFirstCoin and getFirstDollar follow
	/// the same rule.
	/// </summary>
	int getCoin(ScoreLevel _level)
	{
		if( m_curStoryLevel >= m_coin.Length )
		{
			return 0;
		}
		
		if ((int)_level >= (int)ScoreLevel.Max) {
			return 0;
		}
		
		return m_coin[m_curStoryLevel][(int)_level];
	}
	
	int getFirstCoin(ScoreLevel _level)
	{
		if( m_curStoryLevel >= m_firstCoin.Length )
		{
			return 0;
		}
		
		if ((int)_level >= (int)ScoreLevel.Max) {
			return 0;
		}
		
		return m_firstCoin[m_curStoryLevel][(int)_level];
	}
	
	int getFirstDollar(ScoreLevel _level)
	{
		if( m_curStoryLevel >= m_firstDollar.Length )
		{
			return 0;
		}
		
		if ((int)_level >= (int)ScoreLevel.Max) {
			return 0;
		}
		
		return m_firstDollar[m_curStoryLevel][(int)_level];
	}

	/// <summary>
	/// Each pool row is dollars, coins, weight. Random.Range with int bounds gives 0..9, which is
	/// compared against running weight sums. Pool 0's weights 2, 2, 3, 3 pick rows for rolls 0-1,
	/// 2-3, 4-6 and 7-9, and a roll past the total falls back to row 0.
	/// </summary>
	void getRandomReward(ref int dollars, ref int coins)
	{
		float rand = Random.Range (0, 10);
		float newRandProb = 0.0f;
		int output = 0;
		for (int i = 0; i < m_reward.Length; ++i)
		{
			newRandProb += m_reward [i] [2];
			if (rand < newRandProb)
			{
				output = i;
				break;
			}
		}
		dollars = m_reward [output] [0];
		coins = m_reward [output] [1];
	}
	
	int m_curStoryLevel;
	int m_stage;
	/// <summary>
	/// Groups of story levels that share one reward pool; the group index selects m_reward0 to
	/// m_reward4.
	/// </summary>
	int[][] m_groups = new int[][]{
		new int[]{0,1,2},
		new int[]{3,4,5},
		new int[]{6,7,8},
		new int[]{9,10},
		new int[]{11}
	};
	
	
	int[][] m_reward;
	int[][] m_reward0 = new int[][]
	{
		new int[]{0 , 17 , 2},
		new int[]{1 , 15 , 2},
		new int[]{2 , 10 , 3},
		new int[]{2 , 6 , 3}
	};
	
	int[][] m_reward1 = new int[][]
	{
		new int[]{0 , 3 , 2},
		new int[]{1 , 7 , 2},
		new int[]{2 , 5 , 3},
		new int[]{2 , 7 , 3}
	};
	
	int[][] m_reward2 = new int[][]
	{
		new int[]{1 , 6 , 2},
		new int[]{0 , 8 , 2},
		new int[]{2 , 17 , 3},
		new int[]{2 , 13 , 3},
	};
	
	int[][] m_reward3 = new int[][]
	{
		new int[]{1 , 13 , 3},
		new int[]{0,4,3},
		new int[]{2,19,4}
	};
	
	int[][] m_reward4 = new int[][]
	{
		new int[]{0,2,3},
		new int[]{1,11,3},
		new int[]{2,9,4}
	};

	
	/// <summary>
	/// For each story level, the exclusive upper time limits for S, A and B.
	/// </summary>
	float[][] m_scoreConfigure = new float[][]
	{
		new float[]{150f,181f,99999f},
		new float[]{129f,148f,99999f},
		new float[]{82f, 105f,99999f},
		new float[]{152f,160f,99999f},
		new float[]{149f,151f,99999f},
		new float[]{156f,159f,99999f},
		new float[]{111.5f,115f, 99999f},
		new float[]{116f,120f, 99999f},
		new float[]{115.5f,119f, 99999f},
		new float[]{127f, 129f, 99999f},
		new float[]{125.5f, 127.5f, 99999f},
		new float[]{116, 118, 99999f}
	};


	/// <summary>
	/// For each story level, the regular coin payouts for S, A and B.
	/// </summary>
	int[][] m_coin = new int[][]
	{
		new int[]{1500,500,120},
		new int[]{1800,550,150},
		new int[]{2500,600,180},
		new int[]{3600,650,220},
		new int[]{4800,700,260},
		new int[]{6000,750,300},
		new int[]{7600,800,350},
		new int[]{8700,850,400},
		new int[]{9700,900,450},
		new int[]{10700,950,500},
		new int[]{11700,1000,550},
		new int[]{12700,1100,600}
	};
	
	int[][] m_firstCoin = new int[][]
	{
		new int[]{1500,500,120},
		new int[]{1800,550,150},
		new int[]{0,	 600,180},
		new int[]{0,  650,220},
		new int[]{0,  700,260},
		new int[]{0,  750,300},
		new int[]{0,  800,350},
		new int[]{0,  850,400},
		new int[]{0, 900,450},
		new int[]{0,  950,500},
		new int[]{0,  1000,550},
		new int[]{0, 1100,600}
	};
	
	/// <summary>
	/// First-clear dollars for each story level; rows 0 and 1 are all zero.
	/// </summary>
	int[][] m_firstDollar = new int[][]
	{
		new int[3],
		new int[3],
		new int[]{5,0,0},
		new int[]{5,0,0},
		new int[]{10,0,0},
		new int[]{10,0,0},
		new int[]{15,0,0},
		new int[]{20,0,0},
		new int[]{20,0,0},
		new int[]{25,0,0},
		new int[]{40,0,0},
		new int[]{60,0,0}
	};
}
