/*
 * Named sets of levels whose entries overwrite main level slots at replaceIndex.
 */
using UnityEngine;

[System.Serializable]
public class AlternateLevelGroup{
	public string name;
	public AlternateLevel[] levels;
}
[System.Serializable]
public class AlternateLevel{
	public int replaceIndex;
	public LevelInfo level;
}
