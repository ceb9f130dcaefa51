/*
 * Flame variant scaled evenly by radius, with its capsule collider stretched to the requested
 * height.
 */
using UnityEngine;

public class FlameCapsule : Flame
{
	protected CapsuleCollider _capsuleCollider;
	
	protected override void Awake()
	{
		base.Awake();
		_capsuleCollider = GetComponent<Collider>() as CapsuleCollider;
	}

	public void Create(Transform parent, Vector3 localPos, float radius, float height, float duration, bool matchRotation)
	{
		if (_capsuleCollider != null) {
			// Collider values are in radius units: radius 0.5 and height 2 give ratio 4, collider
			// height 6 and center y 2.
			float ratio = height / radius;
			_capsuleCollider.height = ratio + 2.0f;
			_capsuleCollider.center = new Vector3(0.0f, ratio * 0.5f, 0.0f);
		}
		_transform.localScale = new Vector3(radius, radius, radius);
		Create(parent, localPos, duration, matchRotation);
	}
}
