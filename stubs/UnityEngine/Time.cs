// Stand-in for UnityEngine.Time: follows the frames PlayerLoop steps (simulated, not the wall clock).
namespace UnityEngine
{
	public static class Time
	{
		static float _time, _deltaTime;
		internal static bool inFixedStep;
		public static float fixedTime;
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 0.3333333f;
		public static float timeScale = 1f;
		public static float unscaledTime, unscaledDeltaTime, timeSinceLevelLoad, smoothDeltaTime;
		public static int frameCount;

		public static float time { get { return inFixedStep ? fixedTime : _time; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : _deltaTime; } }
		public static float realtimeSinceStartup { get { return unscaledTime; } }

		internal static void BeginFrame(float length)
		{
			frameCount++;
			unscaledDeltaTime = length;
			unscaledTime += length;
			// Unlike Unity, smoothDeltaTime is not smoothed here, and the frame length is not
			// capped at maximumDeltaTime.
			_deltaTime = smoothDeltaTime = length * timeScale;
			_time += _deltaTime;
			timeSinceLevelLoad += _deltaTime;
		}

		internal static void Reset()
		{
			_time = _deltaTime = fixedTime = unscaledTime = unscaledDeltaTime = timeSinceLevelLoad = smoothDeltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			inFixedStep = false;
		}
	}
}
