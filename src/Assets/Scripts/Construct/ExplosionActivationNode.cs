/*
 * Lets an explosion activate the node with the same gating as Activate, and pushes its Rigidbody
 * away from the blast before chaining.
 */
using System.Collections;
using UnityEngine;

public class ExplosionActivationNode : ConstructNode
{

	public float forceScale;
	
	
	public void Activate(Vector3 position, float radius, float force)
	{
		if(nodeEnabled == false)
		{
			return;
		}

		if(useCount > 0)
		{
			if(_uses >= useCount)
			{
				return;
			}
		}

		_uses++;

		if(activateDelay > 0.0f)
		{
			StartCoroutine(DelayedActivate(position, radius, force));
		}
		else
		{
			OnActivated(position, radius, force);
		}
	}
	
	
	protected virtual IEnumerator DelayedActivate(Vector3 position, float radius, float force)
	{
		yield return new WaitForSeconds(activateDelay);
		
		OnActivated(position, radius, force);
	}
	
	
	protected void OnActivated(Vector3 position, float radius, float force)
	{
		// The impulse is scaled per node, so force 100 with forceScale 0.5 gives 50. A result of
		// zero or less skips the push but still chains.
		float f = force * forceScale;
		
		
		if(f > 0.0f)
		{
			Rigidbody r = GetComponent<Rigidbody>();
			
			if(r != null)
			{
				r.AddExplosionForce(f, position, radius, 0.0f, ForceMode.Impulse);
			}
		}
		
		OnActivated();
	}
}
