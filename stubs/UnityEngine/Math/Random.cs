// Stand-in for the Unity engine (UnityEngine): the Random number source (int ranges max-exclusive, float ranges inclusive).
namespace UnityEngine {
	public static class Random {
		static System.Random rng = new System.Random();

		public static void InitState(int seed) => rng = new System.Random(seed);
		// Both ends included, as in Unity.
		public static float Range(float min, float max) => min + (max - min) * (rng.Next(0x1000001) / (float)0x1000000);
		public static int Range(int min, int max) {
			if (min == max) return min;
			return min < max ? min + rng.Next(max - min) : max + 1 + rng.Next(min - max);
		}
	}
}
