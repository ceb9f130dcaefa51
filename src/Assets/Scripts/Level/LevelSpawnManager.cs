/*
 * Holds a level's zombie spawn settings, zombie goals and difficulty, and drives the spawn
 * settings as a group. In the editor, AnalyzeLevel writes per-area weight files under Resources.
 * At play, LoadWeights reads them back in the same order, with spawn setting 0 taking the variable
 * count. Turn and editing calls such as StartTurn, Rewind, SetSegment, Continue and MoveSelection
 * are forwarded to every spawn setting. Serialize and the BinaryReader constructor must keep the
 * same field order.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class LevelSpawnManager
{
	public const string settingsDirectory = "LevelData/SpawnWeights/";

	[HideInInspector]
	[SerializeField]
	protected LevelBaseSettings _settings;

	[HideInInspector]
	[SerializeField]
	protected LevelSpawnArea[] _areas;

	public ZombieSpawnSettings[] zombieSpawns;
	public ZombieGoal[] zombieGoals;
	public LevelDifficultySettings difficultySettings;

	public float difficultyModifier;

	public LevelSpawnManager(LevelBaseSettings s)
	{
		_settings = s;
		difficultyModifier = 1;
	}

	/// <summary>
	/// Reads fields in the order Serialize writes them: settings name, spawn count and spawns, goal
	/// count and goals, difficulty name, modifier, then a byte area count and the areas.
	/// </summary>
	public LevelSpawnManager(BinaryReader reader)
	{
		_settings = LevelBaseSettings.LoadSettings(reader.ReadString());

		zombieSpawns = new ZombieSpawnSettings[reader.ReadInt32()];
		for (int i = 0; i < zombieSpawns.Length; i++)
		{
			zombieSpawns[i] = new ZombieSpawnSettings(reader);
		}

		zombieGoals = new ZombieGoal[reader.ReadInt32()];
		for (int i = 0; i < zombieGoals.Length; i++)
		{
			zombieGoals[i] = new ZombieGoal(reader);
		}

		difficultySettings = LevelDifficultySettings.LoadSettings(reader.ReadString());
		difficultyModifier = reader.ReadSingle();

		_areas = new LevelSpawnArea[reader.ReadByte()];
		for (int i = 0; i < _areas.Length; i++)
		{
			_areas[i] = new LevelSpawnArea(reader);
		}
	}

	public LevelBaseSettings settings
	{
		get
		{
			return _settings;
		}
		// A different settings object is pushed into each spawn setting's spawns; assigning the
		// current one does nothing.
		set
		{
			if (_settings == value)
			{
				return;
			}

			_settings = value;

			for (int i = 0; i < zombieSpawns.Length; i++)
			{
				zombieSpawns[i].spawns.settings = _settings;
			}
		}
	}

	public LevelSpawnArea[] areas
	{
		get
		{
			return _areas;
		}
	}

	public int zombieGoalCount
	{
		get
		{
			int c = 0;
			for (int i = 0; i < zombieGoals.Length; i++)
			{
				c += zombieGoals[i].needed;
			}
			return c;
		}
	}

	public int zombieSpawnCount
	{
		get
		{
			// Example: ratio 1.5, modifier 1 and 10 needed zombies give round(15) = 15 spawns.
			return Mathf.RoundToInt(difficultySettings.ratio * difficultyModifier * zombieGoalCount);
		}
	}

	public int variableSpawnCount
	{
		get
		{
			return zombieSpawnCount - estimatedBaseZombieSpawns;
		}
		set
		{
			if (value == variableSpawnCount)
			{
				return;
			}

			// Solves zombieSpawnCount for the modifier. With base 5, ratio 1.5 and 10 goals,
			// setting 10 gives (10 + 5) / 10 / 1.5 = 1, so the total is 15 and the variable count
			// reads back as 10.
			difficultyModifier = (float)(value + estimatedBaseZombieSpawns) / zombieGoalCount / difficultySettings.ratio;
		}
	}

	public int estimatedBaseZombieSpawns
	{
		get
		{
			int count = 0;
			// Starts at index 1 because spawn setting 0 is the one that LoadWeights gives the
			// variable count.
			for (int i = 1; i < zombieSpawns.Length; i++)
			{
				count += zombieSpawns[i].GetAdjustedZombieSpawnCount(zombieGoals);
			}
			return count;
		}
	}

	public void AnalyzeLevel(string name, LevelAnalysis levelAnalysis)
	{
		if (_settings == null)
		{
			return;
		}

		for (int i = 0; i < zombieSpawns.Length; i++)
		{
			zombieSpawns[i].BeginSaveWeights(name, levelAnalysis.areas.Length);
		}

		_areas = new LevelSpawnArea[levelAnalysis.areas.Length];

		// The level's folder is emptied if it exists and created if not, so files from an earlier
		// analysis do not remain.
		string file = Application.dataPath + "/Resources/" + settingsDirectory + name;
		if (Directory.Exists(file))
		{
			string[] files = Directory.GetFiles(file);
			foreach (string f in files)
			{
				File.Delete(f);
			}
		}
		else
		{
			Directory.CreateDirectory(file);
		}

		int cur = 0;
		foreach (LevelArea a in levelAnalysis.areas)
		{
			for (int i = 0; i < zombieSpawns.Length; i++)
			{
				zombieSpawns[i].CreateArea(a, cur);
			}

			_areas[cur] = new LevelSpawnArea(a);

			foreach (AreaPermutation fpa in a.permutations)
			{
				string areaName = fpa.name;
				// One file per permutation, named weights_ plus the area index, plus an underscore
				// and the permutation name when that name is set; every spawn setting writes to it
				// in array order.
				string path = file + "/weights_" + cur + (string.IsNullOrEmpty(areaName) ? string.Empty : "_" + areaName) + ".bytes";
				BinaryWriter writer = new BinaryWriter(new FileStream(path, FileMode.Create));

				for (int i = 0; i < zombieSpawns.Length; i++)
				{
					zombieSpawns[i].SaveAreaPermutation(fpa, writer, cur);
				}

				writer.Close();
			}

			cur++;
		}
	}

	public void LoadWeights(string levelName, SpawnMarker marker)
	{
		if (_settings == null)
		{
			return;
		}

		zombieSpawns[0].BeginLoad(variableSpawnCount, marker);
		for (int i = 1; i < zombieSpawns.Length; i++)
		{
			zombieSpawns[i].BeginLoad(marker);
		}

		for (int i = 0; i < _areas.Length; i++)
		{
			string areaName = _areas[i].name;
			// Resources.Load takes the path without the .bytes extension; with an empty area name
			// this loads weights_ plus the area index.
			string path = settingsDirectory + levelName + "/weights_" + i + (string.IsNullOrEmpty(areaName) ? string.Empty : "_" + areaName);
			TextAsset t = Resources.Load(path) as TextAsset;
			byte[] b = t.bytes;

			BinaryReader reader = new BinaryReader(new MemoryStream(b));

			// The read order must match the write order in AnalyzeLevel.
			for (int j = 0; j < zombieSpawns.Length; j++)
			{
				zombieSpawns[j].LoadArea(_areas[i].firingPoints, i, reader);
			}

			Resources.UnloadAsset(t);
		}
	}

	/// <summary>
	/// Runs count rounds. Repeating spawn settings fire only in the first round; the others fire
	/// only when moved is true, with later kill arguments masked to -1 while rounds remain. For
	/// count 3, round 0 (rem 3) masks k1 and k2, round 1 (rem 2) masks k2, and round 2 passes all
	/// three.
	/// </summary>
	public void SpawnSectionZombies(int count, bool moved, int reclaimed, int shots, float goals, int k0, int k1, int k2, GRList<Zombie> spawnedZombies, Zombie[,] zombies)
	{
		for (int i = 0; i < count; i++)
		{
			int rem = count - i;

			for (int j = 0; j < zombieSpawns.Length; j++)
			{
				int sK0 = k0;
				int sK1 = k1;
				int sK2 = k2;

				if (zombieSpawns[j].spawnsRepeat)
				{
					if (i != 0)
					{
						continue;
					}
				}
				else
				{
					if (!moved)
					{
						continue;
					}

					if (rem >= 2)
					{
						sK2 = -1;
					}

					if (rem >= 3)
					{
						sK1 = -1;
					}
				}

				zombieSpawns[j].SpawnSectionZombies(reclaimed, shots, goals, sK0, sK1, sK2, spawnedZombies, zombies);
			}
		}
	}

	public void Draw()
	{
		if (_settings == null)
		{
			return;
		}

		Gizmos.color = Color.white;
		GridGizmoUtils.DrawGrid(_settings.width, _settings.height, _settings.scale);


		for (int i = 0; i < zombieSpawns.Length; i++)
		{
			zombieSpawns[i].spawns.Draw();
		}

		Gizmos.color = new Color(0, 0.5f, 0, 0.35f);
		// Draws a thin translucent green marker one column past the first column of each area.
		for (int i = 0; i < _settings.areas; i++)
		{
			Vector3 c = GridUtils.PositionAtPoint(_settings.width, _settings.height, new GridPoint(i * _settings.segmentWidth + 1, 0), _settings.scale);
			c.y = 0;
			Gizmos.DrawCube(c, new Vector3(1 * _settings.scale, _settings.physicalHeight, 0.1f));
		}

		if (areas == null)
		{
			return;
		}
	}

	public void SetSegment(int segment)
	{
		for (int i = 0; i < zombieSpawns.Length; i++)
		{
			zombieSpawns[i].SetSegment(segment);
		}
	}

	public void StartTurn()
	{
		for (int i = 0; i < zombieSpawns.Length; i++)
		{
			zombieSpawns[i].StartTurn();
		}
	}

	public void Rewind()
	{
		for (int i = 0; i < zombieSpawns.Length; i++)
		{
			zombieSpawns[i].Rewind();
		}
	}

	public void MoveSelection(GridSelection selectedArea, GridSelection newArea, bool dupe)
	{
		for (int i = 0; i < zombieSpawns.Length; i++)
		{
			zombieSpawns[i].spawns.MoveSelection(selectedArea, newArea, dupe);
		}
	}

	public void Continue()
	{
		for (int i = 0; i < zombieSpawns.Length; i++)
		{
			zombieSpawns[i].Continue();
		}
	}

	public void Serialize(BinaryWriter writer)
	{
		// Settings and difficulty are stored by name and are loaded again by name in the reader
		// constructor.
		writer.Write(_settings.name);

		writer.Write(zombieSpawns.Length);
		for (int i = 0; i < zombieSpawns.Length; i++)
		{
			zombieSpawns[i].Serialize(writer);
		}

		writer.Write(zombieGoals.Length);
		for (int i = 0; i < zombieGoals.Length; i++)
		{
			zombieGoals[i].Serialize(writer);
		}

		writer.Write(difficultySettings.name);
		writer.Write(difficultyModifier);

		writer.Write((byte)_areas.Length);
		for (int i = 0; i < _areas.Length; i++)
		{
			_areas[i].Serialize(writer);
		}
	}

	public void RemoveSections(LevelBaseSettings s, int[] sections)
	{
		// Sets the field directly; the new settings reach each spawn setting through its own
		// RemoveSections call.
		_settings = s;

		for (int i = 0; i < zombieSpawns.Length; i++)
		{
			zombieSpawns[i].spawns.RemoveSections(s, sections);
		}
	}
}
