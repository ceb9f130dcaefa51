/*
 * Abstract contract for a motion segment asset: callers set clip weights through the frame-weight
 * methods at a time in seconds, get a positional offset back, map distance to time and position,
 * and ask whether an event falls between two times; FinishUpdateAnimation ends that driving.
 */
using UnityEngine;
using System.Diagnostics;

public abstract class AnimationSegment : ScriptableObject
{
	//PROPERTIES
	public AnimationMovementType movementType;
	
	public abstract float length { get; }
	public abstract float fallLength { get; }
	public abstract float distance { get; }
	public abstract Vector3 endPosition { get; }
	
	//METHODS
	public abstract Vector3 UpdateAnimation(Animation anim, float time, float weight);
	public abstract void SetFirstFrameWeight(Animation anim, float weight);
	public abstract void SetLastFrameWeight(Animation anim, float weight);
	public abstract void SetFrameWeight(Animation anim, float time, float weight);
	public abstract void FinishUpdateAnimation(Animation anim);
	public abstract float GetTimeToDistance(float d);
	public abstract Vector3 PositionAtDistance(float d);
	public abstract float FallLengthAtTime(float time);
	public abstract float GetDepth(float time);
	public abstract bool CheckEvent(float previousTime, float currentTime);
	
	/// <summary>
	/// Calls are dropped from builds without UNITY_EDITOR.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	public abstract void SampleData(Animation anim, Transform leftFoot, Transform rightFoot, float increment);
}
