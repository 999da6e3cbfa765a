using System;
using UnityEngine;

/// <summary>
/// Prints what the game does as it runs: the loading bar and tips, the scene and the game state.
/// </summary>
public class HostMonitor : MonoBehaviour
{
    private string m_lastBar;
    private string m_lastTip;
    private string m_lastScene;
    private string m_lastState;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        UIGeneralUnit ui = UIGeneralUnit.Singleton;
        if (ui != null)
        {
            Report("loading bar", ui.HeadingLoadingBarPersent.text, ref m_lastBar);
            Report("loading tip", ui.HeadingLoadingTips.text, ref m_lastTip);
        }
        Report("scene", Application.loadedLevelName, ref m_lastScene);
        Report("game state", GameMgr.Singleton.GameState.ToString(), ref m_lastState);
    }

    private static void Report(string what, string value, ref string last)
    {
        if (value != last)
        {
            last = value;
            Console.WriteLine("[host] " + what + ": " + value);
        }
    }
}
