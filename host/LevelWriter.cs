// Writes the level files of src/Assets/Resources/LevelData (`host --write-levels`) with the game's own
// level code: LevelSettings analyses the level into spawn weights and LevelData.Serialize writes it.
using System.IO;
using UnityEngine;

public static class LevelWriter
{
	/// <summary>The constructs a level file names, as Resources/Constructs holds them.</summary>
	static readonly string[] constructs = { "MovingPlatform", "Barrel" };

	/// <summary>Writes level_1 (2 areas, 5 zombies needed in 3 shots, the first-shot tutorial) and level_2 (3 areas, 12 zombies
	/// and a puppy in 4 shots, a moving platform and an explosive barrel) into a Resources folder.</summary>
	public static void Write(string resources)
	{
		WriteLevel(resources, "level_1", "Areas_2", 5, "FirstShot", false);
		WriteLevel(resources, "level_2", "Areas_3", 12, null, true);
	}

	static void WriteLevel(string resources, string name, string baseSettings, int needed, string tutorial, bool extras)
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
		if (extras)
		{
			LevelGoal puppies = new LevelGoal();
			puppies.settings = LevelGoalSettings.LoadSettings("Puppy");
			puppies.needed = 1;
			puppies.spawnCount = s.areas; // one on each walk, as many as there are areas
			d.levelGoals = new[] { puppies };
		}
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
		if (extras)
		{
			// placed in the editor as the level's children: a platform sliding over the first area, a barrel among its zombies
			MovingPlatform platform = (MovingPlatform)Place(editor, constructs[0], new Vector3(-30f, -8f, 0f));
			platform.width = 4;
			platform.moveType = PlatformMoveType.HORIZONTAL;
			platform.moveAmount = 4;
			platform.moveSettings.duration = 2f;
			platform.moveSettings.loopType = GoKitLite.LoopType.PingPong;
			platform.moveSettings.loopCount = -1;
			platform.autoActivatePosition = true;
			platform.bulletActivate = true;
			Place(editor, constructs[1], new Vector3(-46f, -18f, 0f)); // on the cell before the zombies
		}
		settings.AnalyzeLevel();
		string weights = Path.Combine(resources, LevelSpawnManager.settingsDirectory, name);
		Directory.CreateDirectory(weights);
		foreach (string f in Directory.GetFiles(Path.Combine(Application.dataPath, "Resources", LevelSpawnManager.settingsDirectory, name)))
			File.Copy(f, Path.Combine(weights, Path.GetFileName(f)), true);

		using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(resources, LevelsDirectory.levelFilesPath, name + ".bytes"))))
		{
			d.Serialize(writer);
			// the constructs' names, then the placed objects, as LevelInfo.Load reads them
			SaveableObject[] placed = editor.GetComponentsInChildren<SaveableObject>();
			writer.Write((byte)constructs.Length);
			foreach (string c in constructs)
				writer.Write(c);
			writer.Write((ushort)placed.Length);
			for (int i = 0; i < placed.Length; i++)
				placed[i].objectIndex = i;
			foreach (SaveableObject o in placed)
			{
				writer.Write((byte)System.Array.IndexOf(constructs, o.name));
				writer.Write(o.versionNumber);
				o.SerializeData(writer);
			}
		}
		Object.DestroyImmediate(editor);
		Debug.Log("Wrote level " + name);
	}

	static SaveableObject Place(GameObject level, string construct, Vector3 position)
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("Constructs/" + construct));
		go.name = construct;
		go.transform.SetParent(level.transform, false);
		go.transform.localPosition = position;
		return go.GetComponent<SaveableObject>();
	}

	static BinaryReader Read(System.Action<BinaryWriter> write)
	{
		MemoryStream stream = new MemoryStream();
		write(new BinaryWriter(stream));
		stream.Position = 0;
		return new BinaryReader(stream);
	}
}
