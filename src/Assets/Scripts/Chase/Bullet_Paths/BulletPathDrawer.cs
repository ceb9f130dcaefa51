/*
 * Base for drawers that render a predicted bullet path and expose its points.
 */
using UnityEngine;

public abstract class BulletPathDrawer {
	public BulletMovePoint[] points { get; protected set; }
	public Material material { get; protected set; }
	
	public abstract void Draw (Vector3 muzzlePosition, Vector3 reticlePosition);
}
