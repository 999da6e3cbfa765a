/*
 * Keeps a fixed table of 26 title names alongside a parallel list of enabled flags. The
 * constructor fills both lists, and only the first title starts enabled. The getters and setters
 * index into these lists by position. Out-of-range positions at or past the end read back as an
 * empty name or false, and writes to them are ignored.
 */
using UnityEngine;



using System.Collections.Generic;

public class TitleInfo
{
    private List<string> m_titleName;
    private List<bool> m_enable;
    private int listSize;

    public TitleInfo()
    {
        m_titleName = new List<string>();
        m_enable = new List<bool>();

        m_titleName.Add("Beginner");
        m_titleName.Add("Burster");
        m_titleName.Add("Mr.Freeze");
        m_titleName.Add("Matrix");
        m_titleName.Add("Veteran Racer");
        m_titleName.Add("Rising Star");
        m_titleName.Add("Master");
        m_titleName.Add("Powerhouse");
        m_titleName.Add("Veteran");
        m_titleName.Add("Grandmaster");
        m_titleName.Add("Super Star");
        m_titleName.Add("Final Face-off");
        m_titleName.Add("Baby Steps");
        m_titleName.Add("Around the World");
        m_titleName.Add("Moonwalker");
        m_titleName.Add("Conquest Space");
        m_titleName.Add("First Win");
        m_titleName.Add("Winner");
        m_titleName.Add("Unbeatable");
        m_titleName.Add("Invincible");
        m_titleName.Add("Show time");
        m_titleName.Add("Look at Me");
        m_titleName.Add("Noticeable");
        m_titleName.Add("Pop Star");
        m_titleName.Add("Speed Rider");
        m_titleName.Add("Uploader");


        // Index 0 is the only entry set to true. Every other flag written by this loop is false.
        for (int i = 0; i < m_titleName.Count; i++)
        {
            if (i == 0)
            {
                m_enable.Add(true);
            }
            m_enable.Add(false);

        }

        // The names list is not changed after construction, so this cached size stays equal to the
        // name count.
        listSize = m_titleName.Count;
    }

    /// <summary>
    /// An index at or past the end returns string.Empty instead of throwing.
    /// </summary>
    public string getTitleName(int idx)
    {
        if (idx < m_titleName.Count)
        {
            return m_titleName[idx];
        }
        else
        {
            return string.Empty;
        }
    }

    public int getListSize()
    {
        return listSize;
    }

    /// <summary>
    /// Reading past the end of the flags returns false, so an unknown title counts as disabled.
    /// </summary>
    public bool getEnable(int idx)
    {
        if (idx < m_enable.Count)
        {
            return m_enable[idx];
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Writing past the end of the flags is silently ignored, and no entry is added.
    /// </summary>
    public void setEnable(int idx, bool enable)
    {
        if (idx < m_enable.Count)
        {
            m_enable[idx] = enable;
        }

    }
}
