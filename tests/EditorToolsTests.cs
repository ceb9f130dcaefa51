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
}
