/*
 * Evaluates a cubic Hermite spline through control points and samples it for drawing, resampling
 * and length measurement. The Vector3 overloads space the control points evenly in t. The Vector4
 * overloads read each point's w as its time in 0–1, and ComputePointTimes fills those w values
 * from cumulative X, cumulative Y or measured arc length. When the first and last points are
 * equal, the path is treated as closed; otherwise the end neighbours are mirrored.
 * CreateSmoothedPath and MeasureLength walk t in small fixed steps and sum chord lengths.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathUtils {
    /// <summary>
    /// Orientation values other than the three listed leave the w values untouched.
    /// </summary>
    public static void ComputePointTimes(Vector4[] points, PathOrientation orientation) {
        switch(orientation) {
        case PathOrientation.DISTANCE:
            ComputePointTimesDistance(points);
            break;
        case PathOrientation.X:
            ComputePointTimesX(points);
            break;
        case PathOrientation.Y:
            ComputePointTimesY(points);
            break;
        }
    }

	protected static void ComputePointTimesX(Vector4[] points) {
		// w becomes the cumulative X travel, normalised so the last point is 1. For example, x of
		// 0,2,3 gives 0, 0.667, 1.
		points[0].w = 0.0f;
		for(int i = 1; i < points.Length; ++i) {
			points[i].w = points[i-1].w + Mathf.Abs(points[i-1].x-points[i].x);
		}
		// The divisor is the last point's w, which is only divided on the final iteration, so
		// every earlier point is divided by the unnormalised total.
		for(int i = 0; i < points.Length; ++i) {
			points[i].w /= points[points.Length-1].w;
		}
	}

	protected static void ComputePointTimesY(Vector4[] points) {
		points[0].w = 0.0f;
		for(int i = 1; i < points.Length; ++i) {
			points[i].w = points[i-1].w + Mathf.Abs(points[i-1].y-points[i].y);
		}
		for(int i = 0; i < points.Length; ++i) {
			points[i].w /= points[points.Length-1].w;
		}
	}

	/// <summary>
	/// Starts from uniform times and then runs three passes. Each pass walks the spline, using the
	/// current w values, in 0.005 steps up to each point's uniform time i/(n-1). It records the
	/// distance covered there and sets w to that distance over the total. Each pass therefore feeds
	/// the next.
	/// </summary>
	protected static void ComputePointTimesDistance(Vector4[] points) {
		float[] distances = new float[points.Length];
		int passes = 3;
		for(int i = 0; i < points.Length; ++i) {
			points[i].w = (float)i / (float)(points.Length-1);
		}
		for(int pass = 0; pass < passes; ++pass) {
			float currTime = 0;
			float currDist = 0;
			float timeStep = 0.005f;
			Vector3 lastPoint = points[0];
			for(int i = 0; i < points.Length; ++i) {
				float pointTime = (float)i / (float)(points.Length-1);
				while(currTime < pointTime) {
					Vector3 next = PointOnPath(points, currTime);
					currDist += Vector3.Distance(lastPoint, next);
					lastPoint = next;
					currTime += timeStep;
				}
				distances[i] = currDist;
			}
			float totalDist = distances[points.Length-1];
			for(int i = 0; i < points.Length; ++i) {
				points[i].w = distances[i] / totalDist;
			}
		}
	}


	public static Vector3 PointOnPath(Vector3[] points, float t) {  
		if(points.Length < 2) {
			Debug.LogWarning("Points not long enough");
			return Vector3.zero;
		}
		int i = points.Length-1;
		// Picks the segment from t. With 5 points and t = 0.6, t × 4 = 2.4 gives segment 2 and a
		// local t of 0.4. t = 1 is clamped to segment 3 with a local t of 1.
		int p = Mathf.Min(Mathf.FloorToInt(t*(float)i), i-1);
		if(p >= points.Length-1) {
			Debug.LogWarning("Point index out of range");
			return Vector3.zero;
		}
		bool loop = points[0] == points[points.Length-1];
		Vector4 p0 = points[p];
		Vector4 p1 = points[p+1];
		// The neighbour before the first point is the second-to-last point on a closed path, or
		// otherwise p0 mirrored away from p1.
		Vector4 p2 = (p != 0) ? points[p-1] : (loop) ? points[points.Length-2] : points[0] + (points[0]-points[1]);
		Vector4 p3 = (p < points.Length-2) ? points[p+2] : (loop) ? points[0] : points[points.Length-1] + (points[points.Length-1]-points[points.Length-2]);
        // Evenly spaced times make every time gap equal, so InterpPoint's tangent scales become 1,
        // giving standard Catmull-Rom tangents.
        p2.w = (p - 1.0f) / (float)i;
        p0.w = (float)p / (float)i;
		p1.w = (p + 1.0f) / (float)i;
		p3.w = (p + 2.0f) / (float)i;
		float tLocal = t * i - p;
		return InterpPoint(p2, p0, p1, p3, tLocal);
	}


	public static Vector3 PointOnPath(Vector4[] points, float t) {  
		int currPoint = 0;
		// Finds the first point whose w is at least t and uses the segment ending there. This
		// relies on w ascending from point to point.
		for(int i = 1; i < points.Length; ++i) {
			if(t <= points[i].w) {
				currPoint = i - 1;
				break;
			}
		}
		return PointOnPath(points, currPoint, t);
	}

	public static Vector3 PointOnPath(Vector4[] points, int pointIndex, float t) {
		if(points.Length < 2) {
			Debug.LogWarning("Points not long enough");
			return Vector3.zero;
		}
		if(pointIndex >= points.Length - 1) {
			Debug.LogWarning("Point index out of range");
			return Vector3.zero;
		}
		
		bool loop = points[0] == points[points.Length-1];
		Vector4 p1 = points[pointIndex];
		Vector4 p2 = points[pointIndex+1];
		Vector4 p0 = (pointIndex != 0) ? points[pointIndex - 1] : (loop) ? points[points.Length-2] : points[0] + (points[0]-points[1]);
		Vector4 p3 = (pointIndex < points.Length - 2) ? points[pointIndex + 2] : (loop) ? points[0] : points[points.Length-1] + (points[points.Length-1]-points[points.Length-2]);

		// Rescales t to 0–1 within the segment. With w values 0.2 and 0.5, t = 0.35 gives 0.5.
		float localT = (t - points[pointIndex].w) / (points[pointIndex+1].w - points[pointIndex].w);

		return InterpPoint(p0, p1, p2, p3, localT);
	}

	public static void DrawPath(Vector3[] points) {
		Vector3 p1 = points[0];
		Vector3 p2 = points[0];
        // Draws 20 line pieces per control point, starting from the first point and ending at t =
        // 1.
        int count = points.Length * 20;
        for(int i = 0; i < count; ++i) {
			p1 = p2;
			p2 = PointOnPath(points, (float)(i+1) / (float)count);
			Gizmos.DrawLine(p1, p2);
		}
	}
	public static void DrawPath(Vector4[] points) {
		Vector3 p1 = points[0];
		Vector3 p2 = points[0];
		int count = points.Length * 20;
		for(int i = 0; i < count; ++i) {
			p1 = p2;
			p2 = PointOnPath(points, (float)(i+1) / (float)count);
			Gizmos.DrawLine(p1, p2);
		}
	}


	public static void DrawPathDots(Vector4[] points) {
		// Samples start at t = 1/count, so a dot lands on the end point but not on the start
		// point.
		int count = points.Length * 20;
		for(int i = 0; i < count; ++i) {  
			Gizmos.DrawSphere(PointOnPath(points, (float)(i+1) / (float)count), 0.1f);
		}
	}
	public static void DrawPathDots(Vector3[] points) {
		int count = points.Length * 20;
		for(int i = 0; i < count; ++i) {  
			Gizmos.DrawSphere(PointOnPath(points, (float)(i+1) / (float)count), 0.1f);
		}
	}



	public static Vector3[] CreateSmoothedPath(Vector3[] points, int pointCount, float precision) {
        if(pointCount == 0) return new Vector3[0];
        Vector3[] smoothedPoints = new Vector3[pointCount];
		float totalDist = MeasureLength(points, precision);
		// The target spacing comes from the measured spline length. A length of 12 with 4 output
		// points gives a spacing of 4.
		float pointDist = totalDist / (smoothedPoints.Length-1);
        float dist = 0.0f;
        // The t step used here depends only on the output count; precision only affects the length
        // measurement.
        float step = 0.01f / smoothedPoints.Length;
        float t = 0.0f;
        smoothedPoints[0] = points[0];
        Vector3 lastPoint = points[0];
        for(int i = 1; i < smoothedPoints.Length; ++i) {
            while(dist < pointDist && t < 1.0f) {
                t = Mathf.Min(step + t, 1.0f);
                Vector3 point = PointOnPath(points, t);
                dist += Vector3.Distance(lastPoint, point);
                lastPoint = point;
            }
            // Stores the first sample at or past the target spacing, so each gap can slightly
            // exceed it; the distance counter then resets instead of carrying the overshoot.
            smoothedPoints[i] = lastPoint;
            dist = 0.0f;
        }
        // The last output is forced to the exact final control point.
        smoothedPoints[smoothedPoints.Length-1] = points[points.Length-1];
        return smoothedPoints;
	}
    
    
    public static Vector3[] CreateSmoothedPath(Vector3[] points, float pointDistance, float precision) {
        List<Vector3> pointsList = new List<Vector3>(100);

        float t = 0.0f;
        float dist = 0.0f;
        pointsList.Add(points[0]);
        Vector3 lastPoint = points[0];
        while(t < 1.0f) {
            while(dist < pointDistance && t < 1.0f) {
                t = Mathf.Min(precision + t, 1.0f);
                Vector3 point = PointOnPath(points, t);
                dist += Vector3.Distance(lastPoint, point);
                lastPoint = point;
            }
            // The final entry is wherever t = 1 lands, so the last gap can be shorter than
            // pointDistance.
            pointsList.Add(lastPoint);
            dist = 0.0f;
        }
        return pointsList.ToArray();
    }



	public static float MeasureLength(Vector3[] points, float precision) {
		Vector3 lastP = points[0];
		float len = 0.0f;
		float t = 0.0f;
		while(t < 1.0f) {
			// Clamping makes the last sample exactly t = 1. About 1/precision chords are summed,
			// and a smaller precision gives a closer length.
			t = Mathf.Min(precision + t, 1.0f);
			Vector3 newP = PointOnPath(points, t);
			len += Vector3.Distance(newP, lastP);
			lastP = newP;
		}
		return len;
	}
    /// <summary>
    /// Blends p1 to p2 with Hermite basis weights b1–b4. The neighbour tangents are scaled by each
    /// segment's share of the time gaps. For example, d1 = 0.1 and d2 = 0.3 give m1 = 2 × 0.3 / 0.4
    /// = 1.5. The w component is dropped from the result.
    /// </summary>
    protected static Vector3 InterpPoint (Vector4 p0, Vector4 p1, Vector4 p2, Vector4 p3, float t) {
        float t2 = t * t;
        float t3 = t * t * t;
        float b1 = 2.0f * t3 - 3.0f * t2 + 1.0f;
        float b2 = -2.0f * t3 + 3.0f * t2;
        float b3 = t3 - 2.0f * t2 + t;
        float b4 = t3 - t2;
        float d2 = (p2.w - p1.w);
        float d1 = (p1.w - p0.w);
        float d3 = (p3.w - p2.w);

        float m1 = 2.0f * (d2 / (d1 + d2));
        float m2 = 2.0f * (d2 / (d3 + d2));
        Vector4 T1 = 0.5f * m1 * (p2 - p0);
        Vector4 T2 = 0.5f * m2 * (p3 - p1);
        return (Vector3)(T1 * b3 + p1 * b1 + p2 * b2 + T2 * b4);
    }
}
