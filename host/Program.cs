using System;
using UnityEngine;

/// <summary>
/// The start: plays Unity's part for the game. It builds the boot scene, runs the frame loop and
/// stops when the game quits or after a frame limit (first argument, default 1800 frames = 60 s).
/// Unless GAME_SERVER_URL names a running server, it starts the server stand-in first.
/// With --autotest it turns on DebugConfig's AutoTest, as its inspector switch in the editor does,
/// once the game has started its managers: AutoTest then plays the menus and races on its own.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int maxFrames = args.Length > 0 && args[0] != "--autotest" ? int.Parse(args[0]) : 1800;
        bool autoTest = Array.IndexOf(args, "--autotest") >= 0;
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
        {
            GameHost.StartServer();
        }
        GameHost.Boot();
        int frames = 0;
        if (autoTest)
        {
            for (; frames < maxFrames && GameMgr.Singleton.GameState == GameMgr.State.Non; frames++)
            {
                EngineHost.Step();
            }
            DebugConfig.Singleton.EnableAutoTest(true);
            Console.WriteLine("[host] AutoTest on");
        }
        frames += EngineHost.Run(maxFrames - frames);
        Console.WriteLine("[host] stopped after " + frames + " frames" + (EngineHost.QuitRequested ? ": the game quit" : ": frame limit"));
        return 0;
    }
}
