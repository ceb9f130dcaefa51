/*
 * Connects the gold and loot crate items to GRInAppPurchase: Initialize subscribes to its load and
 * purchase events before starting it, then looks up GOLD_0 to GOLD_4 and LOOT_CRATE, which must
 * exist in the settings. A completed purchase gives the item's amount of gold and, for paid items,
 * shows an Android alert; both handlers, even on failure, raise onRefresh.
 */
using System;
using UnityEngine;

public class SZ3IAP
{
	public const string goldIdBase = "GOLD_";
	public const int goldCount = 5;
	public const string lootCrateId = "LOOT_CRATE";

	public static string iapPath;
	public static int iapAmount;

	public static StoreItem[] gold { get; protected set; }
	public static StoreItem lootCrate { get; protected set; }

	public static bool initialized { get; protected set; }

	public static event Action onRefresh;

	public static void Initialize()
	{
		if(initialized)
			return;
		initialized = true;

		GRInAppPurchase.onItemsLoaded += OnProductsRequested;
		GRInAppPurchase.onItemPurchased += OnItemPurchased;

		GRInAppPurchase.Initialize();

		gold = new StoreItem[goldCount];
		for(int i = 0; i < gold.Length; i++)
			gold[i] = GRInAppPurchase.items[goldIdBase + i];
		lootCrate = GRInAppPurchase.items[lootCrateId];
	}

	protected static void OnProductsRequested(bool success)
	{
		if(onRefresh != null)
			onRefresh();
	}

	protected static void OnItemPurchased(StoreItem item)
	{
		if(item != null)
		{
			// Freebies land here too and give gold; a null item means the purchase or claim
			// failed.
			_TEMP_Progress.progress.gold.Give(item.amount);

			IAPItem iapItem = item as IAPItem;
			if(iapItem != null)
			{
				string purchaseTitle = Language.Get("PURCHASE_COMPLETE");
				string purchaseDesc = Language.Get("GOLD_ADDED");
				string finishButton = Language.Get("CONTINUE");

				EtceteraAndroid.showAlert(purchaseTitle, purchaseDesc, finishButton);
			}
		}
		if(onRefresh != null)
			onRefresh();
	}
}
