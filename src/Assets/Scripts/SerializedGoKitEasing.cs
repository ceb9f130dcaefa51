/*
 * Turns a stored enum value into one of the GoKitLite easing delegates, which
 * SerializedGoKitSettings passes to every tween it starts.
 */
using System;

// Picks a GoKitLite easing function in the inspector and in level files.
[Serializable]
public struct SerializedGoKitEasing
{
	/// <summary>
	/// SerializedGoKitSettings stores this as one byte in level files, so reordering or inserting
	/// members changes how saved levels load; new members belong at the end.
	/// </summary>
	public enum Function { Linear, QuadraticIn, QuadraticOut, QuadraticInOut, CubicOut, QuarticIn, BackIn, BackOut, BounceOut }

	public Function type;

	public Func<float, float, float> function
	{
		get
		{
			switch (type)
			{
				case Function.QuadraticIn:		return GoKitLiteEasing.Quadratic.EaseIn;
				case Function.QuadraticOut:		return GoKitLiteEasing.Quadratic.EaseOut;
				case Function.QuadraticInOut:	return GoKitLiteEasing.Quadratic.EaseInOut;
				case Function.CubicOut:			return GoKitLiteEasing.Cubic.EaseOut;
				case Function.QuarticIn:		return GoKitLiteEasing.Quartic.EaseIn;
				case Function.BackIn:			return GoKitLiteEasing.Back.EaseIn;
				case Function.BackOut:			return GoKitLiteEasing.Back.EaseOut;
				case Function.BounceOut:		return GoKitLiteEasing.Bounce.EaseOut;
				// Linear, and any value with no case of its own, such as an out-of-range byte read
				// from a file, eases linearly.
				default:						return GoKitLiteEasing.Linear.EaseNone;
			}
		}
	}
}
