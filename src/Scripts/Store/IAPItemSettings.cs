/*
 * Serializable data for the store settings asset: per-store product ids, default and test display
 * text, icon, reward amount and consumable flag for paid items, and the display data and type for
 * freebies.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

[Serializable]
public class RetrievedInfo
{
	public string title, price, description, currencyCode;
}

[Serializable]
public class IAPItemSettings
{
	public string id;

	public string testIdentifier;
	public string iOSIdentifier;
	public string androidIdentifier;
	public string amazonIdentifier;

	public RetrievedInfo defaultSettings;
	public RetrievedInfo testSettings;

	public Sprite icon;
	public int amount;

	public bool consumable;

	/// <summary>
	/// Always returns the Android id, which IAPItem stores as its productIdentifier.
	/// </summary>
	public string identifier { get { return androidIdentifier; } }
	public ProductType productType { get { return consumable ? ProductType.Consumable : ProductType.NonConsumable; } }
}

[Serializable]
public class FreebieItemSettings
{
	public string id;
	public FreebieType type;
	public string title;
	public string description;
	public string buyText;
	public Sprite icon;
	public int amount;
}
