/*
 * Loot crate offer popup. Show binds the crate, subscribes to its item's onPurchased event and
 * fills the icon, amount and price. Each frame, Update counts down the expiry, closes the popup
 * when the crate expires, and reveals the purchase button once the item becomes available. A
 * purchase raises onPurchased, which closes the popup with the purchase callback. ClosePopup
 * unsubscribes and clears the crate, which leaves Update idle.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UILootCratePopup : UIPopup
{
    public Text price;
    public Text amount;
    public Image image;
    public GameObject purchaseButton;
    public UIDateTime crateTime;
    public TweenVisible background;

    protected LootCrate _crate;
    protected Action _purchaseCallback;

    protected void Update()
    {
        // No crate is bound before Show or after ClosePopup, so Update does nothing then.
        if(_crate == null)
        {
            return;
        }

        if(_crate.expired)
        {
            ClosePopup(_closeCallback);
            return;
        }

        crateTime.UpdateTime(_crate.timeRemaining);

        // Covers an item that only becomes available after the popup opened. The price text is set
        // the first time the button turns on.
        if(!purchaseButton.activeSelf && _crate.item.available)
        {
            purchaseButton.SetActive(true);
            price.text = Language.Get("OPEN") + " - " + _crate.item.buyText;
        }
    }

    public void Show(LootCrate crate, Action onPurchased, Action onClosed, bool showBackground = false)
    {
        _crate = crate;
        // ClosePopup removes this subscription. Closing through any path other than ClosePopup
        // would leave it attached to the item.
        _crate.item.onPurchased += OnPurchased;
        _purchaseCallback = onPurchased;

        purchaseButton.SetActive(_crate.item.available);

        image.sprite = crate.item.icon;
        amount.text = crate.item.amount.ToString();
        crateTime.SetPrefix(Language.Get("EXPIRES_IN") + ": ");

        if(showBackground)
        {
            background.Show();
        }

        if(_crate.item.available)
        {
            price.text = Language.Get("OPEN") + " - " + _crate.item.buyText;
        }

        base.Show(null, onClosed);
    }

    public void OnBuyClicked()
    {
        // Does not close the popup itself. Closing waits for the item's onPurchased event, which
        // reaches OnPurchased.
        _crate.item.Purchase();
    }

    protected void OnPurchased()
    {
        ClosePopup(_purchaseCallback);
    }

    protected override void ClosePopup(Action callback)
    {
        // Expects a crate bound by Show. Clearing _crate here is what stops Update from acting
        // again.
        _crate.item.onPurchased -= OnPurchased;
        _crate = null;
        _purchaseCallback = null;

        background.Hide();

        base.ClosePopup(callback);
    }
}
