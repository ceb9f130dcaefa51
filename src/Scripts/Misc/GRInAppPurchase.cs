/*
 * Initialize builds one IAPItem per configured item, keyed by product id and sharing one file. It
 * then subscribes to the Android billing events and asks for product data. Results come back
 * through OnRequestProducts and OnPurchase, which complete a known item and pass the receipt on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Deprecated
{
	// The old store front: the items of the IAP settings, sold through the Google Play backend, whose callbacks it passes on.
	public class GRInAppPurchase
	{
		public static Dictionary<string, StoreItem> items { get; protected set; }

		public static event Action<bool> OnProductsRequested;
		public static event Action<StoreItem, string, string, string> OnItemPurchased;

		public static void Initialize()
		{
			// A non-null items means Initialize already ran, so the billing events are not
			// subscribed twice.
			if(items != null)
				return;

			InAppPurchaseSettings settings = InAppPurchaseSettings.Load();
			ObfuscatedFile file = new ObfuscatedFile(global::GRInAppPurchase.iapFileName);
			items = new Dictionary<string, StoreItem>(settings.items.Length);
			// Dictionary.Add throws on a duplicate key, so every id in the settings must be
			// unique.
			for(int i = 0; i < settings.items.Length; i++)
				items.Add(settings.items[i].id, new IAPItem(file, settings.items[i]));

			GRInAppPurchaseAndroid.OnRequestProducts += OnRequestProducts;
			GRInAppPurchaseAndroid.OnPurchase += OnPurchase;
			GRInAppPurchaseAndroid.Initialize(settings.items);
			GRInAppPurchaseAndroid.RequestProductData();
		}

		protected static void OnRequestProducts(List<LoadedIAPData> products)
		{
			// Only success or failure is passed on, and a null list counts as failure.
			if(OnProductsRequested != null)
				OnProductsRequested(products != null);
		}

		protected static void OnPurchase(string id, string receipt, string signature, string orderId)
		{
			// A null or unknown id still raises OnItemPurchased, with a null item, so listeners
			// get the receipt and order id.
			StoreItem item = id != null && items.ContainsKey(id) ? items[id] : null;
			if(item != null)
				item.PurchaseComplete();

			if(OnItemPurchased != null)
				OnItemPurchased(item, receipt, signature, orderId);
		}
	}
}
