/*
 * Process-wide settings held in one instance, built eagerly by the static initializer and returned
 * by getInstance(); the constructor is private. Control, audio, voice, speed unit and menu or play
 * mode values sit in fields behind plain properties. Many values also have a Str twin that
 * converts to and from text with ToString and bool.Parse or float.Parse. The constructor maps text
 * keys to these Str properties by reflection in m_dataStrExporter and joins all keys into m_keys.
 * Field initializers run before the constructor body, so every default below is in place when the
 * map is built. RaceData writes CanOverTurn when the protective cover switches.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public class SRConfig 
{
    #region 变量
    private bool m_controlTypeAHorizonTilt;
    private int m_rectNum;
    private int m_curStage;
    Common.MenuModeType m_curMenuType;
    Common.PlayMode m_curPlayMode;
    bool m_speedUnit;       //false为公制，true为英制

    bool m_hasInsert;

    int m_isloading;
    int m_backMainMenu;
    bool m_backToShopFlag;

    bool m_boostMute;   //true为静音

    bool m_newer;
    int m_boostStepNum;

    bool m_wantStronger;

    private string FileName = "SRConfig";

    #endregion CONFIG_CLASS_VAR

    #region 特性
    //获得
    public bool WantStronger { get { return m_wantStronger; } set { m_wantStronger = value; } }
	public bool CanShowTip { get { return m_canShowTip; } set { m_canShowTip = value; } }
    public int BoostStepNum { get { return m_boostStepNum; } set { m_boostStepNum = value; } }
    /// <summary>
    /// Backed by m_audioEgine, default 0.5, which AudioEngineStr also reads and writes.
    /// </summary>
    public float AudioEngine { get { return m_audioEgine; } set { m_audioEgine = value; } }
    public float AudioInsertEngine { get { return m_audioInsertEngine; } set { m_audioInsertEngine = value; } }
    public bool SpeedUnit { get { return m_speedUnit; } set { m_speedUnit = value; } }
    public bool CanOverTurn { get { return m_canoverturn; } set { m_canoverturn = value; } }
    public bool HasInsert { get { return m_hasInsert; } set { m_hasInsert = value; } }
    public bool IsUploadTip { get { return m_uploadNewer; } set { m_uploadNewer = value; } }
    /// <summary>
    /// bool.Parse accepts "true" or "false" in any case with surrounding spaces, throws
    /// FormatException on other text and ArgumentNullException on null.
    /// </summary>
    public string IsUploadTipStr
    {
        // ToString gives "True" or "False", which bool.Parse reads back, so the text round-trips.
        get { return m_uploadNewer.ToString(); }
        set { m_uploadNewer = bool.Parse(value); }
    }
    // 提示使用氮气的信息
    public bool IsEverBoostTip { get { return m_everBoostTip; } set { m_everBoostTip = value; } }

    public bool IsNewer { get { return m_newer; } set { m_newer = value; } }
    public bool ShowControlType { get { return m_showControlType; } set { m_showControlType = value; } }
    public bool BackShopFlag { get { return m_backToShopFlag; } set { m_backToShopFlag = value; } }
    public int BackMenu { get { return m_backMainMenu; } set { m_backMainMenu = value; } }
    public int IsLoading { get { return m_isloading; } set { m_isloading = value; } }

    public string AudioEngineStr
    {
        get { return m_audioEgine.ToString(); }
        // float.Parse and ToString both use the current culture, so text written under one culture
        // may not parse under another, e.g. "0,5" under a comma-decimal culture.
        set { m_audioEgine = float.Parse(value); }
    }

    public string AudioInsertEngineStr
    {
        get { return m_audioInsertEngine.ToString(); }
        set { m_audioInsertEngine = float.Parse(value); }
    }

    public string IsNewerStr
    {
        get { return m_newer.ToString(); }
        set { m_newer = bool.Parse(value); }
    }

    public string IsEverBoostTipStr
    {
        get { return m_everBoostTip.ToString(); }
        set { m_everBoostTip = bool.Parse(value); }
    }

    public string SpeedUnitStr
    {
        get { return m_speedUnit.ToString(); }
        set { m_speedUnit = bool.Parse(value); }
    }

    /// <summary>
    /// Stored and returned as is, with no parsing, unlike the other Str properties.
    /// </summary>
    public string VersionStr
    {
        get { return m_version; }
        set { m_version = value; }
    }

    /// <summary>
    /// Plain string, not converted; it is the only exported key not bound to a Str-named property.
    /// </summary>
    public string DataDir
    {
        get { return m_dataDir; }
        set { m_dataDir = value; }
    }

    public string BoostMuteStr
    {
        get { return m_boostMute.ToString(); }
        set { m_boostMute = bool.Parse(value); }
    }

    public string HasInsertStr
    {
        get { return m_hasInsert.ToString(); }
        set { m_hasInsert = bool.Parse(value); }
    }

    public string ControlTypeAHorizonTiltStr
    {
        get { return m_controlTypeAHorizonTilt.ToString(); }
        set { m_controlTypeAHorizonTilt = bool.Parse(value); }
    }

    public string ContralTypeADirectDriftStr
    {
        get { return m_contralTypeADirectDrift.ToString(); }
        set { m_contralTypeADirectDrift = bool.Parse(value); }
    }

    public string ContralTypeBDirectDriftStr
    {
        get { return m_controlTypeBDirectDrift.ToString(); }
        set { m_controlTypeBDirectDrift = bool.Parse(value); }
    }

    public string ContralTypeCDirectDriftStr
    {
        get { return m_controlTypeCDirectDrift.ToString(); }
        set { m_controlTypeCDirectDrift = bool.Parse(value); }
    }

    public string ControlTypeARatioStr
    {
        get { return m_controlTypeARatio.ToString(); }
        set { m_controlTypeARatio = float.Parse(value); }
    }

    public string ControlTypeBRatioStr
    {
        get { return m_controlTypeBRatio.ToString(); }
        set { m_controlTypeBRatio = float.Parse(value); }
    }

    public string ControlTypeCRatioStr
    {
        get { return m_controlTypeCRatio.ToString(); }
        set { m_controlTypeCRatio = float.Parse(value); }
    }

    /// <summary>
    /// The backing field is a double but the text goes through float.Parse, so "0.7" is stored as
    /// about 0.699999988.
    /// </summary>
    public string VoiceBoostThresholdStr
    {
        get { return m_voiceBoostThreshold.ToString(); }
        set { m_voiceBoostThreshold = float.Parse(value); }
    }

    public string VoiceAlphaStr
    {
        get { return m_voiceAlpha.ToString(); }
        set { m_voiceAlpha = float.Parse(value); }
    }

    public bool ControlTypeAHorizonTilt { get { return m_controlTypeAHorizonTilt; } set { m_controlTypeAHorizonTilt = value; } }
    public bool ContralTypeADirectDrift { get { return m_contralTypeADirectDrift; } set { m_contralTypeADirectDrift = value; } }
    public bool BoostMute { get { return m_boostMute; } set { m_boostMute = value; } }
    public bool ControlTypeBDirectDrift { get { return m_controlTypeBDirectDrift; } set { m_controlTypeBDirectDrift = value; } }
    public bool ControlTypeCDirectDrift { get { return m_controlTypeCDirectDrift; } set { m_controlTypeCDirectDrift = value; } }

    public float ControlTypeARatio { get { return m_controlTypeARatio; } set { m_controlTypeARatio = value; } }
    public float ControlTypeBRatio { get { return m_controlTypeBRatio; } set { m_controlTypeBRatio = value; } }
    public float ControlTypeCRatio { get { return m_controlTypeCRatio; } set { m_controlTypeCRatio = value; } }

    /// <summary>
    /// Exposed as double with no conversion, unlike VoiceAlphaStr.
    /// </summary>
    public double VoiceAlpha { get { return m_voiceAlpha; } set { m_voiceAlpha = value; } }
    public double VoiceBoostThreshold { get { return m_voiceBoostThreshold; } set { m_voiceBoostThreshold = value; } }

    public int CurScene { get { return m_curScene; } set { m_curScene = value; } }
    public int CurStage { get { return m_curStage; } set { m_curStage = value; } }

    /// <summary>
    /// Read-only, and no member here writes m_deviceRatio, so it stays 1.0.
    /// </summary>
    public float DeviceRatio { get { return m_deviceRatio; } }

    public Common.GameModeType CurModeType { get { return m_curModeType; } set { m_curModeType = value; } }
 
    public Common.MenuModeType CurMenuType { get { return m_curMenuType; } set { m_curMenuType = value; } }
    public Common.PlayMode CurPlayMode { get { return m_curPlayMode; } set { m_curPlayMode = value; } }

    public int RectNum { get { return m_rectNum; } set { m_rectNum = value; } }

    /// <summary>
    /// Not part of the exported key map, so only code setting this property changes it.
    /// </summary>
    public string DefaultDir { get { return m_defaultDir; } set { m_defaultDir = value; } }

    #endregion



    /// <summary>
    /// Maps each text key to the reflected property that reads or writes its value as a string;
    /// Dictionary.Add throws on a repeated key, so every key must be unique.
    /// </summary>
    private Dictionary<string, PropertyInfo> m_dataStrExporter = new Dictionary<string, PropertyInfo>();
    private SRConfig() 
    {
        // GetProperty finds a public instance property by its exact name, so renaming a Str
        // property breaks its entry.
        m_dataStrExporter.Add("Version", this.GetType().GetProperty("VersionStr"));
        m_dataStrExporter.Add("DataDir", this.GetType().GetProperty("DataDir"));
        m_dataStrExporter.Add("ControlAHorizon", this.GetType().GetProperty("ControlTypeAHorizonTiltStr"));
        m_dataStrExporter.Add("ContralADirectDrift", this.GetType().GetProperty("ContralTypeADirectDriftStr"));
        m_dataStrExporter.Add("ContralBDirectDrift", this.GetType().GetProperty("ContralTypeBDirectDriftStr"));
        m_dataStrExporter.Add("ContralCDirectDrift", this.GetType().GetProperty("ContralTypeCDirectDriftStr"));
        m_dataStrExporter.Add("ControlTypeARatio", this.GetType().GetProperty("ControlTypeARatioStr"));
        m_dataStrExporter.Add("ControlTypeBRatio", this.GetType().GetProperty("ControlTypeBRatioStr"));
        m_dataStrExporter.Add("ControlTypeCRatio", this.GetType().GetProperty("ControlTypeCRatioStr"));
        m_dataStrExporter.Add("CameraPosX", this.GetType().GetProperty("CameraPosXStr"));
        m_dataStrExporter.Add("CameraPosY", this.GetType().GetProperty("CameraPosYStr"));
        m_dataStrExporter.Add("CameraPosZ", this.GetType().GetProperty("CameraPosZStr"));
        m_dataStrExporter.Add("CameraVerticalAngle", this.GetType().GetProperty("CameraVerticalAngleStr"));
        m_dataStrExporter.Add("CameraFOVx", this.GetType().GetProperty("CameraFOVxStr"));
        m_dataStrExporter.Add("VoiceBoostThreshold", this.GetType().GetProperty("VoiceBoostThresholdStr"));
        m_dataStrExporter.Add("VoiceAlpha", this.GetType().GetProperty("VoiceAlphaStr"));
        m_dataStrExporter.Add("SpeedUnit", this.GetType().GetProperty("SpeedUnitStr"));
        m_dataStrExporter.Add("AudioMaster", this.GetType().GetProperty("AudioMasterStr"));
        m_dataStrExporter.Add("AudioMusic", this.GetType().GetProperty("AudioMusicStr"));
        m_dataStrExporter.Add("AudioEffect", this.GetType().GetProperty("AudioEffectStr"));

        m_dataStrExporter.Add("AudioInsertMaster", this.GetType().GetProperty("AudioInsertMasterStr"));
        m_dataStrExporter.Add("AudioInsertMusic", this.GetType().GetProperty("AudioInsertMusicStr"));
        m_dataStrExporter.Add("AudioInsertEffect", this.GetType().GetProperty("AudioInsertEffectStr"));

        m_dataStrExporter.Add("BoostMute", this.GetType().GetProperty("BoostMuteStr"));
        m_dataStrExporter.Add("HasInsert", this.GetType().GetProperty("HasInsertStr"));
        m_dataStrExporter.Add("IsNewer", this.GetType().GetProperty("IsNewerStr"));
        m_dataStrExporter.Add("IsEverBoostTip", this.GetType().GetProperty("IsEverBoostTipStr"));
        m_dataStrExporter.Add(" IsUploadTip", this.GetType().GetProperty("IsUploadTipStr"));
        // Each key is followed by a comma, so two keys give "Version,DataDir," with a trailing
        // comma.
        foreach (KeyValuePair<string, PropertyInfo> kvp in m_dataStrExporter)
        {
            m_keys += (kvp.Key + ",");
        }
    }

    /// <summary>
    /// Created when the class initializes, so getInstance() never returns null and never builds a
    /// second instance.
    /// </summary>
    private static SRConfig m_self = new SRConfig();
    public static SRConfig getInstance()
    {
        return m_self;
    }

 
    /// <summary>
    /// Drift options for the three control types all start enabled.
    /// </summary>
    private bool m_contralTypeADirectDrift = true;

    private bool m_controlTypeBDirectDrift = true;
    private bool m_controlTypeCDirectDrift = true;

    /// <summary>
    /// Type A's ratio defaults to 2.0, eight times the 0.25 of types B and C.
    /// </summary>
    private float m_controlTypeARatio = 2.0f;
    private float m_controlTypeBRatio = 0.25f;
    private float m_controlTypeCRatio = 0.25f;

    private string m_version = "120307";

    /// <summary>
    /// Both the data and the default directory start with the same value.
    /// </summary>
    private string m_dataDir = "player";
    private string m_defaultDir = "player";

    /// <summary>
    /// The float literal widens to double, so the stored default is about 0.699999988, not exactly
    /// 0.7.
    /// </summary>
    private double m_voiceBoostThreshold = 0.7f;
    private double m_voiceAlpha = 0.65f;

    private int m_curScene = 0; // Scene.Movie of another version: the first scene
    private float m_deviceRatio = 1.0f;

    private Common.GameModeType m_curModeType = Common.GameModeType.Story;
    /// <summary>
    /// Starts empty and is filled by the constructor, which runs after this initializer.
    /// </summary>
    private string m_keys = string.Empty;
    
    /// <summary>
    /// SwitchProtectiveCover sets this to false while the cover is on and back to true when it goes
    /// off.
    /// </summary>
    private bool m_canoverturn = true;

    private float m_audioEgine = 0.5f;
    private float m_audioInsertEngine = 0.5f;
    
    private bool m_showControlType = true;

	// 是否弹出了使用过氮气的消息提示
    private bool m_everBoostTip = true;
	// 提示信息 可以全局济
    private bool m_canShowTip = true;
    /// <summary>
    /// Backs both IsUploadTip and IsUploadTipStr.
    /// </summary>
    private bool m_uploadNewer = true;
}
