/*
 * Restarts its particle effect from the beginning whenever it is recycled.
 */
using UnityEngine;

public class Shell : RecycleableObject 
{
	public ParticleSystem particles;
	public override void OnRecycled ()
	{
		base.OnRecycled ();

		particles.Stop();
		particles.Play();
	}
}
