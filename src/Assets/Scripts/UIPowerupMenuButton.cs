/*
 * A toggle for one powerup in the level info menu that shows how many the player owns. Clicking it
 * with an amount of zero or less opens the purchase window instead of toggling.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPowerupMenuButton : Toggle 
{	
	protected Text 						_text;
	
	protected UILevelInfo				_info;
	protected CollectablePowerup		_item;
	
	public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (_item.amount > 0)
		{
			base.OnPointerClick(eventData);
		}
		else
		{
			_info.ShowPurchaseWindow(_item);
		}
	}
	
	public void Initialize(UILevelInfo info, CollectablePowerup item)
    {
		_info = info;
		_item = item;
		 
		_text = GetComponentInChildren<Text>();
		_text.text = item.amount.ToString();
	}
	
	public void Refresh()
	{
		_text.text = _item.amount.ToString();
	}
	
	/// <summary>
	/// Purchases of other powerups are ignored. For its own item it switches on and shows the new
	/// amount.
	/// </summary>
	public void OnItemPurchased(CollectablePowerup p)
	{
		if (p != _item)
		{
			return;
		}
	
		isOn = true;
		
		_text.text = _item.amount.ToString();	
	}
}
