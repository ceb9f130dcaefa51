using UnityEngine;

public class VectorUtils {
    /// <summary>
    /// Lerps without clamping t, so eased values past 1 overshoot.
    /// </summary>
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
        return a + (b - a) * t;
    }

    /// <summary>
    /// Moves each axis of cur towards target by at most that axis of maxDelta.
    /// </summary>
    public static Vector3 MoveTowards(Vector3 cur, Vector3 target, Vector3 maxDelta) {
        return new Vector3(Mathf.MoveTowards(cur.x, target.x, maxDelta.x),
            Mathf.MoveTowards(cur.y, target.y, maxDelta.y),
            Mathf.MoveTowards(cur.z, target.z, maxDelta.z));
    }

    public static Vector2 ClosestPointOnLine2D(Vector2 a, Vector2 b, Vector2 p) {
        Vector2 ab = b - a;
        float t = Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude);
        return a + ab * t;
    }
}
