// Stand-in for UnityEngine.Bounds, Ray and Plane (skeleton; the math owner fills it).
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = new Vector3(size.x * 0.5f, size.y * 0.5f, size.z * 0.5f); }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct Plane
	{
		public Vector3 normal;
		public float distance;
	}
}
