/*
 * Lets a bullet hit activate the node with the same enabled and use-count gating as Activate, then
 * optionally finishes the bullet and plays a sound.
 */
using System.Collections;
using UnityEngine;

public class BulletActivationNode : ConstructNode
{

	public bool destroyBullet;
	public string sound;

	public void Hit(BulletHitInfo info)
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
			StartCoroutine(DelayedActivate());
		}
		else
		{
			OnActivated(info.point, info.force);
		}

		if(destroyBullet)
		{
			info.bullet.Finish();
		}
		
		
		// This is reached only for accepted hits, so rejected hits make no sound.
		SFXManager.PlaySound(sound);
	}
	
	
	protected virtual IEnumerator DelayedActivate(Vector3 position, Vector3 force)
	{
		yield return new WaitForSeconds(activateDelay);
		
		OnActivated(position, force);
	}


	public void OnActivated(Vector3 position, Vector3 force)
	{
		OnActivated();
	}
}
