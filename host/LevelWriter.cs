// Writes the level files of src/Assets/Resources/LevelData (`host --write-levels`) with the game's own
// level code: LevelSettings analyses the level into spawn weights and LevelData.Serialize writes it.
using System.IO;
using UnityEngine;

public static class LevelWriter
{
	/// <summary>Writes level_1 (2 areas, 5 zombies needed, the first-shot tutorial) and level_2 (3 areas, 8) into a Resources folder.</summary>
	public static void Write(string resources)
	{
		WriteLevel(resources, "level_1", "Areas_2", 5, "FirstShot");
		WriteLevel(resources, "level_2", "Areas_3", 8, null);
	}

	static void WriteLevel(string resources, string name, string baseSettings, int needed, string tutorial)
	{
		LevelBaseSettings s = LevelBaseSettings.LoadSettings(baseSettings);
		LevelData d = new LevelData();

		// a floor along the bottom, one spawn cell high (the grid has a cell per physical unit, as the editor's tools read it)
		d.grid = new Grid(s.physicalWidth, s.physicalHeight);
		for (int x = 0; x < s.physicalWidth; x++)
			for (int y = 0; y < s.scale; y++)
				d.grid[new GridPoint(x, y)] = GridSpaceOrientation.Alone;
		d.destructibleGrid = new DestructibleBlockGrid(Read(new Grid(s.physicalWidth, s.physicalHeight).Serialize));

		// zombies stand on the floor of every segment, one goal of them
		ZombieSpawnSettings spawn = new ZombieSpawnSettings(s);
		spawn.collection = ZombieCollection.LoadCollection("Zombies");
		spawn.weights = SpawnWeights.LoadWeights("Weights");
		spawn.spawnCount = 3;
		for (int x = 0; x < s.width; x++)
			if (x % s.segmentWidth >= 5)
				spawn.spawns[new GridPoint(x, 1)] = true;
		d.spawnManager = new LevelSpawnManager(s);
		d.spawnManager.zombieSpawns = new[] { spawn };
		ZombieGoal goal = new ZombieGoal();
		goal.settings = ZombieGoalSettings.LoadSettings("Zombie");
		goal.needed = needed;
		d.spawnManager.zombieGoals = new[] { goal };
		d.spawnManager.difficultySettings = LevelDifficultySettings.LoadSettings("Normal");

		// one firing point on the floor of each area
		d.path = new PlayerPath(s);
		for (int i = 0; i < s.areas; i++)
			d.path[i, 0] = 1;
		// the tutorial of the first firing point, as the inspector sets it
		PlayerFiringPointCollection[] collections = (PlayerFiringPointCollection[])typeof(PlayerPath)
			.GetField("_collections", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(d.path);
		collections[0].tutorial = TutorialQueue.Load(tutorial);
		d.levelGoals = new LevelGoal[0];
		d.threeStarPercent = 1.5f;
		d.twoStarPercent = 1.25f;
		d.starSettings = StarSettings.LoadSettings("Stars");
		d.themeSettings = Resources.Load<ThemeSettings>(ThemeSettings.themesDirectory + "Theme_City"); // as the editor writes it, whatever the season
		d.bonusSettings = BonusSettings.LoadSettings("Bonus");

		// the editor's analysis writes the spawn weights under Application.dataPath/Resources
		GameObject editor = new GameObject(name);
		LevelSettings settings = editor.AddComponent<LevelSettings>();
		settings.levelName = name;
		settings.data = d;
		settings.AnalyzeLevel();
		Object.DestroyImmediate(editor);
		string weights = Path.Combine(resources, LevelSpawnManager.settingsDirectory, name);
		Directory.CreateDirectory(weights);
		foreach (string f in Directory.GetFiles(Path.Combine(Application.dataPath, "Resources", LevelSpawnManager.settingsDirectory, name)))
			File.Copy(f, Path.Combine(weights, Path.GetFileName(f)), true);

		using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(resources, LevelsDirectory.levelFilesPath, name + ".bytes"))))
		{
			d.Serialize(writer);
			writer.Write((byte)0); // no constructs (LevelInfo.Load reads their names, then the placed objects)
			writer.Write((ushort)0);
		}
		Debug.Log("Wrote level " + name);
	}

	static BinaryReader Read(System.Action<BinaryWriter> write)
	{
		MemoryStream stream = new MemoryStream();
		write(new BinaryWriter(stream));
		stream.Position = 0;
		return new BinaryReader(stream);
	}
}
