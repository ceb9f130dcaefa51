/*
 * Store singleton built on Unity IAP. Initialize loads the settings asset, makes one StoreItem per
 * paid product and per freebie keyed by id, then starts Unity Purchasing with the paid products,
 * which calls back into the instance's IStoreListener methods. Paid purchases, failures and
 * freebies all end in OnPurchaseItem, which normally marks the item purchased, saves the shared
 * file and raises onItemPurchased with the item, or with null on failure. purchasingItem blocks a
 * second request until that result arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class GRInAppPurchase : IStoreListener
{
	public const string iapFileName = "coreyFeldman";

	public static ItemLoadStatus itemLoadStatus { get; protected set; }
	public static bool purchasingItem { get; protected set; }

	public static Dictionary<string, StoreItem> items { get; protected set; }

	protected static GRInAppPurchase _instance;

	protected static InAppPurchaseSettings _settings;
	protected static ObfuscatedFile _file;

	protected IStoreController _controller;
	protected IExtensionProvider _extensionProvider;

	public static event Action<bool> onItemsLoaded;
	public static event Action<StoreItem> onItemPurchased;

	public static void Initialize()
	{
		if(_instance != null)
			return;
		_instance = new GRInAppPurchase();

		_file = new ObfuscatedFile(iapFileName);
		_settings = InAppPurchaseSettings.Load();
		// Paid items and freebies share one dictionary, so an id repeated across either list makes
		// Add throw.
		items = new Dictionary<string, StoreItem>(_settings.items.Length);
		for(int i = 0; i < _settings.items.Length; i++)
			items.Add(_settings.items[i].id, new IAPItem(_file, _settings.items[i]));
		for(int i = 0; i < _settings.freebies.Length; i++)
			items.Add(_settings.freebies[i].id, new FreebieItem(_file, _settings.freebies[i]));

		LoadItems();
	}

	public static void LoadItems()
	{
		// Starts only from Unloaded; a load in progress or finished is left alone, and
		// OnInitializeFailed resets the status so a later call can retry.
		if(itemLoadStatus != ItemLoadStatus.Unloaded)
			return;
		itemLoadStatus = ItemLoadStatus.Loading;

		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		for(int i = 0; i < _settings.items.Length; i++)
		{
			// Maps each store's product id to the one settings id, so Unity IAP reports products
			// and purchases back under that id.
			IDs ids = new IDs {
				{ _settings.items[i].iOSIdentifier, "AppleAppStore" },
				{ _settings.items[i].androidIdentifier, "GooglePlay" },
				{ _settings.items[i].amazonIdentifier, "AmazonApps" } };

			builder.AddProduct(_settings.items[i].id, _settings.items[i].productType, ids);
		}

		UnityPurchasing.Initialize(_instance, builder);
	}

	public static void PurchaseIAPItem(IAPItem item)
	{
		if(purchasingItem)
			return;
		purchasingItem = true;

		// Requires OnInitialized to have run, since _controller is set only there.
		_instance._controller.InitiatePurchase(item.id);
	}

	public static void GetFreebie(FreebieItem item)
	{
		if(purchasingItem)
			return;
		purchasingItem = true;

		// A null item takes the failure path, clearing purchasingItem and reporting null.
		if(item != null)
			_instance.OnPurchaseItem(item.id);
		else
			_instance.OnPurchaseItem(null);
	}

	public static void RestoreTransactions()
	{
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensionProvider)
	{
		_controller = controller;
		_extensionProvider = extensionProvider;
		itemLoadStatus = ItemLoadStatus.Loaded;

		// Each loaded product updates its item's text and price; the lookup works because products
		// were added under their settings id.
		for(int i = 0; i < controller.products.all.Length; i++)
			(items[controller.products.all[i].definition.id] as IAPItem).OnProductLoaded(controller.products.all[i]);

		if(onItemsLoaded != null)
			onItemsLoaded(true);
	}

	public void OnInitializeFailed(InitializationFailureReason reason)
	{
		itemLoadStatus = ItemLoadStatus.Unloaded;
		Debug.Log("Failed to initialize IAP: " + reason);

		if(onItemsLoaded != null)
			onItemsLoaded(false);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchase)
	{
		OnPurchaseItem(purchase.purchasedProduct.definition.id);
		// Complete tells Unity IAP the purchase is finished as soon as it has been recorded
		// locally.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product item, PurchaseFailureReason reason)
	{
		Debug.Log("Failed to purchase item: " + item.definition.id + ": " + reason);
		OnPurchaseItem(null);
	}

	protected void OnPurchaseItem(string id)
	{
		// checkCooldown is true when PurchaseIAPItem or GetFreebie started this flow, and false
		// for a ProcessPurchase the app did not request.
		bool checkCooldown = purchasingItem;
		purchasingItem = false;

		if(string.IsNullOrEmpty(id) || !items.ContainsKey(id))
		{
			if(onItemPurchased != null)
				onItemPurchased(null);
			return;
		}

		IAPItem item = items[id] as IAPItem;
		// An owned non-consumable is skipped only when the callback was not requested, so
		// unrequested repeats grant nothing again while a requested purchase still completes.
		if(item != null && item.purchased && !item.consumable && !checkCooldown)
			return;

		items[id].PurchaseComplete();
		_file.Save();
		if(onItemPurchased != null)
			onItemPurchased(items[id]);
	}
}
