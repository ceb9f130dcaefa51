/*
 * Abstract player record kept in the SZ3Friends list. It exposes identity, image, a per-level
 * score through the LevelInfo indexer, highest level and stars.
 */
using UnityEngine;

public abstract class SZ3UserInfo
{
	public abstract string id { get; }
	
	public abstract string firstName { get; }
	public abstract string lastName { get; }
	
	public abstract bool initialized { get; }
	public abstract Sprite image { get; }
	
	public abstract string fullName { get; }
	
	/// <summary>
	/// Does nothing by default; SZ3Friends calls it on each entry when scores refresh.
	/// </summary>
	public virtual void RefreshScores()
	{
	}
	
	public abstract float this[LevelInfo l] { get; }
	
	public abstract int highestLevel { get; }
	public abstract int stars { get; }
}
