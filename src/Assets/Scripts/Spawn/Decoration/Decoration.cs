using UnityEngine;

/// <summary>
/// A theme's decoration, laid over the level's grid when the level starts.
/// </summary>
public abstract class Decoration : ScriptableObject
{
	public bool shouldCreate = true;

	public abstract void CreateData(LevelManager manager);

	public abstract void Clear();
}
