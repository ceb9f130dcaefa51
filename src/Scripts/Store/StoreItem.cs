/*
 * Store items shared by paid products and freebies. StoreItem reads and writes its purchased flag
 * in the shared file, and PurchaseComplete sets it and fires onPurchased, with GRInAppPurchase
 * saving the file afterwards. IAPItem starts from the default settings text, takes store data once
 * loaded and buys through GRInAppPurchase; FreebieItem opens a link or shows a video ad and then
 * claims itself through GetFreebie.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public abstract class StoreItem
{
	protected ObfuscatedFile _file;

	public string id { get; protected set; }
	public string title { get; protected set; }
	public string description { get; protected set; }
	public int amount { get; protected set; }
	public string buyText { get; protected set; }
	public Sprite icon { get; protected set; }
	public bool purchased { get; protected set; }
	public virtual bool available { get { return true; } }

	public event Action onPurchased;

	public StoreItem(ObfuscatedFile f, string i)
	{
		id = i;
		_file = f;
		// Restores ownership from the file, so id GOLD_0 reads key GOLD_0_purchased, false if
		// absent.
		purchased = _file.GetBool(id + "_purchased", false);
	}

	public abstract void Purchase();

	public virtual void PurchaseComplete()
	{
		purchased = true;
		// Only sets the value; GRInAppPurchase.OnPurchaseItem calls _file.Save after this returns.
		_file.SetBool(id + "_purchased", purchased);
		if(onPurchased != null)
			onPurchased();
	}
}

public class IAPItem : StoreItem
{
	protected bool _loaded;

	public string price { get; protected set; }
	public string currencyCode { get; protected set; }
	public string productIdentifier { get; protected set; }
	public bool consumable { get; protected set; }

	/// <summary>
	/// Unavailable until store data has loaded; after that, consumables stay available and
	/// non-consumables only while unowned.
	/// </summary>
	public override bool available { get { return _loaded && (consumable || !purchased); } }

	public IAPItem(ObfuscatedFile f, IAPItemSettings settings) : base(f, settings.id)
	{
		title = settings.defaultSettings.title;
		price = settings.defaultSettings.price;
		description = settings.defaultSettings.description;
		currencyCode = settings.defaultSettings.currencyCode;
		productIdentifier = settings.identifier;
		amount = settings.amount;
		icon = settings.icon;
		consumable = settings.consumable;
		// Buy text until store data loads, so currency USD and price 0.99 give USD0.99.
		buyText = currencyCode + price;

		_loaded = false;
	}

	public void OnProductLoaded(Product product)
	{
		if(!string.IsNullOrEmpty(product.metadata.localizedTitle))
			title = product.metadata.localizedTitle;
		// The price is always replaced by the store's decimal price, while the other fields keep
		// their defaults when the store sends empty text.
		price = product.metadata.localizedPrice.ToString();
		if(!string.IsNullOrEmpty(product.metadata.localizedDescription))
			description = product.metadata.localizedDescription;
		if(!string.IsNullOrEmpty(product.metadata.isoCurrencyCode))
			currencyCode = product.metadata.isoCurrencyCode;
		if(!string.IsNullOrEmpty(product.metadata.localizedPriceString))
			buyText = product.metadata.localizedPriceString;

		_loaded = true;
	}

	public override void Purchase()
	{
		GRInAppPurchase.PurchaseIAPItem(this);
	}
}

public class FreebieItem : StoreItem
{
	public const string facebookURL = "https://facebook.example/studio";
	public const string twitterURL = "https://twitter.example/studio";

	public FreebieType type { get; protected set; }

	public override bool available
	{
		get
		{
			// Video freebies can be claimed again whenever an ad is ready; link freebies only
			// until purchased.
			if(type == FreebieType.Video)
				return GRAds.videoAvailable;
			return !purchased;
		}
	}

	public FreebieItem(ObfuscatedFile f, FreebieItemSettings settings) : base(f, settings.id)
	{
		title = settings.title;
		description = settings.description;
		buyText = settings.buyText;
		amount = settings.amount;
		icon = settings.icon;
		type = settings.type;
	}

	public override void Purchase()
	{
		if(type == FreebieType.Video)
		{
			GRAds.ShowVideoAd(OnVideoWatched);
		}
		else
		{
			if(type == FreebieType.Facebook)
				Application.OpenURL(facebookURL);
			else if(type == FreebieType.Twitter)
				Application.OpenURL(twitterURL);

			// The reward is claimed right after the link is opened.
			GRInAppPurchase.GetFreebie(this);
		}
	}

	protected void OnVideoWatched(bool success, bool loaded)
	{
		// A failed video passes null, which GetFreebie reports as a failed purchase.
		GRInAppPurchase.GetFreebie(success ? this : null);
	}
}
