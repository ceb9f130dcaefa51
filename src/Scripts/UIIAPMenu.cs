/*
 * Runs the gold purchase popup. In Start, each item slot is bound by index to SZ3IAP.gold, and
 * Refresh is subscribed to SZ3IAP.onRefresh. Show dims the background, selects the remembered
 * slot, starts item loading if nothing has been loaded, and refreshes the loading, store and
 * purchase indicators. The overloads set SZ3IAP.iapPath and iapAmount after the base Show, because
 * the override resets them. PurchaseSelectedItem buys the first selected item.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIAPMenu : UIPopup {
    public UIIAPItem[] items;

    public int selectedIndex;

    public TweenVisibleBase dim;

    public GameObject loadingIndicator;
    public GameObject storeAvailableIndicator;

    public TweenVisible backgroundDim;
    public GameObject purchaseButton;


    protected bool _dimBackground;


    protected override void Start() {
        base.Start();
        SZ3IAP.onRefresh += Refresh;
        for (int i = 0; i < items.Length; i++) {
            // SZ3IAP.gold needs at least as many entries as there are item slots.
            items[i].Initialize(SZ3IAP.gold[i], this);
        }
    }

    void OnDestroy() {
        SZ3IAP.onRefresh -= Refresh;
    }
	
	public void Show(int amount, System.Action onClose, bool dimBackground, string path) {
        _dimBackground = dimBackground;
        SZ3IAP.iapPath = path;
        SZ3IAP.iapAmount = amount;

        if (_dimBackground) {
            backgroundDim.Show();
        }
        Show(null, onClose, 0f);
        
        // The Show override sets these to null and 0, so they are written again here.
        SZ3IAP.iapPath = path;
        SZ3IAP.iapAmount = amount;
    }

    public void Show(string path) {
        Show(null, null, 0f);
        // Set after Show for the same reason: the override clears the path.
        SZ3IAP.iapPath = path;
    }

    public override void Show(System.Action callback, float additionalDelay) {
        // The override always turns dimming on, so ClosePopup hides the background dim after any
        // Show.
        _dimBackground = true;

        if (_dimBackground) {
            backgroundDim.Show();
        }
        items[selectedIndex].selected = true;


        base.Show(callback, additionalDelay);
        if (GRInAppPurchase.itemLoadStatus == ItemLoadStatus.Unloaded) {
            GRInAppPurchase.LoadItems();
        }

        SZ3IAP.iapPath = null;
        SZ3IAP.iapAmount = 0;
        Refresh();
        // The remembered slot is selected again after Refresh, which may have reactivated items.
        items[selectedIndex].selected = true;
    }
	
	public void Refresh() {
        bool available = false;
        for (int i = 0; i < items.Length; i++) {
            items[i].Refresh();
            // Available is true if at least one item can be bought.
            available |= items[i].available;
        }

        loadingIndicator.SetActive(GRInAppPurchase.itemLoadStatus == ItemLoadStatus.Loading);
        // The store message shows when items are not loaded or none are available, but never while
        // loading. The purchase button needs both a loaded store and an available item.
        storeAvailableIndicator.SetActive((GRInAppPurchase.itemLoadStatus == ItemLoadStatus.Unloaded || !available) && GRInAppPurchase.itemLoadStatus != ItemLoadStatus.Loading);
        purchaseButton.SetActive(available && GRInAppPurchase.itemLoadStatus == ItemLoadStatus.Loaded);

        if (dim.visible) {
            dim.Hide();
        }
	}

    public void OnItemSelected(UIIAPItem item) {
        for (int i = 0; i < items.Length; i++) {
            // The other items are deselected, so only one stays selected. The chosen item's toggle
            // is already disabled.
            if (items[i] != item) {
                items[i].selected = false;
            }
        }
    }

    public void PurchaseSelectedItem() {
        for (int i = 0; i < items.Length; i++) {
            if (items[i].selected) {
                items[i].item.Purchase();
                break;
            }
        }
    }

    protected override void ClosePopup(System.Action callback) {
        if (_dimBackground) {
            backgroundDim.Hide();
        } 
        base.ClosePopup(callback);
    }
}
