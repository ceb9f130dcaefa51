// The level editor's scene (job 35): a level of the game data opened for editing, as the editor
// saves it: the back button register the HUD joins, LevelSettings holding the level file's data, the HUD
// prefab it plays the level with, then the main camera. Pressing play wakes it: LevelSettings.Start.
using System.IO;
using UnityEngine;

public static partial class SceneBuilder
{
	public const string levelEditor = "levelEditor";

	/// <summary>The level of LevelData/ the editor scene opens.</summary>
	public static string editedLevel = "level_1";

	static void BuildLevelEditor()
	{
		Root("BackButtonRegister").AddComponent<BackButtonRegister>();
		GameObject root = Root("LevelSettings");
		LevelSettings settings = root.AddComponent<LevelSettings>();
		settings.levelName = editedLevel;
		using (BinaryReader reader = new BinaryReader(new MemoryStream(Resources.Load<TextAsset>("LevelData/" + editedLevel).bytes)))
			settings.data = new LevelData(reader);
		// the game's level file pads the grid with a border of 5 (LevelData.Serialize); the editor's copy has none
		settings.grid = new Grid(settings.grid, -5, -5, -5, -5);
		settings.editorData = new LevelEditorData();
		settings.editorData.selections = new LevelSettingsSelections(settings.spawnManager.settings);

		GameObject hud = Child(Prefabs(root), "HUD");
		Rect(hud);
		hud.AddComponent<Canvas>();
		settings.hudPrefab = Hud(hud);
		// after LevelSettings: its Start starts the input manager the camera's input joins
		MainCamera();
	}
}
