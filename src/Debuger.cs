using UnityEngine;

/// <summary>
/// The game's log switch: forwards to the engine log while EnableLog is set.
/// </summary>
public static class Debuger
{
    public static bool EnableLog = true;

    public static void Log(object message)
    {
        if (EnableLog)
        {
            Debug.Log(message);
        }
    }

    public static void LogWarning(object message)
    {
        if (EnableLog)
        {
            Debug.LogWarning(message);
        }
    }

    public static void LogWarning(object message, UnityEngine.Object context)
    {
        LogWarning(message);
    }

    public static void LogError(object message)
    {
        if (EnableLog)
        {
            Debug.LogError(message);
        }
    }
}
