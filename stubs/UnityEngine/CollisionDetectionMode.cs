// Stand-in for Unity's UnityEngine.CollisionDetectionMode.
namespace UnityEngine
{
	public enum CollisionDetectionMode
	{
		Discrete = 0,
		ContinuousDynamic = 2
	}
}
