using UnityEngine;

// One arc of a drawn bullet path: where and when it starts, its starting velocity, and where, when and on what it ends.
public class BulletMovePoint {
	public Vector3 start;
	public Vector3 velocity;
	public Vector3 end;
	public float startTime;
	public float endTime;
	public RaycastHit hit;
	public bool terminate; // the arc ends on something the bullet stops at
}
