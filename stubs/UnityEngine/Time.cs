// Stand-in for UnityEngine.Time: the clock that EngineHost advances each frame.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Time;
		internal static float s_DeltaTime;
		internal static bool s_InFixedUpdate;
		internal static float s_TimeScale = 1f;
		internal static float s_FixedDeltaTime = 0.02f;
		internal static readonly Stopwatch s_Clock = Stopwatch.StartNew();

		// Scaled seconds since the start.
		public static float time { get { return s_Time; } }

		// Scaled seconds of this frame (fixedDeltaTime inside FixedUpdate).
		public static float deltaTime { get { return s_InFixedUpdate ? s_FixedDeltaTime : s_DeltaTime; } }

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = value; }
		}

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		// Wall-clock seconds since the start, not scaled.
		public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
	}
}
