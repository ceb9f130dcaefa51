/*
 * Toggle for an in-game powerup. It flips only when there is no collectable item or the item's
 * amount is above zero, then tells the manager and selects or deselects the powerup; otherwise it
 * opens the purchase window. Initialize must run before any click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIPowerupInGameButton : UnityEngine.UI.Toggle {
	public SelectablePowerup powerup {get; protected set;}
	
	protected UIPowerupInGameManager _powerupManager;
	
	protected CollectablePowerup _item;
	
	public override void OnPointerClick (PointerEventData eventData) {
		if(!enabled) return;
		if(_item == null || _item.amount > 0) {
			base.OnPointerClick(eventData);
			_powerupManager.ButtonUpdated(this);
			if(isOn) powerup.Select();
			else powerup.Deselect();
		}
		else {
			_powerupManager.ShowPurchaseWindow(_item);
		}
	}
	
	public void Initialize(UIPowerupInGameManager u, CollectablePowerup p, SelectablePowerup s) {
		_powerupManager = u;
		_item = p;
		powerup = s;
	}
	
	/// <summary>
	/// Buying this button's item turns it on and selects the powerup at once.
	/// </summary>
	public void OnItemPurchased(CollectablePowerup p) {
		if(p != _item) return;
		
		isOn = true;
		_powerupManager.ButtonUpdated(this);
		powerup.Select();
	}
}
