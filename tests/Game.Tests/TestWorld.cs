using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A fresh game world for one test: its own persistent-data folder, an empty engine, and the
/// game's static singletons and Messenger events cleared, as at a new launch of the game.
/// </summary>
public static class TestWorld
{
    static string s_ServerUrl;

    public static void Fresh()
    {
        string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        EngineHost.Reset();
        s_ServerUrl = null;
        foreach (Type type in typeof(GameMgr).Assembly.GetTypes())
        {
            for (Type t = type.BaseType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(SingletonClass<>) || t.GetGenericTypeDefinition() == typeof(Singleton<>) || t.GetGenericTypeDefinition() == typeof(SingletonMonoBehaviour<>)))
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                        f.SetValue(null, null);
                }
            }
        }
        // The race's own singletons and the character database's stores start anew too.
        typeof(SRConfig).GetField("m_self", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Activator.CreateInstance(typeof(SRConfig), true));
        typeof(GhostSys).GetField("m_self", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        foreach (FieldInfo f in typeof(CharacterCustomizeDatabase).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            if (f.FieldType != typeof(string)) f.SetValue(null, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 2) : Activator.CreateInstance(f.FieldType));
        ((IDictionary)typeof(Messenger).GetField("s_Events", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
    }

    /// <summary>
    /// The server stand-in of this test (started, empty, with the options of the first call after
    /// Fresh) with the client pointed at it.
    /// </summary>
    public static string Server(params string[] options)
    {
        if (s_ServerUrl == null)
            s_ServerUrl = GameHost.StartServer(options);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", s_ServerUrl);
        return s_ServerUrl;
    }

    /// <summary>
    /// Runs frames until the condition holds (or the limit passes); true when it held. Each frame
    /// also lets a millisecond of real time pass, so replies from the server can arrive.
    /// </summary>
    public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition()) return true;
            EngineHost.Step(1f / 30f);
            System.Threading.Thread.Sleep(1);
        }
        return condition();
    }

    /// <summary>A field of a game object as the object keeps it (public or not).</summary>
    public static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }
}
