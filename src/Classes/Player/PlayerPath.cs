/*
 * Keeps the player route for a level as one firing-point collection per area, where collection i
 * owns the move paths to collection i+1 and the last owns none. Any edit that changes a
 * collection's point count or levels also rebuilds the previous collection's paths, because their
 * number and end heights depend on the next collection. GeneratePath walks the chain once, picking
 * a random start point and then a random enabled path at each step.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class PlayerPath {
	[HideInInspector]
	[SerializeField]
	protected LevelBaseSettings _settings;

	[SerializeField]
	[HideInInspector]
	protected PlayerFiringPointCollection[] _collections;
	public int collections { get { if (_collections == null) { return 0; } return _collections.Length; } }

	public int this[int i] { get { return _collections[i].firingPoints; } }

	public int this[int i, int j] {
		get { return _collections[i][j]; }
		// The collection may refuse a level that another of its points already uses, but paths are
		// rebuilt either way. This collection rebuilds toward the next, then the previous one
		// rebuilds toward this, since both sets end at the changed point.
		set {
			if (_collections[i][j] == value) {
				// No point
				return;
			}

			// Place in new value
			_collections[i][j] = value;

			// Need to update this collection and the previous one (if there is one)
			PlayerFiringPointCollection next = (i < _collections.Length - 1) ? _collections[i + 1] : null;
			_collections[i].UpdatePaths(next);
			if (i > 0) {
				_collections[i - 1].UpdatePaths(_collections[i]);
			}
		}
	}

	public LevelBaseSettings settings {
		get { return _settings; }
		// A different settings object discards all collections and paths and starts over.
		set {
			if (_settings == value) {
				return;
			}
			_settings = value;
			InitializeCollections();
		}
	}

	[HideInInspector]
	public int selectedCollectionIndex = -1;

	[HideInInspector]
	public int selectedFiringPointIndex = -1;
	
	[HideInInspector]
	public int selectedPathIndex = 0;

	public PlayerPath(LevelBaseSettings s) {
		_settings = s;
		InitializeCollections();
	}

	/// <summary>
	/// The previous collection rebuilds too, because its path count is its own points times this
	/// collection's points.
	/// </summary>
	public void AddPoint(int c) {
		if (_collections[c].firingPoints >= 6) {
			return;
		}

		PlayerFiringPointCollection next = (c < _collections.Length - 1 ) ? _collections[c + 1] : null;
		_collections[c].AddPoint(next);

		if (c > 0) {
			_collections[c - 1].UpdatePaths(_collections[c]);
		}

	}

	public void RemovePoint(int c, int fP) {
		if (_collections[c].firingPoints <= 1) {
			return;
		}

		PlayerFiringPointCollection next = (c < _collections.Length - 1 ) ? _collections[c + 1] : null;
		_collections[c].RemovePoint(next, fP);

		// Order matters: OnNextPointRemoved expects this collection to already hold one point
		// fewer, and takes the old count as the current count plus one. Example: previous has 2
		// points and this had 3 (6 paths); removing point 1 leaves 2, the stride is 3, paths 1 and
		// 4 are dropped, and 4 remain.
		if (c > 0) {
			_collections[c - 1].OnNextPointRemoved(fP, _collections[c]);
		}
	}

	public Vector3 GetFiringPointPosition(int c, int f) {
		return _collections[c].GetFiringPointPosition(f);
	}

	public void SetFiringPointPosition(int c, int f, Vector3 p) {
		// The old level is read first because the collection snaps the position to a grid row and
		// may refuse it. Paths are rebuilt only if the level actually changed.
		int firingLevel = _collections[c][f];

		_collections[c].SetFiringPointPosition(f, p);

		if (firingLevel == _collections[c][f]) {
			// No change
			return;
		}

		PlayerFiringPointCollection next = (c < _collections.Length - 1 ) ? _collections[c + 1] : null;
		_collections[c].UpdatePaths(next);

		if (c > 0) {
			_collections[c - 1].UpdatePaths(_collections[c]);
		}
	}

	public PlayerMovePath GetMovePath(int c, int f, int p) {
		PlayerFiringPointCollection next = (c < _collections.Length - 1 ) ? _collections[c + 1] : null;
		return _collections[c].GetPlayerPath(f,p,next);
	}

	public bool GetPlayerMovePathEnabled(int c, int f, int p) {
		PlayerFiringPointCollection next = (c < _collections.Length - 1 ) ? _collections[c + 1] : null;
		return _collections[c].GetPathEnabled(f,p,next);
	}

	public void SetPlayerMovePathEnabled(bool val, int c, int f, int p) {
		PlayerFiringPointCollection next = (c < _collections.Length - 1 ) ? _collections[c + 1] : null;
		_collections[c].SetPathEnabled(val,f,p,next);

	}

	public int GetEnabledPathCount(int c, int f) {
		PlayerFiringPointCollection next = (c < _collections.Length - 1 ) ? _collections[c + 1] : null;
		return _collections[c].GetEnabledPathCount(f,next);
	}

	public void SetPathCollectionTutorial(TutorialQueue t, int ind) {
		_collections[ind].tutorial = t;
	}
	
	public TutorialQueue GetPathCollectionTutorial(int ind) {
		return _collections[ind].tutorial;
	}
	
	/// <summary>
	/// Fire points and the end blockade are spawned only when there is more than one collection.
	/// With exactly one, the loop is skipped and the single entry uses the random start point with
	/// shotsAtEnd.
	/// </summary>
	public SelectedPlayerPathPoint[] GeneratePath(FirePoint firePoint, Transform blockade, int shotsAtEnd) {
		// Load prefabs
		Ladder ladder = ((GameObject) Resources.Load("ReferencedAssets/ladder")).GetComponent<Ladder>();
		Chute chute = ((GameObject) Resources.Load("ReferencedAssets/chute")).GetComponent<Chute>();

		SelectedPlayerPathPoint[] path = new SelectedPlayerPathPoint[_collections.Length];

		bool instantiateFirePoints = path.Length > 1;

		// Choose random point on first collection
		int firingPoint = Random.Range(0, _collections[0].firingPoints);

		// Each path index equals the target firing point in the next collection, so it becomes the
		// next step's start.
		for (int k = 0; k < _collections.Length - 1; ++k) {
			// Get random move path
			int p = _collections[k].GetRandomPathIndex(firingPoint, _collections[k + 1]);

			// Generate this collections walk path
			SelectedPlayerPathMovePoint[] pmp = _collections[k].GeneratePath(firingPoint, p, _collections[k + 1], ladder, chute);

			// Create path point for this collection
			path[k] = new SelectedPlayerPathPoint(_collections[k].GetFiringPointPosition(firingPoint), _collections[k].GetFiringPointIndex(firingPoint), 1, firingPoint, pmp, _collections[k].tutorial);

			if (path[k].shots > 1 && instantiateFirePoints) {
				Vector3 pos = path[k].position - new Vector3(0.0f,1.0f,0.0f);
				FirePoint fp = Object.Instantiate(firePoint, pos, Quaternion.identity);
				fp.SetShots(path[k].shots);
				path[k].firingPoint = fp;
			}
			// Traverse onwards!
			firingPoint = p;
		}

		// Add to end
		path[path.Length - 1] = new SelectedPlayerPathPoint(_collections[_collections.Length - 1].GetFiringPointPosition(firingPoint), _collections[_collections.Length - 1].GetFiringPointIndex(firingPoint), shotsAtEnd, firingPoint, null, _collections[_collections.Length - 1].tutorial);

		Vector3 endPos = path[path.Length - 1].position - new Vector3(0.0f,1.0f,0.0f);
		if (path[path.Length - 1].shots > 1 && instantiateFirePoints) {
			FirePoint fp = Object.Instantiate(firePoint, endPos, Quaternion.identity);
			fp.SetShots(path[path.Length - 1].shots);
			path[path.Length - 1].firingPoint = fp;
		}

		if (instantiateFirePoints) {
			Object.Instantiate(blockade, endPos, Quaternion.identity);
		}

		return path;
	}

	public List<int> GetFiringPointsList(int ind) {
		return _collections[ind].GetFiringPointsList();
	}
	
	public void Draw() {
		if (selectedCollectionIndex >= 0) {
			PlayerFiringPointCollection next = (selectedCollectionIndex < _collections.Length - 1 ) ? _collections[selectedCollectionIndex + 1] : null;
			_collections[selectedCollectionIndex].Draw(selectedFiringPointIndex, selectedPathIndex, next);
		} else {
			for (int k = 0; k < _collections.Length; ++k) {
				_collections[k].Draw(-1, 0, null);
			}
		}
	}

	public void Serialize(BinaryWriter writer) {
		writer.Write(_settings.name);
		writer.Write(_collections.Length);
		for (int i = 0; i < _collections.Length; ++i) {
			_collections[i].Serialize(writer);
		}
	}

	/// <summary>
	/// Settings are reloaded by the name Serialize wrote, and each collection gets its array
	/// position as its index.
	/// </summary>
	public PlayerPath(BinaryReader reader) {
		_settings = LevelBaseSettings.LoadSettings(reader.ReadString());

		_collections = new PlayerFiringPointCollection[reader.ReadInt32()];
		for (int k = 0; k < _collections.Length; ++k) {
			_collections[k] = new PlayerFiringPointCollection(_settings, k, reader);
		}
	}

	/// <summary>
	/// Renumbers the kept collections under the new settings, whose area count must cover them all.
	/// A kept collection that follows a removed run makes the previous kept one rebuild its paths
	/// from scratch; otherwise the previous one's points are shifted. Example: removing {1} from
	/// 0..3 resets new 0 toward old 2, then shifts new 1 by (3-2)*physicalSegmentWidth -
	/// segmentWidth.
	/// </summary>
	public void RemoveSegments(LevelBaseSettings s, int[] segments) {
		_settings = s;
		int removeWidth = segments.Length * _settings.segmentWidth;
		PlayerFiringPointCollection[] newCollections = new PlayerFiringPointCollection[_settings.areas];
		int index = 0;
		bool hasDraggedLeft = false;
		for (int k = 0; k < _collections.Length; ++k) {
			if (System.Array.IndexOf(segments,k) >= 0) {
				hasDraggedLeft = true;
				continue;
			}

			newCollections[index] = _collections[k];
			newCollections[index].settings = _settings;
			newCollections[index].index = index;

			if (index > 0) {
				if (hasDraggedLeft) {
					newCollections[index-1].ResetPaths(newCollections[index]);
				} else {
					newCollections[index-1].OffsetPathPoints((k-index)*_settings.physicalSegmentWidth - removeWidth);
				}
			}

			++index;
			hasDraggedLeft = false;
		}
		_collections = newCollections;
		// The last collection loses its paths, then every neighbouring pair is refreshed so path
		// ends match the new positions.
		_collections[_collections.Length - 1].ResetPaths(null);
		for (int k = 1; k < _collections.Length; ++k) {
			_collections[k - 1].UpdatePaths(_collections[k]);
		}
	}

	/// <summary>
	/// Null settings leave the collections as they are. A collection builds its paths only after
	/// the next one exists, because the path count depends on the next collection.
	/// </summary>
	protected void InitializeCollections() {
		if (_settings == null) {
			return;
		}
		_collections = new PlayerFiringPointCollection[_settings.areas];
		for (int k = 0; k < _collections.Length; ++k) {
			_collections[k] = new PlayerFiringPointCollection(_settings, k);
			if (k > 0) {
				_collections[k - 1].UpdatePaths(_collections[k]);
			}
		}
	}
}
