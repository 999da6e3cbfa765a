// Stand-in for Unity's UnityEngine.Caching (the asset bundle cache, ready at once here).
namespace UnityEngine
{
	public static class Caching
	{
		public static bool enabled { get { return true; } }
		public static bool ready { get { return true; } }
	}
}
