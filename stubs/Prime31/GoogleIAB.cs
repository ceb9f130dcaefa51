// Stands in for Prime31 Google In-App Billing (Prime31.GoogleIAB, GoogleIABManager): a billing stand-in. The inventory query
// answers the asked products without prices; every purchase fails as unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#pragma warning disable CS0067 // the events a paying store would raise
namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
		public string originalJson;
		public string signature;
		public string orderId;
	}

	public class GoogleSkuInfo
	{
		public string productId;
		public string title;
		public string price;
		public string description;
		public string priceCurrencyCode;
		public long priceAmountMicros;
	}

	public class GoogleIABManager
	{
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void Inventory(string[] skus)
		{
			// Raised before queryInventory returns; the real plugin raises its events later, from
			// a native callback.
			if(queryInventorySucceededEvent != null)
				queryInventorySucceededEvent(new List<GooglePurchase>(), skus.Select(s => new GoogleSkuInfo { productId = s, title = s, price = string.Empty, description = string.Empty, priceCurrencyCode = string.Empty }).ToList());
		}

		internal static void PurchaseFailed(string sku)
		{
			if(purchaseFailedEvent != null)
				purchaseFailedEvent("Purchase of " + sku + " not paid", 6);
		}

		internal static void ConsumeFailed(string sku)
		{
			if(consumePurchaseFailedEvent != null)
				consumePurchaseFailedEvent("No purchase of " + sku + " to consume");
		}
	}

	public class GoogleIAB
	{
		public static void init(string publicKey)
		{
			Debug.Log("Google billing: started");
		}

		public static void queryInventory(string[] skus)
		{
			GoogleIABManager.Inventory(skus);
		}

		public static void purchaseProduct(string sku)
		{
			GoogleIABManager.PurchaseFailed(sku);
		}

		/// <summary>
		/// Always fails here; the real plugin consumes an owned purchase.
		/// </summary>
		public static void consumeProduct(string sku)
		{
			GoogleIABManager.ConsumeFailed(sku);
		}
	}
}
