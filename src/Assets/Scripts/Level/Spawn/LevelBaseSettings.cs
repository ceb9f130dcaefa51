using UnityEngine;

/// <summary>
/// Used to control the map generation process and level size. Doesn't effect difficulty.
/// </summary>
public class LevelBaseSettings : ScriptableObject
{
	public const string levelSettingsDirectory = "SpawnSettings/"; //directory containing LevelRatioSettings

	/// <summary>
	/// How many areas in the map.
	/// </summary>
	public int areas; //the amount of in-game levels
	/// <summary>
	/// How many horizontal tiles per segment.
	/// </summary>
	public int segmentWidth = 11; //the width of a single segment.

	/// <summary>
	/// Loads LevelBaseSettings at path.
	/// </summary>
	public static LevelBaseSettings LoadSettings(string n)
	{
		// Returns null if nothing is at SpawnSettings/n or the asset is another type.
		return Resources.Load(levelSettingsDirectory + n) as LevelBaseSettings;
	}

	/// <summary>
	/// Number of horizontal tiles in map.
	/// </summary>
	public int width
	{
		// With areas 10: segments 12, width 12 * 11 = 132 tiles.
		get{return segments * segmentWidth;}
	}
	/// <summary>
	/// Size of map in physical pixels.
	/// </summary>
	public int physicalWidth
	{
		// Tiles times scale 2, e.g. 132 tiles gives 264.
		get{return width * scale;}
	}

	/// <summary>
	/// Number of horizontal tiles in the play area.
	/// </summary>
	public int playAreaWidth
	{
		// 3 segments * 11 = 33 tiles, independent of areas.
		get{return segmentsPerScreen * segmentWidth;}
	}
	/// <summary>
	/// Size of play area in physical pixels.
	/// </summary>
	public int physicalPlayAreaWidth
	{
		// 33 * 2 = 66 with the defaults.
		get{return playAreaWidth * scale;}
	}
	/// <summary>
	/// Aspect ratio of play area (width / height)
	/// </summary>
	public float playAreaAspect
	{
		// 33 / 20 = 1.65 with the default segment width.
		get {return (float)playAreaWidth / (float)playAreaHeight; }
	}

	/// <summary>
	/// How many segments to build the map from.
	/// </summary>
	public int segments
	{
		// Adds segmentsPerScreen-1 (2) segments beyond the area count: areas 10 gives 12.
		get {return areas + (segmentsPerScreen-1);}
	}

	/// <summary>
	/// How far the level bounds should move after each spawn.
	/// </summary>
	public int moveDistance
	{
		// Same value as physicalSegmentWidth: one segment, 11 * 2 = 22 with the defaults.
		get{return segmentWidth * scale;}
	}

	// Height stuff
	/// <summary>
	/// Height of playing area in default units.
	/// </summary>
	public int playAreaHeight
	{
		get{return LevelSpawnConstants.playAreaHeight;}
	}
	/// <summary>
	/// Height of playing area in physical pixels.
	/// </summary>
	public int physicalPlayAreaHeight
	{
		get{return LevelSpawnConstants.physicalPlayAreaHeight;}
	}
	/// <summary>
	/// Size of tiles in physical pixels.
	/// </summary>
	public int scale
	{
		get{return LevelSpawnConstants.scale;}
	}

	/// <summary>
	/// Height of single segment in default units.
	/// </summary>
	public int height
	{
		get{return LevelSpawnConstants.height;}
	}
	/// <summary>
	/// Height of single segment in physical pixels.
	/// </summary>
	public int physicalHeight
	{
		get{return LevelSpawnConstants.physicalHeight;}
	}

	/// <summary>
	/// Amount of segments that will fit on screen.
	/// </summary>
	public int segmentsPerScreen
	{
		get{return LevelSpawnConstants.segmentsPerScreen;}
	}

	/// <summary>
	/// Size in physical units of a single segment.
	/// </summary>
	public int physicalSegmentWidth
	{
		get{return segmentWidth * scale;}
	}
}
