// Stand-in for Unity's UnityEngine.GUI (the immediate-mode GUI state; kept values only).
namespace UnityEngine
{
	public static class GUI
	{
		public static bool enabled { get; set; } = true;
		public static Color backgroundColor { get; set; } = Color.white;
	}
}
