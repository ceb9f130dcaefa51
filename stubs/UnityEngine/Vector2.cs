// Stand-in for UnityEngine.Vector2 (skeleton; the math owner fills it).
namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}
}
