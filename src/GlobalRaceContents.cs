/*
 * Keeps the list of race entries built from server JSON and saves it to disk as XML.
 * GetRaceDataFromServer turns one server race object into a RaceContent and appends it, calling
 * AddReward for each reward entry. Save and Load write and read the object's public fields, the
 * entry list and the selected index, at Common.GlobalRaceFilePath. m_CurSelectRaceContentIdx is
 * shared state: CurRaceRecord and GetCurRaceContent index the list with it, so it must point at an
 * existing entry. LogOut writes every entry out as indented text, and SortByRaceContentPriority
 * orders entries by m_Priority.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System;
using System.Globalization;



/// <summary>
/// 存放从服务器端得到的warmer数据，包括预设的未从服务器得到的数据
/// </summary>
[System.Serializable]
public class GlobalRaceContents
{
    /// <summary>
    /// Index into m_RaceContents used by CurRaceRecord and GetCurRaceContent. Nothing here checks
    /// it against the list size, and Clear does not reset it.
    /// </summary>
    public int m_CurSelectRaceContentIdx = 0;

    /// <summary>
    /// Filled only by GetRaceDataFromServer or by Load, in the order the entries arrive.
    /// </summary>
    public List<RaceContent> m_RaceContents = new List<RaceContent>();

    /// <summary>
    /// Has no setter, so XmlSerializer skips it. It throws ArgumentOutOfRangeException when the
    /// index is outside 0..Count-1, for example on an empty list.
    /// </summary>
    public RaceRecord CurRaceRecord
    {
        get
        {
            return m_RaceContents[m_CurSelectRaceContentIdx].m_Record;
        }
    }

    /// <summary>
    /// Writes this whole object, including the selected index, as XML. Load reads this same format
    /// back.
    /// </summary>
    public void Save()
    {
        //进行序列化

        string path = Common.GlobalRaceFilePath;
        // FileMode.Create makes a new file or truncates an existing one, so each Save replaces the
        // previous snapshot.
        System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Create);
        //实例化序列化函数类
        XmlSerializer xs = new XmlSerializer(typeof(GlobalRaceContents));
        //序列化对象数据
        xs.Serialize(fs, this);
        
        fs.Flush();
        fs.Close();
        fs.Dispose();
    }

    /// <summary>
    /// Returns a new instance read from the saved XML file, or null on any exception, such as a
    /// missing file or malformed XML. Callers must handle null.
    /// </summary>
    public static GlobalRaceContents Load()
    {
        //查找文件，并反序列化对象
        string path = Common.GlobalRaceFilePath;
        System.IO.FileStream fs = null;
        try
        {
            fs = new System.IO.FileStream(path, System.IO.FileMode.Open);
            XmlReaderSettings settings = new XmlReaderSettings();
            // With a null XmlResolver the reader resolves no external resources referenced from
            // the document, such as external DTDs.
            settings.XmlResolver = null;
            XmlReader reader = XmlReader.Create(fs, settings);
            XmlSerializer xs = new XmlSerializer(typeof(GlobalRaceContents));

            //反序列化对象数据
            GlobalRaceContents p = (GlobalRaceContents)xs.Deserialize(reader);
            reader.Close();
            fs.Close();
            fs.Dispose();
            return p;
        }
        catch
        {
            // fs stays null when opening the file itself threw, so it is closed here only if it
            // was created.
            if (fs != null)
            {
                fs.Close();
                fs.Dispose();
            }
            return null;
        }
    }

    /// <summary>
    /// Writes every entry and its rewards as labelled, indented lines to TEXT.txt, a path relative
    /// to the working directory. StreamWriter overwrites that file on each call.
    /// </summary>
    public void LogOut()
    {
        System.IO.StreamWriter sw = new System.IO.StreamWriter("TEXT.txt");
        for (int i = 0; i < m_RaceContents.Count; ++i)
        {
            sw.WriteLine("<Race>");
            RaceContent c = m_RaceContents[i];

            sw.WriteLine("m_RankListID : " + c.m_RankListID.ToString());
            sw.WriteLine("m_EventID : " + c.m_EventID.ToString());
            string tempS = string.Empty;
            // The title goes through the same Common.UnicodeToString2 conversion that is applied
            // to server strings before it is written.
            Common.UnicodeToString2(ref tempS, c.m_Title);
            sw.WriteLine("m_Title : " + tempS);
            sw.WriteLine("m_StartTime : " + c.m_StartTime.ToString());
            sw.WriteLine("m_EndTime : " + c.m_EndTime.ToString());
            sw.WriteLine("m_Priority : " + c.m_Priority.ToString());

            

            sw.WriteLine("m_SpecificMotorType : " + c.m_SpecificMotorType.ToString());
            sw.WriteLine("m_SpecificMotorMsg : " + c.m_SpecificMotorMsg.ToString());
            for (int j = 0; j < c.m_SpecificMotors.Count; ++j)
            {
                sw.WriteLine("     m_SpecificMotors : " + c.m_SpecificMotors[j].ToString());
            }
            for (int j = 0; j < c.m_ConstraintItems.Count; ++j)
            {
                sw.WriteLine("     m_ConstraintItems : " + c.m_ConstraintItems[j].ToString());
            }
            sw.WriteLine("m_SpecificStarLV_lower : " + c.m_SpecificStarLV_lower.ToString());
            sw.WriteLine("m_SpecificStarLV_upper : " + c.m_SpecificStarLV_upper.ToString());
            sw.WriteLine("m_HeartCost : " + c.m_HeartCost.ToString());
            sw.WriteLine("m_CoinCost : " + c.m_CoinCost.ToString());
            sw.WriteLine("m_DiamondCost : " + c.m_DiamondCost.ToString());
            sw.WriteLine("m_Race : ");
            sw.WriteLine("     m_Scene : " + c.m_Race.m_Scene.ToString());
            sw.WriteLine("     m_Mode : " + c.m_Race.m_Mode.ToString());
            // The m_Round label carries the m_Laps value.
            sw.WriteLine("     m_Round : " + c.m_Race.m_Laps.ToString());
            sw.WriteLine("     m_N2O : " + c.m_Race.m_N2O.ToString());
            sw.WriteLine("     m_Time : " + c.m_Race.m_Time.ToString());
            sw.WriteLine("     m_N2O_refill : " + c.m_Race.m_N2O_refill.ToString());
            sw.WriteLine("m_Record : ");
            sw.WriteLine("     m_rank : " + c.m_Record.m_rank.ToString());
            sw.WriteLine("     m_grade : " + c.m_Record.m_grade.ToString());
            sw.WriteLine("     m_bestMotorType : " + c.m_Record.m_bestMotorType.ToString());
            sw.WriteLine("     m_useChar : " + c.m_Record.m_useChar.ToString());
            sw.WriteLine("     m_lastServerTime : " + c.m_Record.m_lastServerTime.ToString());

            // m_singleGameRewards holds the instant rewards parsed from the server, and
            // m_seasonGameRewards holds the season rewards. Both are printed in the same layout.
            for (int s = 0; s < c.m_singleGameRewards.Count; ++s)
            {
                sw.WriteLine("m_singleGameReward : ");
                sw.WriteLine("     m_Condition : ");
                sw.WriteLine("          m_conditionType : " + c.m_singleGameRewards[s].m_Condition.m_conditionType.ToString());
                sw.WriteLine("          m_Threshold_LowBound : " + c.m_singleGameRewards[s].m_Condition.m_Threshold_LowBound.ToString());
                sw.WriteLine("          m_Threshold_UpperBound : " + c.m_singleGameRewards[s].m_Condition.m_Threshold_UpperBound.ToString());
                sw.WriteLine("     m_Coin : " + c.m_singleGameRewards[s].m_Coin.ToString());
                sw.WriteLine("     m_Diamond : " + c.m_singleGameRewards[s].m_Diamond.ToString());
                sw.WriteLine("     m_Heart : " + c.m_singleGameRewards[s].m_Heart.ToString());
                sw.WriteLine("     m_Ticket : " + c.m_singleGameRewards[s].m_Ticket.ToString());
                sw.WriteLine("     m_Items : ");
                for (int ss = 0; ss < c.m_singleGameRewards[s].m_Items.Count; ++ss)
                {
                    sw.WriteLine("          ( " + c.m_singleGameRewards[s].m_Items[ss].m_id.ToString() + ", " + c.m_singleGameRewards[s].m_Items[ss].m_amount.ToString() + " )");
                }
                sw.WriteLine("     m_Motors : ");
                for (int ss = 0; ss < c.m_singleGameRewards[s].m_Motors.Count; ++ss)
                {
                    sw.WriteLine("          " + c.m_singleGameRewards[s].m_Motors[ss].ToString());
                }
                sw.WriteLine("     m_Suits : ");
                for (int ss = 0; ss < c.m_singleGameRewards[s].m_Suits.Count; ++ss)
                {
                    sw.WriteLine("          " + c.m_singleGameRewards[s].m_Suits[ss].ToString());
                }
                sw.WriteLine("     m_RealGifts : ");
                for (int ss = 0; ss < c.m_singleGameRewards[s].m_RealGifts.Count; ++ss)
                {
                    sw.WriteLine("         m_Title : " + c.m_singleGameRewards[s].m_RealGifts[ss].m_Title.ToString());
                    sw.WriteLine("         m_URL : " + c.m_singleGameRewards[s].m_RealGifts[ss].m_URL.ToString());
                }
            }
            for (int s = 0; s < c.m_seasonGameRewards.Count; ++s)
            {
                sw.WriteLine("m_seasonGameRewards : ");
                sw.WriteLine("     m_Condition : ");
                sw.WriteLine("          m_conditionType : " + c.m_seasonGameRewards[s].m_Condition.m_conditionType.ToString());
                sw.WriteLine("          m_Threshold_LowBound : " + c.m_seasonGameRewards[s].m_Condition.m_Threshold_LowBound.ToString());
                sw.WriteLine("          m_Threshold_UpperBound : " + c.m_seasonGameRewards[s].m_Condition.m_Threshold_UpperBound.ToString());
                sw.WriteLine("     m_Coin : " + c.m_seasonGameRewards[s].m_Coin.ToString());
                sw.WriteLine("     m_Diamond : " + c.m_seasonGameRewards[s].m_Diamond.ToString());
                sw.WriteLine("     m_Heart : " + c.m_seasonGameRewards[s].m_Heart.ToString());
                sw.WriteLine("     m_Ticket : " + c.m_seasonGameRewards[s].m_Ticket.ToString());
                sw.WriteLine("     m_Items : ");
                for (int ss = 0; ss < c.m_seasonGameRewards[s].m_Items.Count; ++ss)
                {
                    sw.WriteLine("          ( " + c.m_seasonGameRewards[s].m_Items[ss].m_id.ToString() + ", " + c.m_seasonGameRewards[s].m_Items[ss].m_amount.ToString() + " )");
                }
                sw.WriteLine("     m_Motors : ");
                for (int ss = 0; ss < c.m_seasonGameRewards[s].m_Motors.Count; ++ss)
                {
                    sw.WriteLine("          " + c.m_seasonGameRewards[s].m_Motors[ss].ToString());
                }
                sw.WriteLine("     m_Suits : ");
                for (int ss = 0; ss < c.m_seasonGameRewards[s].m_Suits.Count; ++ss)
                {
                    sw.WriteLine("          " + c.m_seasonGameRewards[s].m_Suits[ss].ToString());
                }
                sw.WriteLine("     m_RealGifts : ");
                for (int ss = 0; ss < c.m_seasonGameRewards[s].m_RealGifts.Count; ++ss)
                {
                    sw.WriteLine("         m_Title : " + c.m_seasonGameRewards[s].m_RealGifts[ss].m_Title.ToString());
                    sw.WriteLine("         m_URL : " + c.m_seasonGameRewards[s].m_RealGifts[ss].m_URL.ToString());
                }
            }
            sw.WriteLine("</Race>");
        }
        sw.Close();

    }

    /// <summary>
    /// Linear search that returns the index of the first entry whose m_RankListID equals
    /// rankListID, or -1 if none does.
    /// </summary>
    public int HasRaceContent(string rankListID)
    {
        for (int i = 0; i < m_RaceContents.Count; ++i)
        {
            // Entries whose ID is string.Empty are skipped, so they never match.
            if (m_RaceContents[i].m_RankListID != string.Empty && m_RaceContents[i].m_RankListID == rankListID)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Same lookup as CurRaceRecord, returning the whole entry, with the same range requirement on
    /// m_CurSelectRaceContentIdx.
    /// </summary>
    public RaceContent GetCurRaceContent()
    {
        return m_RaceContents[m_CurSelectRaceContentIdx];
    }

    /// <summary>
    /// 清除所有数据
    /// </summary>
    public void Clear()
    {
        // Each entry empties its own lists and rewards before the outer list drops them.
        for (int i = 0; i < m_RaceContents.Count; ++i)
        {
            m_RaceContents[i].Clear();
        }
        m_RaceContents.Clear();
    }

    #region 分析服务器返回的JSON数据
    /// <summary>
    /// Parses one server race object into a new RaceContent and appends it to m_RaceContents. Each
    /// top-level field is optional. A missing field leaves the RaceContent default, for example the
    /// costs stay at -1. Fields inside a present group are read without presence checks.
    /// </summary>
    public void GetRaceDataFromServer(JSONObject raceDataList)
    {
        RaceContent rc = new RaceContent();

        if (raceDataList.HasField("Stage_name"))
        {
            string stageName = string.Empty;
            Common.UnicodeToString2(ref stageName, raceDataList.GetField("Stage_name").str);
            rc.m_Title = stageName;
        }
        if (raceDataList.HasField("Num_players"))
        {
            // Numbers arrive as floats in JSONObject.n, and the int cast truncates them, so 3.9
            // becomes 3.
            rc.m_PlayerAmount = (int)raceDataList.GetField("Num_players").n;
        }
        if (raceDataList.HasField("Stage_track"))
        {
            rc.m_Race.m_Scene = (int)raceDataList.GetField("Stage_track").n;            
        }
        if (raceDataList.HasField("Stage_cycle"))
        {
            JSONObject stageCycle = raceDataList.GetField("Stage_cycle");
            string tempTime = stageCycle.GetField("start_time").str;
            DateTime tempResult;
            // Dates must match "yyyy-MM-dd HH:mm:ss" exactly, for example "2000-01-02 03:04:05".
            // On a mismatch, TryParseExact sets the result to DateTime.MinValue, and that value is
            // stored.
            DateTime.TryParseExact(tempTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out tempResult);
            rc.m_StartTime = tempResult;
            tempTime = stageCycle.GetField("end_time").str;
            // tempResult is reused, and the second TryParseExact overwrites it whether or not
            // parsing succeeds.
            DateTime.TryParseExact(tempTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out tempResult);
            rc.m_EndTime = tempResult;
        }
        if (raceDataList.HasField("Constrain"))
        {
            JSONObject constrain = raceDataList.GetField("Constrain");
            rc.m_SpecificMotorType = (int)constrain.GetField("type").n;
            // The motors list is read only when the field's n value is not -1. The same check
            // guards the items, season_reward, instant_reward and reward_content lists below.
            if (constrain.GetField("motors").n != -1)
            {
                ArrayList specificMotors = constrain.GetField("motors").list;
                for (int i = 0; i < specificMotors.Count; ++i)
                {
                    int specificMotor = (int)((JSONObject)specificMotors[i]).GetField("id").n;
                    // Entries with negative ids are skipped, so a motors list of ids 2, -1, 5
                    // yields m_SpecificMotors 2 and 5.
                    if(specificMotor >= 0)
                        rc.m_SpecificMotors.Add(specificMotor);
                }
            }
            if (constrain.GetField("items").n != -1)
            {
                ArrayList specificItems = constrain.GetField("items").list;
                for (int i = 0; i < specificItems.Count; ++i)
                {
                    int specificItem = (int)((JSONObject)specificItems[i]).GetField("id").n;
                    if(specificItem >=0)
                        rc.m_ConstraintItems.Add(specificItem);
                }
            }
            rc.m_SpecificStarLV_lower = (int)constrain.GetField("star_lower").n;
            rc.m_SpecificStarLV_upper = (int)constrain.GetField("star_upper").n;
        }
        if (raceDataList.HasField("Stage_cost"))
        {
            JSONObject stageCost = raceDataList.GetField("Stage_cost");
            rc.m_HeartCost = (int)stageCost.GetField("heart").n;
            rc.m_CoinCost = (int)stageCost.GetField("coin").n;
            rc.m_DiamondCost = (int)stageCost.GetField("diamond").n;
        }
        if (raceDataList.HasField("Event_id"))
        {
            rc.m_EventID = raceDataList.GetField("Event_id").str;
        }
        if (raceDataList.HasField("Display_place"))
        {
            JSONObject displayPlace = raceDataList.GetField("Display_place");
            // The table field becomes m_RankListID, which is the key that HasRaceContent searches
            // for.
            rc.m_RankListID = displayPlace.GetField("table").str;
            rc.m_Priority = (int)displayPlace.GetField("priority").n;
        }
        if (raceDataList.HasField("Play_rule"))
        {
            JSONObject playRule = raceDataList.GetField("Play_rule");
            string playRuleName = playRule.GetField("name").str;
            string tempS = string.Empty;
            
            // The play rule's name, after conversion, is stored as m_SpecificMotorMsg rather than
            // as the title.
            Common.UnicodeToString2(ref tempS, playRuleName);
            rc.m_SpecificMotorMsg = tempS;
            // The int is cast straight to Race.Mode, so 0 gives TimeRanking and 1 gives LimitTime.
            // Any other value is stored unchanged as an unnamed enum value.
            rc.m_Race.m_Mode = (Race.Mode)((int)playRule.GetField("type").n);
            rc.m_Race.m_Laps = ((int)playRule.GetField("lap").n);
            rc.m_Race.m_N2O = ((int)playRule.GetField("boost").n);
            rc.m_Race.m_Time = ((float)playRule.GetField("time").n);
            rc.m_Race.m_N2O_refill = ((int)playRule.GetField("boost_refill").n);
        }
        if (raceDataList.HasField("Reward"))
        {
            JSONObject reward = raceDataList.GetField("Reward");                             // 奖励管理
            if (reward.GetField("season_reward").n != -1)
            {
                ArrayList seasonRewards = reward.GetField("season_reward").list;          // 赛期奖励
                for (int i = 0; i < seasonRewards.Count; ++i)
                {
                    Reward rewardS = new Reward();
                    // Season rewards are always GlobalRankAward, covering ranks start_rank through
                    // end_rank. For example, start_rank 1 and end_rank 10 give bounds 1 and 10.
                    rewardS.m_Condition.m_conditionType = RewardCondition.ConditionType.GlobalRankAward;
                    rewardS.m_Condition.m_Threshold_LowBound = (int)((JSONObject)seasonRewards[i]).GetField("start_rank").n;
                    rewardS.m_Condition.m_Threshold_UpperBound = (int)((JSONObject)seasonRewards[i]).GetField("end_rank").n;
                    // A reward is added only when its reward_content list is read. An entry
                    // without one is dropped entirely.
                    if (((JSONObject)seasonRewards[i]).GetField("reward_content").n != -1)
                    {
                        ArrayList rewards = ((JSONObject)seasonRewards[i]).GetField("reward_content").list;
                        for (int j = 0; j < rewards.Count; ++j)
                        {
                            AddReward(ref rewardS, (JSONObject)rewards[j]);
                        }
                        rc.m_seasonGameRewards.Add(rewardS);
                    }
                }
            }
            if (reward.GetField("instant_reward").n != -1)
            {
                ArrayList instantRewards = reward.GetField("instant_reward").list;         // 即时奖励
                for (int i = 0; i < instantRewards.Count; ++i)
                {
                    Reward rewardI = new Reward();
                    // The server's type number is cast to ConditionType by its position in the
                    // enum: 0 LocalRankAward, 1 RankUpAward, 2 ScoreAward, 3 AttendAward. Any
                    // other value, including GlobalRankAward, leaves both bounds at 0.
                    rewardI.m_Condition.m_conditionType = (RewardCondition.ConditionType)((int)((JSONObject)instantRewards[i]).GetField("type").n);
                    if (rewardI.m_Condition.m_conditionType == RewardCondition.ConditionType.LocalRankAward)
                    {
                        // LocalRankAward covers ranks 1 through start_rank, so start_rank 3 gives
                        // bounds 1 and 3.
                        rewardI.m_Condition.m_Threshold_LowBound = 1;
                        rewardI.m_Condition.m_Threshold_UpperBound = ((int)((JSONObject)instantRewards[i]).GetField("start_rank").n);
                    }
                    else if (rewardI.m_Condition.m_conditionType == RewardCondition.ConditionType.RankUpAward)
                    {
                        // RankUpAward uses rank_up as the lower bound and a fixed upper bound of
                        // 999999.
                        rewardI.m_Condition.m_Threshold_LowBound = ((int)((JSONObject)instantRewards[i]).GetField("rank_up").n);
                        rewardI.m_Condition.m_Threshold_UpperBound = 999999;
                    }
                    else if (rewardI.m_Condition.m_conditionType == RewardCondition.ConditionType.ScoreAward)
                    {
                        rewardI.m_Condition.m_Threshold_LowBound = ((int)0);
                        // The score is scaled by 1000 before truncation, so a score of 1.5 gives
                        // bounds 0 and 1500.
                        rewardI.m_Condition.m_Threshold_UpperBound = (int)(((JSONObject)instantRewards[i]).GetField("score").n * 1000);
                    }
                    else if (rewardI.m_Condition.m_conditionType == RewardCondition.ConditionType.AttendAward)
                    {
                        rewardI.m_Condition.m_Threshold_LowBound = ((int)0);
                        rewardI.m_Condition.m_Threshold_UpperBound = 999999;
                    }
                    if (((JSONObject)instantRewards[i]).GetField("reward_content").n != -1)
                    {
                        ArrayList rewards = ((JSONObject)instantRewards[i]).GetField("reward_content").list;
                        for (int j = 0; j < rewards.Count; ++j)
                        {
                            AddReward(ref rewardI, (JSONObject)rewards[j]);
                        }
                        rc.m_singleGameRewards.Add(rewardI);
                    }
                }
            }
        }
        // The entry is appended even when every optional field was absent. In that case it carries
        // only defaults.
        m_RaceContents.Add(rc);
    }
    /// <summary>
    /// Applies one reward_content entry to r according to its type code. Codes 0, 1, 2 and 8 assign
    /// an amount, so a repeated code keeps only the last amount. Items, motors, suits and gifts
    /// accumulate in their lists. A code outside every range below is ignored.
    /// </summary>
    private void AddReward(ref Reward r, JSONObject Jr)
    {
        if ((int)Jr.GetField("type").n == 0)
        {
            r.m_Heart = (int)Jr.GetField("amount").n;
        }
        else if ((int)Jr.GetField("type").n == 1)
        {
            r.m_Coin = (int)Jr.GetField("amount").n;
        }
        else if ((int)Jr.GetField("type").n == 2)
        {
            r.m_Diamond = (int)Jr.GetField("amount").n;
        }
        else if ((int)Jr.GetField("type").n == 3)
        {
            // Type codes 3 to 7 map to item ids 0 to 4, so code 5 adds an item with id 2 and the
            // given amount.
            RaceRewardItem rI = new RaceRewardItem(0, (int)Jr.GetField("amount").n);
            r.m_Items.Add(rI);
        }
        else if ((int)Jr.GetField("type").n == 4)
        {
            RaceRewardItem rI = new RaceRewardItem(1, (int)Jr.GetField("amount").n);
            r.m_Items.Add(rI);
        }
        else if ((int)Jr.GetField("type").n == 5)
        {
            RaceRewardItem rI = new RaceRewardItem(2, (int)Jr.GetField("amount").n);
            r.m_Items.Add(rI);
        }
        else if ((int)Jr.GetField("type").n == 6)
        {
            RaceRewardItem rI = new RaceRewardItem(3, (int)Jr.GetField("amount").n);
            r.m_Items.Add(rI);
        }          
        else if ((int)Jr.GetField("type").n == 7)          
        {
            RaceRewardItem rI = new RaceRewardItem(4, (int)Jr.GetField("amount").n);
            r.m_Items.Add(rI);
        }  
        else if ((int)Jr.GetField("type").n == 8)
        {
            r.m_Ticket = (int)Jr.GetField("amount").n;
        }
        else if ((int)Jr.GetField("type").n >= 100 && (int)Jr.GetField("type").n <= 114)
        {
            // Codes 100 to 114 map to motor indices 0 to 14, so code 107 adds motor 7.
            r.m_Motors.Add((int)Jr.GetField("type").n - 100);
        }
        else if ((int)Jr.GetField("type").n >= 200 && (int)Jr.GetField("type").n <= 203)
        {
            r.m_Suits.Add((int)Jr.GetField("type").n - 200);
        }
        else if ((int)Jr.GetField("type").n >= 300 && (int)Jr.GetField("type").n <= 303)
        {
            // Codes 200 to 203 map to suits 0 to 3, and codes 300 to 303 map to suits 4 to 7. For
            // example, code 302 gives 302 - 300 + 4 = 6.
            r.m_Suits.Add((int)Jr.GetField("type").n - 300 + 4);
        }
        else if ((int)Jr.GetField("type").n == 999)
        {
            // Code 999 adds a real gift, whose name and picture strings are converted with
            // Common.UnicodeToString2.
            RealGiftsInformation rGI = new RealGiftsInformation();
            string tempS = string.Empty;
            Common.UnicodeToString2(ref tempS, Jr.GetField("reward_name").str);
            rGI.m_Title = tempS;
            Common.UnicodeToString2(ref tempS, Jr.GetField("picture").str);
            rGI.m_URL = tempS;
            r.m_RealGifts.Add(rGI);
        }
    }
    #endregion
}

#region 外层的排序比较器
/// <summary>
/// Orders RaceContent entries by ascending m_Priority, so when passed to List.Sort, priority 1
/// sorts before priority 3, and equal priorities compare as 0.
/// </summary>
public class SortByRaceContentPriority : Comparer<RaceContent> 
{
    public override int Compare(RaceContent r0, RaceContent r1)
    {
        if(r0.m_Priority < r1.m_Priority)
            return -1;
        else if(r0.m_Priority == r1.m_Priority)
            return 0;
        return 1;
    }

}
#endregion
