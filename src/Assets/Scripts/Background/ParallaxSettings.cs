/*
 * Scatters random prefabs from parallaxObjects along a horizontal strip under a new "parallax"
 * container, then hands the container to a ParallaxObject with the camera and scrollRate. A higher
 * scrollRate gives a shorter strip. For example, width 40 and rate 0.5 start at -25 and stop past
 * 5. At most 100 objects are placed.
 */
using UnityEngine;

public class ParallaxSettings : ScriptableObject
{
	public Transform[] parallaxObjects;
	public float minItemSpacing;
	public float maxItemSpacing;
	public float scrollRate;
	public float zPosition;

	public void CreateParallaxObject(Camera cam, LevelBaseSettings s)
	{
		Transform container = new GameObject("parallax").transform;

		Vector3 pos = new Vector3(s.physicalWidth * -0.5f - 5, s.physicalHeight * -0.5f, zPosition);
		float posMax = pos.x + s.physicalWidth * (1f - scrollRate) + 10;
		pos.x += Random.Range(minItemSpacing, maxItemSpacing);

		for (int i = 0; pos.x < posMax && i < 100; i++)
		{
			int objIndex = Random.Range(0, parallaxObjects.Length);
			Transform t = Instantiate(parallaxObjects[objIndex]) as Transform;
			t.parent = container;
			Bounds b = t.GetComponent<Renderer>().bounds;
			// The bounds are read before the object is moved. For an instance at the origin,
			// -min.x and max.x are its left and right extents, so each left edge lands on the
			// running cursor.
			pos.x += -b.min.x;
			t.localPosition = pos;
			pos.x += b.max.x;
			pos.x += Random.Range(minItemSpacing, maxItemSpacing);
		}

		ParallaxObject po = container.gameObject.AddComponent<ParallaxObject>();
		po.Initialize(cam.transform, scrollRate);
	}
}
