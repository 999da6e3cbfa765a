/*
 * Describes one race entry: its track and rules, entry costs, restrictions, rewards, player record
 * and server-supplied timing, all held in public fields that XmlSerializer persists through
 * GlobalRaceContents. SetTheShownCost and GetRemainTime derive display text from these fields.
 * GetRemainTime compares m_EndTime with the server time held by PlayerRunTimeData. Race holds the
 * per-race rule values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// 这里存储Stage的配置内容
/// 包括赛事比赛内容Race的配置，
///		-- 赛道
///		-- 游戏模式
///		-- 圈数
///		-- 初始赛车类型的加速次数
///		-- 每过一个渡步时间，重加速的时间
///		-- 结束时间 
///	比赛的奖励
///	其他信息包括：
///		-- 比赛是否被加锁（未加入比赛的比赛将会被加锁）
///		-- 指定赛车类型
///		-- 指定赛车类型的描述内容
///		-- 对应赛事的加入赛事榜的ID
///		-- 赛事奖励列表
///		-- 赛事的专属赛车列表
///		-- 比赛的报名花费（三种货币类型）
///		-- 赛事的星级范围
///		-- 赛事的优先级
///		-- 所属赛事的ID
/// </summary>
[System.Serializable]
public class RaceContent
{
    /// <summary>
    /// Compared by SortByRaceContentPriority. Lower values sort first.
    /// </summary>
    public int m_Priority = 0;

    #region 赛事的特殊内容
    public int m_SpecificMotorType = 0;
    public List<int> m_SpecificMotors = new List<int>();
    public List<int> m_ConstraintItems = new List<int>();
    /// <summary>
    /// Set from the server's star_lower and star_upper values, and -1 until then.
    /// </summary>
    public int m_SpecificStarLV_lower = -1;
    public int m_SpecificStarLV_upper = -1;
    #endregion

    #region 赛事中的细节内容
    /// <summary>
    /// The three costs start at -1. SetTheShownCost treats only positive values as charged.
    /// </summary>
    public int m_HeartCost = -1;
    public int m_CoinCost = -1;
    public int m_DiamondCost = -1;
    public Race m_Race = new Race();
    public RaceRecord m_Record = new RaceRecord();
    public List<Reward> m_singleGameRewards = new List<Reward>();
    public List<Reward> m_seasonGameRewards = new List<Reward>();
    #endregion

    #region 维护类
    public bool m_IsNew = true;
    public bool m_IsNotEntered = true;
    #endregion

    #region 服务器端数据
    public string m_Title = string.Empty;
    public int m_PlayerAmount = -1;
    public DateTime m_StartTime = new DateTime();
    public DateTime m_EndTime = new DateTime();
    //比赛的唯一ID标识
    public string m_EventID = string.Empty;
    public string m_RankListID = string.Empty;
    public string m_SpecificMotorMsg = string.Empty;
    #endregion

    /// <summary>
    /// Empties the lists and the rewards inside them. Scalar fields, m_Race and m_Record are left
    /// unchanged.
    /// </summary>
    public void Clear()
    {
        m_SpecificMotors.Clear();
        m_ConstraintItems.Clear();
        for (int i = 0; i < m_singleGameRewards.Count; ++i)
            m_singleGameRewards[i].Clear();
        m_singleGameRewards.Clear();
        for (int i = 0; i < m_seasonGameRewards.Count; ++i)
            m_seasonGameRewards[i].Clear();
        m_seasonGameRewards.Clear();
    }

    /// <summary>
    /// 设置赛事内容中头显示的费用
    /// </summary>
    public void SetTheShownCost(ref string Icon, ref string Value)
    {
        // The first positive cost wins, checked in the order heart, diamond, coin. For example,
        // heart 0, diamond 5 and coin 100 selects the diamond branch with value "5".
        if (m_HeartCost > 0)
        {
            Icon = "HH:";
            Value = m_HeartCost.ToString();
            return;
        }
        else if (m_DiamondCost > 0)
        {
            Icon = "DD:";
            Value = m_DiamondCost.ToString();
            return;
        }
        else if (m_CoinCost > 0)
        {
            Icon = "CC:";
            Value = m_CoinCost.ToString();
            return;
        }
        else
        {
            // When no cost is positive, the coin cost is shown as it stands, which may be 0 or the
            // default -1.
            Icon = "CC:";
            Value = m_CoinCost.ToString();
            return;
        }
    }

    /// <summary>
    /// Returns a remaining-time text using the largest non-zero unit, and sets isTimeOutOfRace only
    /// when the end time has passed.
    /// </summary>
    public string GetRemainTime(ref bool isTimeOutOfRace)
    {
        string servertime = SingletonClass<PlayerRunTimeData>.Singleton.m_ServerTime;
        DateTime tempR;
        // If the server time string does not match the format, tempR becomes DateTime.MinValue,
        // and the span is then measured from that value.
        DateTime.TryParseExact(servertime, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out tempR);
        TimeSpan re = this.m_EndTime - tempR;
        isTimeOutOfRace = false;
        string remainTime = "剩余 ";
        // Components are checked from largest to smallest. A span of 1 day 5 hours shows days, and
        // 0 days 3 hours shows hours.
        if (re.Days > 0)
        {
            return remainTime + re.Days.ToString() + " 天";
        }
        else if (re.Hours > 0)
        {
            return remainTime + re.Hours.ToString() + " 小时";
        }
        else if (re.Minutes > 0)
        {
            return remainTime + re.Minutes.ToString() + " 分钟";
        }
        else if (re.TotalSeconds >= 0)
        {
            return remainTime + re.Seconds.ToString() + " 秒";
        }
        // Only a negative span reaches this point, because its components are negative and
        // TotalSeconds is below 0.
        isTimeOutOfRace = true;
        return remainTime + " 已结束";
    }
}

[System.Serializable]
public class Race
{
    public int m_Scene = -1;
    /// <summary>
    /// GetRaceDataFromServer casts server ints to this enum, so the order of the values matters.
    /// </summary>
    public enum Mode { TimeRanking, LimitTime };
    public Mode m_Mode;
    public int m_Laps = -1;
    public int m_N2O = -1;
    public int m_N2O_refill = -1;
    public float m_Time = -1;                // 每过一个渡步时间，重加速的时间
}
