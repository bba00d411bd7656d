// Stand-in for UnityEngine.Random (engine maths): seedable, seed 0 until InitState, so runs repeat.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random(0);

		public static void InitState(int seed) => rng = new System.Random(seed);

		// 0..1, both ends included.
		public static float value => rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

		// min..max, both ends included.
		public static float Range(float min, float max) => min + (max - min) * value;

		// min up to but not including max; min when they are equal; with max < min, (max, min].
		public static int Range(int min, int max)
		{
			if (min == max)
				return min;
			return min < max ? rng.Next(min, max) : rng.Next(max, min) + 1;
		}
	}
}
