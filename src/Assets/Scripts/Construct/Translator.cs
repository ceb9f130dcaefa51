/*
 * Moves by movePoint from the current local position on activation and chains when the move ends.
 * Repeated moves add up, so with (0,2,0) a node at y 1 ends at 3, then at 5.
 */
using UnityEngine;


public class Translator : ConstructNode
{
	public Vector3 movePoint;
	public SerializedGoKitSettings moveSettings;
	
	protected bool _animating;
	
	protected override void OnActivated()
	{
		if(_animating)
		{
			return;
		}

		_animating = true;

		Transform t = transform;

		moveSettings.LocalPositionTo(t, t.localPosition + movePoint, OnFinishMove);
	}
	
	
	protected void OnFinishMove()
	{
		_animating = false;
		base.OnActivated();
	}
}
