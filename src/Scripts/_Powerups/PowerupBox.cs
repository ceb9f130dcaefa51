/*
 * Spawn must run first: subclasses use the stored settings on Hit.
 */
using UnityEngine;

public abstract class PowerupBox : MonoBehaviour {
	protected PowerupBoxSettings _settings;

	public void Spawn(PowerupBoxSettings s) {
		_settings = s;
	}

	public abstract void Hit(BulletHitInfo info);
}
