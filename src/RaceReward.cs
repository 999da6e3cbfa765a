/*
 * Defines the reward and record data attached to each race entry. A Reward pairs a
 * RewardCondition, a type plus lower and upper thresholds, with currency amounts and lists of
 * items, motors, suits and real gifts. The amounts start at -1, and only positive ones count in
 * LogOut and SetTheShownBestAward. SetTheShownBestAward reads GameConfig data to pick the one
 * reward to display. RaceRecord holds a player's result for a race.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;


/// <summary>
/// 游戏赛事的奖励数据
/// </summary>

[System.Serializable]
public class RaceRecord
{
    public int m_rank = 0;
    public float m_grade = 0;
    public int m_bestMotorType = -1;
    public int m_useChar = 0;
    public float m_lastServerTime;

    public RaceRecord()
    {
        
    }
}

[System.Serializable]
public class RaceRewardItem
{
    public int m_id = 0;
    public int m_amount = 0;

    /// <summary>
    /// Because this constructor is private, outside code must supply an id and amount through the
    /// public constructor, as AddReward does.
    /// </summary>
    private RaceRewardItem()
    {
    }

    public RaceRewardItem(int id, int amount)
    {
        m_id = id;
        m_amount = amount;
    }
}

[System.Serializable]
public class Reward
{
    public RewardCondition m_Condition = new RewardCondition();

    // coins
    public int m_Coin = -1;
    // diamond
    public int m_Diamond = -1;
    // heart
    public int m_Heart = -1;
    // Ticket
    public int m_Ticket = -1;

    public List<RaceRewardItem> m_Items = new List<RaceRewardItem>();
    public List<int> m_Motors = new List<int>();
    public List<int> m_Suits = new List<int>();
    public List<RealGiftsInformation> m_RealGifts = new List<RealGiftsInformation>();

    public Reward()
    {
        m_Condition = new RewardCondition();
        m_Items = new List<RaceRewardItem>();
        m_Motors = new List<int>();
        m_Suits = new List<int>();
        m_RealGifts = new List<RealGiftsInformation>();
    }

    /// <summary>
    /// Logs each positive amount and every item, motor and real gift through Debuger.Log. Suits and
    /// the condition are not logged.
    /// </summary>
    public void LogOut()
    {
        if (m_Coin > 0)
            Debuger.Log("COIN" + m_Coin);
        if (m_Diamond > 0)
            Debuger.Log("Diamond" + m_Diamond);
        if (m_Heart > 0)
            Debuger.Log("Heart" + m_Heart);
        if (m_Ticket > 0)
            Debuger.Log("Ticket" + m_Ticket);
        if (m_Items.Count > 0)
        {
            for (int i = 0; i < m_Items.Count; ++i)
                Debuger.Log("Item :" + m_Items[i].m_id + " -> " + m_Items[i].m_amount);
        }
        if (m_Motors.Count > 0)
        {
            for (int i = 0; i < m_Motors.Count; ++i)
                Debuger.Log("Motor : " + m_Motors[i]);
        }
        if (m_RealGifts.Count > 0)
        {
            for (int i = 0; i < m_RealGifts.Count; ++i)
                Debuger.Log("RealGifts : " + m_RealGifts[i].m_Title + " " + m_RealGifts[i].m_URL);
        }
    }

    public void Clear()
    {
        m_Items.Clear();
        m_Motors.Clear();
        m_Suits.Clear();
        m_RealGifts.Clear();
    }
    
    /// <summary>
    /// 设置赛事内容中显示的最高的奖励赛车的内容
    /// </summary>
    /// <param name="Icon"></param>
    /// <param name="value"></param>
    public void SetTheShownBestAward(ref string Icon, ref string value)
    {
        if (m_RealGifts.Count > 0)
        {
            Icon = "GG:";
            value = m_RealGifts[0].m_Title;
            return;
        }
        if (m_Motors.Count > 0)
        {
            int motorType = -1;
            // Picks the highest motor index, so motors 3, 7, 5 show motor 7.
            for (int i = 0; i < this.m_Motors.Count; ++i)
            {
                if (m_Motors[i] > motorType)
                    motorType = m_Motors[i];
            }
            Icon = "GG:";
            value = SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(motorType).chineseName;
            return;
        }
        if (m_Diamond > 0)
        {
            Icon = "DD:";
            value = m_Diamond.ToString();
            return;
        }
        if (m_Suits.Count > 0)
        {
            int bestPrice = -1;
            int suitType = 0;
            for (int i = 0; i < m_Suits.Count; ++i)
            {
                int price = 0;
                // Diamond prices are multiplied by 5000 so they can be compared with other prices.
                // A suit costing 2 diamonds ranks at 10000 and beats one priced 8000. On a tie,
                // the earlier suit is kept.
                if (SingletonClass<GameConfig>.Singleton.Plaza.suits[m_Suits[i]].priceType == TypeOfPrice.Diamond)
                    price = SingletonClass<GameConfig>.Singleton.Plaza.suits[m_Suits[i]].price * 5000;
                else
                    price = SingletonClass<GameConfig>.Singleton.Plaza.suits[m_Suits[i]].price;
                if (price > bestPrice)
                {
                    bestPrice = price;
                    suitType = m_Suits[i];
                }
            }
            Icon = "GG:";
            value = SingletonClass<GameConfig>.Singleton.Plaza.suits[suitType].suitName;
            return;
        }
        if (m_Items.Count > 0)
        {
            Icon = "GG:";
            // Shows only the last item in the list, and looks up its name with m_id + 3.
            value = SingletonClass<GameConfig>.Singleton.GameProps.GetPropsName(m_Items[m_Items.Count - 1].m_id + 3) + " X " + m_Items[m_Items.Count - 1].m_amount;
            return;
        }
        if (m_Coin > 0)
        {
            Icon = "CC:";
            value = m_Coin.ToString();
            return;
        }
        if (m_Heart > 0)
        {
            Icon = "HH:";
            value = m_Heart.ToString();
            return;
        }
        Icon = string.Empty;
        value = string.Empty;
    }
   
}

[System.Serializable]
public class RewardCondition
{
    /// <summary>
    /// GetRaceDataFromServer casts server ints to this enum, so the order matters: LocalRankAward
    /// is 0 and GlobalRankAward is 4.
    /// </summary>
    public enum ConditionType { LocalRankAward, RankUpAward, ScoreAward, AttendAward, GlobalRankAward };
    public ConditionType m_conditionType;
    public int m_Threshold_LowBound = 0;
    public int m_Threshold_UpperBound = 0;

    // 修改名次区间
    public void ModifyThresholdBound(int Lower, int Upper)
    {
        // Both bounds are overwritten as given, and nothing checks that Lower is at most Upper.
        m_Threshold_LowBound = Lower;
        m_Threshold_UpperBound = Upper;
    }
}


[System.Serializable]
public class RealGiftsInformation
{
    /// <summary>
    /// Filled by AddReward from a reward entry of type 999.
    /// </summary>
    public string m_Title = string.Empty;
    public string m_URL = string.Empty;
}
