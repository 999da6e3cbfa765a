// Stand-in for Unity's UnityEngine.AudioListener (the scene's ears; nothing is heard here).
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
	}
}
