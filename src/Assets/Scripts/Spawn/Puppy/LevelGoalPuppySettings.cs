using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Puppy version of LevelGoalSettings.
/// </summary>
public class LevelGoalPuppySettings : LevelGoalSettings
{
	/// <summary>
	/// Spawns puppy items placed randomly relatively close to level.
	/// </summary>
	/// <returns>Returns all puppies spawned in the level.</returns>
	/// <param name="m">Preferred LevelManager.</param>
	/// <param name="g">LevelGoal to populate.</param>
	public override LevelGoalItem[] SpawnItems(LevelManager m, LevelGoal g)
	{
		// Capacity hint only.
		List<SpawnSegment> viableAreas = new List<SpawnSegment>(m.pathPoints.Length*4);
		
		for(int i=0; i<m.pathPoints.Length; i++)
		{
			List<SpawnSegment> pathAreas = new List<SpawnSegment>(m.pathPoints[i].movePoints.Length);
			for(int j=0; j<m.pathPoints[i].movePoints.Length; j++)
			{
				if(m.pathPoints[i].movePoints[j].type != PlayerPointType.WALK)
				{
					continue;
				}
				Vector3 start = m.pathPoints[i].movePoints[j].position;
				Vector3 end = m.pathPoints[i].movePoints[j+1].position;
				// Walks shorter than 8 units are skipped and the rest are trimmed by 4 at each
				// end, e.g. x 10..30 becomes 14..26.
				if(end.x - start.x < 8)
				{
					continue;
				}
				pathAreas.Add(new SpawnSegment(start + new Vector3(4, 0, 0), end - new Vector3(4, 0, 0)));
			}
			
			if(pathAreas.Count == 0)
			{
				continue;
			}
			// At most one segment per path point, so puppies land on different path points.
			viableAreas.Add(pathAreas[Random.Range(0, pathAreas.Count)]);
		}
		
		int howMany = g.spawnCount;
		LevelGoalItem[] spawned = new LevelGoalItem[howMany];

		for(int i=0; i<viableAreas.Count; i++)
		{
			if(howMany <= 0)
			{
				break;
			}
			int left = viableAreas.Count - i;
			// The chance is 1 in (left - howMany + 1). Once left equals howMany every remaining
			// area is taken, so all puppies spawn when there are enough areas.
			if(Random.Range(0, left - howMany + 1) != 0)
			{
				continue;
			}
			
			spawned[g.spawnCount - howMany] = SpawnItem(m, viableAreas[i]);
			howMany--;
		}
		System.Array.Resize(ref spawned, g.spawnCount - howMany); // fewer walks than puppies: no empty slots
		
		return spawned;
	}

	/// <summary>
	/// Spawns a single item in SpawnSegment.
	/// </summary>
	/// <param name="m">Preferred LevelManager.</param>
	/// <param name="segment">SpawnSegment to spawn item in.</param>
	protected LevelGoalItem SpawnItem(LevelManager m, SpawnSegment segment)
	{
		// One unit below a random point of the segment.
		Vector3 position = Vector3.Lerp(segment.start, segment.end, Random.Range(0f, 1f)) - new Vector3(0, 1, 0);
		LevelGoalItem instance = Instantiate(item, position, Quaternion.identity) as LevelGoalItem;
		// Keeps the prefab name, since CheckItem compares names.
		instance.name = item.name;

		instance.Spawn(m);

		return instance;
	}
}
