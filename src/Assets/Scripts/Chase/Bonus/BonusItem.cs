using UnityEngine;

/// BonusItem is a base class for bonus items.
public abstract class BonusItem : ScriptableObject {
	/// <summary>
	/// GetData builds the offer, and Select applies the reward using that same data.
	/// </summary>
	public abstract BonusItemData GetData (LevelManager m);
	
	public abstract void Select (LevelManager m, BonusItemData d, Vector3 pos);
}
