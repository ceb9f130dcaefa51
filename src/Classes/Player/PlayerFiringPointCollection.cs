using UnityEngine;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class PlayerFiringPointCollection {
	[HideInInspector]
	[SerializeField]
	protected LevelBaseSettings _settings;

	[HideInInspector]
	[SerializeField]
	protected int _index;

	[SerializeField]
	[HideInInspector]
	protected int[] _firingPoints;
	public int firingPoints { get { return _firingPoints.Length; } }
	
	/// <summary>
	/// Setting a height already used by another point here is ignored, so heights stay unique
	/// within the collection. Paths are not rebuilt here; callers must call UpdatePaths.
	/// </summary>
	public int this[int ind] { 
		get { return _firingPoints[ind];}
		set {
			if (_firingPoints[ind] == value) {
				// No change
				return;
			}

			// Check any existing ones
			for (int k = 0; k < _firingPoints.Length; ++k) {
				if (k == ind) {
					// We don't check ourselves as there is no change
					continue;
				}
				if (_firingPoints[k] == value) {
					// It shares this level - don't apply change
					return;
				}
			}
			_firingPoints[ind] = value;
		}
	}

	public LevelBaseSettings settings {
		get { return _settings; }
		set { _settings = value; }
	}

	public int index {
		get { return _index; }
		set { _index = value; }
	}

	[HideInInspector]
	[SerializeField]
	protected PlayerMovePath[] _paths;

	/// <summary>
	/// Starts with one point at height 0 and no paths until UpdatePaths links it to a next
	/// collection.
	/// </summary>
	public PlayerFiringPointCollection(LevelBaseSettings s, int ind) {
		_settings = s;
		_index = ind;
		_firingPoints = new int[1];
		_paths = new PlayerMovePath[0];
	}

	public void UpdatePaths(PlayerFiringPointCollection next) {
		if (next == null) {
			// The way this works is, at any given point, we have x points in us, and y points in next
			// Each of our points connects to each of the next points, thus x*y paths will be created
			// The end point has no paths - ie. it's the end of the level
			return;
		}

		// Paths are laid out by our point, then next point: with 3 points here and 2 in next there
		// are 6 paths, and point 1 to next point 0 is path 2.
		int[] nextPoints = next._firingPoints;

		int numPaths = _firingPoints.Length * nextPoints.Length;
		
		// On a resize, existing paths are kept by flat index rather than by point pair, so every
		// path is re-fitted by the loop below.
		if (_paths == null || _paths.Length != numPaths) {
			// Create new paths that keep our existing points
			PlayerMovePath[] newPaths = new PlayerMovePath[numPaths];
			for (int k = 0; k < newPaths.Length; ++k) {
				if (_paths == null || _paths.Length <= k) {
					newPaths[k] = new PlayerMovePath();
				} else {
					newPaths[k] = _paths[k];
				}
			}
			_paths = newPaths;
		}
		
		int nnp = nextPoints.Length;
		for (int k = 0; k < _firingPoints.Length; ++k) {
			for (int l = 0; l < nnp; ++l) {
				_paths[k * nnp + l].Update(_settings, _index, _firingPoints[k], nextPoints[l]);
			}
		}
	}

	public void AddPoint(PlayerFiringPointCollection next) {
		// Six points is the cap; PlayerPath checks the same limit.
		if (_firingPoints.Length >= 6) {
			return;
		}

		List<int> newPoints = new List<int>(_firingPoints);
		
		// Find a free section on our level height
		int selPoint = 0;
		for (int k = 0; k < _settings.height; ++k) {
			bool isFree = true;
			for (int q = 0; q < _firingPoints.Length; ++q) {
				if (_firingPoints[q] == k) {
					// Used
					isFree = false;
					break;
				}
			}
			if (isFree) {
				// Found our spot
				selPoint = k;
				break;
			}
		}

		newPoints.Add(selPoint);
		_firingPoints = newPoints.ToArray();
		
		UpdatePaths(next);
	}

	/// <summary>
	/// Must run before the previous collection's OnNextPointRemoved, which reads the reduced point
	/// count here.
	/// </summary>
	public void RemovePoint(PlayerFiringPointCollection next, int index) {
		if (_firingPoints.Length <= 1) {
			// You can't delete the only point
			return;
		}

		int[] nextPoints = next == null ? null : next._firingPoints;

		List<int> newPoints = new List<int>(_firingPoints);
		newPoints.RemoveAt(index);

		if (next == null) {
			// There are no paths
			_firingPoints = newPoints.ToArray();
			return;
		}

		int newPathCount = newPoints.Count * nextPoints.Length;
		PlayerMovePath[] newPaths = new PlayerMovePath[newPathCount];
		
		int np = 0;
		// Drops the whole row of paths for the removed point: with next holding 2 points, removing
		// point 1 drops paths 2 and 3.
		for (int k = 0; k < _paths.Length; ++k) {
			if (k / nextPoints.Length == index) {
				// Skip paths that relate to this firing point.
				continue;
			}
			
			newPaths[np] = _paths[k];
			++np;
		}

		_firingPoints = newPoints.ToArray();
		_paths = newPaths;
	}

	/// <summary>
	/// Called after next has already lost its point, so its old count was one more than now.
	/// </summary>
	public void OnNextPointRemoved(int index, PlayerFiringPointCollection next) {
		if (next == null) {
			// Nothing to remove for paths
			return;
		}

		int numPaths = _firingPoints.Length * next._firingPoints.Length;
		PlayerMovePath[] newPaths = new PlayerMovePath[numPaths];
		
		int np = 0;
		// With 2 points here and next going from 3 points to 2, removing next point 1 drops old
		// paths 1 and 4.
		int nnp1 = next._firingPoints.Length + 1;
		for (int k = 0; k < _paths.Length; ++k) {
			if (k % nnp1 == index) {
				// Skip paths that relate to this firing point.
				continue;
			}
			
			newPaths[np] = _paths[k];
			++np;
		}
		
		_paths = newPaths;
	}

	public SelectedPlayerPathMovePoint[] GeneratePath(int pointIndex, int pathIndex, PlayerFiringPointCollection next, Ladder l, Chute c) {
		if (next == null) {
			// No paths.. what you gonna do?
			return null;
		}
		
		return _paths[pointIndex * next._firingPoints.Length + pathIndex].GeneratePath(l,c);
	}

	public void Draw(int pointIndex, int pathIndex, PlayerFiringPointCollection next) {
		Gizmos.color = Color.blue;
		for (int k = 0; k < _firingPoints.Length; ++k) {
			// Firing points sit one cell into their segment along x, with the stored value as the
			// grid row.
			Vector3 p = GridUtils.PositionAtPoint(_settings.width, _settings.height, new GridPoint(_index * _settings.segmentWidth + 1, _firingPoints[k]), _settings.scale);
			Gizmos.DrawCube(p, Vector3.one * 2f);
		}
		
		if (_paths == null || _paths.Length == 0) {
			return;
		}
		
		if (pointIndex >= 0) {
			if (next == null) {
				return;
			}
			PlayerMovePath path = _paths[pointIndex * next._firingPoints.Length + pathIndex];
			if (path == null) {
				return;
			}
			path.Draw(true);
		} else {
			for (int k = 0; k < _paths.Length; ++k) {
				_paths[k].Draw();
			}
		}
	}

	/// <summary>
	/// Grid x is always one cell into this segment, so only the stored row varies between points.
	/// </summary>
	public Vector3 GetFiringPointPosition(int f) {
		return GridUtils.PositionAtPoint(_settings.width, _settings.height, new GridPoint(_index * _settings.segmentWidth + 1, _firingPoints[f]), _settings.scale);
	}

	public int GetFiringPointIndex(int f) {
		return GridUtils.PointToIndex(_settings.width, _settings.height, new GridPoint(_index * _settings.segmentWidth + 1, _firingPoints[f]));
	}

	public void SetFiringPointPosition(int f, Vector3 point) {
		// Only the grid row of the position is kept; the x coordinate is ignored.
		GridPoint p = GridUtils.PointAtPosition(_settings.width, _settings.height, point, false, _settings.scale);
		this[f] = p.y;
	}

	public PlayerMovePath GetPlayerPath(int pointIndex, int pathIndex, PlayerFiringPointCollection next) {
		if (next == null) {
			return null;
		}
		
		return _paths[pointIndex * next._firingPoints.Length + pathIndex];
	}

	public bool GetPathEnabled(int pointIndex, int pathIndex, PlayerFiringPointCollection next) {
		if (next == null) {
			return false;
		}
		
		return _paths[pointIndex * next._firingPoints.Length + pathIndex].pathEnabled;
	}

	public void SetPathEnabled(bool val, int pointIndex, int pathIndex, PlayerFiringPointCollection next) {
		if (next == null) {
			return;
		}
		
		PlayerMovePath p = _paths[pointIndex * next._firingPoints.Length + pathIndex];
		if (p.pathEnabled == val) {
			// No change
			return;
		}
		// Each point keeps at least one enabled path, so the random walk always has a way onward.
		if (!val) {
			// Make sure we have at least one of these paths left active
			if (GetEnabledPathCount(pointIndex, next) <= 1) {
				return;
			}
		}
		
		p.pathEnabled = val;
	}

	public int GetEnabledPathCount(int pointIndex, PlayerFiringPointCollection next) {
		if (next == null) {
			return 0;
		}
		
		int count = 0;
		for (int k = 0; k < next._firingPoints.Length; ++k) {
			if (_paths[pointIndex * next._firingPoints.Length + k].pathEnabled) {
				++count;
			}
		}
		
		return count;
	}

	public int GetRandomPathIndex(int pointIndex, PlayerFiringPointCollection next) {
		if (next == null) {
			return -1;
		}
		
		// Random.Range with ints excludes the upper bound, so r picks one of the enabled paths.
		// The return value is an index into next's points; -1 means no path is enabled.
		int enabledCount = GetEnabledPathCount(pointIndex, next);
		
		// We can choose a random number, then find what firing point in the bunch that equates to
		int r = Random.Range(0, enabledCount);
		for (int k = 0; k < next._firingPoints.Length; ++k) {
			if (!_paths[pointIndex * next._firingPoints.Length + k].pathEnabled) {
				continue;
			}

			// This is the r'th firing point
			if (r > 0) {
				--r;
			} else {
				return k;
			}
		}

		return -1;
	}

	public List<int> GetFiringPointsList() {
		List<int> list = new List<int>(_firingPoints.Length);
		for (int k = 0; k < _firingPoints.Length; ++k) {
			list.Add(GridUtils.PointToIndex(_settings.width,_settings.height,new GridPoint(_index * _settings.segmentWidth + 1, _firingPoints[k])));
		}

		return list;
	}

	public TutorialQueue tutorial = null;
	/// <summary>
	/// Field order must match the reading constructor: tutorial name, point count, heights, path
	/// count, then each path.
	/// </summary>
	public void Serialize(BinaryWriter writer) {
		if (tutorial != null) {
			writer.Write(tutorial.name);
		} else {
			writer.Write(string.Empty);
		}
		writer.Write(_firingPoints.Length);
		for (int i = 0; i < _firingPoints.Length; ++i) {
			writer.Write(_firingPoints[i]);
		}
		// With no paths a count of 0 is written, so reading yields an empty path array.
		if (_paths != null) {
			writer.Write(_paths.Length);
		} else {
			// Path should exist but might not if problem
			writer.Write(0);
			return;
		}
		for (int i = 0; i < _paths.Length; ++i) {
			_paths[i].Serialize(writer);
		}
	}

	public PlayerFiringPointCollection(LevelBaseSettings s, int ind, BinaryReader reader) {
		_settings = s;
		_index = ind;
		tutorial = TutorialQueue.Load(reader.ReadString());
		_firingPoints = new int[reader.ReadInt32()];
		for (int k = 0; k < _firingPoints.Length; ++k) {
			_firingPoints[k] = reader.ReadInt32();
		}
		_paths = new PlayerMovePath[reader.ReadInt32()];
		for (int k = 0; k < _paths.Length; ++k) {
			_paths[k] = new PlayerMovePath(reader);
		}
	}

	/// <summary>
	/// Clearing first forces every path to be rebuilt in the default shape. With a null next the
	/// paths stay null.
	/// </summary>
	public void ResetPaths(PlayerFiringPointCollection next) {
		_paths = null;
		UpdatePaths(next);
	}

	/// <summary>
	/// Shifts every path point left by offset world units along x.
	/// </summary>
	public void OffsetPathPoints(int offset) {
		if (_paths == null) {
			return;
		}
		for (int k = 0; k < _paths.Length; ++k) {
			_paths[k].OffsetPoints(offset);
		}
	}
}
