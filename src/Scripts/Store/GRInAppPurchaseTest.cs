/*
 * Simulated store with the platform class shape, driven by real-time delays in coroutines. A
 * product request returns every configured item built from its test settings after about three
 * seconds, a purchase reports success for the given item after about one second, and a restore
 * replays each non-consumable as a purchase and then reports success. Initialize must run first so
 * _itemSettings is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Deprecated
{
	public class GRInAppPurchaseTest
	{
		public static Action<List<LoadedIAPData>> OnRequestProducts;
		public static Action<string, string, string, string> OnPurchase;
		public static Action<bool> OnRestoreTransactions;

		public const bool allowRestoreTransactions = true;

		protected static IAPItemSettings[] _itemSettings;

		public static void Initialize(IAPItemSettings[] items)
		{
			_itemSettings = items;
		}

		public static void UnInitialize()
		{
		}

		public static void RequestProductData()
		{
			CoroutineHelper.ExecuteCoroutine(DelayedRequest());
		}

		public static void PurchaseItem(IAPItem item)
		{
			CoroutineHelper.ExecuteCoroutine(DelayedPurchase(item));
		}

		public static void RestoreCompletedTransactions()
		{
			CoroutineHelper.ExecuteCoroutine(DelayedRestore());
		}

		protected static IEnumerator DelayedRequest()
		{
			// Yielding 5 waits a single frame, the same as null; the loop after it measures
			// realtimeSinceStartup, so the delay ignores Time.timeScale.
			yield return 5;
			float target = Time.realtimeSinceStartup + 3.0f;
			while(Time.realtimeSinceStartup < target)
				yield return 0;

			List<LoadedIAPData> data = new List<LoadedIAPData>(_itemSettings.Length);
			for(int i = 0; i < _itemSettings.Length; i++)
			{
				IAPItemSettings s = _itemSettings[i];
				LoadedIAPData d = new LoadedIAPData();
				d.id = s.id;
				d.productIdentifier = s.testIdentifier;
				d.title = s.testSettings.title;
				d.price = s.testSettings.price;
				d.description = s.testSettings.description;
				d.currencyCode = s.testSettings.currencyCode;
				data.Add(d);
			}

			if(OnRequestProducts != null)
				OnRequestProducts(data);
		}

		protected static IEnumerator DelayedPurchase(IAPItem item)
		{
			yield return 5;
			float target = Time.realtimeSinceStartup + 1.0f;
			while(Time.realtimeSinceStartup < target)
				yield return 0;

			if(OnPurchase != null)
				OnPurchase(item.id, null, null, null);
		}

		protected static IEnumerator DelayedRestore()
		{
			yield return 5;
			float target = Time.realtimeSinceStartup + 1.0f;
			while(Time.realtimeSinceStartup < target)
				yield return 0;

			for(int i = 0; i < _itemSettings.Length; i++)
			{
				// Only non-consumable items are replayed by a restore.
				if(_itemSettings[i].consumable)
					continue;

				if(OnPurchase != null)
					OnPurchase(_itemSettings[i].id, null, null, null);
			}
			if(OnRestoreTransactions != null)
				OnRestoreTransactions(true);
		}
	}
}
