/*
 * Keeps an editable polyline of 2D points in the object's local space, plus a scale, and answers
 * geometric queries about it in world space. PlacePoints and ClosestPointOnPath convert through
 * the transform, and OnDrawGizmos draws with the same matrix so the gizmo matches. AddPoint and
 * RemovePoint replace the whole array, and RemovePoint never goes below three points.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathLayout : MonoBehaviour {
	[HideInInspector][SerializeField]
	protected float _scale = 1.0f;
	[SerializeField][HideInInspector]
	protected Vector2[] _points = new Vector2[3]{new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, 0)};

	public float scale {
		get {return _scale;}
		// Clamped to 0.1–100. The value is both the gizmo sphere radius and half the spacing that
		// AddPoint uses.
		set {_scale = Mathf.Clamp(value, 0.1f, 100);}
	}

	public Vector2[] points {
		get {return _points;}
	}

	public Vector2 this[int i] {
		get {return _points[i];}
		set {_points[i] = value;}
	}

	public int pointCount {
		get{return _points.Length;}
	}

	public void AddPoint() {
		List<Vector2> newPoints = new List<Vector2>(_points);
		// Continues the last segment's direction for 2 × scale. With last points (1,0),(2,0) and
		// scale 1, the new point is (4,0). This needs at least two existing points.
		Vector2 nextPoint = _points[_points.Length-1] + (_points[_points.Length-1] - _points[_points.Length-2]).normalized * _scale * 2;
		newPoints.Add(nextPoint);
		_points = newPoints.ToArray();
	}
	public void RemovePoint() {
		if(_points.Length <= 3) return;
		List<Vector2> newPoints = new List<Vector2>(_points);
		newPoints.RemoveAt(_points.Length-1);
		_points = newPoints.ToArray();
	}

	public Vector2[] PlacePoints(int count) {
		float length = MeasureLength();
		// Spacing of the output points along the polyline. Points (0,0),(1,0),(2,0) with count 3
		// give length 2 and step 1, so the outputs are (0,0),(1,0),(2,0).
		float step = length/(count-1);

		Vector2[] p = new Vector2[count];
		int currPointIndex = 1;
		float currDistance = 0.0f;
		for(int i = 0; i < p.Length-1; ++i) {
			if(currPointIndex >= _points.Length) break;
			float distance = Vector2.Distance(_points[currPointIndex-1], _points[currPointIndex]);
			// Carries leftover distance into the following segments until it fits within the
			// current one, so one step can cross several short segments.
			while(currDistance > distance) {
				currDistance -= distance;
				currPointIndex += 1;
				distance = Vector2.Distance(_points[currPointIndex-1], _points[currPointIndex]);
			}
			p[i] = _points[currPointIndex-1] + (_points[currPointIndex] - _points[currPointIndex-1]).normalized * currDistance;
			currDistance += step;
		}
		// Pins the last output to the final vertex, so accumulated float error in the walk cannot
		// leave it short.
		p[p.Length-1] = _points[_points.Length-1];
		TransformPoints(p);
		return p;
	}

	public float MeasureLength() {
		float length = 0.0f;
		for(int i = 1; i < _points.Length; ++i) {
			length += Vector3.Distance(_points[i-1], _points[i]);
		}
		return length;
	}

	public Vector2 ClosestPointOnPath(Vector2 point) {
		// Converts the world-space query into local space, where the stored points live; the
		// closest segment point is converted back before returning.
		point = transform.InverseTransformPoint(point);
		float closestDist = float.MaxValue;
		Vector2 closestPoint = _points[0];
		for(int i = 1; i < _points.Length; ++i) {
			Vector2 prospect = VectorUtils.ClosestPointOnLine2D(_points[i-1], _points[i], point);
			float tempDist = Vector2.SqrMagnitude(prospect - point);
			if(tempDist < closestDist) {
				closestDist = tempDist;
				closestPoint = prospect;
			}
		}
		return transform.TransformPoint(closestPoint);
	}
	protected void TransformPoints(Vector2[] p) {
		Transform t = transform;
		for(int i = 0; i < p.Length; ++i) {
			p[i] = t.TransformPoint(p[i]);
		}
	}

	void OnDrawGizmos () {
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.color = Color.blue;
		for(int i = 0; i < _points.Length; ++i) {
			Gizmos.DrawSphere(_points[i], _scale);
		}
		for(int i = 1; i < _points.Length; ++i) {
			Gizmos.DrawLine(_points[i-1], _points[i]);
		}
	}
}
