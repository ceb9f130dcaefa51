/*
 * Forwards hits from this collider to its Zombie. A non-trigger collider with a Rigidbody that
 * enters kills the zombie by force, using the body's velocity, and then notifies the
 * LevelPhysicsObject on that body. Kill, KillExpolosion and Flame pass straight through.
 */
using UnityEngine;

public class ZombieCollision : MonoBehaviour
{
	public Zombie zombie;

	private void OnTriggerEnter(Collider c)
	{
		if (c.isTrigger)
		{
			return;
		}

		Rigidbody rigid = c.GetComponent<Rigidbody>();

		if (!rigid)
		{
			return;
		}

		this.zombie.KillForce(c.transform.position, rigid.velocity);

		LevelPhysicsObject physicsObject = rigid.GetComponent<LevelPhysicsObject>();

		if (!physicsObject)
		{
			return;
		}

		physicsObject.OnKillZombie(this.zombie);
	}
	
	public void Kill(Vector3 p, Vector3 force)
	{
		this.zombie.Kill(p, force);
	}
	
	public void KillExpolosion(Vector3 p, float radius, float force)
	{
		this.zombie.KillExpolosion(p, radius, force);
	}

	public void Flame(Vector3 pos)
	{
		this.zombie.Flame(pos);
	}
}
