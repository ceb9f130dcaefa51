using UnityEngine;

// Kills the zombie the bullet hits, and marks the zombies on the drawn path as targeted.
public class BulletNodeZombie : BulletNode {
	public override void Activate (Bullet bullet, Vector3 velocity, RaycastHit hit) {
		ZombieCollision zombie = hit.collider.GetComponent<ZombieCollision>();
		if (zombie) {
			zombie.Kill(hit.point, velocity);
		}
	}
	
	public override void PathIntersect (UIPointManager manager, RaycastHit hit) {
		ZombieCollision zombie = hit.collider.GetComponent<ZombieCollision>();
		if (zombie) {
			manager.TargetZombie(zombie.zombie);
		}
	}
}
