// Stand-in for the Unity engine: the global random number source, backed by System.Random.
namespace UnityEngine
{
	public static class Random
	{
		// Seeded at random as Unity does, unless the host fixes the seed (GAME_RANDOM_SEED) to replay a run.
		static readonly System.Random s_rng = int.TryParse(System.Environment.GetEnvironmentVariable("GAME_RANDOM_SEED"), out int seed) ? new System.Random(seed) : new System.Random();

		// A value in [0, 1], both ends included.
		public static float value => (float)(s_rng.Next(0, 16777217) / 16777216.0);

		// Ints: min included, max excluded (min when max <= min).
		public static int Range(int min, int max) => max <= min ? min : s_rng.Next(min, max);

		// Floats: both ends included.
		public static float Range(float min, float max) => min + (max - min) * value;
	}
}
