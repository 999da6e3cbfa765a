using System;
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
            Create("UIGeneralUnit", typeof(UIGeneralUnit));
            Create("SRMobile", typeof(SRMobile), typeof(HostMonitor));
        });
    }

    /// <summary>Registers the scene table and loads the boot scene, as the player does at launch.</summary>
    public static void Boot()
    {
        RegisterScenes();
        EngineHost.LoadScene("Boot");
    }

    private static GameObject Create(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }
}
