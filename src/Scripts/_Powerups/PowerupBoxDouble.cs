using UnityEngine;

/// <summary>
/// A bullet hit reports this box to its settings, then destroys it.
/// </summary>
public class PowerupBoxDouble : PowerupBox {

	public override void Hit(BulletHitInfo info) {
		_settings.UseBox(this);
		GameObject.Destroy(this.gameObject);
	}
}
