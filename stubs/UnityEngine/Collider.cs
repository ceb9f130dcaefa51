// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider and CapsuleCollider: world-space shapes for the physics queries.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody
		{
			get { for (var t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
		}
		public Bounds bounds => WorldBounds();
		public Vector3 ClosestPointOnBounds(Vector3 p) => bounds.ClosestPoint(p);
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = default;
			if (!RayHit(ray, out float t, out Vector3 n) || t > maxDistance) return false;
			hit = new RaycastHit { point = ray.GetPoint(t), normal = n, distance = t, collider = this };
			return true;
		}
		internal bool live => this != null && enabled && gameObject.activeInHierarchy;
		internal Matrix4x4 world => transform.localToWorldMatrix;
		internal static float Scale(Matrix4x4 m, int axis) => ((Vector3)m.GetColumn(axis)).magnitude;
		internal virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);
		// Distance along the ray to where it enters the shape; a ray starting inside hits nothing, as in Unity.
		internal virtual bool RayHit(Ray ray, out float t, out Vector3 normal) { t = 0f; normal = Vector3.zero; return false; }
		// The shape's point nearest to p (p itself when inside).
		internal virtual Vector3 Closest(Vector3 p) => transform.position;
		// The shape as spheres of one radius around sample points, for sweeps.
		internal virtual Vector3[] Samples(out float radius) { radius = 0f; return new[] { transform.position }; }
		internal static Vector3 OnSegment(Vector3 p, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a; float l = ab.sqrMagnitude;
			return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
		}
		internal static Vector3[] Line(Vector3 a, Vector3 b, float spacing)
		{
			// Caps at eight points, so on a long segment the points sit further apart than the
			// spacing asked for.
			int n = Mathf.Clamp(Mathf.CeilToInt((b - a).magnitude / Mathf.Max(spacing, 1e-4f)) + 1, 1, 8);
			var s = new Vector3[n];
			for (int i = 0; i < n; i++) s[i] = n == 1 ? (a + b) * 0.5f : Vector3.Lerp(a, b, i / (n - 1f));
			return s;
		}
		internal static bool RaySphere(Ray ray, Vector3 c, float r, out float t)
		{
			Vector3 oc = ray.origin - c; float b = Vector3.Dot(oc, ray.direction), cc = oc.sqrMagnitude - r * r, h = b * b - cc;
			t = h < 0f || cc <= 0f ? 0f : -b - Mathf.Sqrt(h);
			return h >= 0f && cc > 0f && t >= 0f;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		void Frame(out Vector3 c, out Vector3[] axes, out Vector3 half)
		{
			var m = world; c = m.MultiplyPoint3x4(center);
			axes = new Vector3[] { ((Vector3)m.GetColumn(0)).normalized, ((Vector3)m.GetColumn(1)).normalized, ((Vector3)m.GetColumn(2)).normalized };
			half = new Vector3(Mathf.Abs(size.x) * Scale(m, 0), Mathf.Abs(size.y) * Scale(m, 1), Mathf.Abs(size.z) * Scale(m, 2)) * 0.5f;
		}
		internal override Bounds WorldBounds()
		{
			Frame(out var c, out var a, out var h);
			var e = Vector3.zero;
			for (int i = 0; i < 3; i++) e += new Vector3(Mathf.Abs(a[i].x), Mathf.Abs(a[i].y), Mathf.Abs(a[i].z)) * h[i];
			return new Bounds(c, e * 2f);
		}
		internal override bool RayHit(Ray ray, out float t, out Vector3 normal)
		{
			Frame(out var c, out var a, out var h);
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; normal = Vector3.zero; t = 0f;
			Vector3 d = ray.origin - c;
			for (int i = 0; i < 3; i++)
			{
				float o = Vector3.Dot(d, a[i]), v = Vector3.Dot(ray.direction, a[i]);
				if (Mathf.Abs(v) < 1e-9f) { if (Mathf.Abs(o) > h[i]) return false; continue; }
				float t1 = (-h[i] - o) / v, t2 = (h[i] - o) / v;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tmin) { tmin = t1; normal = a[i] * -Mathf.Sign(v); }
				tmax = Mathf.Min(tmax, t2);
			}
			t = tmin;
			return tmin <= tmax && tmin >= 0f;
		}
		internal override Vector3 Closest(Vector3 p)
		{
			Frame(out var c, out var a, out var h);
			Vector3 r = c, d = p - c;
			for (int i = 0; i < 3; i++) r += a[i] * Mathf.Clamp(Vector3.Dot(d, a[i]), -h[i], h[i]);
			return r;
		}
		/// <summary>
		/// Spheres of the smallest half extent are placed along the longer axes, at most eight per
		/// axis, so edges and corners are rounded off, unlike Unity, which sweeps the exact box.
		/// </summary>
		internal override Vector3[] Samples(out float radius)
		{
			Frame(out var c, out var a, out var h);
			radius = Mathf.Max(Mathf.Min(h.x, Mathf.Min(h.y, h.z)), 1e-3f);
			var s = new System.Collections.Generic.List<Vector3> { c };
			for (int i = 0; i < 3; i++)
			{
				if (h[i] <= radius) continue;
				var prev = s.ToArray(); s.Clear();
				foreach (var p in prev) s.AddRange(Line(p - a[i] * (h[i] - radius), p + a[i] * (h[i] - radius), radius));
			}
			return s.ToArray();
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		void Shape(out Vector3 c, out float r) { var m = world; c = m.MultiplyPoint3x4(center); r = Mathf.Abs(radius) * Mathf.Max(Scale(m, 0), Mathf.Max(Scale(m, 1), Scale(m, 2))); }
		internal override Bounds WorldBounds() { Shape(out var c, out var r); return new Bounds(c, Vector3.one * r * 2f); }
		internal override bool RayHit(Ray ray, out float t, out Vector3 normal)
		{
			Shape(out var c, out var r);
			bool hit = RaySphere(ray, c, r, out t);
			normal = (ray.GetPoint(t) - c).normalized;
			return hit;
		}
		internal override Vector3 Closest(Vector3 p) { Shape(out var c, out var r); return (p - c).sqrMagnitude <= r * r ? p : c + (p - c).normalized * r; }
		internal override Vector3[] Samples(out float r) { Shape(out var c, out r); return new[] { c }; }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		internal void Shape(out Vector3 a, out Vector3 b, out float r)
		{
			var m = world; Vector3 c = m.MultiplyPoint3x4(center), axis = ((Vector3)m.GetColumn(direction)).normalized;
			r = Mathf.Abs(radius) * Mathf.Max(Scale(m, (direction + 1) % 3), Scale(m, (direction + 2) % 3));
			float half = Mathf.Max(Mathf.Abs(height) * Scale(m, direction) * 0.5f - r, 0f);
			a = c - axis * half; b = c + axis * half;
		}
		internal override Bounds WorldBounds() { Shape(out var a, out var b, out var r); var bo = new Bounds(a, Vector3.one * r * 2f); bo.Encapsulate(new Bounds(b, Vector3.one * r * 2f)); return bo; }
		internal override bool RayHit(Ray ray, out float t, out Vector3 normal)
		{
			Shape(out var pa, out var pb, out var r);
			t = -1f;
			Vector3 ba = pb - pa, oa = ray.origin - pa, rd = ray.direction;
			float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, rd), baoa = Vector3.Dot(ba, oa), rdoa = Vector3.Dot(rd, oa), oaoa = Vector3.Dot(oa, oa);
			float qa = baba - bard * bard, qb = baba * rdoa - baoa * bard, qc = baba * oaoa - baoa * baoa - r * r * baba, h = qb * qb - qa * qc;
			if (qa > 1e-9f && h >= 0f && qc > 0f)
			{
				float tb = (-qb - Mathf.Sqrt(h)) / qa, y = baoa + tb * bard;
				if (y > 0f && y < baba) t = tb;
			}
			if (t < 0f)
			{
				bool ha = RaySphere(ray, pa, r, out float ta) && (OnSegment(ray.GetPoint(ta), pa, pb) - pa).sqrMagnitude < 1e-8f;
				bool hb = RaySphere(ray, pb, r, out float tb) && (OnSegment(ray.GetPoint(tb), pa, pb) - pb).sqrMagnitude < 1e-8f;
				t = ha && (!hb || ta < tb) ? ta : hb ? tb : -1f;
				if ((Closest(ray.origin) - ray.origin).sqrMagnitude == 0f) t = -1f;
			}
			Vector3 p = ray.GetPoint(t);
			normal = (p - OnSegment(p, pa, pb)).normalized;
			return t >= 0f;
		}
		internal override Vector3 Closest(Vector3 p) { Shape(out var a, out var b, out var r); Vector3 q = OnSegment(p, a, b); return (p - q).sqrMagnitude <= r * r ? p : q + (p - q).normalized * r; }
		/// <summary>
		/// At most eight spheres along the segment, so a long capsule is swept with gaps between
		/// them, unlike Unity's exact capsule.
		/// </summary>
		internal override Vector3[] Samples(out float r) { Shape(out var a, out var b, out r); return Line(a, b, r); }
	}
}
