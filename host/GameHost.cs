using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// Unity's part for this game: the boot scene's objects and the table from each scene name that
/// the code loads to the root components that scene holds. No layout, no art: the engine stand-in
/// gives every null serialized GameObject or component field a blank placeholder.
/// </summary>
public static class GameHost
{
    public static void RegisterScenes()
    {
        EngineHost.RegisterScene("Boot", delegate
        {
            // The story-teller window (a child) has its driver on its parent, as DebugConfig looks for it.
            GameObject general = Create("UIGeneralUnit", typeof(UIGeneralUnit), typeof(StoryTellingManager));
            GameObject mobile = Create("SRMobile", typeof(SRMobile), typeof(HostMonitor));
            // The game's services sit under SRMobile, which keeps itself across scene loads.
            Create("Services", typeof(SRMGameClient), typeof(GlobalRaceReciever), typeof(LogService), typeof(PayService),
                typeof(PayCheckManager), typeof(MonthCardFlow), typeof(DebugConfig)).transform.parent = mobile.transform;
            // UIGeneralUnit's message, story-teller and loading windows with their screens (the loading screen wakes after SRMobile).
            GeneralScenes.Windows(general.GetComponent<UIGeneralUnit>());
        });
        MenuScenes.Register();
        RaceScenes.Register();
    }

    /// <summary>Registers the scene table and loads the boot scene, as the player does at launch.</summary>
    public static void Boot()
    {
        RegisterScenes();
        EngineHost.LoadScene("Boot");
        // The story teller's and the message windows are saved hidden.
        UIGeneralUnit.Singleton.StoryTellerWindow.SetActive(false);
        UIGeneralUnit.Singleton.MsgBase.SetActive(false);
    }

    /// <summary>
    /// Starts the game's server stand-in on a free port of 127.0.0.1 on a background thread (it
    /// stops with the process), with its data beside the assemblies and any further options, and
    /// points the client at it through GAME_SERVER_URL.
    /// </summary>
    public static string StartServer(params string[] options)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string[] args = new[] { "--port", port.ToString(), "--data", System.IO.Path.Combine(AppContext.BaseDirectory, "GameServerData") };
        Array.Resize(ref args, 4 + options.Length);
        options.CopyTo(args, 4);
        string url = "http://127.0.0.1:" + port;
        // Nothing connects before the server says it listens.
        ManualResetEventSlim listening = new ManualResetEventSlim();
        Action<string> onListening = u => { if (u == url) listening.Set(); };
        GameServer.Program.Listening += onListening;
        Thread thread = new Thread(() => GameServer.Program.Main(args));
        thread.IsBackground = true;
        thread.Start();
        listening.Wait(10000);
        GameServer.Program.Listening -= onListening;
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
        return url;
    }

    public static GameObject Create(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }
}
