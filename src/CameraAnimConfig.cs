using UnityEngine;

/// <summary>
/// Camera animation settings (Resources "ScriptableObject/CameraAnimConfig"). GameConfig loads and
/// hands it out; no script reads a member of it.
/// </summary>
public class CameraAnimConfig : ScriptableObject
{
}
