/*
 * Pushes its own non-kinematic Rigidbody, either as one impulse or as a continuous force over
 * forceDuration, and chains only after the push is complete.
 */
using System.Collections;
using UnityEngine;

public class ForceNode : ConstructNode 
{
	public Vector3 force;
	public float forceDuration;


	protected override void OnActivated()
	{
		Rigidbody r = GetComponent<Rigidbody>();

		// Without a usable Rigidbody it returns before base.OnActivated, so the chain stops here.
		if(!r)
		{
			return;
		}

		if(r.isKinematic)
		{
			return;
		}

		if(forceDuration > 0)
		{
			StartCoroutine(ForceDuration(r));
		}
		else
		{
			r.AddForce(force, ForceMode.Impulse);

			base.OnActivated();
		}
	}


	protected IEnumerator ForceDuration(Rigidbody r)
	{
		float t = 0.0f;

		while(t < forceDuration)
		{
			yield return new WaitForFixedUpdate();

			t += Time.deltaTime;
			r.AddForce(force, ForceMode.Force);

		}


		base.OnActivated();
	}
}
