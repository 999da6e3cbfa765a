using System;
using UnityEngine;

/// <summary>The race scenes' part of the host's scene table: scene name to the root objects and components it holds.</summary>
public static class RaceScenes
{
    public static void Register()
    {
        // The race: RaceCore (with the pause menu, which the modes find on it) and the race camera.
        EngineHost.RegisterScene("Race", delegate
        {
            GameHost.Create("RaceCore", typeof(RaceCore), typeof(PauseMenu), typeof(RaceMonitor));
            GameHost.Create("Main Camera", typeof(Camera), typeof(Animation), typeof(AudioListener));
            GameHost.Create("SoundDB", typeof(SoundDB));
        });
        // Loaded between two races: it switches back to the race after a second.
        EngineHost.RegisterScene("Restart", delegate
        {
            GameHost.Create("Restart", typeof(Restart));
        });
        // The race's screens, loaded on top of the race.
        EngineHost.RegisterScene("InGameHUD", delegate
        {
            GameHost.Create("UILogicHUD", typeof(UILogicHUD));
            GameHost.Create("UILogicResults", typeof(UILogicResults));
            GameHost.Create("UIlogicNovice_Ingame", typeof(UIlogicNovice_Ingame));
            GameHost.Create("UIlogicNovice_Ingame_2", typeof(UIlogicNovice_Ingame_2));
        });
        // The stages' scenes (StageSceneConfig.m_scene_name): the track holds nothing the code looks up.
        foreach (string stage in new string[] { "greatdam", "greatdamA", "taipei", "taipeiA", "heylong", "heylongA", "shanghai", "shanghaiA" })
        {
            EngineHost.RegisterScene(stage, delegate
            {
                GameHost.Create(stage);
            });
        }
    }
}

/// <summary>Prints how the race goes: RaceCore's state, the mode's state, lap, place and result.</summary>
public class RaceMonitor : MonoBehaviour
{
    private string m_last;

    private void Update()
    {
        RaceData data = SingletonClass<RaceData>.Singleton;
        StoryMode story = GetComponent<StoryMode>();
        BaseRaceMode ta = GetComponent<BaseRaceMode>();
        string mode = story != null ? "story " + story.m_modeType : (ta != null ? "time attack " + ta.getIsInRunState() : "-");
        string line = "race: " + SingletonMonoBehaviour<RaceCore>.Singleton.RaceState + ", " + mode + ", lap " + data.m_curLap + "/" + data.m_totalLap + ", place " + data.m_curRank + ", result " + data.m_result + " objs " + data.CurObjs.Count + " mg " + Singleton<ModelGenerator>.Instance.isComplete;
        if (line != m_last)
        {
            m_last = line;
            Console.WriteLine("[host] " + line);
        }
    }
}
