/*
 * Tracks one race's player statistics: protected game time, laps, distance, overtake and bump
 * counts, bump score, combos, boost timing and the result state. The race calls crashStreetCar,
 * overtakeStreetCar and collision, which update these counters and drive HUD, vibration and
 * time-limit changes through UIProxy, PlayerData2, StageData and EventMgr. crashStreetCar picks
 * its path from the stage's end condition, and bump stages score through the BumpCombo setter,
 * which refreshes the combo HUD. m_curObjs is shared state: element 0 gets the ThrillingOvertake
 * component and the protective cover model, and overtakeStreetCar also indexes it by car id.
 * reset() must run first because it creates the shell that m_gameTime reads and writes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 比赛中的各种数据
/// 采用单件模式，实现从单例类重写
/// </summary>
public class RaceData : SingletonClass<RaceData>
{
    //时间
    VariableProtectStruct protect_gameTime;
    /// <summary>
    /// The value lives in protect_gameTime, not in a field, so reading before reset() has created
    /// the shell goes to ProtectLib with an unset handle. The getter ORs its error flag into
    /// PlayerData2.IsProtectHasError, so a clean read never clears an earlier error; the setter
    /// only ever sets that flag to true.
    /// </summary>
    public float m_gameTime{
        get{
            bool hasError = false;
            float gameTimeout = ProtectLib.Instance.FloatGetVal(protect_gameTime,ref hasError);
            SingletonClass<PlayerData2>.Singleton.IsProtectHasError |= hasError;
            return gameTimeout;
        }
        set{
            if(ProtectLib.Instance.FloatSetVal(protect_gameTime,value) == true){
                SingletonClass<PlayerData2>.Singleton.IsProtectHasError = true;
            }
        }
    }
    public float m_curLapTime = 0;

    //圈数
    public int m_curLap = 0;
    /// <summary>
    /// reset() leaves m_lastLap, m_totalLap, m_oneLapDis and m_halfLapDis untouched, so their
    /// values carry over from the previous race.
    /// </summary>
    public int m_lastLap = -1;
    public int m_totalLap = 0;

    //赛事数
    public int m_raceNum = 1;

    //名次
    public int m_curRank = 1;

    //距离
    public float m_totalDis = 0;
    /// <summary>
    /// Used as the divisor in overtakeStreetCar to find the position within the current lap; with 0
    /// the float remainder is NaN, every range test on it is false, and the thrilling-overtake
    /// check runs.
    /// </summary>
    public float m_oneLapDis = 0;   //一圈的长度
    public float m_halfLapDis = 0;  //半圈
	/// <summary>
	/// Running distance; overtakeStreetCar compares it with m_prevOvertakeDist to space out counts
	/// for the same car.
	/// </summary>
	public float m_dis = 0;
    public float m_ghostdis = 0;

    //道具
    public bool m_useBoost = false;
    public bool m_useBrake = false;
    public bool m_useRotation = false;
    public bool m_veryfast = false;
    public bool m_useUpload = false;

    //赢得Ghost车
    public bool m_winGhost = false;

    //打赢赌注的ghost车
    public bool m_winHigherGhost = false;

    //是否参加世界杯
    public bool m_joinWorldCup = false;

    //记录一系列数据
    public int m_boostType = 0;
    public bool m_canProstrate = false;

    //获得的星价
    public int m_stars = 0;
    public bool m_enableCrash = false;
    public bool m_boostColliderExpand = false;

    public List<float> m_lapTime = new List<float>();
    public List<float> m_difDis = new List<float>();
    public List<float> m_otherDis = new List<float>();

    //比赛结果
    public enum RaceResult
    {
        Racing,
        LoseWait,
        LoseAddTime,
        Win,
        Lose,
        Finish,
        NewRecordWorldCup,
        NewRecordLocal,
        NewRecordLocalAndWorldCup,
        Quit,
        Max,
    }
    /// <summary>
    /// Max is the state after reset(); collision() ignores every hit until this is set to Racing.
    /// </summary>
    public RaceResult m_result = RaceResult.Max;

    //PhysicsInterface.getBoostUIState: 1 = the reboost gauge builds up
    public enum BoostState
    {
        BuildUp = 1,
    }

    //车子超过老司机的数量
    public int m_overtakeStreetCarCount = 0;
    //车子超过老司机的总数量
    public int m_overtakeStreetCarTotalCount = 0;

    /// <summary>
    /// -1 matches no car id, so the first overtake after reset() always passes the repeat check.
    /// </summary>
    int m_prevOvertakeStreetCarID = -1;
    float m_prevOvertakeDist = 0;
    
    int m_bumpCombo = 0;
    /// <summary>
    /// Writing 0 hides all four combo HUD parts; writing 1 also plays the fill animation; any
    /// non-zero value refreshes the count and the score shown from m_curTargetScore and
    /// m_bumpScoreRatio. reset() writes m_bumpCombo directly, so the HUD is not hidden then.
    /// </summary>
    public int BumpCombo
    {
        set
        {
            m_bumpCombo = value;
            // Reads back through the getter after the write, so the maximum includes the new
            // value.
            m_bumpMaxCombo = BumpCombo > m_bumpMaxCombo ? BumpCombo : m_bumpMaxCombo;

            if (m_bumpCombo == 0)
            {
                UIProxy.Inst.HUD_PlayBumpComboFilled(false);
                UIProxy.Inst.HUD_PlayBumpComboCount(false);
                UIProxy.Inst.HUD_PlayBumpComboEf(false);
                UIProxy.Inst.HUD_PlayBumpComboScore(false);
            }
            else
            {
                if(m_bumpCombo == 1)
                    UIProxy.Inst.HUD_PlayBumpComboFilled(true);
                
                UIProxy.Inst.HUD_SetBumpComboCount(m_bumpCombo);
                UIProxy.Inst.HUD_SetBumpComboScore((int)m_curTargetScore, m_bumpScoreRatio);

                UIProxy.Inst.HUD_PlayBumpComboCount(true);
                UIProxy.Inst.HUD_PlayBumpComboEf(true);
                UIProxy.Inst.HUD_PlayBumpComboScore(true);
            }
        }

        get
        {
            return m_bumpCombo;
        }
    }
    public int m_bumpAddScoreCount = 0;
    /// <summary>
    /// Multiplier on each bump's 100 points in crashStreetCar; 1.5 turns a bump into 150 points.
    /// </summary>
    public float m_bumpScoreRatio = 1.0f;

    // 撞车获得的分数
    public float m_score = 0;
    public int m_bumpMaxCombo = 0;
    public int m_totalBump = 0;

    //记录发生碰撞的战况
    public int m_collisionCount = 0;

    //记录当前buffer时间
    public float m_boostFreezeTime = 0;
    public bool m_boostFreezed = true;
    /// <summary>
    /// Extra seconds added to the configured boost-crash extended time in CanOverTurnWithDelayTime.
    /// </summary>
    public float m_afterBoostDelayTime = 0.3f;

    public float m_magicSpeedScale = 1;

    #region 

    public float m_ratioCamber = 0.1f;
    public float m_ratioDrift = 0.2f;
    #endregion

    #region 超过多车加Combo加时间
    //记录超车数的Combo
    public int m_overtakeCombo = 0;
    #endregion

    /// <summary>
    /// Cleared by reset(); callers fill it through CurObjs, which returns this same list.
    /// </summary>
    List<GameObject> m_curObjs = new List<GameObject>();
    // 碰撞间隔
    float m_collisionLastTime = 0;
    //剩余游戏时间
    public float m_remainTime = 0;

    #region 挑战Over模式
    public int m_usedBoostNum = 0;
    public int m_maxOvertakeStreetCarCount = 0;
    #endregion

    public void reset()
    {
        // The shell must exist before the next line, because the m_gameTime setter writes into it.
        protect_gameTime = ProtectLib.Instance.VariableShellCreate(VariableProtectState.ENCRYPTFLOAT,null);
        m_gameTime = 0;
        m_curLapTime = 0;

        m_curLap = 0;
        m_raceNum = 1;
        m_curRank = 1;

        m_winGhost = false;
        m_winHigherGhost = false;
        m_joinWorldCup = false;

        m_useBoost = false;
        m_useBrake = false;
        m_useRotation = false;
        m_veryfast = false;
        m_useUpload = false;

        m_boostType = 0;

        // 获得星价
        m_stars = 0;
        m_result = RaceResult.Max;
        m_dis = 0;

        m_lapTime.Clear();
        m_difDis.Clear();
        m_otherDis.Clear();
        // After this, overtakeStreetCar and SwitchProtectiveCover fail until the list is filled
        // again.
        m_curObjs.Clear();

        //超过车辆数量
        m_overtakeStreetCarCount = 0;
        m_overtakeStreetCarTotalCount = 0;
        //计算超过距离
        m_prevOvertakeStreetCarID = -1;
        m_prevOvertakeDist = 0;

        //撞车得分数
        m_bumpCombo = 0;
        m_bumpAddScoreCount = 0;
        m_bumpScoreRatio = 1.0f;

        m_score = 0;
        m_bumpMaxCombo = 0;
        m_totalBump = 0;

        // 碰撞次数
        m_collisionCount = 0;
        //超车连击数
        m_overtakeCombo = 0;
        //剩余游戏时间
        m_remainTime = 0;

        m_usedBoostNum = 0;
        m_maxOvertakeStreetCarCount = 0;
        m_curStar = 0;
        m_magicSpeedScale = 1;

        m_boostFreezeTime = 0;
        m_enableCrash = false;
        m_boostFreezed = true;
        m_boostColliderExpand = false;

        m_ratioCamber = 0.1f;
        m_ratioDrift = 0.2f;
		
		// The default cover duration is the first props level entry of the game config.
		m_protectiveCoverDuration = SingletonClass<GameConfig>.Singleton.PropsLevel.propsLevel[0].protectiveCover.duration;
		m_isLanding = false;
    }

    //当前星价
    public int m_curStar = 0;

    /// <summary>
    /// 撞车
    /// </summary>
    /// <param name="id"></param>
    public void crashStreetCar(int id)
    {
        // Every crash counts toward m_totalBump whatever the stage type.
        m_totalBump++;

        if (SingletonClass<StageData>.Singleton.m_endCondition == StoryMode.EndCheckType.Bump)
        {
            // Each bump scores ratio × 100; incrementing BumpCombo afterwards lets its setter show
            // the new count and the 100-point target.
            m_curTargetScore = 100;
            m_score += m_bumpScoreRatio * m_curTargetScore;
            BumpCombo++;
        }
        else if (SingletonClass<StageData>.Singleton.m_endCondition == StoryMode.EndCheckType.Overtake)
        {
            // On overtake stages a crash into a street car is counted as an overtake, with the
            // same repeat rules.
            overtakeStreetCar(id);
            SingletonClass<PlayerData2>.Singleton.DeviceVibrate();
        }
        else
        {
            SingletonClass<PlayerData2>.Singleton.DeviceVibrate();         
        }
    }

    public CameraController cameraController_;

    public float m_curTargetScore = 0;

    public bool m_isThrillingOvertake = false;
    public bool m_isLanding = false;

    public float m_playerLastCollisionTime = 0;

    ThrillingOvertake m_thrillingOvertake = null;

    /// <summary>
    /// 超车记录
    /// </summary>
    /// <param name="id"></param>
    public void overtakeStreetCar(int id)
    {
        // Counts the car only if it differs from the last one or at least 200 units have passed
        // since the last call. m_prevOvertakeDist is updated on every call, so repeated calls for
        // the same car keep pushing the window forward: calls at 1000, 1150 and 1300 count only
        // the first.
        if (id != m_prevOvertakeStreetCarID || m_dis - m_prevOvertakeDist >= 200.0f)
        {
            // Position within the current lap, e.g. m_dis 4600 with a 3000-unit lap gives 1600.
            float curRoadDist = m_dis % SingletonClass<RaceData>.Singleton.m_oneLapDis;

            //判断是不是在平台上
            if (SingletonClass<StageData>.Singleton.CurScene.m_name == "GreatDam" && curRoadDist >= 1477 && curRoadDist <= 1822)
            {
            }
            else
            {
                var info = SingletonClass<GameConfig>.Singleton.Effect.m_thrillingOvertake;
                // No thrilling overtake unless more than the configured reserved time has passed
                // since m_playerLastCollisionTime.
                if (Time.time - m_playerLastCollisionTime > info.m_reservedTime)
                {
                    // Requires m_curObjs to hold an element at index id as well as at 0.
                    float distance = Vector3.Distance(m_curObjs[0].transform.position, m_curObjs[id].transform.position);

                    Debuger.Log("overtake distance: " + distance);

                    if (distance < info.m_distance && CanOverTurnWithDelayTime())
                    {
                        // The component is added once and then reused: re-enabled if disabled,
                        // otherwise its timer is restarted with SetTime.
                        if (m_thrillingOvertake == null)
                            m_thrillingOvertake = m_curObjs[0].AddComponent<ThrillingOvertake>();
                        else if (!m_thrillingOvertake.enabled)
                            m_thrillingOvertake.enabled = true;
                        else m_thrillingOvertake.SetTime();
                    }
                }
            }


            ++m_overtakeStreetCarCount;
            // Keeps the longest streak, since collision() can reset m_overtakeStreetCarCount but
            // never this maximum.
            m_maxOvertakeStreetCarCount = m_overtakeStreetCarCount > m_maxOvertakeStreetCarCount ? m_overtakeStreetCarCount : m_maxOvertakeStreetCarCount;
            ++m_overtakeStreetCarTotalCount;

            // Every fifth overtake in total, e.g. 5, 10, 15, shows the overtake HUD; the total is
            // never reset by collisions.
            if (m_overtakeStreetCarTotalCount % 5 == 0 && m_overtakeStreetCarTotalCount > 0)
            {
                UIProxy.Inst.HUD_ShowOvertake(m_overtakeStreetCarTotalCount);
            }

            m_prevOvertakeStreetCarID = id;

            // Only when the stage sets a combo size. With a size of 3, each streak value 3, 6, 9
            // adds one combo and extends m_timeLimit by m_overtakeComboAddTime.
            if (SingletonClass<StageData>.Singleton.m_overtakeCombo > 0)
            {
                if (m_overtakeStreetCarCount >= SingletonClass<StageData>.Singleton.m_overtakeCombo && m_overtakeStreetCarCount % SingletonClass<StageData>.Singleton.m_overtakeCombo == 0)
                {
                    m_overtakeCombo++;
                    SingletonClass<StageData>.Singleton.m_timeLimit += SingletonClass<StageData>.Singleton.m_overtakeComboAddTime;
                    SingletonMonoBehaviour<EventMgr>.Singleton.showAddTime(SingletonClass<StageData>.Singleton.m_overtakeComboAddTime);
                }

                if (m_overtakeStreetCarCount > 0)
                {
                    UIProxy.Inst.HUD_ShowCombo(m_overtakeStreetCarCount);
                }
            }
        }

        // Runs whether or not the overtake was counted.
        m_prevOvertakeDist = m_dis;
    }


    /// <summary>
    /// 碰撞
    /// </summary>
    /// <param name="collisionState"></param>
    public void collision(int collisionState=0)
    {
        if (m_result != RaceResult.Racing) return;

        // 0 means no collision recorded yet; otherwise hits within one second of the last counted
        // one are dropped.
        if (m_collisionLastTime != 0)
            if (Time.time - m_collisionLastTime < 1) return;
                        
        m_collisionLastTime = Time.time;
        ++m_collisionCount;

        //如果显示
        if (SingletonClass<StageData>.Singleton.m_overtakeCombo != 0 && m_overtakeStreetCarCount != 0)
            UIProxy.Inst.HUD_ShowComboBreak(true);

        //判断碰撞以后是否一定打断
        if(collisionState == (int)HitCondition.EC_ROLLOVER || collisionState == (int)HitCondition.EC_SLIP || CanOverTurnWithDelayTime())
        {
            m_overtakeStreetCarCount = 0;            
        }

        // The punishment is added to m_gameTime only while the protective cover item is off.
        if (SingletonClass<StageData>.Singleton.m_collisionPunishTime > 0 && !SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover)
        {
            m_gameTime += SingletonClass<StageData>.Singleton.m_collisionPunishTime;
            SingletonMonoBehaviour<EventMgr>.Singleton.showReduceTime(SingletonClass<StageData>.Singleton.m_collisionPunishTime);
        }
    }
    //返回是否能翻车-包括计算其他时间
    public bool CanOverTurnWithDelayTime()
    {
        // True only when crashing is not enabled and the boost freeze is older than extended time
        // plus m_afterBoostDelayTime: with an extended time of 2 and a freeze at 10 s, true after
        // 12.3 s.
        if (!SingletonClass<RaceData>.Singleton.m_enableCrash && Time.time - m_boostFreezeTime > SingletonClass<GameConfig>.Singleton.Effect.m_boostCrashStuffs.m_extendedTime + m_afterBoostDelayTime)
           return true;
        return false;
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////////

    public List<GameObject> CurObjs
    {
        get { return m_curObjs; }
    }
	
	//setProtectiveCover
	public float m_protectiveCoverDuration = 5.0f;
	/// <summary>
	/// Turning the cover on disables overturning, speed loss on car and wall contact and rollover;
	/// turning it off enables them again. The cover model is toggled on CurObjs[0], which needs a
	/// ModelGraphicsHandler.
	/// </summary>
	public void SwitchProtectiveCover(bool isOn)
	{
		SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover = isOn;
		SRConfig.getInstance().CanOverTurn = !isOn;
		PhysicsInterface.setReduceVelForCar(!isOn, 0);
		PhysicsInterface.setReduceVelForWall(!isOn, 0);
		PhysicsInterface.setEnableRollover(!isOn, 0);
		if (isOn)
		{
			// 倒计时期间无敌, 以便因为Boost引起的加速度不会迅速消耗护盾时间
			PhysicsInterface.setColInvincibleTime(0f, 0);
		}
		
		SingletonClass<RaceData>.Singleton.CurObjs[0].GetComponent<ModelGraphicsHandler>().showProtectiveCover(isOn);
		
		if( isOn == true)
		{
			//进度条 护盾使用进度
			UIProxy.Inst.HUD_UpdateProtectiveCoverTimeBar(0);
		}
		else 
		{
			// 进度条 当护盾为0.0 的时候
			UIProxy.Inst.HUD_UpdateProtectiveCoverTimeBar(SingletonClass<RaceData>.Singleton.m_protectiveCoverDuration);
		}
	}
}
