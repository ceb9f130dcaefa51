/*
 * Holds one tween's timing and easing, reads and writes it as a fixed 14-byte record (two floats,
 * two bytes, one int), and starts GoKitLite tweens on transforms, rect transforms and rigidbodies.
 * Each starter builds its tween from duration, delay and easing, then passes it through Finish,
 * which adds looping and the completion handler before returning the reference.
 */
using System;
using System.IO;
using UnityEngine;

// Tween timing set in the inspector or read from a level file: duration, delay, easing and looping.
[Serializable]
public struct SerializedGoKitSettings
{
	public float duration;
	public float delay;
	public SerializedGoKitEasing easing;
	public GoKitLite.LoopType loopType;
	public int loopCount;				// < 0 loops until stopped

	/// <summary>
	/// Fields are read in the same order Serialize writes them. The two methods must change
	/// together, or every later field in the file shifts.
	/// </summary>
	public SerializedGoKitSettings(BinaryReader reader)
	{
		duration = reader.ReadSingle();
		delay = reader.ReadSingle();
		easing.type = (SerializedGoKitEasing.Function)reader.ReadByte();
		loopType = (GoKitLite.LoopType)reader.ReadByte();
		loopCount = reader.ReadInt32();
	}

	public void Serialize(BinaryWriter writer)
	{
		writer.Write(duration);
		writer.Write(delay);
		writer.Write((byte)easing.type);
		writer.Write((byte)loopType);
		writer.Write(loopCount);
	}

	/// <summary>
	/// additionalDelay applies only to this call. For example, a stored delay of 0.2 with 0.3 added
	/// waits 0.5 seconds.
	/// </summary>
	public void RectTweenTo(RectTransform t, GoKitLiteRectSettings target, Action onComplete = null, float additionalDelay = 0)
	{
		GoKitLiteRectSettings from = new GoKitLiteRectSettings(target, t);
		Finish(GoKitLite.instance.customAction(t, duration, (tr, p) => GoKitLiteRectSettings.Lerp(from, target, p).SnapTransform(t),
											   delay + additionalDelay, easing.function), onComplete);
	}

	public void LocalRotationTo(Transform t, Vector3 eulers, Action onComplete)
	{
		Finish(GoKitLite.instance.localRotationTo(t, duration, eulers, delay, easing.function), onComplete);
	}

	public void LocalPositionTo(Transform t, Vector3 position, Action onComplete)
	{
		Finish(GoKitLite.instance.localPositionTo(t, duration, position, delay, easing.function), onComplete);
	}

	public PhysicsTweenReference PhysicsPositionTo(Rigidbody body, Vector3 position, Action onComplete)
	{
		// from is taken when the tween is created, not when its delay ends. Each step sets the
		// body to from plus the eased share of the offset: moving from (0,0,0) to (2,0,0), p 0.5
		// gives (1,0,0), and an easing past 1 overshoots.
		Vector3 from = body.position;
		return new PhysicsTweenReference(Finish(GoKitLite.instance.customAction(body.transform, duration,
			(tr, p) => body.MovePosition(from + (position - from) * p), delay, easing.function), onComplete));
	}

	// turns the body by eulers from where it is now
	public PhysicsTweenReference PhysicsRotationTo(Rigidbody body, Vector3 eulers, Action onComplete)
	{
		// The Euler angles are interpolated linearly and turned into a rotation at each step, so a
		// large turn follows the Euler path rather than the shortest arc.
		Vector3 from = body.rotation.eulerAngles;
		return new PhysicsTweenReference(Finish(GoKitLite.instance.customAction(body.transform, duration,
			(tr, p) => body.MoveRotation(Quaternion.Euler(from + eulers * p)), delay, easing.function), onComplete));
	}

	GoKitLite.TweenReference Finish(GoKitLite.Tween tween, Action onComplete)
	{
		// Only a loop type other than None is passed on, so with None, loopCount is ignored.
		if (loopType != GoKitLite.LoopType.None)
			tween.setLoopType(loopType, loopCount);

		// onComplete is passed on even when null, which RectTweenTo's default allows.
		return tween.setCompletionHandler(onComplete).getReference();
	}
}
