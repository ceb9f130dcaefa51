/*
 * Plays a named clip as a looping idle segment with a fixed depth that never moves the root, never
 * falls and never raises events. SampleData reads only the clip length. UpdateAnimation and
 * SetFrameWeight use that length to fold any time into one loop before setting the state's time
 * and weight, and FinishUpdateAnimation disables that state.
 */
using UnityEngine;

[System.Serializable]
public class AnimationSegmentStatic : AnimationSegment {
	public string animationName;
	public float depth;
	
	[SerializeField, HideInInspector]
	protected float _length;
	
	#region Info
	public override float length { get { return _length; } }
	public override float fallLength { get { return 0f; } }
	public override float distance { get { return 0f; } }
	public override Vector3 endPosition { get { return Vector3.zero; } }
	#endregion
	
	#region Operation Functions
	public override Vector3 UpdateAnimation (Animation anim, float time, float weight) {
		// An unsampled segment returns no offset and leaves the state untouched.
		if (_length == 0) { return Vector3.zero; }
		
		AnimationState state = anim[animationName];
		
		// make sure it counts multiple loops if we've been in this segment for a while
		while (time < 0f) {
			time += _length;
		}
		int count = Mathf.FloorToInt(time / _length);
		float localTime = time - count * _length;
			
		state.enabled = true;
		state.time = localTime;
		state.weight = weight;
		
		// idle must always have zero root deltas
		return Vector3.zero;
	}

	public override void SetFirstFrameWeight (Animation anim, float weight) { SetFrameWeight(anim, 0f, weight); }
	/// <summary>
	/// Sampling 0.01 before _length avoids wrapping back to time zero.
	/// </summary>
	public override void SetLastFrameWeight (Animation anim, float weight) { SetFrameWeight(anim, _length - 0.01f, weight); }
	public override void SetFrameWeight (Animation anim, float time, float weight) {
		AnimationState state = anim[animationName];
		
		// make sure it counts multiple loops if we've been in this segment for a while
		while (time < 0f) {
			time += _length;
		}
		// Negative times are raised by whole loops above, and the remainder after whole loops is
		// the local time; with _length 2, time 5 gives 1.
		int count = Mathf.FloorToInt(time / _length);
		float localTime = time - count * _length;
		
		state.enabled = true;
		state.time = localTime;
		state.weight = weight;
	}
	
	public override void FinishUpdateAnimation (Animation anim) {
		anim[animationName].enabled = false;
	}
	
	public override float GetTimeToDistance (float d) { return 0f; }
	public override Vector3 PositionAtDistance (float d) { return Vector3.zero; }
	public override float FallLengthAtTime (float time) { return 0f; }
	public override float GetDepth (float time) { return depth; }
	public override bool CheckEvent (float previousTime, float currentTime) { return false; }
	#endregion
	
	#region Data Sampling
	public override void SampleData (Animation anim, Transform leftFoot, Transform rightFoot, float increment) {
		AnimationClip clip = anim.GetClip(animationName);
		if (clip == null) {
			Debug.LogWarning("no clip attached: " + animationName);
			return;
		}
		// The length is taken unscaled because this segment applies no speed.
		_length = clip.length;
	}
	#endregion
}
