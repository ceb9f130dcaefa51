// Stand-in for UnityEngine.PlayerPrefs: kept in PlayerPrefs.json in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string _path;
		static Dictionary<string, string> _values;

		// Re-read when the data folder changes (each test has its own).
		static Dictionary<string, string> Values
		{
			get
			{
				var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (path != _path)
				{
					_path = path;
					_values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
				}
				return _values;
			}
		}
		static string Get(string key) { return Values.TryGetValue(key, out var v) ? v : null; }
		/// <summary>
		/// Each set writes the whole file at once in this stub; Unity keeps changes in memory and
		/// writes them on Save or when the application quits.
		/// </summary>
		static void Set(string key, string value) { Values[key] = value; Save(); }

		public static int GetInt(string key, int defaultValue = 0) { var v = Get(key); return v != null && v[0] == 'i' ? int.Parse(v.Substring(2)) : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { var v = Get(key); return v != null && v[0] == 'f' ? float.Parse(v.Substring(2), System.Globalization.CultureInfo.InvariantCulture) : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { var v = Get(key); return v != null && v[0] == 's' ? v.Substring(2) : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, "i:" + value); }
		public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save() { var values = Values; File.WriteAllText(_path, JsonSerializer.Serialize(values)); }
	}
}
