/*
 * Sets up and runs a time-attack race on top of BaseRaceMode, sharing race state through
 * m_raceDataRef with the HUD, trigger, ghost and event systems. Start runs first: it clears the
 * loss flag, gives each racer zeroed distance entries, sets the HUD for a timed challenge, records
 * which race objects are ghosts, and leaves the mode in Loading with the HUD hidden. StateRun is
 * then called with a frame time to advance the clocks, show remaining-distance tips, update speed
 * and rank, and handle lap changes for car 0. Once the result leaves Racing it switches ModeState
 * to Reward.
 */
using UnityEngine;

public class TA : BaseRaceMode
{
	/// <summary>
	/// Per-lap time limit, in the same units as m_gameTime; with 3 laps, a finish counts as a
	/// record only under 540.
	/// </summary>
	private float m_maxTATime = 180;

	void Start()
	{
		m_release = true;
		m_isInLoseProc = false;
		// Appends one zero entry per racer, so each list grows by m_raceNum.
		for (int i = 0; i < m_raceDataRef.m_raceNum; ++i)
		{
			m_raceDataRef.m_difDis.Add(0);
			m_raceDataRef.m_otherDis.Add(0);
		}
		m_ready321Go = 0;

		ModeState = BaseRaceMode.State.Loading;

		UIProxy.Inst.HUD_ShowRemaimMeterTip(false);
		UIProxy.Inst.HUD_SetStarsNum(0);
		UIProxy.Inst.HUD_SetSpeed(0);
		UIProxy.Inst.HUD_SetBoostNum(SingletonClass<PlayerData2>.Singleton.Item.BoostCount);
		UIProxy.Inst.HUD_SetChallengeType(ChallengeType.TimeAttact);
		UIProxy.Inst.HUD_SetTitleRank(true);
		UIProxy.Inst.HUD_SetSelfValue(ChallengeType.TimeAttact, 0);
		// The goal uses m_grade * 1000, the same scale StateRun uses for m_gameTime, so the record
		// and the running time read alike.
		UIProxy.Inst.HUD_SetGoalValue(ChallengeType.TimeAttact, (int)(SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_grade * 1000));
        if (GhostSys.getInstance().m_hasGhost)
        {
            UIProxy.Inst.HUD_SetTotalRank(SingletonClass<StageData>.Singleton.m_playerNum + SingletonClass<StageData>.Singleton.m_realGhostNum);
        }
        else
        {
            UIProxy.Inst.HUD_SetTotalRank(1);
        }
		UIProxy.Inst.HUD_SetCurRank(SingletonClass<StageData>.Singleton.m_playerNum + SingletonClass<StageData>.Singleton.m_realGhostNum);
		UIProxy.Inst.HUD_SetPauseButtonActive(false);
		UIProxy.Inst.HUD_SetBoostButtonActive(false);
		UIProxy.Inst.HUD_ShowHideTurnArrow(SingletonClass<PlayerData2>.Singleton.Ctrl == PlayerData2.CtrlType.TouchScreen);

		// 鬼魂
		for (int i = 1; i < m_raceDataRef.CurObjs.Count; ++i)
		{
            // Index 0 is skipped because it is car 0, the car StateRun queries; objects without a
            // ModelGraphicsHandler are ignored.
            ModelGraphicsHandler mgh = m_raceDataRef.CurObjs[i].GetComponent<ModelGraphicsHandler>();
			if (mgh == null) continue;

			if (mgh.IsGhost == true)
			{
                // Ghost models are hidden when IsShowGhost is off but are still listed, and
                // m_ghostIdx keeps each ghost's index in CurObjs.
                m_raceDataRef.CurObjs[i].transform.FindChild("root").gameObject.SetActive(SingletonClass<PlayerData2>.Singleton.IsShowGhost);
				m_ghostList.Add(m_raceDataRef.CurObjs[i]);
				m_ghostIdx.Add(i);
			}
		}

		//左下角lap信息
		UIProxy.Inst.HUD_ShowLapsInfoUI(true);
		UIProxy.Inst.HUD_SetMaxLaps(m_raceDataRef.m_totalLap);

		//novice
		UIlogicNovice_Ingame ty = UiMgr.Inst.GetUi("UIlogicNovice_Ingame") as UIlogicNovice_Ingame;
		ty.gameObject.SetActive(false);
		UIlogicNovice_Ingame_2 ty2 = UiMgr.Inst.GetUi("UIlogicNovice_Ingame_2") as UIlogicNovice_Ingame_2;
		ty2.gameObject.SetActive(false);

        UIProxy.Inst.HUD_SetTotalTimeAtLeftSide(false, 0f);
		// The HUD and the pause and boost buttons stay off while the state is Loading.
		UIProxy.Inst.HUD_ShowHUD(false);
	}

    protected override void StateRun(float time)
    {
        //判断圈数
        int lapNum = TriggerInterface.getCarRound(0);


        UIProxy.Inst.HUD_SetCurLaps(lapNum);

        m_raceDataRef.m_curLapTime += time;
        m_raceDataRef.m_gameTime += time;

        // 显示最后1000公尺的剩余距离提醒
        float old_dis = m_raceDataRef.m_dis;
        float new_dis = TriggerInterface.getCarTotalDis(0);
        // Rounds the remaining distance up to the next whole 1000: with total 5000 and distance
        // 2001, remaining 2999 gives 3000.
        float distOffset = (int)((m_raceDataRef.m_totalDis - new_dis) / 1000 + 1.0f);
        distOffset *= 1000.0f;
        // The product is negative only when the old and new distances lie on opposite sides of
        // that mark, so the tip fires once, on the frame the car crosses it.
        if ((m_raceDataRef.m_totalDis - distOffset - new_dis) * (m_raceDataRef.m_totalDis - distOffset - old_dis) < 0 &&
            distOffset > 0)
        {
            // Crossing the 3000-remaining mark gives 3 and shows the kilometre tip; crossing 1000
            // gives 1 and shows the meter tip instead.
            int disL = (int)((m_raceDataRef.m_totalDis - new_dis) / 1000) + 1;
            if (disL > 1)
            {
                UIProxy.Inst.HUD_ShowRemaimKilometerTip(disL);
            }
            UIProxy.Inst.HUD_ShowRemaimMeterTip(disL <= 1);
        }

        // Below 1000 the meter count updates every frame; past the finish it goes negative and the
        // tip is hidden.
        int remaindDis = (int)(m_raceDataRef.m_totalDis - new_dis);
        if (remaindDis < 0)
        {
            UIProxy.Inst.HUD_ShowRemaimMeterTip(false);    //小于0时隐藏
        }else if(remaindDis < 1000){
            UIProxy.Inst.HUD_SetRemaimMeter(remaindDis);
        }

		// Stored so the next frame's old_dis is this frame's distance.
		m_raceDataRef.m_dis = TriggerInterface.getCarTotalDis(0);
        m_raceDataRef.m_curRank = TriggerInterface.getCarPlace(0);

        if(SingletonClass<PlayerData2>.Singleton.IsShowGhost && m_ghostSysRef.m_hasGhost == true)
            updateGhostIcon();

        // Multiplies by 3600 and divides by 1000, so 20 per second shows as 72 before
        // m_magicSpeedScale.
        float displayVel = PhysicsInterface.getVel(0) * 60 * 60 * 0.001f * m_raceDataRef.m_magicSpeedScale;
        UIProxy.Inst.HUD_SetSpeed((int)displayVel);
        UIProxy.Inst.HUD_SetSelfValue(ChallengeType.TimeAttact, (int)(m_raceDataRef.m_gameTime * 1000));
        UIProxy.Inst.HUD_SetCurRank(m_raceDataRef.m_curRank);

        if (lapNum != m_raceDataRef.m_curLap)
        {
            m_raceDataRef.m_lapTime.Add(m_raceDataRef.m_curLapTime);
            // The ghost system gets the cumulative race time for the lap just finished.
            m_ghostSysRef.setPlayerLapTime(lapNum - 1, m_raceDataRef.m_gameTime);
            // On the last lap m_curLap is not advanced, because the result leaves Racing and the
            // mode moves to Reward.
            if (lapNum == m_raceDataRef.m_totalLap)
            {
				m_raceDataRef.m_result = RaceData.RaceResult.Finish;
                if (m_raceDataRef.m_gameTime < m_maxTATime * m_raceDataRef.m_totalLap)
                {
                    // A grade of 0 counts as no record, so any finish within the limit sets one.
                    if (m_raceDataRef.m_gameTime < SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_grade ||
                        SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_grade == 0)
                    {
                        m_raceDataRef.m_result = RaceData.RaceResult.NewRecordLocal;
                    }
                }

				SingletonClass<PlayerData2>.Singleton.TotalDistance += m_raceDataRef.m_dis;
            }
            else
            {
                if (lapNum == m_raceDataRef.m_totalLap - 1)
                {
                    m_eventMgrRef.goFinalLap();
                }
                else
                {
					m_eventMgrRef.goOneLap();
                }
                float totallap = 0;
                totallap = m_raceDataRef.m_curLapTime;
                // Shows the time of the lap just completed, before it is reset below.
                UIProxy.Inst.HUD_ShowCheckPointTime(Common.getTimeStr(totallap), true);
                m_raceDataRef.m_curLap = lapNum;
            }
            m_raceDataRef.m_curLapTime = 0;
        }

		// Any result other than Racing ends the run, so StateRun hands over to the reward state
		// right after the finish.
		if (m_raceDataRef.m_result != RaceData.RaceResult.Racing)
		{
            ModeState = State.Reward;
		}
    }
}
