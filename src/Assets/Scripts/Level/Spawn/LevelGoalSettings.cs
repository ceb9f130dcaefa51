using UnityEngine;

/// <summary>
/// The items that the player will collect to 'win' the level. The LevelGoal must also be picked by the player before opening the level.
/// </summary>
public abstract class LevelGoalSettings : ScriptableObject
{
	public const string goalsDirectory = "Goals/"; //path to LevelGoalSettings

	/// <summary>
	/// The prefab to spawn this LevelGoalSettings.
	/// </summary>
	public LevelGoalItem item; //the prefab associated with this goal.
	/// <summary>
	/// The name to display on the UI when menuing.
	/// </summary>
	public string displayName; //the goal name to display on the screen.

	/// <summary>
	/// The material to use when displaying this goal on the wheel menu.
	/// </summary>
	public Material image;
	/// <summary>
	/// The sprite to show to show next to the main menu button.
	/// </summary>
	public Sprite sprite;
	/// <summary>
	/// The sprite to show when aligned to the main menu button.
	/// </summary>
	public Sprite largeSprite;
	/// <summary>
	/// The color of the item when collected.
	/// </summary>
	public Color color;

	/// <summary>
	/// Spawns items in the level.
	/// </summary>
	/// <returns>Returns all items created</returns>
	/// <param name="m">The preferred LevelManager.</param>
	/// <param name="g">LevelGoal to populate.</param>
	public abstract LevelGoalItem[] SpawnItems(LevelManager m, LevelGoal g);
		
	/// <summary>
	/// Determines if item is the correct type or not.
	/// </summary>
	/// <param name="l">Item to check.</param>
	public virtual bool CheckItem(LevelGoalItem l)
	{
		// Compares by name, not by reference, so spawned instances must carry the prefab's name;
		// LevelGoalPuppySettings renames its clones for this. Throws if item or l is null.
		return item.name == l.name;
	}

	/// <summary>
	/// Loads LevelGoalSettings at path.
	/// </summary>
	public static LevelGoalSettings LoadSettings(string n)
	{
		// Returns null when the asset is missing or not a LevelGoalSettings subtype.
		return Resources.Load(goalsDirectory + n) as LevelGoalSettings;
	}
}
