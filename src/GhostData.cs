/*
 * Holds one rider's ghost record and converts it to and from text: client identity, status, lap
 * times, bike parts and character look. The constructor builds a table that maps each export key
 * to a string-typed property, found by reflection. getServerStr, save, load and loadFromServerDict
 * all walk that table. Because of this, every exported value is formatted or parsed by one of the
 * *Str wrappers. Lap times sit in five slots, with -1 marking an unset lap. clear resets only the
 * lap slots, the name and the scene index.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;

public class GhostData
{
    /// <summary>
    /// Number of lap slots that the constructor fills and clear resets. setLapTime and getLapTime
    /// check indexes against the list's current count, not against this constant.
    /// </summary>
    private const int LAP_NUM_MAX = 5;

    /// <summary>
    /// Export key to property table, filled once in the constructor. Several keys differ from the
    /// property they reach, e.g. "Stars" reads StarsStr and "MotoTailpipe" reads TailpipeIndexStr.
    /// Dictionary.Add throws on a repeated key, so each key appears once.
    /// </summary>
    private Dictionary<string, PropertyInfo> m_dataStrExporter = new Dictionary<string, PropertyInfo>();

    // static data
    private string m_keys = string.Empty;
    
    // md5
    private string m_md5;
    
    // client
    private string m_version = "120320";
    private string m_macUDID = string.Empty;
    private string m_gameCenterID = string.Empty;
    private string m_name = string.Empty;
    private string m_location1 = string.Empty;
    private string m_location2 = string.Empty;
    
    // status
    private int m_stars;
    private int m_wins;
    /// <summary>
    /// Starts at -1 and is exported as "-1" through RankStr until something sets it.
    /// </summary>
    private int m_rank = -1;
    private int m_title;
    
    // race
    private int m_download;
    private int m_sceneIdx;
    /// <summary>
    /// One slot per lap. getLapTime returns -1 both for an unset slot and for a lap past the list,
    /// and getTotalTime skips non-positive slots.
    /// </summary>
    private List<float> m_lapTime;
    
    // ghost
    private bool m_isFriend;
    private bool m_isChallenger;
    
    // hunt2
    private float m_distance;
    
    // player car
    private int m_engineLV;
    private int m_handleLV;
    private int m_moto_fork;
    private int m_moto_overhang;
    private int m_moto_btire;
    private int m_moto_ftire;
    private int m_moto_body;
    private int m_moto_shell;
    private int m_tailpipeIndex;
    private int m_colorIndex;
    private int m_paintIndex;
    private int m_nitroIndex;
    private int m_motoType;

    // player character
    private int m_ridder_id;
    private int m_char_head;
    private int m_char_body;
    private int m_char_back;
    private int m_charType;
    
    public GhostData()
    {
        // The list gets five -1 entries here, so setLapTime can write indexes 0 to 4 without
        // growing it.
        m_lapTime = new List<float>();
        
        // clear start time
        m_lapTime.Clear();
        for (int i = 0; i < LAP_NUM_MAX; ++i)
        {
            m_lapTime.Add(-1.0f);
        }

        // GetProperty returns null when no public property has the given name. getServerStr and
        // save would then fail on that entry, so each name here must match a property exactly.
        m_dataStrExporter.Add("Version", GetType().GetProperty("Version"));
        m_dataStrExporter.Add("Name", GetType().GetProperty("Name"));
        m_dataStrExporter.Add("MacUDID", GetType().GetProperty("MacUDID"));
        m_dataStrExporter.Add("GameCenterID", GetType().GetProperty("GameCenterID"));
        // Numeric and boolean fields go through their *Str wrappers, so every table value reads
        // and writes as a string, which is what load and loadFromServerDict hand to SetValue.
        m_dataStrExporter.Add("Stars", GetType().GetProperty("StarsStr"));
        m_dataStrExporter.Add("Wins", GetType().GetProperty("WinsStr"));        
        m_dataStrExporter.Add("SceneIdx", GetType().GetProperty("SceneIdxStr"));
        m_dataStrExporter.Add("Location1", GetType().GetProperty("Location1"));
        m_dataStrExporter.Add("Location2", GetType().GetProperty("Location2"));
        m_dataStrExporter.Add("Rank", GetType().GetProperty("RankStr"));
        // LapTime is exported as one string that covers the whole list, built and parsed by the
        // Common list helpers.
        m_dataStrExporter.Add("LapTime", GetType().GetProperty("LapTimeStr"));
        m_dataStrExporter.Add("Friend", GetType().GetProperty("FriendStr"));
        m_dataStrExporter.Add("Challenger", GetType().GetProperty("ChallengerStr"));
        m_dataStrExporter.Add("Title", GetType().GetProperty("TitleStr"));
        m_dataStrExporter.Add("Distance", GetType().GetProperty("DistanceStr"));
        
        m_dataStrExporter.Add("MotoEngineLV", GetType().GetProperty("EngineLVStr"));
        m_dataStrExporter.Add("MotoHandleLV", GetType().GetProperty("HandleLVStr"));
        m_dataStrExporter.Add("MotoFork", GetType().GetProperty("MotoForkStr"));
        m_dataStrExporter.Add("MotoOverhang", GetType().GetProperty("MotoOverhangStr"));
        m_dataStrExporter.Add("MotoBTire", GetType().GetProperty("MotoBtireStr"));
        m_dataStrExporter.Add("MotoFTire", GetType().GetProperty("MotoFtireStr"));
        m_dataStrExporter.Add("MotoBody", GetType().GetProperty("MotoBodyStr"));
        m_dataStrExporter.Add("MotoShell", GetType().GetProperty("MotoShellStr"));
        m_dataStrExporter.Add("MotoTailpipe", GetType().GetProperty("TailpipeIndexStr"));
        m_dataStrExporter.Add("MotoColor", GetType().GetProperty("ColorIndexStr"));
        m_dataStrExporter.Add("MotoPaint", GetType().GetProperty("PaintIndexStr"));
        m_dataStrExporter.Add("MotoNitro", GetType().GetProperty("NitroIndexStr"));
        m_dataStrExporter.Add("MotoType", GetType().GetProperty("MotoTypeStr"));
        m_dataStrExporter.Add("RiderID", GetType().GetProperty("RiderIDStr"));
        m_dataStrExporter.Add("CharType", GetType().GetProperty("CharTypeStr"));
        m_dataStrExporter.Add("CharHead", GetType().GetProperty("CharHeadStr"));
        m_dataStrExporter.Add("CharBody", GetType().GetProperty("CharBodyStr"));
        m_dataStrExporter.Add("CharBack", GetType().GetProperty("CharBackStr"));

        // create keys
        foreach (KeyValuePair<string, PropertyInfo> dataProperty in m_dataStrExporter)
        {
            // With all 33 keys this gives a string like "Version,Name,...,", ending in a comma.
            m_keys += dataProperty.Key + ",";
        }

        // The same defaults that clear restores.
        m_name = "TestName";
        m_sceneIdx = 0;
    }

    /// <summary>
    /// Md5 has no entry in the export table, so it never reaches the server string, the file or a
    /// load.
    /// </summary>
    public string Md5
    {
        get
        {
            return m_md5;
        }
        set
        {
            m_md5 = value;
        }
    }

    public string Version
    {
        get
        {
            return m_version;
        }
        set
        {
            m_version = value;
        }
    }

    public string MacUDID
    {
        get
        {
            return m_macUDID;
        }
        set
        {
            m_macUDID = value;
        }
    }

    public string GameCenterID
    {
        get
        {
            return m_gameCenterID;
        }
        set
        {
            m_gameCenterID = value;
        }
    }

    public string Name
    {
        get
        {
            return m_name;
        }
        set
        {
            m_name = value;
        }
    }
    public string Location1
    {
        get
        {
            return m_location1;
        }
        set
        {
            m_location1 = value;
        }
    }

    public string Location2
    {
        get
        {
            return m_location2;
        }
        set
        {
            m_location2 = value;
        }
    }
    
    public int Stars
    {
        get
        {
            return m_stars;
        }
        set
        {
            m_stars = value;
        }
    }
    
    /// <summary>
    /// int.Parse throws FormatException on non-numeric text and OverflowException outside the int
    /// range. During load or loadFromServerDict, that stops the walk with earlier keys already
    /// applied. The other int wrappers behave the same way.
    /// </summary>
    public string StarsStr
    {
        get
        {
            return Stars.ToString();
        }
        set
        {
            Stars = int.Parse(value);
        }
    }

    public int Wins
    {
        get
        {
            return m_wins;
        }
        set
        {
            m_wins = value;
        }
    }

    public string WinsStr
    {
        get
        {
            return Wins.ToString();
        }
        set
        {
            Wins = int.Parse(value);
        }
    }

    public int Rank
    {
        get
        {
            return m_rank;
        }
        set
        {
            m_rank = value;
        }
    }

    public string RankStr
    {
        get
        {
            return Rank.ToString();
        }
        set
        {
            Rank = int.Parse(value);
        }
    }
    
    /// <summary>
    /// Download is not in the export table either, so only code that sets it directly changes it.
    /// </summary>
    public int Download
    {
        get
        {
            return m_download;
        }
        set
        {
            m_download = value;
        }
    }

    public int SceneIdx
    {
        get
        {
            return m_sceneIdx;
        }
        set
        {
            m_sceneIdx = value;
        }
    }

    public string SceneIdxStr
    {
        get
        {
            return SceneIdx.ToString();
        }
        set
        {
            SceneIdx = int.Parse(value);
        }
    }

    /// <summary>
    /// Returns the live list, so callers can change slots directly.
    /// </summary>
    public List<float> LapTime
    {
        get
        {
            return m_lapTime;
        }
    }

    public string LapTimeStr
    {
        get
        {
            return Common.getListString<float>(m_lapTime);            
        }
        set
        {
            // The field is passed by ref, so the helper can replace the list itself, not only its
            // contents.
            Common.setListString<float>(value, ref m_lapTime);
        }
    }

    public string FriendStr
    {
        get
        {
            return Friend.ToString();
        }
        set
        {
            // bool.Parse accepts "True" or "False" in any letter case and throws on anything else.
            // The getter writes "True" or "False".
            Friend = bool.Parse(value);
        }
    }

    public string ChallengerStr
    {
        get
        {
            return Challenger.ToString();
        }
        set
        {
            // Writes the field directly, which has the same effect as the Challenger setter.
            m_isChallenger = bool.Parse(value);
        }
    }

    public bool Friend
    {
        get
        {
            return m_isFriend;
        }
        set
        {
            m_isFriend = value;
        }
    }

    public bool Challenger
    {
        get
        {
            return m_isChallenger;
        }
        set
        {
            m_isChallenger = value;
        }
    }

    public int EngineLV
    {
        get
        {
            return m_engineLV;
        }
        set
        {
            m_engineLV = value;
        }
    }

    public int HandleLV
    {
        get
        {
            return m_handleLV;
        }
        set
        {
            m_handleLV = value;
        }
    }
    
    public int MotoFork
    {
        get
        {
            return m_moto_fork;
        }
        set
        {
            m_moto_fork = value;
        }
    }

    public int MotoOverhang
    {
        get
        {
            return m_moto_overhang;
        }
        set
        {
            m_moto_overhang = value;
        }
    }

    public int MotoBtire
    {
        get
        {
            return m_moto_btire;
        }
        set
        {
            m_moto_btire = value;
        }
    }

    public int MotoFtire
    {
        get
        {
            return m_moto_ftire;
        }
        set
        {
            m_moto_ftire = value;
        }
    }

    public int MotoBody
    {
        get
        {
            return m_moto_body;
        }
        set
        {
            m_moto_body = value;
        }
    }

    public int MotoShell
    {
        get
        {
            return m_moto_shell;
        }
        set
        {
            m_moto_shell = value;
        }
    }

    public int TailpipeIndex
    {
        get
        {
            return m_tailpipeIndex;
        }
        set
        {
            m_tailpipeIndex = value;
        }
    }

    public int ColorIndex
    {
        get
        {
            return m_colorIndex;
        }
        set
        {
            m_colorIndex = value;
        }
    }

    public int PaintIndex
    {
        get
        {
            return m_paintIndex;
        }
        set
        {
            m_paintIndex = value;
        }
    }

    public int NitroIndex
    {
        get
        {
            return m_nitroIndex;
        }
        set
        {
            m_nitroIndex = value;
        }
    }

    public string EngineLVStr
    {
        get
        {
            return EngineLV.ToString();
        }
        set
        {
            EngineLV = int.Parse(value);
        }
    }

    public string HandleLVStr
    {
        get
        {
            return HandleLV.ToString();
        }
        set
        {
            HandleLV = int.Parse(value);
        }
    }

    public string MotoForkStr
    {
        get
        {
            return MotoFork.ToString();
        }
        set
        {
            MotoFork = int.Parse(value);
        }
    }

    public string MotoOverhangStr
    {
        get
        {
            return MotoOverhang.ToString();
        }
        set
        {
            MotoOverhang = int.Parse(value);
        }
    }

    public string MotoBtireStr
    {
        get
        {
            return MotoBtire.ToString();
        }
        set
        {
            MotoBtire = int.Parse(value);
        }
    }

    public string MotoFtireStr
    {
        get
        {
            return MotoFtire.ToString();
        }
        set
        {
            MotoFtire = int.Parse(value);
        }
    }

    public string MotoBodyStr
    {
        get
        {
            return MotoBody.ToString();
        }
        set
        {
            MotoBody = int.Parse(value);
        }
    }

    public string MotoShellStr
    {
        get
        {
            return MotoShell.ToString();
        }
        set
        {
            MotoShell = int.Parse(value);
        }
    }

    public string TailpipeIndexStr
    {
        get
        {
            return TailpipeIndex.ToString();
        }
        set
        {
            TailpipeIndex = int.Parse(value);
        }
    }

    public string ColorIndexStr
    {
        get
        {
            return ColorIndex.ToString();
        }
        set
        {
            ColorIndex = int.Parse(value);
        }
    }

    public string PaintIndexStr
    {
        get
        {
            return PaintIndex.ToString();
        }
        set
        {
            PaintIndex = int.Parse(value);
        }
    }

    public string NitroIndexStr
    {
        get
        {
            return NitroIndex.ToString();
        }
        set
        {
            NitroIndex = int.Parse(value);
        }
    }
    
    public int MotoType
    {
        get
        {
            return m_motoType;
        }
        set
        {
            m_motoType = value;
        }
    }

    public int CharType
    {
        get
        {
            return m_charType;
        }
        set
        {
            m_charType = value;
        }
    }

    public int RiderID
    {
        get
        {
            return m_ridder_id;
        }
        set
        {
            m_ridder_id = value;
        }
    }

    public int CharHead
    {
        get
        {
            return m_char_head;
        }
        set
        {
            m_char_head = value;
        }
    }

    public int CharBody
    {
        get
        {
            return m_char_body;
        }
        set
        {
            m_char_body = value;
        }
    }

    public int CharBack
    {
        get
        {
            return m_char_back;
        }
        set
        {
            m_char_back = value;
        }
    }

    public string MotoTypeStr
    {
        get
        {
            return m_motoType.ToString();
        }
        set
        {
            MotoType = int.Parse(value);
        }
    }

    public string RiderIDStr
    {
        get
        {
            return m_ridder_id.ToString();
        }
        set
        {
            RiderID = int.Parse(value);
        }
    }

    public string CharTypeStr
    {
        get
        {
            return m_charType.ToString();
        }
        set
        {
            CharType = int.Parse(value);
        }
    }

    public string CharHeadStr
    {
        get
        {
            return m_char_head.ToString();
        }
        set
        {
            CharHead = int.Parse(value);
        }
    }

    public string CharBodyStr
    {
        get
        {
            return m_char_body.ToString();
        }
        set
        {
            CharBody = int.Parse(value);
        }
    }

    public string CharBackStr
    {
        get
        {
            return m_char_back.ToString();
        }
        set
        {
            CharBack = int.Parse(value);
        }
    }

    public string TitleStr
    {
        get
        {
            return Title.ToString();
        }
        set
        {
            Title = int.Parse(value);
        }
    }

    public int Title
    {
        get
        {
            return m_title;
        }
        set
        {
            m_title = value;
        }
    }
    
    public float Distance
    {
        get
        {
            return m_distance;
        }
        set
        {
            m_distance = value;
        }
    }

    public string DistanceStr
    {
        get
        {
            // Invariant culture keeps '.' as the decimal separator whatever the device locale,
            // e.g. 12.5 is written as "12.5". The int wrappers use the default culture instead.
            return Distance.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        set
        {
            Distance = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
    
    /// <summary>
    /// Indexes at or past the list count are ignored. Only the upper bound is checked, so a
    /// negative idx reaches the list indexer, which throws ArgumentOutOfRangeException.
    /// </summary>
    public void setLapTime(int idx, float time)
    {
        if (idx < m_lapTime.Count)
        {
            m_lapTime[idx] = time;
        }
    }

    /// <summary>
    /// Returns -1 for a lap past the list, the same value an unset lap holds, so a caller cannot
    /// tell the two apart.
    /// </summary>
    public float getLapTime(int lap)
    {
        if (lap < m_lapTime.Count)
        {
            return m_lapTime[lap];
        }

        return -1.0f;
    }

    /// <summary>
    /// Keeps the last slot with a positive value rather than adding them up. For example, slots
    /// {30.1, 61.4, -1, -1, -1} give 61.4, and all -1 gives 0.
    /// </summary>
    public float getTotalTime()
    {
        float total = 0.0f;
        for (int i = 0; i < m_lapTime.Count; ++i)
        {
            if (m_lapTime[i] > 0)
            {
                total = m_lapTime[i];
            }
        }

        return total;
    }

    /// <summary>
    /// Writes slots 0 to 4 by index, so the list must still hold at least LAP_NUM_MAX entries.
    /// Every field other than the lap slots, the name and the scene keeps its value.
    /// </summary>
    public void clear()
    {
        // clear start time
        for (int i = 0; i < LAP_NUM_MAX; ++i)
        {
            m_lapTime[i] = -1.0f;
        }

        m_name = "TestName";
        m_sceneIdx = 0;        
    }

    /// <summary>
    /// Collects every table value as a string in a SortedDictionary ordered by
    /// Common.pythonComparer, then passes it to Common.toJson. The key order in the output
    /// therefore follows that comparer.
    /// </summary>
    public string getServerStr()
    {
        SortedDictionary<string, string> dataStrDict = new SortedDictionary<string, string>(new Common.pythonComparer());
        foreach (KeyValuePair<string, PropertyInfo> dataProperty in m_dataStrExporter)
        {
            // GetValue returns the wrapper's string, and ToString on a null value throws, e.g. a
            // Name set to null.
            dataStrDict.Add(dataProperty.Key, dataProperty.Value.GetValue(this, null).ToString());
        }

        return Common.toJson(dataStrDict);        
    }

    /// <summary>
    /// Writes one "Key,value" line per table entry, e.g. "Stars,3". On the iPhone player it writes
    /// nothing but still returns true. File errors come out as exceptions, not as a false result.
    /// </summary>
    public bool save(string fileName)
    {
        if (Common.isIphonePlayer())
        {
            // iPhone path save cannot use on pc or iPad
        }
        else
        {
            // Create truncates an older file, so none of its lines are left behind.
            using (FileStream fileStream = File.Open(fileName, FileMode.Create))
            {
                using (StreamWriter fileWriter = new StreamWriter(fileStream, System.Text.Encoding.Default))
                {
                    // data item
                    foreach (KeyValuePair<string, PropertyInfo> dataProperty in m_dataStrExporter)
                    {
                        // The value comes from its wrapper, so LapTime writes whatever LapTimeStr
                        // produces after the comma.
                        fileWriter.WriteLine(dataProperty.Key + "," + dataProperty.Value.GetValue(this, null));
                    }
                    fileWriter.Close();
                }
                fileStream.Close();
            }
        }

        return true;
    }

    /// <summary>
    /// dataObj must be a Dictionary&lt;string, object&gt; whose values are strings; otherwise the
    /// casts throw InvalidCastException. Unknown keys are skipped and missing keys leave fields as
    /// they are. Unlike load, this also overwrites Version.
    /// </summary>
    public void loadFromServerDict(object dataObj)
    {
        Dictionary<string, object> ghostDict = (Dictionary<string, object>)dataObj;

        // all key
        foreach (KeyValuePair<string, object> ghostKey in ghostDict)
        {
            if (m_dataStrExporter.ContainsKey(ghostKey.Key))
            {
                m_dataStrExporter[ghostKey.Key].SetValue(this, (string)ghostKey.Value, null);
            }
        }
    }

    /// <summary>
    /// Reads the header file with CSVLoader, then asks searchKey for each key in table order and
    /// takes getString as that key's value. It stops with false at the first missing key, keeping
    /// values already set. On the iPhone player it returns true without reading anything.
    /// </summary>
    public bool load(string fileName)
    {
        bool iRet = true;

        if (Common.isIphonePlayer())
        {
            // iPhone path save cannot use on pc or iPad
        }
        else
        {
            CSVLoader headerLoader = new CSVLoader();
            if (headerLoader.load(fileName, false))
            {
                // data item
                foreach (KeyValuePair<string, PropertyInfo> dataProperty in m_dataStrExporter)
                {
                    if (headerLoader.searchKey(dataProperty.Key))
                    {                        
                        string dataValue = headerLoader.getString();

                        // Version is looked up but never applied, so a loaded file leaves
                        // m_version as the constructor set it.
                        if (dataProperty.Key == "Version")
                        {
                            continue;                            
                        }
                        else
                        {
                            dataProperty.Value.SetValue(this, dataValue, null);
                        }
                    }
                    else
                    {
                        iRet = false;
                        break;
                    }
                }
            }
            else
            {
                iRet = false;
            }
        }

        return iRet;
    }
}
