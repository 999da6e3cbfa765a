/*
 * Tracks a game-center style connection state in static fields, so every instance shares it, and
 * exposes the player ID, the friend ID list and the state through getters. changeState is the only
 * writer of the state. It resets the auto-friend timer only on a real change, but its per-state
 * side effects run on every call. Update calls it with ConnectFail on each frame, which also sets
 * the rank to -1 each time. sendScore and connectGameCenter request ReportLeaderBoard and
 * RequestConnect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AllaVexCenter : MonoBehaviour
{
    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    private const float	MAX_AUTOFRIND_TIME	= 60.0f;
    private const float MAX_RETRY_FRINED_TIME = 60.0f;
    private const float REPORT_INTERVAL_TIME  = 5.0f;

    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    private static string playerID = null;
    /// <summary>
    /// getFriendID returns this same list object, so any change a caller makes to it is seen by
    /// every instance.
    /// </summary>
    private static List<string> friendID = new List<string>();
	/// <summary>
	/// ConnectFail sets this to -1, and sendScore reports only when it is above zero.
	/// </summary>
	private static int	s_rank = 0;
	private static float s_preSaveTime = 0;
	private static float s_autofirendTime = 0;
    private static float s_reportingTime = 0;
    static private bool s_finish = false;
    //-------------------------------------------------------
	//-
	//-------------------------------------------------------
	void Awake()
	{	Common.sysPrint( "GameCenter start" );
	}
	void Update()
	{
		changeState( GameCenterState.ConnectFail );
	}
	//-------------------------------------------------------
	//-
	//-------------------------------------------------------
	void OnDestroy()
	{
	}
	//-------------------------------------------------------
    //-
    //-------------------------------------------------------
	public enum GameCenterState
	{	RequestConnect,
		WaitConnect,
		GetPlayerID,
		RequestFriendID,
		GetFriendID,
		ReportLeaderBoard,
		Complete,
		ConnectFail,
		Max
	}
    /// <summary>
    /// Starts at Max, which is not a step of the flow, so the first changeState call with any real
    /// state counts as a change.
    /// </summary>
    static private GameCenterState s_state = GameCenterState.Max;
    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    private void changeState(GameCenterState state)
    {
		// The timer resets only on an actual transition, so the repeated ConnectFail from Update
		// leaves it alone after the first frame.
		if( state != s_state )
		{	s_state = state;
			s_autofirendTime	= 0;
		}

        // This switch runs even when the state is unchanged, so each ConnectFail call sets the
        // rank to -1 again.
        switch(state)
        {   case GameCenterState.ConnectFail:
				s_rank = -1;
				break;
			case GameCenterState.ReportLeaderBoard:
				s_reportingTime	= 0;
				break;
        }
    }
    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    public string getPlayerID()
    {
        return playerID;
    }
    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    public List<string> getFriendID()
    {   
		return friendID;
    }
    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    public GameCenterState getState()
    {   return s_state;
    }
    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    private System.Collections.IEnumerator reportScore() 
	{
		// Ends at once without yielding a value, so a coroutine started on it finishes in its
		// first step.
		yield break;
    }
    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    public void sendScore()
    {
        // A report starts only from Complete with a positive rank; any other state, or a rank of 0
        // or -1, leaves everything unchanged.
        if (s_state == GameCenterState.Complete)
        {
			if( s_rank > 0 )
			{	changeState(GameCenterState.ReportLeaderBoard);
			}
        }
		
    }
    //-------------------------------------------------------
    //-
    //-------------------------------------------------------
    public void connectGameCenter()
    {
        changeState(GameCenterState.RequestConnect);
    }
}
