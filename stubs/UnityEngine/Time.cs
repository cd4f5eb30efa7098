// Stand-in for UnityEngine.Time: the host's step times timeScale is deltaTime, and time is their sum.
namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;

		public static float time { get; private set; }

		public static float deltaTime { get; private set; }

		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return scale; }
			set { scale = value; }
		}

		internal static void Advance(float seconds)
		{
			deltaTime = seconds * scale;
			time += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			time = deltaTime = 0f;
			frameCount = 0;
			scale = 1f;
		}
	}
}
