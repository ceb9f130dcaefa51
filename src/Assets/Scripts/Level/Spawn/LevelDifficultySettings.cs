using UnityEngine;

/// <summary>
/// Sets the difficulty of the map.
/// </summary>
public class LevelDifficultySettings : ScriptableObject
{
	public const string difficultySettingsPath = "LevelDifficultySettings/"; //path of difficulty settings

	/// <summary>
	/// The name of the difficulty to be displayed on the UI and settings.
	/// </summary>
	public string displayName;
	/// <summary>
	/// The total difficulty of the map.
	/// </summary>
	public float ratio; //how many elements

	/// <summary>
	/// Loads LevelDifficultySettings at path.
	/// </summary>
	public static LevelDifficultySettings LoadSettings(string n)
	{
		// Null or empty names return null without touching Resources, instead of loading the bare
		// folder path.
		if(string.IsNullOrEmpty(n))
		{
			return null;
		}
		return Resources.Load(difficultySettingsPath + n) as LevelDifficultySettings;
	}
	
	/// <summary>
	/// Loads LevelDifficultySettings at difficultySettingsPath.
	/// </summary>
	public static LevelDifficultySettings[] LoadSettingsList()
	{
		// Returns every LevelDifficultySettings asset under the folder, in the order Resources
		// yields them.
		return Resources.LoadAll<LevelDifficultySettings>(difficultySettingsPath);
	}
}
