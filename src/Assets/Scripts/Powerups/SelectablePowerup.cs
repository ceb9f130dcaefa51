/*
 * Base for powerups that are selected and then aimed. Initialize must run first to store the level
 * manager, the UI powerup manager and an optional currency item. Select and Deselect go through
 * LevelManager, and Use consumes the powerup through all three.
 */
using UnityEngine;

public abstract class SelectablePowerup : ScriptableObject
{
	public string instructions;
	
	protected LevelManager _manager;
	protected UIPowerupInGameManager _powerupManager;
	protected CollectableCurrencyItem _item;

	public abstract void UpdatePowerup(bool allowAiming, bool allowFiring);
	
	public virtual void Initialize(LevelManager m, UIPowerupInGameManager pm, CollectableCurrencyItem c)
	{
		_manager = m;
		_powerupManager = pm;
		_item = c;
	}
	
	public virtual void Select()
	{
		_manager.SelectPowerup(this);
	}
	
	public virtual void Deselect()
	{
		_manager.DeselectPowerup();
	}
	
	public virtual void Use()
	{
		_manager.UsePowerup();
		_powerupManager.DeselectPowerup();

		// With no item, the powerup is used without spending anything.
		if (_item != null)
		{
			_item.Use();
		}
	}
}
