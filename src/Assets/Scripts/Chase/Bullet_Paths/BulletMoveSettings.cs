using UnityEngine;

/// <summary>
/// Asset describing how a bullet flies. It also builds the drawer that previews that flight path.
/// </summary>
public abstract class BulletMoveSettings : ScriptableObject {
	public LayerMask collisionMask;
	public LayerMask terminateMask; // anything involved in this layermask will cause the bullet to stop on contact, and register as a "hit"
	public int bounces;
	
	public abstract Vector3 FireBullet (Transform t, Vector3 position, Vector3 dir);
	
	public abstract bool MoveBullet (Transform t, BulletPathDrawer d, ref Vector3 f, ref float flightTime, ref bool offPath, out RaycastHit h);
	
	public abstract BulletPathDrawer GetPathDrawer (Transform spawner, Bullet bullet, UIPointManager manager);
}
