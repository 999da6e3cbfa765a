// Stand-in for Unity's UnityEngine.AudioClip: a named sound asset (no samples are kept here).
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}
}
