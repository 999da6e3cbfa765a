// Stands in for NGUI's UIRoot: the top of an NGUI tree; activeHeight is the virtual screen height in UI units.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int activeHeight = 720;
}
