using UnityEngine;

/// <summary>The menu scenes' part of the host's scene table: scene name to the root objects and components it holds.</summary>
public static class MenuScenes
{
    public static void Register()
    {
    }
}
