// Stand-in for UnityEngine.Random (xorshift128, as Unity's).
namespace UnityEngine
{
	public static class Random
	{
		static uint s0, s1, s2, s3;
		static Random() { InitState(System.Environment.TickCount); }
		public static void InitState(int seed)
		{
			s0 = (uint)seed; s1 = s0 * 1812433253u + 1u; s2 = s1 * 1812433253u + 1u; s3 = s2 * 1812433253u + 1u;
		}
		/// <summary>
		/// Unity's obsolete Random.seed can also be read, but this one can only be set.
		/// </summary>
		public static int seed { set { InitState(value); } }
		static uint Next() { uint t = s0 ^ (s0 << 11); s0 = s1; s1 = s2; s2 = s3; return s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8); }
		public static float value => (Next() & 0x7FFFFFu) / 8388607f;
		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max)
		{
			if (min < max) return (int)(min + (long)(Next() % (uint)((long)max - min)));
			if (min > max) return (int)(min - (long)(Next() % (uint)((long)min - max)));
			return min;
		}
		public static Vector2 insideUnitCircle { get { float a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); } }
		public static Vector3 onUnitSphere { get { float z = Range(-1f, 1f), a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(1f - z * z); return new Vector3(Mathf.Cos(a) * r, Mathf.Sin(a) * r, z); } }
		public static Vector3 insideUnitSphere => onUnitSphere * Mathf.Pow(value, 1f / 3f);
		public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
	}
}
