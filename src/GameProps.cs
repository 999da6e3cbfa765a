/*
 * Serializable data pairing an integer id with a name; no behavior.
 */
using UnityEngine;

[System.Serializable]
public class GameProps
{
    public int id;
    public string Name;
}
