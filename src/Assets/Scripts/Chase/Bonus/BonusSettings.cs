/*
 * Holds the weighted bonus item collections, display name and draw colour for one bonus asset,
 * loaded from Resources under the Bonus folder. GetData asks each collection for one item
 * description, in array order.
 */
using UnityEngine;

/// BonusSettings stores references to the items that will be generated and
/// selected from for the bullet.
public class BonusSettings : ScriptableObject {
	public const string bonusDirectory = "Bonus/";
	
	public BonusItemCollection[] items;
	public string displayName;
	public Color drawColor;
	
	// loading functions
	static public BonusSettings LoadSettings (string n) { return Resources.Load(bonusDirectory + n) as BonusSettings; }
	/// <summary>
	/// Slot 0 is null and the loaded assets follow, so three assets give a four-entry list.
	/// </summary>
	static public BonusSettings[] LoadSettingsList () {
		BonusSettings[] settings = Resources.LoadAll<BonusSettings>(bonusDirectory);
		BonusSettings[] settingsList = new BonusSettings[settings.Length + 1];
		
		settingsList[0] = null;
		for (int i = 1; i < settingsList.Length; i++) {
			settingsList[i] = settings[i-1];
		}
		
		return settingsList;
	}
	
	public BonusItemData[] GetData (LevelManager m) {
		BonusItemData[] data = new BonusItemData[items.Length];
		
		for (int i = 0; i < items.Length; i++) {
			data[i] = items[i].GetData(m);
		}
		
		return data;
	}
}
