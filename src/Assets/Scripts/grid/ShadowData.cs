using UnityEngine;

/// <summary>
/// A quad of shadow cast from one edge of the grid: the top corners lie on the edge, the bottom ones away from the light.
/// </summary>
public class ShadowData
{
	/// <summary>
	/// A class, not a struct: every holder of the same reference sees a corner changed through any
	/// of them.
	/// </summary>
	public Vector3 topLeft;
	public Vector3 topRight;
	public Vector3 bottomLeft;
	public Vector3 bottomRight;
}
