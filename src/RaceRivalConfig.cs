/*
 * Picks rival ranking indices for a race by writing distinct ranks near the player's position into
 * an array that the caller supplies and sizes. GetRivalsRank uses one of four strategies: a fixed
 * count-down for small rankings, random draws from the top band or the bottom band, or a band
 * chosen from the player's win rate through m_rivalsGroup. It returns false only for a negative
 * win rate.
 */
using UnityEngine;

public class RaceRivalConfig : ScriptableObject
{
	private static int MinRankRange = 7;	//ここまではランキングが低いとみなされる
	private static int MaxRankRange = 5;	//ここからランキングが高いとみなされる
	
	[System.Serializable]
	public class Group
	{
		public float winRate;
	}
	public Group[] m_rivalsGroup;
	public int RivalNum;					//レースの時の対戦相手の数(自分を除く)
	public string[] DefaultRivalName;		//対戦相手のnameが無いときに入る名前

	/// <summary>
	/// 対戦Racerの順位を算出する(ランキングが元々低いプレイヤーだとそもそも対戦相手がいない時がある為、その時はフォールスルー)
	/// </summary>
	/// <param name="winRate">プレイヤーのレースに勝つ確率</param>
	/// <param name="playerRank">プレイヤーのランキング</param>
	/// <param name="maxRankNum">順位の最大数</param>
	/// <returns></returns>
	public bool GetRivalsRank(float winRate, int playerRank, int maxRankNum, ref int[] rivals)
	{
		//そもそも弾かれる
		if(winRate<0)
			return false;
		
		int min, max;
		
		//一定量のディーラーもいないは対戦相手採用しない
		if(maxRankNum<MinRankRange)
		{
			for(int i=0; i!=rivals.Length; ++i)
			{
				// With fewer than 7 ranked entries, ranks are taken from the bottom up: maxRankNum
				// 5 and three rivals give 4, 3 and 2.
				rivals[i] = maxRankNum-1-i;
			}
			
			return true;
		}
		
		playerRank= Mathf.Max(playerRank-1,0);	
		//最初の方にいる
		if(playerRank<=MinRankRange)
		{
			for(int i=0; i!=rivals.Length;)
			{
				// The int overload of Random.Range excludes its upper bound, so draws fall in 0 to
				// 5. A duplicate leaves i unchanged, so the same slot is drawn again.
				rivals[i] = Random.Range(0, MinRankRange-1);
				
				bool isSame = false;
				for(int j=0; j<i; ++j)
				{
					if(rivals[j]==rivals[i])
						isSame = true;
    			}
            	if(!isSame)
            		++i;
            }
            
            return true;
        }
        
        //しばらく更新されてなかったりして最後の方にいる
        if(maxRankNum-playerRank<=MaxRankRange)
        {
            for(int i=0; i!=rivals.Length;)
	        {
	            // The upper bound maxRankNum-1 is excluded, so the last rank is never drawn.
	            rivals[i] = Random.Range(maxRankNum-1-MaxRankRange,maxRankNum-1);
	            
	            bool isSame = false;
	            for(int j=0; j<i; ++j)
	            {
	                if(rivals[j]==rivals[i])
	                    isSame = true;
	            }
	            if(!isSame)
	                ++i;
	        }
	        
	        return true;
        }

		
		// 有効な対戦相手を決めるのに
		//プレイヤーの自分より上/下何人以内（min/max)の人から対戦相手を選出するか
		int groupIndex=0;
		for(int i=0; i<m_rivalsGroup.Length; ++i)
		{
			// Groups are scanned in order and the first whose winRate the player meets is chosen,
			// so groups are expected in descending winRate order. If none is met, group 0 is kept.
			if(winRate >= m_rivalsGroup[i].winRate)
			{
				groupIndex = i;
				break;
			}
		}
		
		// The ranking is split evenly into one band per group; integer division leaves any
		// remainder ranks outside every band.
		int groupNum = maxRankNum/m_rivalsGroup.Length;
		
		max = (groupIndex+1)*groupNum-1;	// 8人で４等分、0～1,2～3,4～5,6～7になるように
		min = groupIndex*groupNum;
		
		// 有効ランキングが対戦相手未満ならば、ランキングからピックアップ
		if(max-min < rivals.Length-1)
		{
			min = 0;
			max = maxRankNum-1;
		}
		// 対戦人数とオンになっているランキングの人数が同じならば、そのままセット
		else if(max-min == rivals.Length-1)
		{
			// When the band exactly fits, every rank in it is used once, in order.
			for(int i=0; i<rivals.Length; ++i)
			{
				rivals[i] = min+i;
			}
			
			return true;
		}
		// 後は普通に抽選
		
		
		for(int i=0; i!=rivals.Length;)
		{
			// The exclusive upper bound means rank max itself is never drawn in this loop.
			rivals[i] = Random.Range(min, max);
			
			bool isSame = false;
			for(int j=0; j<i; ++j)
			{
				if(rivals[j]==rivals[i])
					isSame = true;
			}
			if(!isSame)
				++i;
    	}
		
		return true;
	}
}
