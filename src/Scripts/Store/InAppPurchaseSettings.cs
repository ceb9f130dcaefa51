/*
 * ScriptableObject holding the paid item and freebie lists, loaded from Resources at
 * IAP/IAPSettings; Load logs a warning and returns null when the asset is missing.
 */
using UnityEngine;

public class InAppPurchaseSettings : ScriptableObject
{
	public const string path = "IAP/IAPSettings";
	public IAPItemSettings[] items;
	public FreebieItemSettings[] freebies;

	public static InAppPurchaseSettings Load()
	{
		InAppPurchaseSettings rSettings = Resources.Load(path) as InAppPurchaseSettings;
		if(rSettings == null)
			Debug.LogWarning("No iap settings scriptable object!");
		return rSettings;
	}
}
