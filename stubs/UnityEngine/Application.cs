// Stand-in for UnityEngine.Application and SystemInfo: scene loads through the host's scene builder, data path, logged URL/quit.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum SystemLanguage { English = 10, Unknown = 43 }

	public static class Application
	{
		// The host registers the builder that creates a scene's objects by name.
		public static Action<string> sceneBuilder;
		static readonly List<string> levels = new List<string>();

		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		public static bool genuine { get { return true; } }
		public static bool genuineCheckAvailable { get { return true; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return true; } }
		/// <summary>
		/// Always Android, whatever the host runs on, unlike Unity, which reports the platform it
		/// actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static string version { get { return "1.0"; } }
		public static string unityVersion { get { return "5.3.4f1"; } }
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

		public static string persistentDataPath
		{
			get
			{
				var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".zombie-shooter");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static string temporaryCachePath { get { return persistentDataPath; } }

		// Like Unity: the current scene ends at the end of this frame, then the named scene is built.
		public static void LoadLevel(string name) { PlayerLoop.pendingLevel = name; }
		/// <summary>
		/// Knows only names that LevelIndex has registered, in the order first seen, unlike Unity's
		/// build-settings list; an unknown index is loaded as its digits.
		/// </summary>
		public static void LoadLevel(int index) { LoadLevel(index < levels.Count ? levels[index] : index.ToString()); }
		internal static int LevelIndex(string name)
		{
			if (!levels.Contains(name)) levels.Add(name);
			return levels.IndexOf(name);
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		/// <summary>
		/// Only logs, unlike Unity, which closes the player.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Environment.MachineName + "-" + Environment.UserName; } }
		public static string deviceModel { get { return "Stand-in phone"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}
}
