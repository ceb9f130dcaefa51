using UnityEngine;

/// <summary>
/// Once hit, hands itself to its settings and removes its object.
/// </summary>
public class PowerupBoxNuke : PowerupBox {
	
	public override void Hit(BulletHitInfo info) {
		_settings.UseBox(this);
		GameObject.Destroy(this.gameObject);
	}
}
