/*
 * Keeps the player's heart count, regenerating one heart every 600 seconds up to 5. Start catches
 * up from the saved HeartTime stamp. Update advances m_accTime while regeneration is enabled and
 * refreshes the timers, and OnApplicationPause credits time spent in the background. Messages
 * about reduced or added hearts start or stop regeneration and update the top menu, and the count
 * and stamp in PlayerData2 are saved after each change.
 */
using UnityEngine;
using System;

public class HeartCounter : MonoBehaviour
{
    private const int HeartMax = 5;
    private const int HeartDuration = 600;

    private bool m_enable = false;
    /// <summary>
    /// Seconds accumulated toward the next heart, kept between 0 and HeartDuration.
    /// </summary>
    private float m_accTime = 0;
    private bool m_isShowHeartTime = false;

    /// <summary>
    /// Wall clock time recorded when the app is paused and read on resume.
    /// </summary>
    System.DateTime CurrentTime;
    TimeSpan PassedTime;

    public int getHeartMax()
    {
        return HeartMax;
    }
    void OnDestroy()
    {
        Messenger.RemoveListener<int, int>("PlayerReducedHeart", OnReduceHeart);
        Messenger.RemoveListener<int, int>("PlayerAddHeart", OnAddHeart);
        Messenger.RemoveListener("StartRecoverHeart", StartRecoverHeart);
        Messenger.RemoveListener<bool>("SwitchShowHeartTimeTo", SwitchShowHeartTimeTo);
    }
    private void SwitchShowHeartTimeTo(bool isShow)
    {
        m_isShowHeartTime = isShow;
    }
    void Start()
    {
        Messenger.AddListener<int, int>("PlayerReducedHeart", OnReduceHeart);
        Messenger.AddListener<int, int>("PlayerAddHeart", OnAddHeart);
        Messenger.AddListener("StartRecoverHeart", StartRecoverHeart);
        Messenger.AddListener<bool>("SwitchShowHeartTimeTo", SwitchShowHeartTimeTo);

        System.DateTime GameTime = System.DateTime.Now;
        int HeartTime = SingletonClass<PlayerData2>.Singleton.HeartTime;
        // Timestamps are seconds counted from the day of the month plus the time of day, the same
        // encoding written to HeartTime elsewhere in this class. This local hides the DateTime
        // field of the same name.
        int CurrentTime = GameTime.Day * 24 * 60 * 60 + GameTime.Hour * 60 * 60 + GameTime.Minute * 60 + GameTime.Second;
        int LaunchTime = CurrentTime - HeartTime;        

        // A stamp later than now is taken as a new day, and hearts are refilled to HeartMax.
        if (LaunchTime < 0)//Day pass
        {
            SingletonClass<PlayerData2>.Singleton.Heart = HeartMax;
            SingletonClass<PlayerData2>.Singleton.HeartTime = CurrentTime;
        }
        else 
        {
            // Each whole period after the stamp grants a heart and moves the stamp forward,
            // stopping at HeartMax. Example: stamp 1000 and now 2300 give 1300; two passes add 2
            // hearts and move the stamp to 2200. A gap of exactly 600 grants nothing, because the
            // test is strict.
            while (LaunchTime > HeartDuration && SingletonClass<PlayerData2>.Singleton.Heart < HeartMax)
            {
                LaunchTime -= HeartDuration;
                SingletonClass<PlayerData2>.Singleton.Heart++;

                HeartTime += HeartDuration;
                SingletonClass<PlayerData2>.Singleton.HeartTime = HeartTime;
            }           
        }

        if (SingletonClass<PlayerData2>.Singleton.Heart < HeartMax)
        {
            // The leftover seconds since the moved stamp carry into the live timer: 100 in the
            // example above.
            m_accTime = CurrentTime - HeartTime;
        }
        else
        {
            m_accTime = 0;
        }

        if (SingletonClass<PlayerData2>.Singleton.Heart < HeartMax)
        {
            StartRecoverHeart();
        }

        SingletonClass<PlayerData2>.Singleton.Save();    
    }

    void Update()
    {
        if(m_isShowHeartTime)
        {
            float CurRecoveryTime;
            // Time to the next heart is 600 minus m_accTime; time to full adds 600 for each
            // further missing heart. Example: 3 hearts with 100 accumulated give 500 and 1100.
            if (m_accTime <= 0)
                CurRecoveryTime = 0;
            else
                CurRecoveryTime = HeartDuration - m_accTime;

            float FullRecoveryTime = (HeartMax - SingletonClass<PlayerData2>.Singleton.Heart - 1) * HeartDuration + HeartDuration - m_accTime;
            if (FullRecoveryTime <= 0)
                FullRecoveryTime = 0;

            UIProxy.Inst.Msg_UpdateHeartRecoverTime(UC.TimeSecToMinAndSec(CurRecoveryTime), UC.TimeSecToMinAndSec(FullRecoveryTime), UC.TimeSecToMinAndSec(HeartDuration));            
        }

        if (m_enable)
        {
            m_accTime += Time.deltaTime;
            if (m_accTime >= HeartDuration)
            {
                // One heart per full period, after which the timer restarts at zero.
                SingletonClass<PlayerData2>.Singleton.Heart++;
                m_accTime = 0;
            }
            // The top countdown is shown only in the menu and only while hearts are missing.
            if (SingletonClass<PlayerData2>.Singleton.Heart < HeartMax && SingletonClass<GameMgr>.Singleton.GameState == GameMgr.State.Menu)
            {
                UIProxy.Inst.TOP_SetTime(UC.TimeSecToMinAndSec(HeartDuration - m_accTime));
            }
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            CurrentTime = DateTime.Now;
        }
        else
        {
            // Time spent paused is credited by wall clock. Whole periods become hearts, capped at
            // HeartMax, and the remainder is kept. If CurrentTime was never set, the first resume
            // credits no time.
            PassedTime = CurrentTime == DateTime.MinValue ? TimeSpan.Zero : new TimeSpan(DateTime.Now.Ticks - CurrentTime.Ticks);
            if (SingletonClass<PlayerData2>.Singleton.Heart < HeartMax)
            {
                m_accTime += (float)PassedTime.TotalSeconds;
                // Example: 2 hearts, 100 seconds accumulated and 1500 seconds paused give 1600, so
                // 2 hearts are added to reach 4, with 400 left. SeccondsForRecSingeHeart holds the
                // new heart count, capped at HeartMax.
                int RecoveryHear = (int)(m_accTime / HeartDuration);
                int SeccondsForRecSingeHeart = SingletonClass<PlayerData2>.Singleton.Heart;
                if (SeccondsForRecSingeHeart + RecoveryHear >= HeartMax)
                    SeccondsForRecSingeHeart = HeartMax;
                else
                    SeccondsForRecSingeHeart += RecoveryHear;
                SingletonClass<PlayerData2>.Singleton.Heart = SeccondsForRecSingeHeart;
                // Whole periods are subtracted even when the cap absorbed some of them.
                m_accTime -= RecoveryHear * HeartDuration;
                if (m_accTime <= 0)
                    m_accTime = 0;
            }
            SingletonClass<PlayerData2>.Singleton.Save();
        }
    }

    public int GetFullRecoverTime()
    {
        if (SingletonClass<PlayerData2>.Singleton.Heart < HeartMax)
        {
            // Uses the same formula as the Update display; -1 means hearts are already full.
            return (int)(HeartDuration - m_accTime + (HeartMax - SingletonClass<PlayerData2>.Singleton.Heart - 1) * HeartDuration);
        }
        return -1;
    }

    void OnReduceHeart(int oldNum, int newNum)
    {
        if (newNum < HeartMax)
        {
            UIProxy.Inst.TOP_SetTime(UC.TimeSecToMinAndSec(HeartDuration - m_accTime));
            // The timer starts, and the stamp is set to now, only when regeneration was off; an
            // ongoing countdown keeps running.
            if (!m_enable)
            {
                StartRecoverHeart();
                System.DateTime GameTime = System.DateTime.Now;
                SingletonClass<PlayerData2>.Singleton.HeartTime = GameTime.Day * 24 * 60 * 60 + GameTime.Hour * 60 * 60 + GameTime.Minute * 60 + GameTime.Second;
            }
            
            if (SingletonMonoBehaviour<UIMenuUnit>.Singleton.TopMenu != null)
            {
                UIProxy.Inst.TOP_PlayHeartDisappear(newNum, HeartMax);
            }
        }
        else 
        {
            // Losing a heart while still at or above the maximum keeps regeneration off and shows
            // the surplus, for example "+2" for 7 hearts.
            m_enable = false;
            m_accTime = 0;
            UIProxy.Inst.TOP_SetTime("+" + (newNum - HeartMax).ToString());
        }
        SingletonClass<PlayerData2>.Singleton.Save();
    }

    void OnAddHeart(int oldNum, int newNum)
    {
        // Reaching the maximum stops regeneration and resets the timer. The label shows the
        // surplus, "+0" at exactly 5.
        if (newNum >= HeartMax)
        {
            m_enable = false;
            m_accTime = 0;
            if (newNum == HeartMax)
                UIProxy.Inst.TOP_SetTime("+0");
            else
                UIProxy.Inst.TOP_SetTime("+" + (newNum - HeartMax).ToString());
        }
        // The icon row is clamped to HeartMax.
        if (newNum <= HeartMax)
            UIProxy.Inst.TOP_SetHeartInit(newNum, HeartMax);
        else
            UIProxy.Inst.TOP_SetHeartInit(HeartMax, HeartMax);

        // Any change restamps HeartTime with the current time.
        if (oldNum != newNum)
        {
            System.DateTime GameTime = System.DateTime.Now;
            SingletonClass<PlayerData2>.Singleton.HeartTime = GameTime.Day * 24 * 60 * 60 + GameTime.Hour * 60 * 60 + GameTime.Minute * 60 + GameTime.Second;
        }
        SingletonClass<PlayerData2>.Singleton.Save();
    }

    void StartRecoverHeart()
    {
        // A repeated call while running keeps m_accTime, so an ongoing countdown is not restarted.
        if (m_enable)
        {
            return;
        }
        m_enable = true;
    }
}
