using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// 敏感词过慮
/// </summary>
public class SensitiveWordsFilter : SingletonClass<SensitiveWordsFilter>
{
    List<string> m_sensitiveWrods = new List<string>();
    string m_tablePath = "IMEFilter.txt";

    /// <summary>
    /// 加载字符表
    /// </summary>
    void LoadWordsTable()
    {
        string line = "";
        // The file is read from the game data path on first use; a missing file throws here.
        FileStream fs = new FileStream(Common.GameDataPath + m_tablePath, FileMode.Open);
        StreamReader sr = new StreamReader(fs, Encoding.UTF8);
        // ReadLine returns null at end of file and the loop adds that null before stopping; the
        // next removal drops it.
        do
        {
            line = sr.ReadLine();
            if (line != "")
                m_sensitiveWrods.Add(line);
        } while (line != null);

        m_sensitiveWrods.RemoveAt(m_sensitiveWrods.Count - 1);

        fs.Close();
        sr.Close();
    }

    /// <summary>
    /// 是否是敏感词
    /// </summary>
    /// <param name="_name"></param>
    public bool IsSenitiveWord(string _name)
    {
        // Loading is lazy; an empty file leaves the list empty, so the table is read again on each
        // call.
        if (m_sensitiveWrods.Count == 0)
            LoadWordsTable();

        for (int i = 0; i < m_sensitiveWrods.Count; ++i)
        {
            // Matching is case-insensitive substring, so any name containing a listed word is
            // rejected. Empty lines of the table are skipped on loading.
            if (_name.ToUpper().Contains(m_sensitiveWrods[i].ToUpper()))
            {
                return true;
            }
        }

        return false;
    }

}
