/*
 * Schedules Android local notifications for when the player is away. When the app pauses or quits,
 * SetPushMessages records LogOffTime, cancels all pending notifications and schedules new ones.
 * These come from the daily reward time, the quest time, the heart count, the first race's end
 * time and a weekly slot. On Start and on resume it only calls checkForNotifications, and it reads
 * the sibling HeartCounter for the heart limit.
 */
using UnityEngine;
using System;

public class LocalPushManager : MonoBehaviour
{
    
    DateTime LogOffTime;
    /// <summary>
    /// Taken from the same GameObject in Start.
    /// </summary>
    HeartCounter m_heartCounter;
    #region private variable
    int DaySec = 86400;
    int HourSec = 3600;
    int MinSec = 60;
    /// <summary>
    /// Sentinel compared with the daily reward time; when they are equal, the daily reward
    /// notification is skipped.
    /// </summary>
    DateTime m_InvalidTime = new DateTime(1, 1, 1, 1, 1, 1);

    #endregion

    void Start()
    {
        m_heartCounter = GetComponent<HeartCounter>();
        SetPushMessages(false);
    }

    void OnApplicationQuit()
    {
        SetPushMessages(true);
    }


    void OnApplicationPause(bool pauseStatus)
    {
        SetPushMessages(pauseStatus);
    }
    int SecendsToEndOfToday(DateTime Now)
    {
        // Seconds until midnight. Example: 22:00:00 gives 3600 + 3540 + 60 = 7200.
        return (23 - Now.Hour) * HourSec + (59 - Now.Minute) * MinSec + (60 - Now.Second);
    }
    int SecendsToTargetTime(DateTime Now, int TargetHour, int TargetMin, int TargetSec)
    {
        // Signed difference on the clock face; it is negative when the target time has already
        // passed.
        return (TargetHour - Now.Hour) * HourSec + (TargetMin - Now.Minute) * MinSec + (TargetSec - Now.Second);
    }

    /// <summary>
    /// Set up push notification at target weekday
    /// </summary>
    /// <param name="NowWeekDay">Now weekday</param>
    /// <param name="TargetWeekDay">Target weekday</param>
    /// <param name="TargetHour">Target Hour time</param>
    /// <param name="TargetMin">Target Minuets time</param>
    /// <param name="TagetSec">Target Seconds time</param>
    /// <param name="Title">Notification Title</param>
    /// <param name="Message">Notification Message</param>
    void SetNotification(int NowWeekDay, int TargetWeekDay, int TargetHour, int TargetMin, int TagetSec, string Title, string Message)
    {
        // Relies on LogOffTime, which SetPushMessages sets before any call.
        int SecToNotification = 0;
        if (NowWeekDay < TargetWeekDay)
        {
            // For a later weekday: whole days in between, plus the rest of today, plus the
            // target's offset from midnight; the 0:00 DateTime zeroes the Now terms. Example:
            // Monday 22:00 to Wednesday 11:59:60 gives 86400 + 7200 + 43200 = 136800 seconds,
            // which lands on Wednesday 12:00.
            SecToNotification = (TargetWeekDay - 1 - NowWeekDay) * DaySec + SecendsToEndOfToday(LogOffTime) + SecendsToTargetTime(new DateTime(1999, 1, 1, 0, 0, 0), TargetHour, TargetMin, TagetSec);
        }
        else if (NowWeekDay == TargetWeekDay)
        {
            SecToNotification = SecendsToTargetTime(LogOffTime, TargetHour, TargetMin, TagetSec);
        }
        else
        {
            // An earlier weekday wraps through the end of the week: Friday to Monday counts (0 + 7
            // - 5) = 2 whole days.
            SecToNotification = ((TargetWeekDay - 1) + 7 - NowWeekDay) * DaySec + SecendsToEndOfToday(LogOffTime) + SecendsToTargetTime(new DateTime(1999, 1, 1, 0, 0, 0), TargetHour, TargetMin, TagetSec);
        }

        // Only the same-day branch can go negative, which happens when the target time has passed;
        // it then moves a week ahead.
        if (SecToNotification < 0)
        {
            SecToNotification += (7 * DaySec);
        }

        EtceteraAndroid.scheduleNotification(SecToNotification, Title, Message,Title,string.Empty);
        Debuger.Log("<Notefication> " + Message + " at : " + LogOffTime.AddSeconds(SecToNotification).ToString());
    }

    /// <summary>
    /// Set up push notification at now + SecToNotification
    /// </summary>
    /// <param name="SecToNotification">How many seconds later</param>
    /// <param name="Title">Notification Title</param>
    /// <param name="Message">Notification Message</param>
    private void SetNotification(int SecToNotification, string Title, string Message)
    {
        // The delay is passed as given; unlike the weekday overload, no week is added when it is
        // negative.
        EtceteraAndroid.scheduleNotification(SecToNotification, Title, Message,Title,string.Empty);
        Debuger.Log("<Notefication> " + Message + " at : " + LogOffTime.AddSeconds(SecToNotification).ToString());
    }

    private void SetPushMessages(bool isPush)
    {

        // Weekdays run from Monday = 1 to Sunday = 7, with Sunday remapped from DayOfWeek's 0.
        int NowWeekDay = 0;
        if (DateTime.Now.DayOfWeek == DayOfWeek.Sunday)
        {
            NowWeekDay = 7;
        }
        else
        {
            NowWeekDay = (int)DateTime.Now.DayOfWeek;
        }

        if (isPush)
        {
            LogOffTime = DateTime.Now;
            // Pending notifications are cleared first, so each pause schedules a fresh set.
            EtceteraAndroid.cancelAllNotifications();
            LocalPushMessageConfig.CMessagePackage[] m_MessagePackage = SingletonClass<GameConfig>.Singleton.LocalPushMessage.m_PushMessage;

            if (SingletonClass<PlayerRunTimeData>.Singleton.m_GetDailyRewardTime != m_InvalidTime)
            {
                DateTime LastGetDailyRewardTime = SingletonClass<PlayerRunTimeData>.Singleton.m_GetDailyRewardTime;
                // The next reward is 23 hours after the last claim, measured from LogOffTime.
                DateTime NextGetDailyRewardTime = LastGetDailyRewardTime.AddHours(23);
                int Targetdelta = (int)(NextGetDailyRewardTime - LogOffTime).TotalSeconds;

                SetNotification(Targetdelta, m_MessagePackage[0].m_Title, m_MessagePackage[0].m_Message[0]);
            }

            if (SingletonClass<PlayerData2>.Singleton.Quest.NewReward)
            {
                DateTime LastGetNewQuestTime = SingletonClass<PlayerData2>.Singleton.AchieveNewQuestTime;
                // 12 hours after the last new quest, scheduled only while Quest.NewReward is set.
                DateTime NextGetNewQuestTime = LastGetNewQuestTime.AddHours(12);
                int Targetdelta = (int)(NextGetNewQuestTime - LogOffTime).TotalSeconds;

                SetNotification(Targetdelta, m_MessagePackage[1].m_Title, m_MessagePackage[1].m_Message[0]);
            }

            if (SingletonClass<PlayerData2>.Singleton.Heart >= m_heartCounter.getHeartMax())
            {
                // With hearts full this schedules 21 notifications: 12:00, 18:00 and 22:00 on each
                // weekday, since 59 minutes plus 60 seconds reaches the next hour.
                for (int i = 1; i <= 7; i++)
                {
                    SetNotification(NowWeekDay, i, 11, 59, 60, m_MessagePackage[2].m_Title, m_MessagePackage[2].m_Message[0]);
                    SetNotification(NowWeekDay, i, 17, 59, 60, m_MessagePackage[2].m_Title, m_MessagePackage[2].m_Message[0]);
                    SetNotification(NowWeekDay, i, 21, 59, 60, m_MessagePackage[2].m_Title, m_MessagePackage[2].m_Message[0]);
                }
            }

            if (SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents != null &&
                SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.m_RaceContents.Count > 0)
            {
                // Fires 24 hours before the first race's end, measured from DateTime.Now. The
                // message is picked from entries 0 and 1, because the upper bound of the integer
                // Range is exclusive.
                DateTime TargetTime = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.m_RaceContents[0].m_EndTime.AddHours(-24);
                int Targetdelta = (int)(TargetTime - DateTime.Now).TotalSeconds;

                SetNotification(Targetdelta, m_MessagePackage[3].m_Title, m_MessagePackage[3].m_Message[UnityEngine.Random.Range(0, 2)]);
            }

            // One more notification every Sunday at 12:00.
            SetNotification(NowWeekDay, 7, 11, 59, 60, m_MessagePackage[4].m_Title, m_MessagePackage[4].m_Message[0]);
        }
        else
        {
            // Nothing is cancelled here; pending notifications remain until the next pause or quit
            // clears them.
            EtceteraAndroid.checkForNotifications();
        }
    }
}
