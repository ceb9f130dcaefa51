/*
 * Rewind offer popup. If rewind is unlocked in progress, the offer charges the given currency item
 * and can be declined with the close button. Otherwise it is free and the close button is hidden.
 * Purchase pays when needed, logs the spend and closes the popup, passing on the purchase
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRewind : UIPopup
{		
	public Button							closeButton;
	public Text								cost;
	public GameObject						icon;
	
	protected System.Action 				_onPurchase;
	protected CurrencyItem					_item;
		
	public void Show(CurrencyItem item, System.Action purchaseCallback, System.Action declineCallback)
	{
		_onPurchase = purchaseCallback;
		
		// A null item marks the free case; Close and Purchase both branch on it.
		_item = _TEMP_Progress.progress.unlockedRewind ? item : null;
		
		if (_item != null)
		{
			closeButton.gameObject.SetActive(true);
			cost.text = _item.refillCost.ToString();
			icon.SetActive(true);
		}
		else
		{
			closeButton.gameObject.SetActive(false);
			cost.text = Language.Get("FREE");
			icon.SetActive(false);
		}
		
		Show(null, declineCallback, 0.0f);
	}
	
	public void Purchase()
	{
		if (_item != null)
		{
			// When payment fails, the in-app purchase menu opens and the popup stays open with its
			// state kept, so Purchase can be tried again.
			if (!_item.Purchase())
			{
				UIPersistentElements.instance.iapMenu.Show(_item.refillCost, null, false, "rewind");
				return;
			}
		
			SZ3Analytics.GoldSpentEvent(_item.refillCost, _TEMP_Progress.progress.gold.amount, _TEMP_Progress.progress.currentLevel, _TEMP_Progress.energy.energy, "rewind");
		}
		
		ClosePopup(_onPurchase);
	}
	
	public override void Close()
	{
		// In the free case Close does nothing, so the free offer cannot be dismissed this way.
		if (_item == null)
		{
			return;
		}
		
		base.Close();
	}
	
	protected override void ClosePopup(System.Action callback)
	{
		_onPurchase = null;
		_item = null;
		
		base.ClosePopup(callback);
	}
}
