/*
 * Purchase dialog for a powerup. Show fills the labels from the powerup and stores a callback.
 * Purchase buys the powerup, invokes the callback once, clears both stored fields and hides the
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPurchaseScreen : TweenVisible 
{	
	public Button powerupButton;
	public Text label;
	public Text count;
	
	public Text description;
	public Text cost;
	
	protected CollectablePowerup			_powerup;
	protected System.Action<CollectablePowerup> 	_onPurchase;
	
	public void Show(CollectablePowerup powerup, System.Action<CollectablePowerup> purchaseCallback)
	{
		_powerup = powerup;
			
		label.text = powerup.displayName;
		count.text = "x" + powerup.purchaseAmount;
		
		description.text = powerup.description;
		cost.text = powerup.refillCost.ToString();
		
		powerupButton.enabled = powerup.canPurchase;
		
		_onPurchase = purchaseCallback;
		
		Show();
	}
	
	/// <summary>
	/// canPurchase is checked again here because Show read it only once, when it set the button's
	/// enabled state.
	/// </summary>
	public void Purchase()
	{
		if (!_powerup.canPurchase)
		{
			return;
		}
		
		_powerup.Purchase();
		
		if (_onPurchase != null)
		{
			_onPurchase(_powerup);
		}
		
		_onPurchase = null;
		_powerup = null;
		
		Hide();
	}	
}
