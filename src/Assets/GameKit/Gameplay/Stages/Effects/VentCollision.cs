/*
 * Relays trigger enter and exit events on this object to its vent.
 */
using UnityEngine;

public class VentCollision : MonoBehaviour
{
	public Vent vent;

	private void OnTriggerEnter( Collider c )
	{
		vent.AddTriggerCollider( c );
	}

	private void OnTriggerExit( Collider c )
	{
		vent.RemoveTriggerCollider( c );
	}
}
