// Stand-in for UnityEngine.Random: Range/value backed by System.Random.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		static Random()
		{
			EngineLoop.Resetting += () => rng = new System.Random();
		}

		// Unity's seeding call; the host uses it to make a roll repeatable.
		public static void InitState(int seed) { rng = new System.Random(seed); }

		// Inclusive 0..1.
		public static float value { get { return (float)(rng.Next() / (double)(int.MaxValue - 1)); } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		// max exclusive; min returned when equal; reversed bounds give (max, min].
		public static int Range(int min, int max)
		{
			if (min < max) return rng.Next(min, max);
			if (min == max) return min;
			return rng.Next(max + 1, min + 1);
		}
	}
}
