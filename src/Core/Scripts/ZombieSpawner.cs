/*
 * Creates zombies from a prefab at the spawner's own position and grid cell, counting spawns
 * against an optional limit.
 */
using UnityEngine;

public class ZombieSpawner: MonoBehaviour
{
	public	GridPoint			point { get; protected set; }
	public	Zombie[,]			zombies { get; protected set; }
	public	Zombie				zombiePrefab;
	public	bool				spawnOpen { get; protected set; }
	public	int					moveDirection;
	
	public	int					maxSpawns 	= -1;
	
	protected	int				_spawnCount;
	
	public void Initialize(Grid g, Zombie[,] z)
	{
		// Samples half a unit above the transform to find the grid cell.
		point 		= GridUtils.PointAtPosition(g.width, g.height, transform.position + new Vector3(0, 0.5f, 0), false, 1f);
		zombies 	= z;
	}

	public Zombie SpawnZombie(System.Action<Zombie, int> killCallback)
	{
		Zombie	z		= Instantiate(zombiePrefab);
		
		z.transform.position 	= transform.position;
		z.Spawn(point);
		
		_spawnCount++;
		
		return z;
	}
	
	public void OnZombieKilled()
	{
	}
	
	public bool CheckSpawn()
	{
		// maxSpawns of zero or less means no limit; once the limit is reached the spawn stays
		// closed.
		if(maxSpawns > 0 && _spawnCount >= maxSpawns) {
			spawnOpen = false;
			return false;
		}
		
		// Open only when no collider overlaps a 0.45 radius sphere half a unit above the spawner.
		spawnOpen = !Physics.CheckSphere(transform.position + new Vector3(0, 0.5f, 0), 0.45f);
		
		return spawnOpen;
	}
}
