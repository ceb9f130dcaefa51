/*
 * Snaps the object to an edge or corner of a camera's view once, in Awake, keeping its own z.
 * Because of ExecuteInEditMode, this also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIAnchor : MonoBehaviour
{
	public Camera			cam;
	public UIAnchorPoint	anchor;
	
	public UIAnchor() {}
	private void Awake()
	{
		// Without a camera, the object stays where it is.
		if( !cam ) { return; }
		Vector3 p	= AnchoredCorner();
		var t	= transform;
		p.z		= t.position.z;
		t.position	= p;
	}
	
	/// <summary>
	/// The Vector2 viewport points have z 0, meaning zero distance from the camera. Awake replaces
	/// the resulting z anyway.
	/// </summary>
	protected Vector2 AnchoredCorner()
	{
		var p	= transform.position;
		
		switch( anchor )
		{
			// Edge anchors keep the object's coordinate along that edge: TOP keeps x and takes the
			// view's top y, while LEFT keeps y and takes the left x.
			case UIAnchorPoint.TOP:
			{
				var v	= cam.ViewportToWorldPoint(new Vector2(0f, 1f));
				v.x		= p.x;
				return v;
			}
			case UIAnchorPoint.BOTTOM:
			{
				var v	= cam.ViewportToWorldPoint(new Vector2(0f, 0f));
				v.x		= p.x;
				return v;
			}
			case UIAnchorPoint.LEFT:
			{
				var v	= cam.ViewportToWorldPoint(new Vector2(0f, 0f));
				v.y		= p.y;
				return v;
			}
			case UIAnchorPoint.RIGHT:
			{
				var v	= cam.ViewportToWorldPoint(new Vector2(1f, 0f));
				v.y		= p.y;
				return v;
			}
			case UIAnchorPoint.TOPLEFT:		return cam.ViewportToWorldPoint(new Vector2(0f, 1f));
			case UIAnchorPoint.TOPRIGHT:	return cam.ViewportToWorldPoint(new Vector2(1f, 1f));
			case UIAnchorPoint.BOTTOMLEFT:	return cam.ViewportToWorldPoint(new Vector2(0f, 0f));
			case UIAnchorPoint.BOTTOMRIGHT:	return cam.ViewportToWorldPoint(new Vector2(1f, 0f));
		}
		
		// Any other anchor value leaves the position unchanged.
		return p;
	}
}
