/*
 * Shows one store item as a toggle with price, amount and icon, and reports selection to its
 * UIIAPMenu. Initialize binds the item, listens for toggle changes and refreshes. An unavailable
 * item hides its whole object. A selected toggle is disabled, so the user cannot click it off, and
 * the menu clears the others.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIAPItem : MonoBehaviour {
    public Toggle toggle;

    public Text price;
    public Text amount;
    public Image icon;

    protected UIIAPMenu _menu;

    public StoreItem item { get; protected set; }
    public bool available { get { return item.available; } }
    public bool selected { get { return toggle.isOn; } set { toggle.isOn = value; } }

    public void Initialize(StoreItem item, UIIAPMenu menu) {
        this.item = item;
        _menu = menu;

        toggle.onValueChanged.AddListener(OnValueChanged);
        Refresh();
    }

    public void Refresh() {
        // The object is active only while the item is available.
        gameObject.SetActive(available);

        price.text = item.buyText;
        amount.text = item.amount.ToString();
        icon.sprite = item.icon;
    }

    public void OnValueChanged(bool selected) {
        // A selected toggle can't be clicked off; it is re-enabled when the menu deselects it.
        toggle.enabled = !selected;
        if (!selected) {
            return;
        }
        _menu.OnItemSelected(this);
    }
}
