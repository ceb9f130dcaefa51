/*
 * Runtime state of one weapon built from WeaponSettings, tracking remaining shots and a turn
 * cooldown. Fire returns the bullet prefab only when available, and PassTurn counts the cooldown
 * down.
 */
using UnityEngine;

public class Weapon
{
	protected WeaponSettings _settings;
	
	protected int _shotsRemaining;
	protected int _turnCooldown;

	public int shotsRemaining { get { return _shotsRemaining; } }
	public int turnCooldown { get { return _turnCooldown; } }
	public string weaponName { get { return _settings.weaponName; } }
	
	public Bullet bulletPrefab { get { return _settings.bulletPrefab; } }
	
	/// <summary>
	/// Uses != 0 rather than &gt; 0, so a negative shot count keeps the weapon available.
	/// </summary>
	public bool available { get { return (_turnCooldown <= 0 && _shotsRemaining != 0); } }
	
	public Weapon(WeaponSettings s)
	{
		_settings = s;
	
		_turnCooldown = 0;
		_shotsRemaining = _settings.shots;
	}
	
	public Bullet Fire()
	{
		if (!available)
		{
			return null;
		}

		// After cooldown c, c + 1 PassTurn calls are needed before the weapon is available again.
		// Cooldown 0 still needs one.
		_turnCooldown = _settings.cooldown + 1;
		
		// A negative value here means there are infinite shots
		_shotsRemaining--;
		
		return _settings.bulletPrefab;
	}
	
	public void PassTurn()
	{
		_turnCooldown--;
	}
}
