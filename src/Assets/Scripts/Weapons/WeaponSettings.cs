using UnityEngine;

/// <summary>
/// Weapon copies shots into its own counter, so firing leaves this asset unchanged.
/// </summary>
public class WeaponSettings : ScriptableObject
{
	public string weaponName;
	
	public Bullet bulletPrefab;
	
	public int cooldown;			// How many turns until the next use
	public int shots;				// How many shots the player has (negative number = infinite)
}
