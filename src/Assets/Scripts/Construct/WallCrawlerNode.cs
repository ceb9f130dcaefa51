using System.Collections;
using UnityEngine;

public class WallCrawlerNode : ConstructNode 
{

	public float distance;
	public float _movedDistance;
	public float moveSpeed = 30.0f;
	
	protected override void OnActivated()
	{
		// Attached nodes activate from Crawl once the distance is covered.
		StartCoroutine(Crawl());
	}
	
	
	protected IEnumerator Crawl()
	{
		Transform t = transform;

		Vector3 extents = GetComponent<Collider>().bounds.extents;

		// Layer mask 1, so only layer 0 counts as ground or wall.
		int mask = 1;

		_movedDistance = 0.0f;

		while(true)
		{
			// A distance of zero or less crawls forever.
			if(distance > 0)
			{
				if(_movedDistance >= distance)
				{
					base.OnActivated();

					yield break;
				}
			}
			yield return 0;
			
			
			float move = moveSpeed * Time.deltaTime;
			
			t.Translate(new Vector3(move, 0.0f, 0.0f), Space.Self);

			_movedDistance += move;

			// Probes downward from the rear edge, so the crawler turns only once its back end
			// leaves the ledge.
			Ray r = new Ray(t.TransformPoint(-extents.x / t.localScale.x, 0.0f, 0.0f), -t.up);
			
			RaycastHit h;
			
			// make sure there's ground
			if(Physics.Raycast(r, out h, extents.y + 0.25f, mask))
			{
				// we need to move it forward because of the weird offset of this script's actual position
				Vector3 offset = t.position - t.TransformPoint(new Vector3(-extents.x / t.localScale.x, -extents.y / t.localScale.y, 0.0f));
				
				t.position = h.point + offset;
			}
			else
			{
				// rotate the object
				Vector3 rot = t.eulerAngles;
				
				// No ground: turn down over the edge and skip the wall check this frame.
				rot.z -= 90.0f;
				
				t.eulerAngles = rot;

				// move off the ledge
				t.position += t.right * extents.x *2;
				continue;
			}
			
			r = new Ray(t.position, t.right);
			
			// check for wall
			if(Physics.Raycast(r, out h, extents.x + 0.05f, mask))
			{
				// rotate the object
				Vector3 rot = t.eulerAngles;
				
				rot.z += 90.0f;
				
				t.eulerAngles = rot;
			}
		}
	}
}
