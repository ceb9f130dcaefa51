using UnityEngine;

// A behaviour of a bullet, run when the bullet is fired, hits a zombie or bounces, and told of the zombies on its drawn path.
// Each node handles the events it cares about.
public abstract class BulletNode : MonoBehaviour {
	public virtual void Activate (Bullet bullet, Vector3 velocity) {
	}
	
	public virtual void Activate (Bullet bullet, Vector3 velocity, RaycastHit hit) {
	}
	
	public virtual void PathIntersect (UIPointManager manager, RaycastHit hit) {
	}
}
