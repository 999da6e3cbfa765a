// Stand-in for UnityEngine.MonoBehaviour: the base of the game's scripts (messages, coroutines, Invoke).
namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
	}
}
