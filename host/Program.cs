using System;
using UnityEngine;

/// <summary>
/// The start: plays Unity's part for the game. It builds the boot scene, runs the frame loop and
/// stops when the game quits or after a frame limit (first argument, default 1800 frames = 60 s).
/// Unless GAME_SERVER_URL names a running server, it starts the server stand-in first.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int maxFrames = args.Length > 0 ? int.Parse(args[0]) : 1800;
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
        {
            GameHost.StartServer();
        }
        GameHost.Boot();
        int frames = EngineHost.Run(maxFrames);
        Console.WriteLine("[host] stopped after " + frames + " frames" + (EngineHost.QuitRequested ? ": the game quit" : ": frame limit"));
        return 0;
    }
}
