// Stand-in for Unity's UnityEngine.Screen. There is no display: a fixed 1280x720 screen.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; }
	}
}
