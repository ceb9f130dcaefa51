/*
 * Holds the Amazon response status, fulfillment result and product type strings plus the callback
 * fields shared with the other platform store classes. Initialize, UnInitialize,
 * RequestProductData and PurchaseItem have empty bodies, so they make no store call and raise no
 * callback. allowRestoreTransactions is false.
 */
using System;
using System.Collections.Generic;

namespace Deprecated
{
	public class GRInAppPurchaseAmazon
	{
		public static Action<List<LoadedIAPData>> OnRequestProducts;
		public static Action<string, string, string, string> OnPurchase;
		public static Action<bool> OnRestoreTransactions;

		public const string successfulResponseStatus = "SUCCESSFUL";
		public const string notSupportedResponseStatus = "NOT_SUPPORTED";
		public const string failedResponseStatus = "FAILED";
		public const string alreadyPurchasedResponseStatus = "ALREADY_PURCHASED";

		public const string fulfilledFulfillmentResult = "FULFILLED";
		public const string unavailableFulFillmentResult = "UNAVAILABLE";

		public const string consumableProductType = "CONSUMABLE";
		public const string entitledProductType = "ENTITLED";
		public const string subscriptionProductType = "SUBSCRIPTION";

		public const bool allowRestoreTransactions = false;

		protected static IAPItemSettings[] _itemSettings;

		public static void Initialize(IAPItemSettings[] items)
		{
		}

		public static void UnInitialize()
		{
		}

		public static void RequestProductData()
		{

		}

		public static void PurchaseItem(IAPItem item)
		{
		}

		public static void RestoreCompletedTransactions()
		{
			// Reports success at once to any subscriber, with no store call behind it.
			if(OnRestoreTransactions != null)
				OnRestoreTransactions(true);
		}
	}
}
