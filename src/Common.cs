/*
 * Static helpers shared across the game. They build data folder paths from Unity's persistent and
 * streaming asset folders, map scene indices to Unity scene names and back, format times and
 * version strings, and make hashes, base64 text and random strings. They also turn JSON into plain
 * dictionaries and lists and search GameObject hierarchies by name. The only static state is the
 * read-only scene name table, MyDevice and the current language, which any caller may change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Shared paths, enums and helpers of the game.
/// </summary>
public static class Common
{
    public enum GameModeType { Menu, TA, Story }
    // Order matters: StageData.ModeStr is indexed by this value.
    public enum PlayMode { Story, Ta, Edit }
    public enum MenuModeType { MainMenu, SelectScene }
    public enum Language { Japanese, Chs, Eng }
    public enum BoostType { Normal, Enhanced }
    public enum MOTOTYPE { MopedClass2, MopedClass1, Class1 }

    // Unity scene names of the stages, in scene-index order.
    private static readonly string[] s_sceneNames = { "greatdam", "greatdamA", "taipei", "taipeiA", "heylong", "heylongA", "shanghai", "shanghaiA" };

    public static bool MyDevice = false;
    public static Language m_language = Language.Chs;
    /// <summary>
    /// sLanguage only wraps m_language, so setting either one changes both.
    /// </summary>
    public static Language sLanguage { get { return m_language; } set { m_language = value; } }

    /// <summary>
    /// COMM_ROOT_DIR, ResourcePath and GameDataPath all give the persistent data folder with a
    /// trailing slash, and ORIG_ROOT_DIR gives the bundled streaming assets folder;
    /// GameDataModelPath is relative and must be joined to one of them.
    /// </summary>
    public static string COMM_ROOT_DIR { get { return GameDataPath; } }
    public static string ORIG_ROOT_DIR { get { return StreamingGameDataPath; } }
    public static string GameDataPath { get { return Application.persistentDataPath + "/"; } }
    public static string GhostDownloadDataPath { get { return GameDataPath + "Ghost/"; } }
    public static string StreamingGameDataPath { get { return Application.streamingAssetsPath + "/"; } }
    public static string GameDataModelPath { get { return "Model/"; } }
    public static string GlobalRaceFilePath { get { return GameDataPath + "GlobalRace"; } }
    public static string ResourcePath { get { return GameDataPath; } }

    public static void enableAutoRotate(bool enable)
    {
        // Portrait is always turned off; only the two landscape sides follow enable.
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = enable;
        Screen.autorotateToLandscapeRight = enable;
    }

    public static bool isIphonePlayer()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer;
    }

    public static void sysPrint(string msg)
    {
        Debuger.Log(msg);
    }

    public static void sysError(string msg)
    {
        Debuger.LogError(msg);
    }

    /// <summary>"1.41" becomes 1041: each dot-separated part takes three digits, so order is kept.</summary>
    public static int VersionToInt(string version)
    {
        // Each part shifts the total left by three decimal digits, so "1.2.3" gives (1 * 1000 + 2)
        // * 1000 + 3 = 1002003; a part that does not parse counts as 0, and a part of 1000 or more
        // spills into the part before it.
        int result = 0;
        foreach (string part in version.Split('.'))
        {
            int value;
            int.TryParse(part.Trim(), out value);
            result = result * 1000 + value;
        }
        return result;
    }

    /// <summary>Turns the \uXXXX escapes that the server sends into characters.</summary>
    public static void UnicodeToString2(ref string dst, string src)
    {
        // Each backslash-u escape with exactly four hex digits becomes that UTF-16 character and
        // all other text is kept as it is; a null src gives an empty dst.
        dst = Regex.Replace(src ?? string.Empty, @"\\u([0-9a-fA-F]{4})",
            m => ((char)int.Parse(m.Groups[1].Value, NumberStyles.HexNumber)).ToString());
    }

    /// <summary>Seconds as "mm:ss.cc".</summary>
    public static string getTimeStr(float time)
    {
        if (time < 0f)
        {
            time = 0f;
        }
        // Rounding to whole hundredths happens first so the three fields agree: 75.456 gives 7546,
        // which prints as 01:15.46; negative times show as 00:00.00, and minutes past 99 print
        // with more digits.
        int hundredths = (int)Math.Round(time * 100f);
        return string.Format("{0:00}:{1:00}.{2:00}", hundredths / 6000, hundredths / 100 % 60, hundredths % 100);
    }

    public static string getUnitySceneName(int sceneIndex)
    {
        // An index outside the table gives an empty string, and getSceneIndexByName gives -1 for a
        // name that is not in the table; names must match exactly, case included.
        return sceneIndex >= 0 && sceneIndex < s_sceneNames.Length ? s_sceneNames[sceneIndex] : string.Empty;
    }

    public static int getSceneIndexByName(string sceneName)
    {
        return Array.IndexOf(s_sceneNames, sceneName);
    }

    public static string Md5Sum(string text)
    {
        // The text is hashed as UTF-8 bytes and the result is 32 lowercase hex characters.
        return ToHex(MD5.HashData(Encoding.UTF8.GetBytes(text)));
    }

    public static string GetFileCheckSum(string path)
    {
        // The using block closes the file even when reading throws.
        using (FileStream stream = File.OpenRead(path))
        {
            return ToHex(MD5.HashData(stream));
        }
    }

    public static string GetStringSha1Hash(string text, int length)
    {
        // The full SHA-1 hex is 40 characters; it is cut to length (the whole hash if length is
        // larger) and then uppercased, and length must not be negative.
        string hash = ToHex(SHA1.HashData(Encoding.UTF8.GetBytes(text)));
        return hash.Substring(0, Math.Min(length, hash.Length)).ToUpperInvariant();
    }

    private static string ToHex(byte[] data)
    {
        // Each byte becomes two lowercase hex digits, so leading zeros are kept.
        StringBuilder sb = new StringBuilder();
        foreach (byte b in data)
        {
            sb.Append(b.ToString("x2"));
        }
        return sb.ToString();
    }

    public static string EncodeTo64(string text)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
    }

    public static string EncodeTo64(byte[] data)
    {
        return Convert.ToBase64String(data);
    }

    public static byte[] DecodeFrom64(string text)
    {
        return Convert.FromBase64String(text);
    }

    /// <summary>RFC 3548 URL- and file-safe base64 alphabet.</summary>
    public static string EncodeToRFC3548(string base64)
    {
        // Only '+' and '/' are swapped; '=' padding stays in the text.
        return base64.Replace('+', '-').Replace('/', '_');
    }

    public static string GetRandomStr(int length)
    {
        // Random.Range with int bounds excludes the upper bound, so each of the 36 characters can
        // be picked; the draw uses Unity's shared random state, and a length of zero or less gives
        // an empty string.
        const string chars = "abcdefghijklmnopqrstuvwxyz0123456789";
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < length; ++i)
        {
            sb.Append(chars[UnityEngine.Random.Range(0, chars.Length)]);
        }
        return sb.ToString();
    }

    /// <summary>Values joined in sorted-key order, for the request hash.</summary>
    public static string getToGeHashString(object data)
    {
        // data must enumerate string pairs, or the cast throws; values are appended in the order
        // the collection yields them, with no separator between them.
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, string> pair in (IEnumerable<KeyValuePair<string, string>>)data)
        {
            sb.Append(pair.Value);
        }
        return sb.ToString();
    }

    public static string toJson(object data)
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(data);
    }

    public static string toMiniJson(object data)
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(data, Newtonsoft.Json.Formatting.None);
    }

    public static object fromJson(string json)
    {
        // Objects become Dictionary<string, object> and arrays become List<object>, recursively;
        // other tokens give JValue.Value, so integers come back as long, decimals as double, and
        // JSON null as null.
        return ToPlain(Newtonsoft.Json.Linq.JToken.Parse(json));
    }

    private static object ToPlain(Newtonsoft.Json.Linq.JToken token)
    {
        switch (token.Type)
        {
            case Newtonsoft.Json.Linq.JTokenType.Object:
                Dictionary<string, object> dict = new Dictionary<string, object>();
                foreach (Newtonsoft.Json.Linq.JProperty p in ((Newtonsoft.Json.Linq.JObject)token).Properties())
                {
                    dict[p.Name] = ToPlain(p.Value);
                }
                return dict;
            case Newtonsoft.Json.Linq.JTokenType.Array:
                List<object> list = new List<object>();
                foreach (Newtonsoft.Json.Linq.JToken item in token)
                {
                    list.Add(ToPlain(item));
                }
                return list;
            default:
                return ((Newtonsoft.Json.Linq.JValue)token).Value;
        }
    }

    public static string getListString<T>(List<T> list)
    {
        // Items are joined with ';' and formatted with the invariant culture, so the text reads
        // back the same on any device; an empty list gives "".
        return string.Join(";", list.ConvertAll(item => Convert.ToString(item, CultureInfo.InvariantCulture)).ToArray());
    }

    public static void setListString<T>(string value, ref List<T> list)
    {
        // The caller's list is replaced, not appended to; empty entries are dropped, so "" gives
        // an empty list, and an item that cannot be converted to T throws.
        list = new List<T>();
        foreach (string item in value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            list.Add((T)Convert.ChangeType(item, typeof(T), CultureInfo.InvariantCulture));
        }
    }

    /// <summary>Orders keys by ordinal comparison, as the server's sort does.</summary>
    public class pythonComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            // Ordinal order compares UTF-16 code units, so every uppercase ASCII letter sorts
            // before any lowercase one ("B" before "a").
            return string.CompareOrdinal(x, y);
        }
    }

    public static GameObject LoadPrefab(string path)
    {
        UnityEngine.Object prefab = Resources.Load(path);
        // The result is null when Resources has nothing at path; the cast throws if the asset
        // there is not a GameObject.
        return prefab != null ? (GameObject)UnityEngine.Object.Instantiate(prefab) : null;
    }

    public static void changGOParent(GameObject child, GameObject parent)
    {
        // Setting transform.parent keeps the world pose, so the local values are saved first and
        // restored after, which keeps the child's pose relative to its new parent.
        Vector3 localPosition = child.transform.localPosition;
        Quaternion localRotation = child.transform.localRotation;
        Vector3 localScale = child.transform.localScale;
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        child.transform.localRotation = localRotation;
        child.transform.localScale = localScale;
    }

    public static void ShowHideModel(GameObject go, bool show)
    {
        // Inactive children are included; only renderers are switched, so colliders and scripts
        // keep running while the model is hidden.
        foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
        {
            renderer.enabled = show;
        }
    }

    /// <summary>Depth-first search of the hierarchy for an object with exactly this name.</summary>
    public static GameObject deepFind(GameObject root, string name)
    {
        // The search is depth-first with the root checked first, children in hierarchy order, and
        // the first match returned; null means no match anywhere.
        if (root.name == name)
        {
            return root;
        }
        foreach (Transform child in root.transform)
        {
            GameObject found = deepFind(child.gameObject, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>Like deepFind, but the name only has to start with the given text.</summary>
    public static GameObject deepFindS(GameObject root, string name)
    {
        // StartsWith uses the current culture, and an empty name matches the root itself.
        if (root.name.StartsWith(name))
        {
            return root;
        }
        foreach (Transform child in root.transform)
        {
            GameObject found = deepFindS(child.gameObject, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>First object whose name contains every one of the given parts.</summary>
    public static GameObject deepFindAnd(GameObject root, string[] parts)
    {
        // An empty parts array matches the root at once.
        bool all = true;
        foreach (string part in parts)
        {
            all &= root.name.Contains(part);
        }
        if (all)
        {
            return root;
        }
        foreach (Transform child in root.transform)
        {
            GameObject found = deepFindAnd(child.gameObject, parts);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
