/*
 * Flame variant sized by setting its transform scale to the box size.
 */
using UnityEngine;

public class FlameBox : Flame
{
	public FlameBox() {}

	public void Create(Transform parent, Vector3 localPos, Vector3 size, float duration, bool matchRotation)
	{
		_transform.localScale = size;
		Create(parent, localPos, duration, matchRotation);
	}
}
