using UnityEngine;

/// <summary>
/// A horizontal stretch between two points in which an item can be spawned.
/// </summary>
public struct SpawnSegment
{
	/// <summary>
	/// Items are placed by lerping between start and end; only x is checked when segments are
	/// built.
	/// </summary>
	public Vector3 start;
	public Vector3 end;

	public SpawnSegment(Vector3 s, Vector3 e)
	{
		start = s;
		end = e;
	}
}
