// Stand-in for UnityEngine.Screen and SleepTimeout: a screen size the host sets.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 1024;

		public static int height { get; private set; } = 768;

		public static int sleepTimeout { get; set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}
}
