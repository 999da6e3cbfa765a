// Stand-in for Unity's UnityEngine.Handheld. This machine has nothing to vibrate.
namespace UnityEngine
{
	public static class Handheld
	{
		public static void Vibrate() { }
	}
}
