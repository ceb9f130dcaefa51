using UnityEngine;

/// <summary>
/// Container for LevelManager prefabs and ScriptableObjects. Can be accessed through settings property.
/// </summary>
public class LevelItemSettings : ScriptableObject
{
	/// <summary>
	/// Full resource path of a single asset, not a folder.
	/// </summary>
	public const string itemSettingsPath = "LevelItemSettings/LevelItemSettings"; //path to settings

	/// <summary>
	/// The bonus box prefab.
	/// </summary>
	public BonusBox bonusBox; //the bonus box within the settings directory.

	/// <summary>
	/// Destructible block prefab.
	/// </summary>
	public DestructibleBlock destructibleBlockPrefab; //a second type of wall prefab to use for making grass patches

	/// <summary>
	/// Name of default character.
	/// </summary>
	public string defaultCharacter; //a string representing the name of a character to load by default.

	/// <summary>
	/// Name of default theme settings.
	/// </summary>
	public string defaultThemeSettings;

	/// <summary>
	/// Container for LevelManager prefabs and ScriptableObjects.
	/// </summary>
	public static LevelItemSettings settings
	{
		// Loads on every access; returns null if the asset is missing or of another type.
		get{ return Resources.Load(itemSettingsPath) as LevelItemSettings;}
	}
}
