// Stand-in for UnityEngine.Screen: a portrait phone screen.
namespace UnityEngine
{
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed, writable values here; Unity reports the real display, and its width and
		/// height cannot be assigned.
		/// </summary>
		public static int width = 1080, height = 1920, sleepTimeout = SleepTimeout.SystemSetting;
		public static float dpi = 420f;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
	}
}
