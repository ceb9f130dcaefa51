/*
 * Passes every trigger contact to the shared flame handling, at this object's position.
 */
using UnityEngine;

public class FlameTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider c)
	{
		Flame.OnFlameCollision(transform.position, c);
	}
}
