using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Contrainer of LevelInfo and GateInfo ScriptableObjects. Used by LevelLoader to select levels.
/// </summary>
public class LevelsDirectory : ScriptableObject
{
	public const string levelFilesPath = "LevelData/"; //the path of the level files
	public const string prefabsPath = "Constructs/"; //the path of level prefabs

	public const string levelScoresName = "levelScores"; //level scores save file name
	public const string levelDirectoryPath = "LevelData/LevelsDirectory"; //the path to the instance of this class
	public const string levelGroupKey = "levelGroup"; //the save file key for level groups

	[HideInInspector]
	[SerializeField]
	/// <summary>
	/// The levels that are the main focus of the game. Ordered in the same order they're placed in the LevelsDirectory object.
	/// </summary>
	protected LevelInfo[] _levels; //native levels in directory
	[HideInInspector]
	[SerializeField]
	/// <summary>
	/// The levels that are smaller bonus levels.
	/// </summary>
	protected LevelInfo[] _singleLevels; //native single levels in directory
	[HideInInspector]
	[SerializeField]
	/// <summary>
	/// The gates that group single levels.
	/// </summary>
	protected GateInfo[] _gates; //native gates in directory

	/// <summary>
	/// Default friend name and sprite headers.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	protected DefaultFriend[] _defaultFriends;
	/// <summary>
	/// Default user image background.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	protected Sprite _defaultUserImage;

	/// <summary>
	/// The version of the level directory. Used by LevelScores to convert old save files.
	/// </summary>
	[SerializeField]
	protected float _version;

	/// <summary>
	/// Alternate level groups that replace some levels.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	protected AlternateLevelGroup[] _alternateLevelGroups;

	/// <summary>
	/// Theme container names for main levels selection.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	protected ThemeMenuSettings[] _themeMenuSettings;

	/// <summary>
	/// Character container names for main level selection.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	protected CharacterMenuSettings[] _characterMenuSettings;

	/// <summary>
	/// Loades LevelsDirectory from levelDirectoryPath.
	/// </summary>
	public static LevelsDirectory LoadDirectory()
	{
		// Returns null if the asset is missing.
		return Resources.Load(levelDirectoryPath) as LevelsDirectory;
	}

	/// <summary>
	/// The native levels in directory. Ordered in the same order LevelsDirectory places them.
	/// </summary>
	public LevelInfo[] levels
	{
		get {return _levels;}
	}
	/// <summary>
	/// Single bonus levels within the directory.
	/// </summary>
	public LevelInfo[] singleLevels
	{
		get {return _singleLevels;}
	}
	/// <summary>
	/// Gates within the directory.
	/// </summary>
	public GateInfo[] gates
	{
		get {return _gates;}
	}
	
	public DefaultFriend[] defaultFriends
	{
		get {return _defaultFriends;}
	}
	public Sprite defaultUserImage
	{
		get {return _defaultUserImage;}
	}
	
	/// <summary>
	/// Version of level directory.
	/// </summary>
	public float version
	{
		get {return _version;}
	}

	/// <summary>
	/// Loaded LevelScores for active save.
	/// </summary>
	public LevelScores scores
	{
		get; protected set;
	}

	/// <summary>
	/// Dictionary associating LevelInfos with their levelId. Much faster than referencing all levels within arrays.
	/// </summary>
	public Dictionary<int, LevelInfo> organizedLevels{
		get;
		protected set;
	}
	/// <summary>
	/// Quick reference dictionary for GateInfo, keyed by gate level.
	/// </summary>
	public Dictionary<int, GateInfo> organizedGates{
		get;
		protected set;
	}

	/// <summary>
	/// Dictionary associating string with selection theme names.
	/// </summary>
	public Dictionary<string, ThemeMenuSettings> organizedThemeMenuSettings{
		get;
		protected set;
	}
	
	/// <summary>
	/// Dictionary associating string with selection character names.
	/// </summary>
	public Dictionary<string, CharacterMenuSettings> organizedCharacterMenuSettings{
		get;
		protected set;
	}

	/// <summary>
	/// Current alter level group used for a particular save.
	/// </summary>
	public string levelGroup
	{
		get; protected set;
	}

	/// <summary>
	/// Sums all stars the player has received through levels and single levels.
	/// </summary>
	public int stars
	{
		// Before Load, levels have no scores and count 0 stars. Gate levels are not counted.
		get
		{
			int total = 0;
			for(int i=0; i<levels.Length; i++)
			{
				total += levels[i].stars;
			}
			for(int i=0; i<singleLevels.Length; i++)
			{
				total += singleLevels[i].stars;
			}
			return total;
		}
	}
	
	/// <summary>
	/// Fills this object's variables with loaded information properties.
	/// </summary>
	public void Create(LevelInfo[] lvls, LevelInfo[] singleLvls, GateInfo[] gts, DefaultFriend[] frnds, AlternateLevelGroup[] alts, Sprite dI, float v, ThemeMenuSettings[] themeMenuSettings, CharacterMenuSettings[] characterMenuSettings)
	{
		_levels = lvls;
		_singleLevels = singleLvls;
		_gates = gts;
		_defaultFriends = frnds;
		_alternateLevelGroups = alts;
		_defaultUserImage = dI;
		_version = v;
		_themeMenuSettings = themeMenuSettings;
		_characterMenuSettings = characterMenuSettings;
	}

	/// <summary>
	/// Asks the LevelInfo to open a level.
	/// </summary>
	/// <param name="m">The preferred LevelManager to load the level.</param>
	/// <param name="id">The id of level to load.</param>
	public void LoadLevel(LevelManager m, int id)
	{
		// organizedLevels is null until Load runs.
		if(!organizedLevels.ContainsKey(id))
		{
			Debug.LogWarning("Level id is does not exist!");
			return;
		}
		organizedLevels[id].Load(m);
	}

	/// <summary>
	/// Asks scores to save.
	/// </summary>
	public void Save()
	{
		scores.Save();
	}
	
	/// <summary>
	/// Sets up this object's variables and organizes the different dictionaries.
	/// </summary>
	public void Load(ObfuscatedFile file, bool firstRun)
	{
		// Must run first: it may overwrite entries in _levels, which the loops below then index
		// and key.
		LoadLevelGroup(file, firstRun);

		// Capacity hint only; single levels are not included.
		organizedLevels = new Dictionary<int, LevelInfo>(_levels.Length + _gates.Length*3);
		organizedGates = new Dictionary<int, GateInfo>(_gates.Length);
		// Built before the loops so each LevelInfo receives it.
		scores = new LevelScores(levelScoresName, version, levels, singleLevels);
		organizedThemeMenuSettings = new Dictionary<string, ThemeMenuSettings>(_themeMenuSettings.Length);
		organizedCharacterMenuSettings = new Dictionary<string, CharacterMenuSettings>(_characterMenuSettings.Length);

		for(int i=0; i<_themeMenuSettings.Length;i ++)
		{
			// Add throws on duplicates, so theme and character names must be unique.
			organizedThemeMenuSettings.Add(_themeMenuSettings[i].name, _themeMenuSettings[i]);
		}

		for(int i=0; i<_characterMenuSettings.Length;i ++)
		{
			organizedCharacterMenuSettings.Add(_characterMenuSettings[i].name, _characterMenuSettings[i]);
		}


		for(int i=0; i<_levels.Length; i++)
		{
			// i becomes the level's score key, so reordering _levels moves scores between levels.
			_levels[i].OnDirectoryLoaded(i, scores, organizedThemeMenuSettings, organizedCharacterMenuSettings);
			// levelId must be unique across main, single and gate levels; Add throws on
			// duplicates.
			organizedLevels.Add(_levels[i].levelId, _levels[i]);
		}
		for(int i=0; i<_singleLevels.Length; i++)
		{
			// Single levels get index -1 and are scored by singleLevelPrefix + levelId.
			_singleLevels[i].OnDirectoryLoaded(-1, scores, organizedThemeMenuSettings, organizedCharacterMenuSettings);
			organizedLevels.Add(_singleLevels[i].levelId, _singleLevels[i]);
		}
		
		for(int i=0; i<_gates.Length; i++)
		{
			_gates[i].OnDirectoryLoaded(organizedThemeMenuSettings, organizedCharacterMenuSettings);
			// Gate level numbers must be unique as well.
			organizedGates.Add(_gates[i].level, _gates[i]);
			organizedLevels.Add(_gates[i].level0.levelId, _gates[i].level0);
			organizedLevels.Add(_gates[i].level1.levelId, _gates[i].level1);
			organizedLevels.Add(_gates[i].level2.levelId, _gates[i].level2);
		}
	}

	/// <summary>
	/// Loads the level group from the save file or chooses a new one (and stores it).
	/// </summary>
	/// <param name="file">ObfuscatedFile that contains user's save information.</param>
	/// <param name="firstRun">If true the ObfusctedFile is new and must chosen a level group, otherise no.</param>
	protected void LoadLevelGroup(ObfuscatedFile file, bool firstRun)
	{
		// On a first run the default is null, forcing a random choice; an existing save without
		// the key stays Default.
		levelGroup = file.GetString(levelGroupKey, firstRun ? null : "Default");
		if(string.IsNullOrEmpty(levelGroup))
		{
			levelGroup = ChooseLevelGroup();
			// Stored so the same save keeps its group; the file itself is not written here.
			file.SetString(levelGroupKey, levelGroup);
		}
		if(levelGroup == "Default")
		{
			return;
		}
		int index = -1;
		for(int i=0; i<_alternateLevelGroups.Length; i++)
		{
			if(_alternateLevelGroups[i].name == levelGroup)
			{
				index = i;
				break;
			}
		}
		
		// An unknown stored name falls back to Default for this session without rewriting the
		// file.
		if(index == -1)
		{
			levelGroup = "Default";
			return;
		}
		
		AlternateLevelGroup group = _alternateLevelGroups[index];
		
		for(int i=0; i<group.levels.Length; i++)
		{
			// Replaces entries of _levels in place; a replaceIndex outside _levels throws.
			_levels[group.levels[i].replaceIndex] = group.levels[i].level;
		}
	}

	/// <summary>
	/// Randomly chooses an AlternateLevelGroup.
	/// </summary>
	protected string ChooseLevelGroup()
	{
		// The upper bound is exclusive, so results run 0 to Length. Default and each group are
		// equally likely, e.g. 1/3 each with two groups, and with no groups the result is always
		// Default.
		int chosen = Random.Range(0, _alternateLevelGroups.Length+1);
		if(chosen == 0)
		{
			return "Default";
		}
		chosen --;
		return _alternateLevelGroups[chosen].name;
	}
}
