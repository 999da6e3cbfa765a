using UnityEngine;

/// <summary>The race scenes' part of the host's scene table: scene name to the root objects and components it holds.</summary>
public static class RaceScenes
{
    public static void Register()
    {
    }
}
