/*
 * Holds the data for one quest: a goal string, an integer title, a float threshold, coin and
 * SRMoney rewards, and a pitlane part type with its index. The constructor fills every field
 * except the enabled flag. Each field has a plain get/set property that does no checks.
 */
using UnityEngine;


public class QuestInfoData
{
    private bool m_enable;
    private string m_goals;
    private int m_title;
    private float m_threshold;
    private int m_coin;
    private int m_srmoney;
    private ModelGenerator.PartType m_pitlaneType;
    private int m_pitlaneIdx;



    /// <summary>
    /// Enable is not a constructor parameter. Every new instance starts disabled until the Enable
    /// setter is called.
    /// </summary>
    public QuestInfoData( string goals, int title, float threshold, int coin, int srmoney, ModelGenerator.PartType pitlaneType, int pitlaneIdx) { 
    
        m_enable = false;
        m_goals = goals;
        m_title = title;
        m_threshold = threshold;
        m_coin = coin;
        m_srmoney = srmoney;
        m_pitlaneType = pitlaneType;
        m_pitlaneIdx = pitlaneIdx;

                
    
    
    }


    public bool Enable
    {
        get { return m_enable;}
        set { m_enable = value;}
    }

    public string Goals
    {
        get { return m_goals; }
        set { m_goals = value; }
    }

    public int Title
    {
        get { return m_title; }
        set { m_title = value; }
    }

    public float Threshold
    {
        get { return m_threshold; }
        set { m_threshold = value; }
    }

    public int Coin
    {
        get { return m_coin; }
        set { m_coin = value; }
    }

    public int SRMoney
    {
        get { return m_srmoney; }
        set { m_srmoney = value; }
    }

    public ModelGenerator.PartType Pitlane
    {
        get { return m_pitlaneType; }
        set { m_pitlaneType = value; }
    }

    public int PitlaneIdx
    {
        get { return m_pitlaneIdx; }
        set { m_pitlaneIdx = value; }
    }
}
