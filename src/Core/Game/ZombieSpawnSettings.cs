/*
 * Extends the base spawn settings with zombie spawning: it loads and saves its own fields after
 * the base ones, estimates how many zombies a level can produce, and places zombies on free grid
 * cells one section at a time. After BeginLoad and CreateCollectionSpawner, each
 * SpawnSectionZombies call selects candidate spawns, decides how many to place, and picks cells
 * either uniformly or by a difficulty bias. Each new zombie is written into the caller's zombies
 * grid and list. Progress counters advance per call; StartTurn snapshots them, Rewind restores
 * that snapshot, and Continue raises the target and may switch weights.
 */
using UnityEngine;
using System.IO;

[System.Serializable]
public class ZombieSpawnSettings : SpawnSettings
{
	/// <summary>
	/// Blend factor for totalZombieSpawns: 0.5 puts the estimate halfway between the spawn point
	/// count and the repeat-spawn maximum.
	/// </summary>
	public const float totalZombieModifier = 0.5f;
	public ZombieCollection	collection;
	public SpawnWeights		weights;
	public SpawnWeights		continueWeights;
	public int				spawnCount;
	public int				continueCount;
	public bool				spawnsRepeat;
	
	protected	ZombieCollectionSpawner	_collectionSpawner;
	protected	int						_spawnSegment;
	protected 	int						_spawnedItems;
	/// <summary>
	/// Target set by BeginLoad; in non-repeating mode a negative value makes each section fill
	/// every available spawn.
	/// </summary>
	protected	int						_currentSpawnCount;
		
	/// <summary>
	/// Snapshot taken by StartTurn and restored by Rewind; _currentWeights is not part of it.
	/// </summary>
	protected	int						_lastTurnSpawnSegment;
	protected	int						_lastTurnSpawnedItems;
	protected	int						_lastTurnSpawnCount;
	protected	SpawnWeights			_currentWeights;
		
	public ZombieSpawnSettings(LevelBaseSettings s) : base(s)
	{
	}
	
	/// <summary>
	/// Reads fields in the exact order Serialize writes them after the base data, resolving the
	/// collection and both weight sets by name.
	/// </summary>
	public ZombieSpawnSettings(BinaryReader reader) : base(reader)
	{
		collection		= ZombieCollection.LoadCollection(reader.ReadString());
		weights			= SpawnWeights.LoadWeights(reader.ReadString());
		continueWeights	= SpawnWeights.LoadWeights(reader.ReadString());
		spawnCount		= reader.ReadInt32();
		continueCount	= reader.ReadInt32();
		spawnsRepeat 	= reader.ReadBoolean();
	}
	
	public int totalSpawnPoints
	{
		get { return spawns.spawnCount; }
	}
	
	public int totalPossibleZombieSpawns
	{
		get
		{
			// Non-repeating spawns fire once per spawn point, so the maximum equals the point
			// count.
			if(!spawnsRepeat)
				return spawns.spawnCount;

			// Segments are counted with different multiplicities. With five segments of two spawns
			// each, the named terms give 2 + 4 + 8 + 6 + 4 and the loop over segments 0 and 1 adds
			// 6 + 6, for 36.
			int count = 0;
			
			// Start
			count += spawns.SegmentSpawnCount(0);
			
			// First generation (2 spawns)
			count += spawns.SegmentSpawnCount(1) * 2;
			
			// Second generation (4 spawns)
			count += spawns.SegmentSpawnCount(spawns.segmentCount - 3) * 4;
			
			// Third generation (3 spawns)
			count += spawns.SegmentSpawnCount(spawns.segmentCount - 2) * 3;
			
			// Fourth generation
			count += spawns.SegmentSpawnCount(spawns.segmentCount - 1) * 2;
			
			// All other generations
			for(int i = 0; i < spawns.segmentCount - 3; i++) {
				count += spawns.SegmentSpawnCount(i) * 3;
			}
						
			return count;
		}
	}
	
	public int totalZombieSpawns
	{
		// Truncated midpoint: 10 spawn points and 36 possible spawns give 23.
		get { return (int)Mathf.Lerp(totalSpawnPoints, totalPossibleZombieSpawns, totalZombieModifier); }
	}
	
	public void BeginLoad(SpawnMarker marker)
	{
		// -1 leaves the target unset, so non-repeating sections fill every available spawn.
		BeginLoad(-1, marker);
	}
	
	public void BeginLoad(int s, SpawnMarker marker)
	{
		base.BeginLoad();
		
		if(marker && spawnsRepeat) {
			spawns.CreateMarkers(marker);
		}
		
		_currentSpawnCount 	= s;
		_currentWeights		= weights;
	}
	
	/// <summary>
	/// Must run before SpawnSectionZombies, which uses the spawner stored here.
	/// </summary>
	public void CreateCollectionSpawner(ZombieGoal[] g)
	{
		_collectionSpawner = collection.GetSpawner(g);
	}
	
	public void SpawnSectionZombies(int reclaimed, int shotsLeft, float goals, int k0, int k1, int k2, GRList<Zombie> spawnedZombies, Zombie[,] zombies)
	{
		_collectionSpawner.PrepareSpawns();
		
		int segmentCount, zombieCount, available, targetCount;
		
		if(!spawnsRepeat) {
			SelectSpawns(_spawnSegment, k0, k1, k2);
			segmentCount 	= spawns.segmentCount;
			zombieCount 	= segmentCount - _spawnSegment;
			available		= _selectedSpawns.Count;
			
			if(_currentSpawnCount < 0) {
				targetCount = available;
			}
			else {
				int target 		= _currentSpawnCount + Mathf.RoundToInt(reclaimed * _currentWeights.reclaimed);
				// Spreads what remains of the target over the segments still to come: target 12, 4
				// already spawned, 6 segments and _spawnSegment 2 give zombieCount 4 and round(8 /
				// 4) = 2 this section.
				targetCount 	= Mathf.RoundToInt((float)(target - _spawnedItems) / (float)zombieCount);
			}
		}
		else {
			// Repeating mode aims to fill every selected spawn whose grid cell is empty, and shots
			// left take the place of remaining segments in the difficulty formula.
			SelectAllSpawns(_spawnSegment, k0, k1, k2);
			segmentCount 	= spawns.segmentCount - 2;
			zombieCount 	= shotsLeft;
			available 		= 0;
			
			for(var i = 0; i < _selectedSpawns.Count; i++) {
				GridPoint	pt = GridUtils.IndexToPoint(spawns.width, spawns.height, _selectedSpawns[i].index);
				
				if(zombies[pt.x,pt.y] == null) {
					available++;
				}				
			}
			
			targetCount 	= available;
		}
		
		// Clamped so the index stops at the last usable segment; repeating mode excludes the final
		// two.
		_spawnSegment 			= Mathf.Min(_spawnSegment + 1, segmentCount - 1);
		// Difficulty rises as fewer remain: 6 segments and zombieCount 4 give 1 - 3/5 = 0.4, and
		// zombieCount 1 gives 1.
		float difficulty 		= 1f - (float)(zombieCount - 1) / (float)(spawns.segmentCount - 1);
		float difficultyWeight 	= _currentWeights.difficultyWeight.GetWeight(goals, difficulty);
		float difficultyBias 	= _currentWeights.difficultyBias.GetWeight(goals, difficulty);

		for(var i = 0; i < targetCount; i++)
		{
			int r;
			
			// With probability difficultyWeight the pick position comes from the bias (bias 0.5
			// with 10 free cells gives floor(0.49 * 10) = 4); otherwise it is uniform over the
			// free cells.
			if(Random.Range(0f, 1f) < difficultyWeight) {
				r = Mathf.FloorToInt((difficultyBias - 0.01f) * available);
			}
			else {
				r = Random.Range(0, available);							
			}
			
			// Choose random spawn point
			int chosenIndex 		= -1;
			float chosenWeight 		= 0f;
			SpawnMarker chosenMarker = null;
			
			// Walks to the r-th spawn that is neither used nor occupied; the entry is copied out,
			// flagged used and written back so it cannot be picked again.
			for(var j = 0; j < _selectedSpawns.Count; j++) {
				if(_selectedSpawns[j].used) {
					continue;
				}
				
				GridPoint	pt = GridUtils.IndexToPoint(spawns.width, spawns.height, _selectedSpawns[j].index);
				
				if(zombies[pt.x,pt.y] != null) {
					continue;
				}
				
				if(r > 0) {
					r--;
				}
				else {
					SelectedSpawn 	s = _selectedSpawns[j];
					s.used 			= true;
					_selectedSpawns[j] = s;
					
					chosenIndex 	= s.index;
					chosenWeight 	= s.weight;
					chosenMarker	= s.marker;
					
					break;
				}
			}
			
			// No free spawn remains, so the rest of this section's target is dropped.
			if(chosenIndex < 0) {
				break;
			}
			
			GridPoint	p 			= GridUtils.IndexToPoint(spawns.width, spawns.height, chosenIndex);
			Vector3 	pos 		= GridUtils.PositionAtPoint(spawns.width, spawns.height, p, spawns.scale) - new Vector3(0, 1f, 0);
			// Bias 0 keeps needed at 1; bias 1 lowers it to 1 minus the spawn's weight.
			float		needed		= Mathf.Lerp(1f, 1f - chosenWeight, _currentWeights.difficultyNeededBias.GetWeight(goals, difficulty));
			Zombie		z			= _collectionSpawner.SpawnZombie(_currentWeights, needed, goals, difficulty);
			
			z.transform.position = pos;
			z.Spawn(p);
			
			if(chosenMarker) {
				chosenMarker.SpawnZombie(z);
			}
			else {
				z.PlayIdle();
			}
			
			// Filling the grid cell makes later picks in this loop skip it, matching the decrement
			// of available.
			zombies[p.x,p.y] = z;
			spawnedZombies.Add(z);
			
			available--;
			_spawnedItems++;
		}
	}
	
	public void SetSegment(int segment)
	{
		_spawnSegment 		= segment;
	}
	
	public void StartTurn()
	{
		_lastTurnSpawnSegment 		= _spawnSegment;
		_lastTurnSpawnedItems 		= _spawnedItems;
		_lastTurnSpawnCount			= _currentSpawnCount;
	}
	
	public void Rewind()
	{
		_spawnSegment 		= _lastTurnSpawnSegment;
		_spawnedItems		= _lastTurnSpawnedItems;
		_currentSpawnCount	= _lastTurnSpawnCount;
	}
	
	public void Continue()
	{
		// Raises the target; continueWeights replaces the current weights only when set.
		_currentSpawnCount		+= continueCount;
		
		if(continueWeights != null) {
			_currentWeights		= continueWeights;
		}
	}
	
	/// <summary>
	/// Fraction of goals whose zombie belongs to this collection; goals without settings still
	/// count in the denominator, and no collection gives 0.
	/// </summary>
	public float ZombieRatios(ZombieGoal[] goals)
	{
		if(collection == null) {
			return 0f;
		}
		
		var count = 0;
		
		for(var i = 0; i < goals.Length; i++) {
			if(goals[i].settings == null) {
				continue;
			}
			
			if(System.Array.IndexOf(collection.zombies, goals[i].settings.zombie) >= 0) {
				count++;
			}
		}
		
		return (float)count / goals.Length;
	}
	
	public int GetAdjustedTotalSpawns(ZombieGoal[] goals)
	{
		// Each adjusted figure scales its total by ZombieRatios and truncates toward zero.
		return (int)(ZombieRatios(goals) * totalSpawnPoints);
	}
	
	public int GetAdjustedTotalPossibleSpawns(ZombieGoal[] goals)
	{
		return (int)(ZombieRatios(goals) * totalPossibleZombieSpawns);
	}
	
	public int GetAdjustedZombieSpawnCount(ZombieGoal[] goals)
	{
		return (int)(ZombieRatios(goals) * totalZombieSpawns);
	}
	
	public override void Serialize(BinaryWriter writer)
	{
		base.Serialize(writer);
		
		// Order must match the reading constructor; an absent continueWeights is saved as an empty
		// name.
		writer.Write(collection.name);
		writer.Write(weights.name);
		
		if(continueWeights != null) {
			writer.Write(continueWeights.name);
		}
		else {
			writer.Write(string.Empty);
		}
		
		writer.Write(spawnCount);
		writer.Write(continueCount);
		writer.Write(spawnsRepeat);
	}
}
