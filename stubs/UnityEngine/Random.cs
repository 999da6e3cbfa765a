// Stand-in for Unity's UnityEngine.Random (the engine's seeded random numbers).
namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed = System.Environment.TickCount;
		static System.Random s_Rng = new System.Random(s_Seed);

		public static int seed
		{
			get { return s_Seed; }
			set { s_Seed = value; s_Rng = new System.Random(value); }
		}

		// A float in [0, 1].
		public static float value { get { return (float)s_Rng.NextDouble(); } }

		// An int in [min, max); min when max is not above min.
		public static int Range(int min, int max)
		{
			return max > min ? s_Rng.Next(min, max) : min;
		}

		// A float in [min, max].
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}
	}
}
