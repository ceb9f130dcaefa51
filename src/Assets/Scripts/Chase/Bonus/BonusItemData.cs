using UnityEngine;

/// BonusItemData describes a generated bonus item. It keeps a reference to
/// the BonusItem that generated it so that when it is selected, the item
/// can interpret how to give the reward.
public class BonusItemData {
	public string itemName;
	public int count;
	/// <summary>
	/// Only meaningful for items that target a single goal, such as BonusPoints.
	/// </summary>
	public int index;
	protected BonusItem _item;
	
	public BonusItemData (BonusItem i) { _item = i; }
	
	public void Select (LevelManager m, Vector3 pos) { _item.Select(m, this, pos); }
}
