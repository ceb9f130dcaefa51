// Stand-in for UnityEngine.Physics, RaycastHit, Collision and ContactPoint: queries against the enabled colliders of
// active objects, and trigger enter/exit messages each fixed step. Nothing is simulated.
using System;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
		public Transform transform => collider != null ? collider.transform : null;
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Vector3 relativeVelocity;
		public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
		public GameObject gameObject => collider != null ? collider.gameObject : null;
		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static readonly HashSet<(Collider, Collider)> _ignored = new HashSet<(Collider, Collider)>();
		static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

		internal static List<Collider> Live() => Object.FindObjectsOfType<Collider>().Where(c => c.live).ToList();
		static IEnumerable<Collider> InMask(int mask) => Live().Where(c => (mask & (1 << c.gameObject.layer)) != 0);
		internal static bool Ignored(Collider a, Collider b) => _ignored.Contains((a, b)) || _ignored.Contains((b, a));
		public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
		{
			if (ignore) _ignored.Add((a, b)); else { _ignored.Remove((a, b)); _ignored.Remove((b, a)); }
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			foreach (var c in InMask(layerMask)) if (c.Raycast(ray, out var h, maxDistance)) hits.Add(h);
			return hits.ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default; bool any = false;
			if (ray.direction == Vector3.zero) return false;
			foreach (var h in RaycastAll(ray, maxDistance, layerMask)) if (!any || h.distance < hitInfo.distance) { hitInfo = h; any = true; }
			return any;
		}
		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out _, maxDistance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) => InMask(layerMask).Where(c => (c.Closest(position) - position).sqrMagnitude <= radius * radius).ToArray();
		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) => OverlapSphere(position, radius, layerMask).Length > 0;
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
			=> Sweep(Collider.Line(point1, point2, radius), radius, direction, maxDistance, InMask(layerMask), c => true, out hitInfo);

		// Sphere tracing of spheres (radius r around the samples) moving along dir; shapes they start in are skipped, as in Unity.
		internal static bool Sweep(Vector3[] samples, float r, Vector3 dir, float maxDistance, IEnumerable<Collider> colliders, Func<Collider, bool> filter, out RaycastHit hitInfo)
		{
			hitInfo = default; bool any = false; dir = dir.normalized;
			if (dir == Vector3.zero) return false;
			var swept = new Bounds(samples[0], Vector3.zero);
			foreach (var s in samples) { swept.Encapsulate(s); swept.Encapsulate(s + dir * Mathf.Min(maxDistance, 1e6f)); }
			swept.Expand(r * 2f);
			foreach (var c in colliders)
			{
				if (!filter(c) || !swept.Intersects(c.bounds)) continue;
				float t = 0f; Vector3 at = Vector3.zero, on = Vector3.zero;
				for (int i = 0; i < 200 && t <= maxDistance; i++)
				{
					float gap = float.PositiveInfinity;
					foreach (var s in samples)
					{
						Vector3 p = s + dir * t, q = c.Closest(p); float d = (p - q).magnitude - r;
						if (d < gap) { gap = d; at = p; on = q; }
					}
					if (gap <= 1e-4f) break;
					t += gap;
				}
				float gap0 = samples.Min(s => (s - c.Closest(s)).magnitude) - r;
				if (t > maxDistance || gap0 <= 1e-4f || (any && t >= hitInfo.distance) || (at - on).magnitude - r > 1e-3f) continue;
				hitInfo = new RaycastHit { point = on, normal = (at - on).normalized, distance = t, collider = c };
				any = true;
			}
			return any;
		}

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Hook() { PlayerLoop.onFixedStep += FixedStep; }

		// A trigger meets another collider where their world bounds meet and one side has a Rigidbody.
		static void FixedStep()
		{
			var all = Live(); var rbs = all.Select(c => c.attachedRigidbody).ToList();
			for (int i = all.Count - 1; i >= 0; i--) if (rbs[i] != null && !rbs[i].detectCollisions) { all.RemoveAt(i); rbs.RemoveAt(i); }
			// Trigger contact is decided by these axis-aligned boxes alone, so two shapes whose
			// boxes overlap but whose surfaces do not still count as touching, where Unity tests
			// the actual shapes.
			var bounds = all.Select(c => c.bounds).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = 0; all[i].isTrigger && j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (j == i || b.isTrigger && j < i || rbs[i] == null && rbs[j] == null || rbs[i] == rbs[j] || Ignored(a, b) || !bounds[i].Intersects(bounds[j])) continue;
					var key = _touching.Contains((b, a)) ? (b, a) : (a, b);
					now.Add(key);
					if (!_touching.Contains(key)) Notify("OnTriggerEnter", a, b);
				}
			foreach (var (a, b) in _touching)
				if (!now.Contains((a, b)) && a != null && b != null && a.live && b.live) Notify("OnTriggerExit", a, b);
			_touching = now;
		}
		static void Notify(string message, Collider a, Collider b) { Send(message, a, b); Send(message, b, a); }
		static void Send(string message, Collider self, Collider other)
		{
			self.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			var r = self.attachedRigidbody;
			if (r != null && r.gameObject != self.gameObject) r.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}
	}
}
