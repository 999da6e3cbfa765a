// The game's debug window (closed by Close.cs, reached through DebugConfig.GetDebugGUI), missing from src; its callers use only its GameObject.
using UnityEngine;

public class DebugGUI : MonoBehaviour
{
}
