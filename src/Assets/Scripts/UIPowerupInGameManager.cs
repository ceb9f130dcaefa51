/*
 * Drives the in-level explosion powerup control. Initialize wires the button and the powerup to
 * this manager and the level, so it must run before the other methods, which read _manager. While
 * a button is on, ButtonUpdated shows that powerup's instructions, and DeselectPowerup undoes
 * this. Whenever nothing is toggled on, the button's enabled state comes back from the level's
 * tutorial and disable flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPowerupInGameManager : MonoBehaviour 
{		
	public SelectablePowerup explosionPowerup;
	public UIPowerupInGameButton explosionButton;
	
	public Text instructions;
	
	protected LevelManager						_manager;
	
	public void Initialize(LevelManager m)
	{
		instructions.gameObject.SetActive(false);
		
		_manager = m;
		
		// The button and the powerup each get a reference to this manager, so toggles report back
		// through ButtonUpdated.
		explosionButton.Initialize(this, null, explosionPowerup);
		explosionPowerup.Initialize(m, this, null);
		
		explosionButton.enabled = !_manager.tutorialExplosionPowerup && !_manager.disableExplosionPowerup;
	}	
	
	public void ButtonUpdated(UIPowerupInGameButton b)
	{
		if (b.isOn)
		{
			// When the toggled button is the explosion button itself, isOn is true, so it stays
			// enabled and can be turned off again.
			explosionButton.enabled = explosionButton.isOn;
			
			instructions.text = b.powerup.instructions;
			instructions.gameObject.SetActive(true);
		}
		else
		{
			explosionButton.enabled = !_manager.tutorialExplosionPowerup && !_manager.disableExplosionPowerup;
			instructions.gameObject.SetActive(false);
		}
	}
	
	public void ShowPurchaseWindow(CollectablePowerup p)
	{
	}
	
	public void DeselectPowerup()
	{
		explosionButton.enabled = !_manager.tutorialExplosionPowerup && !_manager.disableExplosionPowerup;
		explosionButton.isOn = false;
		
		instructions.gameObject.SetActive(false);
	}
	
	public void SetExplosionPowerupEnabled(bool e)
	{
		explosionButton.enabled = e;
	}
	
	protected void OnItemPurchased(CollectablePowerup p)
	{
		explosionButton.OnItemPurchased(p);
	}
}
