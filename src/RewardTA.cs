/*
 * Looks up time-attack payouts for the level stored by initial, and ghost rewards for a level
 * passed in.
 */
using UnityEngine;

public class RewardTA {
	
	public void initial(int mylevel){
		TALevel = mylevel;
	}
	
	/// <summary>
	/// Returns false for a level past the table. Each ref output is set only when its flag holds,
	/// otherwise the caller's value stays, and Extradollars is only ever set to 0.
	/// </summary>
	public bool getFinishReward(bool TAfirstGet,bool TAfirstFtime,bool TAfirstStanding,ref int mydollars,ref int Extradollars,ref int coins,ref int ftime)
	{
		if (TALevel >= FinishDollars.Length) {
			return false;		
		}
		coins = FinishDollars [TALevel];
		if (TAfirstGet) {
			mydollars = extraDollars[TALevel];
		}
		
		if (TAfirstFtime) {
			ftime = FtimeCoins[TALevel];
		}
		
		if (TAfirstStanding) {
			Extradollars = 0;
		}
		
		return true;
	}
	
	/// <summary>
	/// There is no bounds check, so mylevel must be 0..7; it gives 5 dollars and mylevel+1 coins.
	/// </summary>
	public bool getGhostReward(int mylevel,ref int dollars,ref int coins)
	{
		dollars = GhostReward[mylevel][0];
		coins = GhostReward[mylevel][1];
		return true;
	}
	
	int TALevel;
	int[] FinishDollars = new int[]{100,100,100,100,100,100,100,100};
	
	
	int[] FtimeCoins = new int[]{3600,3600,3600,3600,3600,3600,3600,3600};
	int[] extraDollars = new int[8];
	int[][] GhostReward =new int[][]{
		new int[]{5,1},
		new int[]{5,2},
		new int[]{5,3},
		new int[]{5,4},
		new int[]{5,5},
		new int[]{5,6},
		new int[]{5,7},
		new int[]{5,8}

	};
}
