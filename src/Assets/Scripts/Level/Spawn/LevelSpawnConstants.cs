using UnityEngine;

/// <summary>
/// Constant values that are factored into level generation.
/// </summary>
public class LevelSpawnConstants
{
	/// <summary>
	/// Height of the play screen in default units.
	/// </summary>
	public const int playAreaHeight = 20; //the height of the playing area in default units.
	/// <summary>
	/// How big tiles are on screen. 2 would mean that tiles are twice the physical size on screen.
	/// </summary>
	public const int scale = 2; //tiles are twice the physical size
	/// <summary>
	/// How many segments fit on screen at any one time.
	/// </summary>
	public const int segmentsPerScreen = 3; //how many segments fit on one screen
	/// <summary>
	/// What the play area is in physical size.
	/// </summary>
	public const int physicalPlayAreaHeight = playAreaHeight*scale; //the height of the playing area in pixels.
	/// <summary>
	/// The height of an area in default units.
	/// </summary>
	public const int height = playAreaHeight; //the height of a single area.
	/// <summary>
	/// The height of an area in physical size.
	/// </summary>
	public const int physicalHeight = physicalPlayAreaHeight;
}
