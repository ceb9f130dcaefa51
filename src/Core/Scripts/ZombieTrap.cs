/*
 * Kills any zombie that collides with it, passing the trap position and an upward vector of 5.
 */
using UnityEngine;

public class ZombieTrap : MonoBehaviour
{
	private void OnCollisionEnter(Collision c)
	{
		var	z	= c.collider.GetComponent<Zombie>();
		
		if(!z) {
			return;
		}
		
		z.Kill(transform.position, Vector3.up * 5f);
	}
}
