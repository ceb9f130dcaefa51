using UnityEngine;

/// BonusShots is an item for getting more shots, probably too obvious.
public class BonusShots : BonusItem {
	public int shotCount;
	
	public override BonusItemData GetData (LevelManager m) {
		return new BonusItemData(this) { itemName = "More shots", count = shotCount };
	}
	
	/// <summary>
	/// Grants the count captured when the offer was built, not the current shotCount.
	/// </summary>
	public override void Select (LevelManager m, BonusItemData d, Vector3 pos) {
		m.AddShots(d.count);
	}
}
