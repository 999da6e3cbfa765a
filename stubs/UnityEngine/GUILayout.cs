// Stand-in for Unity's UnityEngine.GUILayout and GUILayoutOption. No screen is drawn here and no
// one clicks: buttons return false, fields and grids return what they were given.
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal readonly float value;
		internal GUILayoutOption(float value) { this.value = value; }
	}

	public static class GUILayout
	{
		/// <summary>
		/// Unlike Unity, whose GUILayoutOption also records which kind of option it is, this option
		/// keeps only the number, so MaxWidth(50) and MaxHeight(50) are alike.
		/// </summary>
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(maxWidth); }
		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(maxHeight); }

		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }

		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return selected; }
	}
}
