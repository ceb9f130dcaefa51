/*
 * Holds one level's layout, goals, scoring and options, and moves them to and from a binary
 * stream. The stream carries the grid, destructible grid, spawn manager, path, goals and the
 * scalar fields, written by SerializeNonSettings and read by DeserializeNonSettings in the same
 * order. The character and the three settings objects are stored only by name and are reloaded
 * through their LoadCharacter or LoadSettings methods. The copy constructor reuses the same pair
 * of methods through a memory stream, so it rebuilds every non-settings object from bytes.
 */
using UnityEngine;
using System.IO;
using System;

[Serializable]
public class LevelData
{
	public Grid grid;
	public DestructibleBlockGrid destructibleGrid;
	public LevelSpawnManager spawnManager;
	public LevelGoal[] levelGoals;
	public PlayerPath path;
	public Character character;
	public StarSettings starSettings;
	public ThemeSettings themeSettings;
	public BonusSettings bonusSettings;
	public float threeStarPercent;
	public float twoStarPercent;
	public bool disableExplosionPowerup;
	public bool tutorialExplosionPowerup;
	public bool freeContinues;
	public bool overrideSingleScreenSettings;
	public int finalShots;

	public LevelData ()
	{
	}

	/// <summary>
	/// Reads the non-settings block first, then the four names in the order that Serialize writes
	/// them.
	/// </summary>
	public LevelData(BinaryReader reader) {
		DeserializeNonSettings(reader);
		character = Character.LoadCharacter(reader.ReadString());
		starSettings = StarSettings.LoadSettings(reader.ReadString());
		themeSettings = ThemeSettings.LoadSettings(reader.ReadString());
		bonusSettings = BonusSettings.LoadSettings(reader.ReadString());
	}

	/// <summary>
	/// The non-settings objects are copied by writing them to memory and reading them back. The
	/// character and settings references are shared with d. Writing d also normalises d itself:
	/// null goals become an empty array, and a finalShots of 0 becomes 2.
	/// </summary>
	public LevelData(LevelData d) {
		MemoryStream dataStream = new MemoryStream();
		using (BinaryWriter dataWriter = new BinaryWriter(dataStream)) {
			d.SerializeNonSettings(dataWriter);
			using (BinaryReader dataReader = new BinaryReader(dataStream)) {
				// The writer leaves the position at the end of the stream, so reading without this
				// rewind would start past the data.
				dataReader.BaseStream.Seek (0, SeekOrigin.Begin);
				DeserializeNonSettings(dataReader);
			}
		}
		character = d.character;
		starSettings = d.starSettings;
		themeSettings = d.themeSettings;
		bonusSettings = d.bonusSettings;
	}

	public void Serialize(BinaryWriter writer) {
		// Here the grid is written through the padded path, whereas the copy constructor writes it
		// unpadded.
		SerializeNonSettings(writer, true);
		if (character != null) {
			writer.Write(character.name);
		}
		else {
			// An empty name keeps the field count fixed, so the reader still finds four strings.
			writer.Write(string.Empty);
		}
		if (starSettings != null) {
			writer.Write(starSettings.name);
		}
		else {
			writer.Write(string.Empty);
		}
		if (themeSettings != null) {
			writer.Write(themeSettings.name);
		}
		else {
			writer.Write(string.Empty);
		}
		if (bonusSettings != null) {
			writer.Write(bonusSettings.name);
		}
		else {
			writer.Write(string.Empty);
		}
	}

	protected void SerializeNonSettings(BinaryWriter writer, bool padGrid = false) {
		if (!padGrid) {
			grid.Serialize(writer);
		}
		else {
			// The grid that is written is a new Grid built from grid with the arguments 5, 5, 5,
			// 5, not grid itself.
			Grid padded = new Grid(grid, 5, 5, 5, 5);
			padded.Serialize(writer);
		}
		destructibleGrid.Serialize(writer);
		spawnManager.Serialize(writer);
		path.Serialize(writer);
		// Replacing a null array keeps the count prefix valid, so an empty array is written as 0
		// with no items.
		if (levelGoals == null) {
			levelGoals = new LevelGoal[0];
		}
		writer.Write(levelGoals.Length);
		for (int i = 0; i < levelGoals.Length; i++) {
			levelGoals[i].Serialize(writer);
		}
		writer.Write(threeStarPercent);
		writer.Write(twoStarPercent);
		writer.Write(disableExplosionPowerup);
		writer.Write(tutorialExplosionPowerup);
		writer.Write(freeContinues);
		writer.Write(overrideSingleScreenSettings);
		// A zero value is stored as 2, so a level never saves finalShots as 0.
		if (finalShots == 0) {
			finalShots = 2;
		}
		writer.Write(finalShots);
	}

	protected void DeserializeNonSettings (BinaryReader reader) {
		grid = new Grid(reader);
		destructibleGrid = new DestructibleBlockGrid(reader);
		spawnManager = new LevelSpawnManager(reader);
		path = new PlayerPath(reader);
		// The count prefix written by SerializeNonSettings sets the array size before the goals
		// are read.
		levelGoals = new LevelGoal[reader.ReadInt32()];
		for (int i = 0; i < levelGoals.Length; i++) {
			levelGoals[i] = new LevelGoal(reader);
		}
		threeStarPercent = reader.ReadSingle();
		twoStarPercent = reader.ReadSingle();
		disableExplosionPowerup = reader.ReadBoolean();
		tutorialExplosionPowerup = reader.ReadBoolean();
		freeContinues = reader.ReadBoolean();
		overrideSingleScreenSettings = reader.ReadBoolean();
		finalShots = reader.ReadInt32();
	}
}
