using UnityEngine;

/// <summary>
/// A box collider sampled from a row of grid edges, merged with the rows above and below it that line up.
/// </summary>
public class BlockColliderData
{
	public Vector3 position;
	public Vector3 scale;

	public Vector3 topLeft { get { return position + new Vector3(-scale.x * 0.5f, scale.y * 0.5f, 0f); } }
	public Vector3 topRight { get { return position + new Vector3(scale.x * 0.5f, scale.y * 0.5f, 0f); } }
	public Vector3 bottomLeft { get { return position + new Vector3(-scale.x * 0.5f, -scale.y * 0.5f, 0f); } }
	public Vector3 bottomRight { get { return position + new Vector3(scale.x * 0.5f, -scale.y * 0.5f, 0f); } }

	/// <summary>
	/// Takes in d if it has the same columns and touches this above or below. Returns whether it did.
	/// </summary>
	public bool Merge(BlockColliderData d)
	{
		if (!Mathf.Approximately(position.x, d.position.x) || !Mathf.Approximately(scale.x, d.scale.x))
			return false;
		if (!Mathf.Approximately(Mathf.Abs(position.y - d.position.y), (scale.y + d.scale.y) * 0.5f))
			return false;

		float top = Mathf.Max(topLeft.y, d.topLeft.y);
		float bottom = Mathf.Min(bottomLeft.y, d.bottomLeft.y);
		position.y = (top + bottom) * 0.5f;
		scale.y = top - bottom;
		return true;
	}
}
