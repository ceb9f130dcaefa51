/*
 * Holds one editable walking route from a firing point to a firing point in the next segment, as
 * typed points whose first is the start and last is the end. Update lays down a default shape from
 * the two heights. AddPoint and RemovePoint insert or drop interior points two at a time, and
 * after edits the interior points are re-fitted from their neighbours with UpdatePosition.
 * GeneratePath turns the points into runtime move points, spawning ladders and chutes for vertical
 * steps.
 */
using UnityEngine;
using System.IO;

using System.Collections.Generic;

[System.Serializable]
public class PlayerMovePath {

	[SerializeField]
	[HideInInspector]
	protected PlayerPathPoint[] _points;
	public int points { get { return _points.Length; } }
	public bool pathEnabled = true;

	/// <summary>
	/// Snaps x and y to the nearest half unit (3.3 becomes Round(6.6)*0.5 = 3.5), then re-fits the
	/// interior neighbour on each side. The first and last points are never re-fitted here.
	/// </summary>
	public Vector3 this[int i] {
		get { return _points[i].position; }
		set {
			_points[i].position = value;
			
			// round to .5 segments
			_points[i].position.x = Mathf.Round(_points[i].position.x*2.0f)*0.5f;
			_points[i].position.y = Mathf.Round(_points[i].position.y*2.0f)*0.5f;

			if (i > 1) {
				_points[i - 1].UpdatePosition(_points[i - 2].position, _points[i].position);
			}

			if (i < _points.Length - 2) {
				_points[i + 1].UpdatePosition(_points[i].position, _points[i + 2].position);
			}
		}
	}

	public PlayerMovePath() {
		pathEnabled = true;
	}

	public PlayerMovePath(BinaryReader reader) {
		pathEnabled = reader.ReadBoolean();
		_points = new PlayerPathPoint[reader.ReadInt32()];
		for (int k = 0; k < _points.Length; ++k) {
			_points[k] = new PlayerPathPoint(reader);
		}
	}

	/// <summary>
	/// The end sits one segment width further along, at the next height. The default shape is
	/// rebuilt only when there are no points or the count matches the other case's default, so a
	/// path the user has extended keeps its points. In every case the ends are then re-anchored and
	/// the interior points re-fitted.
	/// </summary>
	public void Update(LevelBaseSettings s, int ind, int startHeight, int endHeight) {
		// Start / end points are first and last items
		Vector3 startPoint = GridUtils.PositionAtPoint(s.width, s.height, new GridPoint(ind * s.segmentWidth + 1, startHeight), s.scale);
		Vector3 endPoint = GridUtils.PositionAtPoint(s.width, s.height, new GridPoint((ind + 1) * s.segmentWidth + 1, endHeight), s.scale);
		
		if (startHeight != endHeight)
			if (_points == null || _points.Length == 2) {
				// Start / middle / end for different heights
				PlayerPathPoint[] newPoints = new PlayerPathPoint[] {
					new PlayerPathPoint(startPoint, PlayerPointType.WALK),
					new PlayerPathPoint(new Vector3(startPoint.x + (endPoint.x - startPoint.x) * 0.5f, startPoint.y, startPoint.z), endPoint.y > startPoint.y ? PlayerPointType.CLIMB : PlayerPointType.SLIDE),
					new PlayerPathPoint(new Vector3(startPoint.x + (endPoint.x - startPoint.x) * 0.5f, endPoint.y, endPoint.z), PlayerPointType.WALK),
					new PlayerPathPoint(endPoint, PlayerPointType.STOP)
				};

				_points = newPoints;
			}

		if (startHeight == endHeight)
			if (_points == null || _points.Length == 4) {
				// Start / end for same height
				PlayerPathPoint[] newPoints = new PlayerPathPoint[] {
					new PlayerPathPoint(startPoint, PlayerPointType.WALK),
					new PlayerPathPoint(endPoint, PlayerPointType.STOP)
				};
				
				_points = newPoints;
			}

		_points[0].position = startPoint;
		_points[_points.Length - 1].position = endPoint;

		for (int k = 1; k < _points.Length - 1; ++k) {
			_points[k].UpdatePosition(_points[k - 1].position, _points[k + 1].position);
		}
	}

	public PlayerPointType GetPointType(int ind) {
		return _points[ind].type;
	}

	/// <summary>
	/// Accepts ind 0 to Length-2 and inserts two points at the midpoint of the segment from ind to
	/// ind+1. Example: W,C,W,S with ind 0 becomes W,C,W,C,W,S; after a non-WALK point the order is
	/// W then C. The new points are not re-fitted.
	/// </summary>
	public void AddPoint(int ind) {
		if (ind < 0 || ind >= _points.Length - 1) {
			// You can't add to the beginning, or end, of the list - this prevents clicks on the dots (and then adding incorrectly)
			return;
		}

		List<PlayerPathPoint> newPoints = new List<PlayerPathPoint>(_points);
		PlayerPointType origType = _points[ind].type;
		Vector3 middle = _points[ind].position + ((_points[ind + 1].position - _points[ind].position) * 0.5f);
		newPoints.Insert(ind + 1, new PlayerPathPoint(middle, origType == PlayerPointType.WALK ? PlayerPointType.CLIMB : PlayerPointType.WALK));
		newPoints.Insert(ind + 2, new PlayerPathPoint(middle, origType == PlayerPointType.WALK ? PlayerPointType.WALK : PlayerPointType.CLIMB));


		_points = newPoints.ToArray();
	}

	/// <summary>
	/// Removes the chosen interior point and a partner: a WALK point takes the one before it, any
	/// other type the one after. Example: W,C,W,C,W,S with ind 2 leaves W,C,W,S. Paths of four
	/// points or fewer are left alone.
	/// </summary>
	public void RemovePoint(int ind) {
		if (ind <= 0 || ind >= _points.Length - 1) {
			// You can't remove from the beginning, or end, of the list
			return;
		}
		if (_points.Length <= 4) {
			// Cannot delete first or last point, so we need at least 4
			return;
		}

		List<PlayerPathPoint> newPoints = new List<PlayerPathPoint>(_points);

		PlayerPointType origType = _points[ind].type;
		newPoints.RemoveAt(ind);
		if (origType == PlayerPointType.WALK) {
			newPoints.RemoveAt(ind - 1);
		} else {
			newPoints.RemoveAt(ind);
		}

		_points = newPoints.ToArray();

		for (int k = 1; k < _points.Length - 1; ++k) {
			_points[k].UpdatePosition(_points[k - 1].position, _points[k + 1].position);
		}
	}

	/// <summary>
	/// The first entry is always WALK and the last STOP, whatever their stored types. A non-WALK
	/// interior point climbs when the next point is higher, with a ladder one unit below it sized
	/// to the rounded rise.
	/// </summary>
	public SelectedPlayerPathMovePoint[] GeneratePath(Ladder ladder, Chute chute) {
		SelectedPlayerPathMovePoint[] path = new SelectedPlayerPathMovePoint[_points.Length];

		path[0] = new SelectedPlayerPathMovePoint(_points[0].position, PlayerPointType.WALK);
		path[path.Length - 1] = new SelectedPlayerPathMovePoint(_points[_points.Length - 1].position, PlayerPointType.STOP);

		for (int k = 1; k < _points.Length - 1; ++k) {
			if (_points[k].type == PlayerPointType.WALK) {
				path[k] = new SelectedPlayerPathMovePoint(_points[k].position, PlayerPointType.WALK);
			} else {
				// For the climb, slide, and stop points, we need to find out whether we're climbing or we're falling
				if (_points[k+1].position.y > _points[k].position.y) {
					Ladder l = Object.Instantiate(ladder, _points[k].position - new Vector3(0.0f,1.0f,0.0f), Quaternion.identity);
					l.height = Mathf.RoundToInt(_points[k + 1].position.y - _points[k].position.y);
					l.Create();
					path[k] = new SelectedPlayerPathMovePoint(_points[k].position, PlayerPointType.CLIMB);
				} else {
					// Find out how far down we can fall
					RaycastHit hit;
					
					// Measures free space straight down with the given layer mask, minus one unit.
					// If the path's drop differs from that by more than one, a chute is spawned
					// and the point slides; otherwise it falls. Example: going from y 10 to y 4
					// with 6 measured gives a fall, while 9 measured gives a chute of height 6+2 =
					// 8.
					Physics.Raycast(_points[k].position, Vector3.down, out hit, 1000.0f, 65537);
					hit.distance -= 1.0f;
					
					Debug.Log(hit.distance);
					
					PlayerPointType ppt = PlayerPointType.FALL;
					
					if (Mathf.Abs(_points[k].position.y - _points[k + 1].position.y - hit.distance) > 1.0f) {
						Chute c = Object.Instantiate(chute, _points[k].position + new Vector3(0.0f, 1.0f, 0.0f), Quaternion.identity);
						c.height = Mathf.RoundToInt(_points[k].position.y - _points[k+1].position.y) + 2; // 2 for 'hanging down'
						c.Create();
						ppt = PlayerPointType.SLIDE;
					}
					
					path[k] = new SelectedPlayerPathMovePoint(_points[k].position, ppt);

				}
			}

		}

		return path;
	}

	/// <summary>
	/// Disabled paths draw nothing. Only a selected path gets the end cube, and spheres mark
	/// interior points only.
	/// </summary>
	public void Draw(bool drawCap = false) {
		if (!pathEnabled) {
			return;
		}

		if (drawCap) {
			Gizmos.color = Color.blue;
			Gizmos.DrawCube(_points[_points.Length - 1].position, Vector3.one * 2f);
		}
		for (int k = 0; k < _points.Length - 1; ++k) {
			Gizmos.color = Color.white;
			Gizmos.DrawLine(_points[k].position, _points[k + 1].position);

			Gizmos.color = Color.cyan;
			if (k != 0) {
				Gizmos.DrawSphere(_points[k].position, .5f);
			}
		}
	}

	/// <summary>
	/// The write order must match the BinaryReader constructor: enabled flag, count, then the
	/// points.
	/// </summary>
	public void Serialize(BinaryWriter writer) {
		writer.Write(pathEnabled);
		writer.Write(_points.Length);
		for (int i = 0; i < _points.Length; ++i) {
			_points[i].Serialize(writer);
		}
	}

	public void OffsetPoints(int offset) {
		for (int i = 0; i < _points.Length; ++i) {
			_points[i].position.x -= offset;
		}
	}
}
