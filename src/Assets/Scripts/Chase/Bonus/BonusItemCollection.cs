using UnityEngine;

[System.Serializable]
public class BonusItemCollection {
	public BonusItem item;
	public BonusItem finalItemReplacement;
	public float weight;
	
	/// <summary>
	/// Falls back to item, so item must always be assigned.
	/// </summary>
	public BonusItemData GetData (LevelManager m) {
		// use the replacement item once no shots remain
		if (m.shotsRemaining <= 0 && finalItemReplacement != null) { return finalItemReplacement.GetData(m); }
		return item.GetData(m);
	}
}
