using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Jobs 35 (level authoring: a test does the Unity editor's part) and 36 (debug tools).
public class EditorToolsTests : IDisposable
{
	public EditorToolsTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("editor").FullName);
		PlayerLoop.Reset();
		SceneBuilder.Register();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	static LevelSettings Open(string level)
	{
		SceneBuilder.editedLevel = level;
		SceneBuilder.Build(SceneBuilder.levelEditor);
		return Object.FindObjectOfType<LevelSettings>();
	}

	[Fact]
	public void LevelSettingsPlaysTheLevelInPlace()
	{
		Open("level_1");
		PlayerLoop.RunSeconds(1f);
		LevelManager m = Object.FindObjectOfType<LevelManager>();
		Assert.NotEmpty(m.pathPoints);
		Assert.NotEmpty(Object.FindObjectsOfType<Zombie>());
	}

	[Fact]
	public void AnalysisWritesTheSpawnWeightsThePlayedLevelLoads()
	{
		LevelSettings s = Open("level_1");
		s.levelName = "edited_level";
		s.AnalyzeLevel();
		string dir = Path.Combine(Application.dataPath, "Resources", LevelSpawnManager.settingsDirectory);
		string[] written = Directory.GetFiles(dir + "edited_level");
		Assert.Equal(2, written.Length);
		foreach (string f in written)
			Assert.Equal(File.ReadAllBytes(dir + "level_1/" + Path.GetFileName(f)), File.ReadAllBytes(f));
		PlayerLoop.RunSeconds(1f);
		Assert.NotEmpty(Object.FindObjectsOfType<Zombie>());
	}

	static Transform Item(LevelSettings s, int x)
	{
		LevelBaseSettings b = s.spawnManager.settings;
		Transform t = new GameObject("item").AddComponent<SaveableText>().transform;
		t.SetParent(s.transform, false);
		t.position = GridUtils.PositionAtPoint(b.width, b.height, new GridPoint(x, 3), b.scale);
		return t;
	}

	[Fact]
	public void RemovingASectionShrinksPathSpawnsGridsAndItemsTogether()
	{
		LevelSettings s = Open("level_2");
		LevelBaseSettings two = LevelBaseSettings.LoadSettings("Areas_2");
		Transform left = Item(s, 2), removed = Item(s, 13), right = Item(s, 24);
		int spawns = s.spawnManager.zombieSpawns[0].spawns.spawnCount;

		Assert.True(s.RemoveSections(two, new[] { 1 }));
		PlayerLoop.Step();
		Assert.True(removed == null);
		Assert.Equal(GridUtils.PositionAtPoint(two.width, two.height, new GridPoint(2, 3), two.scale), left.position);
		Assert.Equal(GridUtils.PositionAtPoint(two.width, two.height, new GridPoint(13, 3), two.scale), right.position);
		Assert.Equal(2, s.path.collections);
		Assert.Equal(two.physicalWidth, s.grid.width);
		Assert.Equal(spawns - 6, s.spawnManager.zombieSpawns[0].spawns.spawnCount);
		PlayerLoop.RunSeconds(1f);
		Assert.Equal(2, Object.FindObjectOfType<LevelManager>().pathPoints.Length);
	}
}
