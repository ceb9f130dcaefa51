/*
 * Rotates to targetRotation on activation and chains only when the rotation finishes. Activations
 * during the motion are ignored, although Activate has already counted the use.
 */
using UnityEngine;


public class Rotator : ConstructNode
{
	public Vector3 targetRotation;
	public SerializedGoKitSettings rotateSettings;
	
	protected bool _animating;
	
	protected override void OnActivated()
	{
		if(_animating)
		{
			return;
		}

		_animating = true;

		rotateSettings.LocalRotationTo(transform, targetRotation, OnFinishMove);
	}
	
	
	protected void OnFinishMove()
	{
		_animating = false;
		base.OnActivated();
	}
}
