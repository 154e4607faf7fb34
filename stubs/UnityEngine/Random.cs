// Stand-in for UnityEngine.Random: a seedable random source.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random source = new System.Random();

		public static void InitState(int seed) {
			source = new System.Random(seed);
		}

		// In [0, 1], both ends included as in Unity.
		public static float value {
			get { return (float)(source.Next(0, 16777217) / 16777216.0); }
		}

		public static int Range(int minInclusive, int maxExclusive) {
			if (maxExclusive <= minInclusive) return minInclusive;
			return source.Next(minInclusive, maxExclusive);
		}
	}
}
