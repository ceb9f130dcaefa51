/*
 * ZombieCollection is a Resources asset listing zombie prefabs. GetSpawner builds a
 * ZombieCollectionSpawner that links each prefab to a matching goal. Before spawning,
 * PrepareSpawns must compute the needed and total shares from goal progress. SpawnZombie then
 * makes a weighted random pick and instantiates the chosen prefab.
 */
using UnityEngine;

public class ZombieCollectionSpawner
{
	protected ZombieCollection _collection;
	
	protected ZombieGoal[] _goals;
	protected float[] _weights;
	
	protected float _neededWeight;
	protected float _totalWeight;
	protected float _goalWeight;
	
	public ZombieCollectionSpawner(ZombieCollection c, ZombieGoal[] gl)
	{
		_collection = c;
		
		_weights = new float[c.zombies.Length];
		_goals = new ZombieGoal[c.zombies.Length];
		
		int count = 0;
		
		for (int i = 0; i < _goals.Length; i++)
		{
			// When several goals match the same prefab, the last one in gl wins.
			for (int j = 0; j < gl.Length; j++)
			{
				ZombieGoal goal = gl[j];
				
				if (!goal.settings.CheckZombie(c.zombies[i]))
				{
					continue;
				}
				
				_goals[i] = goal;
			}
			
			if (_goals[i] != null)
			{
				count++;
			}
		}
		
		// Splits the needed share evenly among prefabs that have a goal. For example, 4 matched
		// prefabs get 0.25 each.
		_goalWeight = 1.0f / count;
	}
	
	public void PrepareSpawns()
	{
		int neededZombies = 0;
		int totalZombies = 0;

		for (int i = 0; i < _goals.Length; i++)
		{
			if (_goals[i] == null)
			{
				continue;
			}
			
			// A goal that is already met adds 0 to neededZombies, but its full needed count still
			// adds to totalZombies.
			neededZombies += Mathf.Max(_goals[i].needed - _goals[i].count, 0);
			totalZombies += _goals[i].needed;
		}
		
		if (neededZombies > 0)
		{
			_neededWeight = 1.0f / neededZombies;
		}
		else
		{
			_neededWeight = 0;
		}
		
		_totalWeight = 1.0f / totalZombies;
	}
	
	public Zombie SpawnZombie(SpawnWeights w, float neededBias, float goals, float progress)
	{
		float needed = w.needed.GetWeight(goals, progress) * neededBias;
		float total = w.total.GetWeight(goals, progress);
		float totalWeight = 0;

		// Whatever share needed and total leave is spread evenly over every prefab. For example,
		// needed 0.3, total 0.2 and 5 prefabs give 0.1 each.
		float remainderWeight = (1 - needed - total) / _weights.Length;
		
		for (int i = 0; i < _weights.Length; i++)
		{
			float weight = remainderWeight;

			ZombieGoal goal = _goals[i];
			
			if (goal != null)
			{
				// The needed share follows each goal's remaining count. With 3 left for A and 1
				// for B, A gets 0.75 of it and B 0.25. Once every goal is met, it is split evenly
				// instead.
				if (_neededWeight > 0)
				{
					weight += needed * _neededWeight * Mathf.Max(goal.needed - goal.count, 0);
				}
				else
				{
					weight += needed * _goalWeight;
				}
				
				// The total share is proportional to each goal's full needed count, whatever has
				// already been spawned.
				weight += total * _totalWeight * goal.needed;
			}

			totalWeight += weight;
			_weights[i] = weight;
		}
		
		// val lies in [0, totalWeight - 0.01]. The walk below subtracts each weight until val goes
		// negative, so a prefab's chance tracks its weight. If val never drops below zero, null is
		// returned.
		float val = Random.Range(0.0f, totalWeight - 0.01f);
		
		Zombie zombie = null;

		for (int i = 0; i < _weights.Length; i++)
		{
			val -= _weights[i];
			
			if (val < 0)
			{
				zombie = UnityEngine.Object.Instantiate(_collection.zombies[i]) as Zombie;
				break;
			}
		}
		
		return zombie;
	}
}

public class ZombieCollection : ScriptableObject
{
	public const string collectionsDirectory = "SpawnSettings/";
	
	public Color displayColor;
	public Zombie[] zombies;
	
	public static ZombieCollection LoadCollection(string n)
	{
		string path = collectionsDirectory + n;

		return Resources.Load(path) as ZombieCollection;
	}
	
	public ZombieCollectionSpawner GetSpawner(ZombieGoal[] g)
	{
		return new ZombieCollectionSpawner(this, g);
	}
}
