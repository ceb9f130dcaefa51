// Stands in for prime31's GoKitLiteEasing: easing functions taking (elapsed time, duration) and giving progress 0..1.
namespace GoKitLiteEasing
{
	public static class Linear
	{
		public static float EaseNone(float t, float d)
		{
			return t / d;
		}
	}

	public static class Quadratic
	{
		public static float EaseIn(float t, float d)
		{
			return (t /= d) * t;
		}

		public static float EaseOut(float t, float d)
		{
			return -(t /= d) * (t - 2f);
		}

		public static float EaseInOut(float t, float d)
		{
			if ((t /= d / 2f) < 1f)
				return 0.5f * t * t;
			return -0.5f * ((--t) * (t - 2f) - 1f);
		}
	}

	/// <summary>
	/// Unlike the library, which also has EaseIn and EaseInOut, this stub's Cubic has only EaseOut.
	/// </summary>
	public static class Cubic
	{
		public static float EaseOut(float t, float d)
		{
			return (t = t / d - 1f) * t * t + 1f;
		}
	}

	public static class Quartic
	{
		public static float EaseIn(float t, float d)
		{
			return (t /= d) * t * t * t;
		}
	}

	public static class Back
	{
		const float s = 1.70158f;

		public static float EaseIn(float t, float d)
		{
			return (t /= d) * t * ((s + 1f) * t - s);
		}

		public static float EaseOut(float t, float d)
		{
			return (t = t / d - 1f) * t * ((s + 1f) * t + s) + 1f;
		}
	}

	public static class Bounce
	{
		public static float EaseOut(float t, float d)
		{
			if ((t /= d) < 1f / 2.75f)
				return 7.5625f * t * t;
			if (t < 2f / 2.75f)
				return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
			if (t < 2.5f / 2.75f)
				return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
			return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
		}
	}
}
