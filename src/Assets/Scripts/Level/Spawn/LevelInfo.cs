using UnityEngine;
using System.IO;
using System.Collections.Generic;

[System.Serializable]
/// <summary>
/// Container that references a particular level by name and id. Must be inside an array found in a LevelsDirectory object.
/// </summary>
public class LevelInfo
{
	public const string backgroundTexturesDirectory = "Backgrounds/"; //the path of level backgrounds and parallax backgrounds


	/// <summary>
	/// Name of the level and the name of the TextAsset path. Path will be LevelFilesPath + LevelInfo.name.
	/// </summary>
	public string name;
	/// <summary>
	/// Percent score needed to get 3 stars.
	/// </summary>
	public float threeStarPercent;
	/// <summary>
	/// Percent score needed to get 2 stars.
	/// </summary>
	public float twoStarPercent;
	/// <summary>
	/// The goal images default displayed in the level selection menu.
	/// </summary>
	public GoalImage[] goalImages;
	/// <summary>
	/// This id should be unique.
	/// </summary>
	public int levelId;

	[SerializeField]
	[HideInInspector]
	/// <summary>
	/// The build version of this TextAsset.
	/// </summary>
	protected int _buildVersion;
	
	/// <summary>
	/// The id of the default friend gotten 1 star. -1 means default user image otherwise LevelDiretory.defaultFriends[_oneStarFriendId]
	/// </summary>
	[SerializeField]
	[HideInInspector]
	protected int _oneStarFriendId;
	
	/// <summary>
	/// The id of the default friend gotten 2 stars. -1 means default user image, otherwise LevelDiretory.defaultFriends[_twoStarFriendId]
	/// </summary>
	[SerializeField]
	[HideInInspector]
	protected int _twoStarFriendId;
	
	/// <summary>
	/// The id of the default friend gotten 3 stars. -2 means default user image, otherwise LevelDiretory.defaultFriends[_threeStarFriendId]
	/// </summary>
	[SerializeField]
	[HideInInspector]
	protected int _threeStarFriendId;
	
	/// <summary>
	/// The name of container to map selection to.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	protected string _themeMenuSettingsName;
	
	/// <summary>
	/// The name of container to map selection to.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	protected string _characterMenuSettingsName;

	protected Dictionary<string, ThemeMenuSettings> _themeMenuSettings;
	protected Dictionary<string, CharacterMenuSettings> _characterMenuSettings;
	protected LevelScores _scores;

	public LevelInfo(string n, int id, int version, float threeStar, float twoStar, ZombieGoal[] z, LevelGoal[] l, 
	                 DefaultFriend f0, DefaultFriend f1, DefaultFriend f2, string themeMenuSettingsName, string characterMenuSettingsName)
	{
		name = n;
		levelId = id;
		_buildVersion = version;

		threeStarPercent = threeStar;
		twoStarPercent = twoStar;
		// ZombieGoal images come first, then LevelGoal images; every entry needs
		// settings.largeSprite.
		goalImages = new GoalImage[z.Length + l.Length];
		for(int i=0; i<z.Length; i++)
		{
			goalImages[i] = new GoalImage(z[i].settings.largeSprite.name);
		}
		for(int i=0; i<l.Length; i++)
		{
			goalImages[z.Length + i] = new GoalImage(l[i].settings.largeSprite.name);
		}
		// A null friend stores -1 for one and two stars and -2 for three stars.
		_oneStarFriendId = f0 != null?f0.id:-1;
		_twoStarFriendId = f1 != null?f1.id:-1;
		_threeStarFriendId = f2 != null?f2.id:-2;
		_themeMenuSettingsName = themeMenuSettingsName;
		_characterMenuSettingsName = characterMenuSettingsName;
	}

	/// <summary>
	/// The index where the level was parsed.
	/// </summary>
	public int index {
		get; protected set;
	}

	/// <summary>
	/// The data provided by the LevelUpdater about this level. Will be null if no data was pulled.
	/// </summary>
	public LevelUpdateData updateData
	{
		get
		{
			// Looked up on every access; nothing is cached here.
			return LevelUpdater.GetLevelData(levelId);
		}
	}

	/// <summary>
	/// The associated LevelScore version of this info. Takes the newer of the update data and the build version.
	/// </summary>
	public int version
	{
		get{
			if(updateData != null)
			{
				// An older update never lowers the version: build 3 with update 2 gives 3.
				return Mathf.Max(updateData.version, _buildVersion);
			}
			return _buildVersion;
		}
	}

	/// <summary>
	/// The score of the level.
	/// </summary>
	public float score
	{
		get
		{
			if(_scores == null)
			{
				// Until OnDirectoryLoaded supplies scores, reads give 0 and writes are ignored.
				return 0;
			}
			return _scores[this];
		}
		set
		{
			if(_scores == null)
			{
				return;
			}
			_scores[this] = value;
		}
	}

	/// <summary>
	/// Total stars recevied on this level.
	/// </summary>
	public int stars
	{
		get {return GetStars(score);}
	}
	/// <summary>
	/// True if finished, false otherwise.
	/// </summary>
	public bool finished
	{
		// Same threshold as one star in GetStars.
		get {return score >= 1;}
	}

	/// <summary>
	/// Container to get properties from based off selected theme.
	/// </summary>
	public ThemeMenuSettings themeMenuSettings
	{
		get
		{
			// Prefers the settings for the currently appropriate theme name, falling back to the
			// level's own. Needs OnDirectoryLoaded first, and throws KeyNotFoundException if
			// neither key exists.
			string name = ThemeSettings.GetAppropriateThemeName(_themeMenuSettingsName);
			
			if(_themeMenuSettings.ContainsKey(name))
			{
				return _themeMenuSettings[name];
			}
			return _themeMenuSettings[_themeMenuSettingsName];
		}
	}

	/// <summary>
	/// Container to get properties from based off selected character.
	/// </summary>
	public CharacterMenuSettings characterMenuSettings
	{
		get
		{
			string name = Character.GetAppropriateCharacterName(_characterMenuSettingsName);

			if(_characterMenuSettings.ContainsKey(name))
			{
				return _characterMenuSettings[name];
			}
			return _characterMenuSettings[_characterMenuSettingsName];
		}
	}

	/// <summary>
	/// Background texture to display with the level on selection.
	/// </summary>
	public Texture2D backgroundTexture
	{
		get{return Resources.Load(backgroundTexturesDirectory + themeMenuSettings.backgroundName) as Texture2D;}
	}
	/// <summary>
	/// Parallax background texture to display with the level on selection.
	/// </summary>
	public Texture2D parallaxTexture
	{
		get{return Resources.Load(backgroundTexturesDirectory + themeMenuSettings.backgroundParallaxName) as Texture2D;}
	}
	
	/// <summary>
	/// Weapon to use when displaying player's weapon on the level select
	/// </summary>
	public Sprite weaponSprite
	{
		get {return characterMenuSettings.weaponSprite;}
	}
	
	/// <summary>
	/// Called when referenced within a LevelsDirectory. Sets this object's variables.
	/// </summary>
	public void OnDirectoryLoaded(int ind, LevelScores s, Dictionary<string, ThemeMenuSettings> themeMenuSettings, Dictionary<string, CharacterMenuSettings> characterMenuSettings)
	{
		// Position in LevelsDirectory._levels, or -1 for single and gate levels; LevelScores uses
		// it to pick the score key.
		index = ind;
		_scores = s;
		_themeMenuSettings = themeMenuSettings;
		_characterMenuSettings = characterMenuSettings;
	}

	/// <summary>
	/// Loads level into the LevelManager. Also factors in level updates if they are present.
	/// </summary>
	public void Load(LevelManager m)
	{
		TextAsset asset = Resources.Load("LevelData/" + name) as TextAsset;
		byte[] data = asset.bytes;

		SaveableObject[] spawned = null;

		LevelData levelData;

		// Stream layout: LevelData, a byte count of construct names, a UInt16 instance count, then
		// per instance a construct index byte, a payload length byte and the payload. This allows
		// at most 255 constructs and 65535 instances.
		using ( BinaryReader reader = new BinaryReader( new MemoryStream( data ) ) )
		{
			levelData = new LevelData ( reader );

			// Only sets difficultyModifier and reads nothing, so the stream position is unchanged.
			UpdateLevelData(levelData);

			SaveableObject[] constructs = new SaveableObject[reader.ReadByte()];
			
			for(int i=0; i<constructs.Length; i++)
			{
				// Each name must be a prefab under Constructs/ with a SaveableObject component.
				constructs[i] = (Resources.Load("Constructs/" + reader.ReadString()) as GameObject).GetComponent<SaveableObject>();
			}

			//use custom theme
			if(levelData.themeSettings)
			{
				// Every Wall construct is swapped for the theme's wall prefab before instancing,
				// so all walls in the file use the theme.
				for(int i=0; i<constructs.Length; i++)
				{
					if(constructs[i] as Wall)
					{
						constructs[i] = levelData.themeSettings.wallPrefab;
					}
				}
			}
			
			spawned = new SaveableObject[reader.ReadUInt16()];

			for(int i=0; i<spawned.Length; i++)
			{
				// This byte shadows the index property; the Initialize call below sits outside the
				// block and gets the property.
				byte index = reader.ReadByte();
				// Payload length, so at most 255 bytes per instance.
				byte bytes = reader.ReadByte();

				SaveableObject instance = Object.Instantiate(constructs[index]) as SaveableObject;
				instance.DeserializeData(reader, bytes);

				PassthroughPlatform instancedPlatform = instance as PassthroughPlatform;
				if(instancedPlatform != null)
				{
					// Smoothed against the grid read in LevelData.
					instancedPlatform.Smooth(levelData.grid);
				}

				spawned[i] = instance;
			}

			// OnDeserialized runs only after every instance exists, so objects can resolve
			// references to others in spawned.
			for(int i=0; i<spawned.Length; i++)
			{
				spawned[i].OnDeserialized(spawned);
			}

			// OnPlay starts only after all deserialization is done.
			for(int i=0; i<spawned.Length; i++)
			{
				spawned[i].OnPlay();
			}
		}

		m.Initialize(name, version, index, levelId, levelData, spawned, 0, false);

	}

	/// <summary>
	/// Gets the score associated with a particular default friend header.
	/// </summary>
	/// <returns>Returns 0 if not applicable or a float of at least 1.</returns>
	/// <param name="friend">Default friend to ask for score.</param>
	public float GetFriendScore(DefaultFriend friend)
	{
		// Thresholds below 1 count as unset: three stars becomes 1.25 and two stars the midpoint
		// 1.125.
		float threeStar = threeStarPercent<1?1.25f:threeStarPercent;
		float twoStar = twoStarPercent<1?Mathf.Lerp(1f, threeStar, .5f):twoStarPercent;

		// Checked in one, two, three star order, so a friend matching several ids gets the lowest
		// score.
		if(_oneStarFriendId == friend.id)
		{
			return 1f;
		}
		if(_twoStarFriendId == friend.id)
		{
			return twoStar;
		}
		if(_threeStarFriendId == friend.id)
		{
			return threeStar;
		}
		return 0;
	}

	/// <summary>
	/// Gets the amount of star level received based off score.
	/// </summary>
	/// <returns>Number of stars recieved.</returns>
	/// <param name="s">Score to test star amounts with.</param>
	public int GetStars(float s)
	{
		float threeStar = threeStarPercent<1?1.25f:threeStarPercent;
		float twoStar = twoStarPercent<1?Mathf.Lerp(1f, threeStar, .5f):twoStarPercent;

		// With the defaults, 1.2 gives 2 stars, 1.1 gives 1 and 0.9 gives 0.
		if(s >= threeStar)
		{
			return 3;
		}
		if(s >= twoStar)
		{
			return 2;
		}
		if(s >= 1f)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Updates LevelData based off LevelUpdater.
	/// </summary>
	protected void UpdateLevelData(LevelData d)
	{
		LevelUpdateData update = updateData;
		
		if(update == null)
		{
			return;
		}
		
		// Only updates newer than the build apply; an equal version keeps the data as read.
		if(update.version <= _buildVersion)
		{
			return;
		}
		
		d.spawnManager.difficultyModifier = update.difficultyModifier;
	}
}
