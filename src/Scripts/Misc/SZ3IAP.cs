/*
 * Connects the gold and loot crate store items to GRInAppPurchase: Initialize subscribes to its
 * product and purchase events, starts it, then looks up five gold items by id and the loot crate.
 * A completed purchase gives the item's amount of gold, and for paid items also sends an analytics
 * purchase event with the receipt data and shows an Android alert. Every product or purchase
 * callback, even a failed one, raises onRefresh so listeners can redraw.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Deprecated
{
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
			// Setting the flag before subscribing means repeated calls never add the handlers
			// twice.
			if(initialized)
				return;
			initialized = true;

			GRInAppPurchase.OnProductsRequested += OnProductsRequested;
			GRInAppPurchase.OnItemPurchased += OnItemPurchased;

			GRInAppPurchase.Initialize();

			// Ids are built as GOLD_0 through GOLD_4, and each must already be in
			// GRInAppPurchase.items or the lookup throws.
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

		protected static void OnItemPurchased(StoreItem item, string receipt, string signature, string transactionID)
		{
			if(item != null)
			{
				_TEMP_Progress.progress.gold.Give(item.amount);

				IAPItem iapItem = item as IAPItem;
				if(iapItem != null)
				{
					string purchaseTitle = Language.Get("PURCHASE_COMPLETE");
					string purchaseDesc = Language.Get("GOLD_ADDED");
					string finishButton = Language.Get("CONTINUE");

					// The item's price string is parsed as a decimal, and iapPath is whatever a
					// caller set before the purchase.
					SZ3Analytics.PurchaseEvent(item.amount, iapItem.productIdentifier, decimal.Parse(iapItem.price), iapItem.currencyCode,
						receipt, signature, transactionID, iapPath);

					EtceteraAndroid.showAlert(purchaseTitle, purchaseDesc, finishButton);
				}
			}
			if(onRefresh != null)
				onRefresh();
		}
	}
}
