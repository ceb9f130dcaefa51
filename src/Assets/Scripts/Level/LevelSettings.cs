/*
 * Scene component that holds a level's data and editor data, exposing the grids, spawn manager,
 * goals and path through pass-through properties. On play, Start starts every SaveableObject
 * child, sets up the main camera and builds a LevelManager from this data. In the editor,
 * AnalyzeLevel feeds a LevelAnalysis to the spawn manager. RemoveSections cuts whole segments out
 * of the level, moves the objects in kept segments and trims every data structure using the new
 * settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelSettings : MonoBehaviour
{
	public string levelName;

	public LevelData data;
	public LevelEditorData editorData;

	public _TEMP_Hud hudPrefab;

	[HideInInspector]
	public LevelAnalysis levelAnalysis;

	protected LevelItemSettings _itemSettings;

	public Grid grid
	{
		get
		{
			return data.grid;
		}
		set
		{
			data.grid = value;
		}
	}

	public DestructibleBlockGrid destructibleGrid
	{
		get
		{
			return data.destructibleGrid;
		}
		set
		{
			data.destructibleGrid = value;
		}
	}

	public LevelSpawnManager spawnManager
	{
		get
		{
			return data.spawnManager;
		}
		set
		{
			data.spawnManager = value;
		}
	}

	/// <summary>
	/// This property, difficultySettings and difficultyModifier read through data.spawnManager, so
	/// that object must be set.
	/// </summary>
	public ZombieGoal[] zombieGoals
	{
		get
		{
			return data.spawnManager.zombieGoals;
		}
		set
		{
			data.spawnManager.zombieGoals = value;
		}

	}

	public LevelGoal[] levelGoals
	{
		get
		{
			return data.levelGoals;
		}
		set
		{
			data.levelGoals = value;
		}
	}

	public PlayerPath path
	{
		get
		{
			return data.path;
		}
		set
		{
			data.path = value;
		}
	}

	public LevelDifficultySettings difficultySettings
	{
		get
		{
			return data.spawnManager.difficultySettings;
		}
		set
		{
			data.spawnManager.difficultySettings = value;
		}
	}

	public float difficultyModifier
	{
		get
		{
			return data.spawnManager.difficultyModifier;
		}
		set
		{
			data.spawnManager.difficultyModifier = value;
		}
	}

	public int startingArea
	{
		get
		{
			return editorData.startingArea;
		}
		set
		{
			editorData.startingArea = value;
		}

	}

	public int startingPoint
	{
		get
		{
			return editorData.startingPoint;
		}
		set
		{
			editorData.startingPoint = value;
		}
	}

	public LevelSettingsSelections selections_data
	{
		get
		{
			return editorData.selections;
		}
		set
		{
			editorData.selections = value;
		}
	}

	public LevelItemSettings itemSettings
	{
		get
		{
			// Unity's bool check on the object; the shared settings are cached after the first
			// read.
			if (!_itemSettings)
			{
				_itemSettings = LevelItemSettings.settings;
			}
			return _itemSettings;
		}
	}

	public ThemeSettings themeSettings
	{
		get
		{
			if (data.themeSettings != null)
			{
				return data.themeSettings;
			}

			// Without a level theme, the default theme is loaded again on every read; the result
			// is not cached.
			return ThemeSettings.LoadSettings(itemSettings.defaultThemeSettings);
		}
	}

	private void Awake()
	{
		Application.targetFrameRate = 30;
		// GoKitLite is initialized here, before tweens such as LevelPhysicsObject.Rewind can use
		// it.
		GoKitLite.init();
	}

	private void Start()
	{
		SaveableObject[] objects = GetComponentsInChildren<SaveableObject>();

		for (int i = 0; i < objects.Length; i++)
		{
			objects[i].OnPlay();
		}

		Camera.main.cullingMask &= 2147483615;
		CameraBreathe breathe = Camera.main.gameObject.AddComponent<CameraBreathe>();
		breathe.breatheDistance = 0.25f;
		breathe.swayDistance = 0.5f;
		breathe.cycleDuration = 5;

		// Initialize all the level managers.
		GameObject managerGO = new GameObject("_levelManager");
		managerGO.AddComponent<LevelManager>();
		LevelManager manager = managerGO.GetComponent<LevelManager>();
		manager.hud = Instantiate<_TEMP_Hud>(hudPrefab);
		manager.Initialize(levelName, 0, -1, -1, data, objects, startingArea, true);
	}

	public void AnalyzeLevel()
	{
		// The level name becomes the weight directory the spawn manager writes to, so analysis
		// stops without one.
		if (string.IsNullOrEmpty(levelName))
		{
			Debug.LogWarning("Level isn't named!");
			return;
		}



		levelAnalysis = new LevelAnalysis(transform, spawnManager.settings, grid, path);
		spawnManager.AnalyzeLevel(levelName, levelAnalysis);
	}

	public bool RemoveSections(LevelBaseSettings s, int[] sections)
	{
		// Rejects settings that are the same object as the current ones or that have a different
		// segment width.
		if (s == spawnManager.settings || s.segmentWidth != spawnManager.settings.segmentWidth)
		{
			Debug.LogWarning("Settings Mismatch!");
			return false;
		}

		// Each section index must be below the current segment count and must appear only once.
		for (int i = 0; i < sections.Length; i++)
		{
			if (sections[i] >= spawnManager.settings.segments)
			{
				Debug.LogWarning("Section number greater than settings!");
				return false;
			}

			for (int j = i + 1; j < sections.Length; j++)
			{
				if (sections[i] == sections[j])
				{
					Debug.LogWarning("Duplicate Sections!");
					return false;
				}
			}
		}

		// Remove all the selections
		editorData.selections.ClearAllSelections();

		// Captured before spawnManager.RemoveSections replaces the settings, because bucketing and
		// shifting must use the old layout.
		LevelBaseSettings old = spawnManager.settings;

		// Remove any Level Items within those sections.
		SaveableObject[] items = GetComponentsInChildren<SaveableObject>();

		List<SaveableObject>[] objects = new List<SaveableObject>[old.segments];
		for (int i = 0; i< objects.Length; i++)
		{
			objects[i] = new List<SaveableObject>(20);
		}

		for (int i = 0; i < items.Length; i++)
		{
			// Each item is bucketed by its grid column divided by the segment width; items outside
			// the old segments are left where they are.
			GridPoint pt = GridUtils.PointAtPosition(old.width, old.height, items[i].transform.position, false, old.scale);
			int seg = pt.x / old.segmentWidth;

			if (seg < 0)
			{
				continue;	
			}

			if (seg >= objects.Length)
			{
				continue;
			}

			objects[seg].Add(items[i]);
		}

		// Items in kept segments move along x by tx less remCount times the physical segment
		// width, where remCount counts the removed segments seen so far in index order.
		int tx = sections.Length * old.segmentWidth;
		int remCount = 0;
		for (int i = 0; i < objects.Length; i++)
		{
			if (System.Array.IndexOf(sections, i) >= 0)
			{
                foreach (SaveableObject so in objects[i])
                {
					GameObject.DestroyImmediate(so.gameObject);
                }
				remCount++;
			}
			else
			{
				foreach (SaveableObject so in objects[i])
				{
					so.transform.position += new Vector3((tx - remCount * old.physicalSegmentWidth), 0, 0);
				}
			}
		}

		// Adjust all the sections to fit the new area.
		path.RemoveSegments(s, sections);
		spawnManager.RemoveSections(s, sections);
		grid.RemoveSections(sections, s.physicalSegmentWidth);
		destructibleGrid.RemoveSections(sections, s.physicalSegmentWidth);

		Debug.Log("Sections Removed");

		return true;
	}
}
