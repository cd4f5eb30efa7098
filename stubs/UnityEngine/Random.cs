// Stand-in for UnityEngine.Random: Unity's seedable random number source.
namespace UnityEngine
{
	public static class Random
	{
		private static int s_Seed = System.Environment.TickCount;
		private static System.Random s_Random = new System.Random(s_Seed);

		public static int seed
		{
			get { return s_Seed; }
			set
			{
				s_Seed = value;
				// A seed here gives System.Random's sequence, not the one Unity produces for that
				// seed.
				s_Random = new System.Random(value);
			}
		}

		public static float value
		{
			get { return s_Random.Next(16777217) / 16777216f; }
		}

		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return s_Random.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}
	}
}
