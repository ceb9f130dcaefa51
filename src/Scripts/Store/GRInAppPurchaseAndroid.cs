/*
 * Bridges Google Play billing plugin events into the shared callback shape: OnRequestProducts
 * receives product details, and OnPurchase receives settings id, receipt JSON, signature and order
 * id, or four nulls on any failure. Initialize stores the item settings and subscribes six plugin
 * handlers, and UnInitialize removes the same six. RequestProductData queries inventory by Android
 * id, and that result also replays owned purchases. Non-consumables are reported as soon as they
 * are bought, while consumables are consumed a few frames later and reported only once consumption
 * succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

namespace Deprecated
{
	public class GRInAppPurchaseAndroid
	{
		public static Action<List<LoadedIAPData>> OnRequestProducts;
		public static Action<string, string, string, string> OnPurchase;
		public static Action<bool> OnRestoreTransactions;

		public const bool allowRestoreTransactions = false;

		protected const string keyPart3 = "YOUR_GOOGLE_PLAY_KEY_PART_3";
		protected const string keyPart5 = "YOUR_GOOGLE_PLAY_KEY_PART_5";
		protected const string keyPart6 = "YOUR_GOOGLE_PLAY_KEY_PART_6";
		protected const string keyPart1 = "YOUR_GOOGLE_PLAY_KEY_PART_1";
		protected const string keyPart2 = "YOUR_GOOGLE_PLAY_KEY_PART_2";
		protected const string keyPart4 = "YOUR_GOOGLE_PLAY_KEY_PART_4";

		protected const string nameRemoval = "(Adventure Beaks)";

		protected static IAPItemSettings[] _itemSettings;

		public static void Initialize(IAPItemSettings[] items)
		{
			_itemSettings = items;

			GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySuccessful;
			GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
			GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
			GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
			GoogleIABManager.consumePurchaseSucceededEvent += OnConsumeSucceeded;
			GoogleIABManager.consumePurchaseFailedEvent += OnConsumeFailed;

			// The key is the six parts joined in numeric order 1 to 6, not in the order they are
			// declared.
			GoogleIAB.init(keyPart1 + keyPart2 + keyPart3 + keyPart4 + keyPart5 + keyPart6);
		}

		public static void UnInitialize()
		{

			GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySuccessful;
			GoogleIABManager.queryInventoryFailedEvent -= OnQueryInventoryFailed;
			GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
			GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;
			GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumeSucceeded;
			GoogleIABManager.consumePurchaseFailedEvent -= OnConsumeFailed;
		}

		public static void RequestProductData()
		{
			// Needs Initialize first, since _itemSettings is null until then.
			string[] identifiers = new string[_itemSettings.Length];
			for(int i = 0; i < identifiers.Length; i++)
				identifiers[i] = _itemSettings[i].androidIdentifier;
			GoogleIAB.queryInventory(identifiers);
		}

		public static void PurchaseItem(IAPItem item)
		{
			// An empty product id goes through the failure handler, so the caller still gets a
			// null OnPurchase.
			if(string.IsNullOrEmpty(item.productIdentifier))
			{
				OnPurchaseFailed("store item not loaded", 0);
				return;
			}
			GoogleIAB.purchaseProduct(item.productIdentifier);
		}

		public static void RestoreCompletedTransactions()
		{
			if(OnRestoreTransactions != null)
				OnRestoreTransactions(true);
		}

		protected static void OnQueryInventorySuccessful(List<GooglePurchase> purchases, List<GoogleSkuInfo> products)
		{
			List<LoadedIAPData> retrievedItems = new List<LoadedIAPData>(products.Count);
			for(int i = 0; i < products.Count; i++)
			{
				GoogleSkuInfo p = products[i];
				LoadedIAPData data = new LoadedIAPData();

				data.productIdentifier = p.productId;
				// Removes the nameRemoval text from the store title.
				data.title = p.title.Replace(nameRemoval, string.Empty);
				// Price arrives in micro-units, so 1990000 micros becomes 1.99.
				data.price = ((float)p.priceAmountMicros / 1000000.0f).ToString();
				data.description = p.description;
				data.currencyCode = p.priceCurrencyCode;
				data.buyText = p.price;

				// A product with no matching settings entry keeps a null id and is left out of the
				// list.
				data.id = null;
				for(int j = 0; j < _itemSettings.Length; j++)
				{
					if(_itemSettings[j].androidIdentifier != data.productIdentifier)
						continue;
					data.id = _itemSettings[j].id;
					break;
				}
				if(!string.IsNullOrEmpty(data.id))
					retrievedItems.Add(data);
			}
			if(OnRequestProducts != null)
				OnRequestProducts(retrievedItems);

			// Owned purchases go through the normal success path after products are reported, so
			// unconsumed consumables get consumed and owned non-consumables are reported again.
			for(int i = 0; i < purchases.Count; i++)
				OnPurchaseSucceeded(purchases[i]);
		}

		protected static void OnQueryInventoryFailed(string error)
		{
			Debug.Log("Failed to retreive Android products: " + error);
			if(OnRequestProducts != null)
				OnRequestProducts(null);
		}

		protected static void OnPurchaseSucceeded(GooglePurchase purchase)
		{
			IAPItemSettings itemSettings = null;
			Debug.Log("Succeeded purchasing Android product: " + purchase.productId);

			for(int i = 0; i < _itemSettings.Length; i++)
			{
				if(_itemSettings[i].androidIdentifier != purchase.productId)
					continue;
				itemSettings = _itemSettings[i];
				break;
			}
			if(itemSettings == null)
			{
				Debug.Log("Failed to locate settings!");
				return;
			}

			// Non-consumables need no consume step and are reported straight away.
			if(!itemSettings.consumable)
			{
				if(OnPurchase != null)
					OnPurchase(itemSettings.id, purchase.originalJson, purchase.signature, purchase.orderId);
				return;
			}

			// Consumables are reported from OnConsumeSucceeded instead, so a failed consume gives
			// a null OnPurchase rather than a grant.
			CoroutineHelper.ExecuteCoroutine(DelayedConsumeProduct(purchase.productId));
		}

		/// <summary>
		/// The int argument is ignored; every failure is reported as four nulls.
		/// </summary>
		protected static void OnPurchaseFailed(string error, int id)
		{
			Debug.Log("Failed to purchase Android product: " + error);
			if(OnPurchase != null)
				OnPurchase(null, null, null, null);
		}

		protected static void OnConsumeSucceeded(GooglePurchase purchase)
		{
			IAPItemSettings itemSettings = null;
			for(int i = 0; i < _itemSettings.Length; i++)
			{
				if(_itemSettings[i].androidIdentifier != purchase.productId)
					continue;
				itemSettings = _itemSettings[i];
				break;
			}
			if(itemSettings == null)
			{
				Debug.Log("Failed to locate settings!");
				return;
			}

			if(OnPurchase != null)
				OnPurchase(itemSettings.id, purchase.originalJson, purchase.signature, purchase.orderId);
		}

		protected static IEnumerator DelayedConsumeProduct(string productId)
		{
			// Waits 15 frames before asking the plugin to consume, instead of consuming inside the
			// purchase event.
			for(int i = 0; i < 15; i++)
				yield return null;
			GoogleIAB.consumeProduct(productId);
		}

		protected static void OnConsumeFailed(string error)
		{
			Debug.Log("Failed to consume Android product: " + error);
			if(OnPurchase != null)
				OnPurchase(null, null, null, null);
		}
	}
}
