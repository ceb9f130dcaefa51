using UnityEngine;

public class BulletPathDrawerForce : BulletPathDrawer {
	protected Bullet _bullet;
	protected UIPointManager _manager;
	protected ArcDrawer[] _arcs;
	protected float _minVelocity, _maxVelocity;
	protected Vector3 _acceleration;
	protected float _bounceMultiplier;
	protected LayerMask _collisionMask, _terminateMask;
	
	/// <summary>
	/// The material is cloned so this drawer can change it without touching the shared asset. One
	/// arc and one point are made per bounce, and each arc holds 200 segments to match the 200
	/// steps in DrawArc.
	/// </summary>
	public BulletPathDrawerForce (Transform spawner, Bullet b, UIPointManager manager, Material pathMaterial,
		int bounces, float minV, float maxV, Vector3 acceleration, float multiplier, LayerMask cMask, LayerMask tMask) {
		// store references
		material = Object.Instantiate(pathMaterial);
		_bullet = b;
		_manager = manager;
		_minVelocity = minV;
		_maxVelocity = maxV;
		_acceleration = acceleration;
		_bounceMultiplier = multiplier;
		_collisionMask = cMask;
		_terminateMask = tMask;
		
		// generate the number of arcs needed
		_arcs = new ArcDrawer[bounces];
		for (int i = 0; i < _arcs.Length; i++) {
			_arcs[i] = new ArcDrawer(spawner, 200, 0.25f, material);
		}
		
		// assign a number of points
		points = new BulletMovePoint[bounces];
	}
	
	public override void Draw (Vector3 muzzlePosition, Vector3 reticlePosition) {
		// calculate starting velocity and position
		float magnitude = Vector3.Distance(muzzlePosition, reticlePosition);
		// Aim distance maps to launch speed: 10 units or less gives _minVelocity, 30 or more gives
		// _maxVelocity, and 20 gives the midpoint.
		float normalizedMagnitude = Mathf.Clamp((magnitude - 10f) / 20f, 0f, 1f);
		
		Vector3 position = muzzlePosition;
		Vector3 velocity = (reticlePosition - muzzlePosition).normalized * Mathf.Lerp(_minVelocity, _maxVelocity, normalizedMagnitude);
		
		// draw arc segments until we reach out limit
		for (int i = 0; i < _arcs.Length; i++) {
			float startTime;
			bool previousHitTerminate;
			
			if (i == 0) {
				startTime = 0f;
				previousHitTerminate = false;
			} else {
				startTime = points[i - 1].endTime;
				previousHitTerminate = points[i - 1].terminate;
			}
			
			if (!previousHitTerminate) {
				points[i] = DrawArc(i, startTime, ref position, ref velocity);
			} else {
				points[i] = DrawNullArc(i, startTime, ref position, ref velocity);
			}
		}
	}
	
	protected BulletMovePoint DrawArc (int ind, float startTime, ref Vector3 pos, ref Vector3 force) {
		BulletMovePoint point = new BulletMovePoint();
		Vector3 startPos = pos; // adjust this one
		Vector3 lastPos = startPos; // keep an unadjusted variable to figure out where to set values in the arc
		float d = 0f;
		float lastTime = 0f;
		float lastDist = 0f;
		
		// set the data for the point
		point.start = startPos;
		point.startTime = startTime;
		point.velocity = force;
		
		int count = 0;
		for (int i = 1; i <= 200; i++) {
			float time = i * 0.05f;
			// Projectile motion p + v·t + ½·a·t² in x and y only. Steps are 0.05 s, so one arc
			// covers at most 10 s.
			Vector3 toPos = pos + new Vector3(force.x * time + 0.5f * _acceleration.x * time * time, force.y * time + 0.5f * _acceleration.y * time * time);
			float dist = Vector3.Distance(startPos, toPos);
			d += dist;
			// Collisions are only tested once more than one unit of path has accumulated. The test
			// is a straight ray from lastPos, as long as the summed path length.
			if (d > 1f) {
				Ray r = new Ray(lastPos, (toPos - lastPos).normalized);
				RaycastHit hit;
				if (Physics.Raycast(lastPos, (toPos - lastPos).normalized, out hit, d, _collisionMask.value)) {
					
					// set the new position
					pos = hit.point;
					
					// calculate time and force at the new position
					float newTime = lastTime + (hit.distance / d) * (time - lastTime);
					force = Vector3.Reflect(new Vector3(force.x + _acceleration.x * newTime, force.y + _acceleration.y * newTime), hit.normal) * _bounceMultiplier;
					
					// set two key frames in the animation curve here, as well as in the spot renderer
					Vector3 deltaTo = (toPos - startPos).normalized;
					_arcs[ind].SetSegment(i - 1, startPos, deltaTo, lastDist);
					_arcs[ind].SetSegment(i, hit.point, deltaTo, hit.distance);
					// Includes the segment that ends at the hit point.
					count = i + 1;
					
					// set all active zombies to be drawn
					HighlightZombies(new Ray(lastPos, r.direction), hit.distance + 0.1f);
					
					// fill the data into the point
					point.end = hit.point;
					point.endTime = startTime + newTime;
					point.hit = hit;
					// Stops the path when the hit collider's layer is in _terminateMask.
					point.terminate = (((_terminateMask.value) & (1 << hit.collider.gameObject.layer)) != 0);
					
					// interaction with the goal item, if possible
					LevelGoalItem goalItem = hit.collider.GetComponent<LevelGoalItem>();
					if (goalItem) {
						_manager.TargetGoalItem(goalItem);
					}
					
					// once a hit occurs, break out of the loop
					break;
				}
				
				// if we're here, we DIDN'T find a hit from the set of points we checked, check the zombie nodes against the longer ray we did check
				HighlightZombies(new Ray(lastPos, r.direction), d + 0.05f);
				
				// draw the incremental point
				d = 0f;
				lastPos = toPos;
				lastTime = time;
			}
			count = i;
			
			// track this segment, in case we terminate earlier from a bounce
			_arcs[ind].SetSegment(i - 1, startPos, (toPos - startPos).normalized, lastDist);
			
			// clean up
			startPos = toPos;
			point.end = toPos;
			point.endTime = startTime + time;
			
			lastDist = dist;
		}
		
		// output the arc
		_arcs[ind].ApplySegmentChanges(count);
		
		return point;
	}
	
	protected BulletMovePoint DrawNullArc (int ind, float startTime, ref Vector3 pos, ref Vector3 force) {
		BulletMovePoint point = new BulletMovePoint();
		point.start = pos;
		point.startTime = startTime;
		point.velocity = force;
		point.end = pos;
		point.endTime = startTime;
		point.hit = new RaycastHit();
		point.terminate = true;
		
		// throw down a 0 length arc segment at this location, and be done with it
		_arcs[ind].SetSegment(0, Vector3.zero, Vector3.zero, 0f);
		_arcs[ind].ApplySegmentChanges(1);
		
		return point;
	}
	
	/// <summary>
	/// Walks up to 20 zombie hits along the ray. After each hit the ray restarts 0.1 past it, so
	/// the same collider is not hit again, and the remaining range shrinks.
	/// </summary>
	protected void HighlightZombies (Ray r, float distance) {
		float range = distance;
		RaycastHit hit;
		for (int i = 0; i < 20; i++) {
			// figure out if there's anything relevant
			if (range <= 0f) { return; }
			if (!Physics.Raycast(r, out hit, range, 1 << Zombie.DEFAULT_LAYER)) { return; }
			
			// alert all nodes of the hit point
			for (int ii = 0; ii < _bullet.zombieNodes.Length; ii++) {
				_bullet.zombieNodes[ii].PathIntersect(_manager, hit);
			}
			
			// re-adjust the ray
			range -= hit.distance + 0.1f;
			r.origin = hit.point + r.direction * 0.1f;
		}
	}
}
