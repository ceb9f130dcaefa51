using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// LevelsDirectory keys gates by level, so the level number must be unique across gates; all three
/// LevelInfos must be non-null.
/// </summary>
[System.Serializable]
/// <summary>
/// A gate is a set of LevelInfos. A LevelInfo can be accessed at _level0, _level1, and _level2.
/// </summary>
public class GateInfo
{
	[SerializeField]
	[HideInInspector]
	/// <summary>
	/// The level number of the gate.
	/// </summary>
	protected int _level;
	[SerializeField]
	[HideInInspector]
	/// <summary>
	/// The first LevelInfo to access at the gate.
	/// </summary>
	protected LevelInfo _level0;
	[SerializeField]
	[HideInInspector]
	/// <summary>
	/// The second LevelInfo to access at the gate.
	/// </summary>
	protected LevelInfo _level1;
	[SerializeField]
	[HideInInspector]
	/// <summary>
	/// The third LevelInfo to access at the gate.
	/// </summary>
	protected LevelInfo _level2;

	/// <summary>
	/// A quick method to store all variables.
	/// </summary>
	public GateInfo(int l, LevelInfo l0, LevelInfo l1, LevelInfo l2)
	{
		_level = l;
		_level0 = l0;
		_level1 = l1;
		_level2 = l2;
	}

	/// <summary>
	/// The level number of the gate.
	/// </summary>
	public int level
	{
		get {return _level;}
	}

	/// <summary>
	/// First LevelInfo of the gate.
	/// </summary>
	public LevelInfo level0
	{
		get {return _level0;}
	}
	/// <summary>
	/// Second LevelInfo of the gate.
	/// </summary>
	public LevelInfo level1
	{
		get {return _level1;}
	}
	/// <summary>
	/// Third LevelInfo of the gate.
	/// </summary>
	public LevelInfo level2
	{
		get {return _level2;}
	}

	/// <summary>
	/// Called when a LevelsDirectory is loaded with preference themes and characters.
	/// </summary>
	public void OnDirectoryLoaded(Dictionary<string, ThemeMenuSettings> themeMenuSettings, Dictionary<string, CharacterMenuSettings> characterMenuSettings)
	{
		// Gate levels get index -1 and no LevelScores, so after this call their score reads 0 and
		// score writes are ignored.
		_level0.OnDirectoryLoaded(-1, null, themeMenuSettings, characterMenuSettings);
		_level1.OnDirectoryLoaded(-1, null, themeMenuSettings, characterMenuSettings);
		_level2.OnDirectoryLoaded(-1, null, themeMenuSettings, characterMenuSettings);
	}
}
