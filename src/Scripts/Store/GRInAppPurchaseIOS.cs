/*
 * Holds the callback fields and a true allowRestoreTransactions flag in the same shape as the
 * other platform store classes; every method body is empty, so none of the callbacks is ever
 * raised.
 */
using System;
using System.Collections.Generic;

namespace Deprecated
{
	public class GRInAppPurchaseIOS
	{
		public static Action<List<LoadedIAPData>> OnRequestProducts;
		public static Action<string, string, string, string> OnPurchase;
		public static Action<bool> OnRestoreTransactions;

		public const bool allowRestoreTransactions = true;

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
		}
	}
}
