using UnityEngine;

/// <summary>
/// A box collider laid along a diagonal run of angled grid cells.
/// </summary>
public struct AngledColliderData
{
	/// <summary>
	/// Values are copied on assignment, so changing a field of a copy leaves the stored collider
	/// data as it was.
	/// </summary>
	public Vector3 position;
	public Vector3 scale;
	public GridSpaceOrientation direction;
}
