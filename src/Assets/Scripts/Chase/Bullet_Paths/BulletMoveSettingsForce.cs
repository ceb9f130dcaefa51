using UnityEngine;

// Fires the bullet with a starting force under a constant acceleration. On a drawn path it follows the path's arcs
// and bounces where they end; off the path it flies and bounces freely.
public class BulletMoveSettingsForce : BulletMoveSettings {
	public Material pathMaterial;
	public float minVelocity;
	public float maxVelocity;
	public Vector3 acceleration;
	public float bounceMultiplier = 1f;
	
	public override Vector3 FireBullet (Transform t, Vector3 position, Vector3 dir) {
		t.position = position;
		t.right = dir;
		return dir.normalized * maxVelocity;
	}
	
	public override bool MoveBullet (Transform t, BulletPathDrawer d, ref Vector3 f, ref float flightTime, ref bool offPath, out RaycastHit h) {
		h = new RaycastHit();
		float previousTime = flightTime;
		flightTime += Time.deltaTime;
		
		if (!offPath && d != null) {
			BulletMovePoint[] points = d.points;
			for (int i = 0; i < points.Length && points[i] != null; i++) {
				BulletMovePoint p = points[i];
				bool hitEnd = previousTime < p.endTime && flightTime >= p.endTime && p.hit.collider != null;
				if (hitEnd) {
					h = p.hit;
				}
				
				// stop where the path ends on something that stops bullets
				if (p.terminate && flightTime >= p.endTime) {
					t.position = p.end;
					f = Vector3.zero;
					return hitEnd;
				}
				
				// bounce into the next arc
				if (hitEnd) {
					t.position = p.end;
					f = i + 1 < points.Length && points[i + 1] != null ? points[i + 1].velocity : Vector3.Reflect(f, p.hit.normal) * bounceMultiplier;
					return true;
				}
				
				if (flightTime < p.endTime) {
					float time = flightTime - p.startTime;
					t.position = p.start + new Vector3(p.velocity.x * time + 0.5f * acceleration.x * time * time, p.velocity.y * time + 0.5f * acceleration.y * time * time);
					f = p.velocity + acceleration * time;
					return false;
				}
			}
			
			// past the end of the drawn path
			offPath = true;
		}
		
		// a stopped bullet stays stopped
		if (f == Vector3.zero) {
			return false;
		}
		
		float dt = flightTime - previousTime;
		f += acceleration * dt;
		Vector3 position = t.position;
		Vector3 move = f * dt;
		RaycastHit hit;
		if (Physics.Raycast(position, move.normalized, out hit, move.magnitude, collisionMask.value)) {
			h = hit;
			t.position = hit.point;
			if ((terminateMask.value & (1 << hit.collider.gameObject.layer)) != 0) {
				f = Vector3.zero;
			} else {
				f = Vector3.Reflect(f, hit.normal) * bounceMultiplier;
			}
			return true;
		}
		
		t.position = position + move;
		return false;
	}
	
	public override BulletPathDrawer GetPathDrawer (Transform spawner, Bullet bullet, UIPointManager manager) {
		return new BulletPathDrawerForce(spawner, bullet, manager, pathMaterial, bounces, minVelocity, maxVelocity, acceleration, bounceMultiplier, collisionMask, terminateMask);
	}
}
