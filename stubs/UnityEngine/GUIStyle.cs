// Stand-in for Unity's UnityEngine.GUIStyle and GUIStyleState (immediate-mode GUI look; kept values only).
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;

		public GUIStyle() { }

		// A style named by a string, as in GUILayout.BeginHorizontal("box").
		public static implicit operator GUIStyle(string str) { return new GUIStyle(); }
	}
}
