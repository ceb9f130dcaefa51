/*
 * Creates an explosion at this node's position with its own radius, force, collider and sound,
 * then chains.
 */
using UnityEngine;

public class ExplosionNode : ConstructNode
{
	public string sound;
	public float radius = 6.0f;
	public float force = 100.0f;

	protected override void OnActivated()
	{
		Explosion.CreateExplosion(transform.position, radius, force, GetComponent<Collider>(), sound);
		
		base.OnActivated();
	}
}
