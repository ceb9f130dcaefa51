// Stand-in for UnityEngine.Debug: writes log lines to the console; drawing calls do nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// This is settable and always true here; Unity's is read-only and false in release
		/// players.
		/// </summary>
		public static bool isDebugBuild = true;
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
		public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
		/// <summary>
		/// This does nothing here; Unity pauses the Editor.
		/// </summary>
		public static void Break() { }
	}
}
