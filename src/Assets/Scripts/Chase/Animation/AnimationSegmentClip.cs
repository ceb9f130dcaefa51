/*
 * Plays one keyframed clip as a looping segment whose root moves along x for walking or along y
 * for climbing; endPosition and PositionAtDistance report no motion for falling. SampleData must
 * run first: it reads the clip length and fall window, then samples the clip step by step to build
 * _distanceCurve (time to distance), _timeCurve (distance to time) and _eventTimes, which are all
 * serialized. At play time, UpdateAnimation, SetFrameWeight, FallLengthAtTime and CheckEvent use
 * _length to split any segment time into a count of whole loops and a local time within one loop,
 * and FinishUpdateAnimation disables the clip's state afterwards. Times are segment seconds, which
 * are clip seconds divided by data.speed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

[System.Serializable]
public class AnimationSegmentClip : AnimationSegment {
	public AnimationData data;
	public int fallStartFrame;
	public int fallEndFrame;
	public float depth;
	
	[HideInInspector, SerializeField]
	protected float _length;
	[HideInInspector, SerializeField]
	protected float _fallStartTime;
	[SerializeField, HideInInspector]
	protected float _fallEndTime;
	[HideInInspector, SerializeField]
	protected float _distance;
	[SerializeField]
	protected AnimationCurve _distanceCurve;
	[SerializeField]
	protected AnimationCurve _timeCurve;
	[SerializeField, HideInInspector]
	protected float[] _eventTimes;
	
	#region Info
	public override float length { get { return _length; } }
	/// <summary>
	/// Length of the fall window in segment seconds, or zero when the end frame does not come after
	/// the start frame.
	/// </summary>
	public override float fallLength { get { return ((fallStartFrame < fallEndFrame) ? _fallEndTime - _fallStartTime : 0f); } }
	public override float distance { get { return _distance; } }
	public override Vector3 endPosition {
		get {
			if (movementType == AnimationMovementType.FALL) { return Vector3.zero; }
			else if (movementType == AnimationMovementType.WALK) { return new Vector3(_distance, 0f, 0f); }
			else { return new Vector3(0f, _distance, 0f); }
		}
	}
	#endregion
	
	#region Operation Functions
	/// <summary>
	/// Returns the root offset at time: the number of whole loops times _distance, plus the sampled
	/// curve within the current loop. For example, _length 1, _distance 3 and time 2.25 give count
	/// 2, localTime 0.25 and an offset of 6 plus _distanceCurve at 0.25. Negative times are first
	/// raised by whole loops.
	/// </summary>
	public override Vector3 UpdateAnimation (Animation anim, float time, float weight) {
		AnimationState state = anim[data.clipName];
		
		// make sure it counts multiple loops if we've been in this segment for a while
		while (time < 0f) {
			time += _length;
		}
		int count = Mathf.FloorToInt(time / _length);
		float localTime = time - count * _length;
		
		state.enabled = true;
		// Segment time is scaled back to clip time because _length was divided by data.speed.
		state.time = localTime * data.speed;
		state.weight = weight;
		
		// return the position for this point in the animation
		if (movementType == AnimationMovementType.WALK) {
			return new Vector3(count * _distance + _distanceCurve.Evaluate(localTime), 0f, 0f);
		} else {
			return new Vector3(0f, count * _distance + _distanceCurve.Evaluate(localTime), 0f);
		}
	}
	
	public override void SetFirstFrameWeight (Animation anim, float weight) { SetFrameWeight(anim, 0f, weight); }
	/// <summary>
	/// Samples just before the end, so the local time stays in the final loop instead of folding
	/// back to zero.
	/// </summary>
	public override void SetLastFrameWeight (Animation anim, float weight) { SetFrameWeight(anim, _length - 0.01f, weight); }
	public override void SetFrameWeight (Animation anim, float time, float weight) {
		// Returns without change when there is no Animation or no state named by data.clipName.
		if (anim == null) { return; }
		
		AnimationState state = anim[data.clipName];
		if (state == null) { return; }
		
		// make sure it counts multiple loops if we've been in this segment for a while
		while (time < 0f) {
			time += _length;
		}
		int count = Mathf.FloorToInt(time / _length);
		float localTime = time - count * _length;
		
		state.enabled = true;
		state.time = localTime * data.speed;
		state.weight = weight;
	}
	
	public override void FinishUpdateAnimation (Animation anim) {
		anim[data.clipName].enabled = false;
	}
	
	/// <summary>
	/// Inverse lookup: the distance is clamped to the sampled range 0 to _distance before
	/// _timeCurve is read.
	/// </summary>
	public override float GetTimeToDistance (float d) { return _timeCurve.Evaluate(Mathf.Clamp(d, 0f, _distance)); }
	public override Vector3 PositionAtDistance (float d) {
		if (movementType == AnimationMovementType.FALL) { return Vector3.zero; }
		else if (movementType == AnimationMovementType.WALK) { return new Vector3(d, 0f, 0f); }
		else { return new Vector3(0f, d, 0f); }
	}
	/// <summary>
	/// Fall time elapsed up to time: one full fall window for each completed loop, plus the part of
	/// the current loop past _fallStartTime, capped at fallLength. With _length 2, a window from
	/// 0.5 to 1.0 and time 4.7, count is 2 and localTime is 0.7, giving 2*0.5 + 0.2 = 1.2.
	/// </summary>
	public override float FallLengthAtTime (float time) {
		if (_length == 0) { return 0f; }
		if (fallStartFrame >= fallEndFrame) { return 0f; }
		
		// make sure it counts multiple loops if we've been in this segment for a while
		while (time < 0f) {
			time += _length;
		}
		int count = Mathf.FloorToInt(time / _length);
		float localTime = time - count * _length;
		
		return (count * fallLength + Mathf.Clamp(localTime - _fallStartTime, 0f, fallLength));
	}
	public override float GetDepth (float time) { return depth; }
	/// <summary>
	/// Reports whether any sampled foot-change time lies strictly between the two times, after both
	/// are folded into one loop.
	/// </summary>
	public override bool CheckEvent (float previousTime, float currentTime) {
		while (previousTime < 0f) {
			previousTime += _length;
		}
		while (currentTime < 0f) {
			currentTime += _length;
		}
		previousTime -= Mathf.Floor(previousTime / _length) * _length;
		currentTime -= Mathf.Floor(currentTime / _length) * _length;
		
		for (int i = 0; i < _eventTimes.Length; i++) {
			// When folding wraps, previous ends up later than current and the interval crosses the
			// loop end, so an event counts if it is after previous or before current. With _length
			// 1, previous 0.9 and current 0.1, events at 0.95 or 0.05 match.
			if (previousTime > currentTime ? (_eventTimes[i] > previousTime || _eventTimes[i] < currentTime) : (_eventTimes[i] > previousTime && _eventTimes[i] < currentTime)) {
				return true;
			}
		}
		return false;
	}
	#endregion
	
	#region Data Sampling
	public override void SampleData (Animation anim, Transform leftFoot, Transform rightFoot, float increment) {
		AnimationClip clip = anim.GetClip(data.clipName);
		if (clip == null) {
			UnityEngine.Debug.LogWarning("no clip attached: " + data.clipName);
			return;
		}
		// A 2 second clip played at speed 2 lasts 1 segment second. Frame numbers become seconds
		// the same way, so frame 30 at 30 fps and speed 2 is 0.5.
		_length = clip.length / data.speed;
		_fallStartTime = fallStartFrame / (clip.frameRate * data.speed);
		_fallEndTime = fallEndFrame / (clip.frameRate * data.speed);
		
		// The curves are rebuilt from scratch on every sample, and FALL leaves them empty.
		_distanceCurve = new AnimationCurve();
		_timeCurve = new AnimationCurve();
		
		if (movementType == AnimationMovementType.FALL) { return; }
		else if (movementType == AnimationMovementType.WALK) { SampleWalk(anim, leftFoot, rightFoot, increment); }
		else { SampleClimb(anim, leftFoot, rightFoot, increment); }
	}
	
	/// <summary>
	/// Conditional removes calls to this method from builds without UNITY_EDITOR, so the curves
	/// have to be sampled and serialized in the editor.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	protected void SampleWalk (Animation anim, Transform leftFoot, Transform rightFoot, float increment) {
		AnimationState state = anim[data.clipName];
		_distanceCurve.AddKey(0f, 0f);
		_timeCurve.AddKey(0f, 0f);
		
		state.enabled = true;
		state.weight = 1f;
		state.time = 0f;
		// The pose at time zero sets the starting foot x positions that the first step's deltas
		// are measured from.
		anim.Sample();
		state.enabled = false;
		
		List<float> events = new List<float>(10);
		bool rightSide = false;
		float localTime = 0f;
		float d = 0f;
		float lastDelta = 0f;
		float rightX = rightFoot.position.x;
		float leftX = leftFoot.position.x;
		Transform lastFoot = null;
		
		// Each step advances by increment, samples the pose and adds the planted foot's backward x
		// travel to d. The step that reaches _length is clamped to it and ends the loop, so the
		// last key lands exactly at the clip end.
		while (!rightSide) {
			localTime += increment;
			
			// snap the last frame to the end of the animation
			if (localTime >= _length) {
				rightSide = true;
				localTime = _length;
			}
			
			state.enabled = true;
			state.time = localTime * data.speed;
			anim.Sample();
			state.enabled = false;
			
			
			// calculate delta based on foot touching ground or lack of movement
			float rightWeight = data.rightFoot.Evaluate(localTime * state.clip.frameRate * data.speed), leftWeight = data.leftFoot.Evaluate(localTime * state.clip.frameRate * data.speed);
			// The foot with the higher data weight counts as planted, with its weight curve read
			// in clip frames. The left foot is used only when its weight is nonzero, and when
			// neither foot is planted the previous delta is reused.
			float delta = 0f;
			Transform foot;
			
			if (rightWeight > leftWeight) {
				delta = rightX - rightFoot.position.x;
				foot = rightFoot;
			} else if (leftWeight != 0f) {
				delta = leftX - leftFoot.position.x;
				foot = leftFoot;
			} else {
				delta = lastDelta;
				foot = null;
			}
			
			// check if this is a transition and record the event
			if (foot != lastFoot) {
				// Every change of planted foot, including a change to or from none, is stored as
				// an event time for CheckEvent.
				events.Add(localTime);
				lastFoot = foot;
			}
			
			// make sure we don't slide backwards
			delta = Mathf.Max(0.01f, delta);
			// The 0.01 floor above keeps d strictly increasing, so every _timeCurve key gets a
			// distinct distance.
			lastDelta = delta;
			
			// increment the distance
			d += delta;
			
			// add the data to the curves
			_distanceCurve.AddKey(localTime, d);
			_timeCurve.AddKey(d, localTime);
			
			// store the positions of the feet for the next frame
			rightX = rightFoot.position.x;
			leftX = leftFoot.position.x;
		}
		
		// record the distance and events in the segment
		_distance = d;
		_eventTimes = events.ToArray();
	}

	/// <summary>
	/// Like SampleWalk, this runs only where UNITY_EDITOR is defined.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	protected void SampleClimb (Animation anim, Transform leftFoot, Transform rightFoot, float increment) {
		AnimationState state = anim[data.clipName];
		_distanceCurve.AddKey(0f, 0f);
		_timeCurve.AddKey(0f, 0f);
		
		state.enabled = true;
		state.weight = 1f;
		state.time = 0f;
		anim.Sample();
		state.enabled = false;
		
		List<float> events = new List<float>(10);
		bool touchingLedge = false;
		float localTime = 0f;
		float d = 0f, lastD = 0f;
		float lastY = 0f;
		int count = 0;
		Transform lastFoot = null;
		// The left foot's weight must exceed this to count as gripping, while the right foot only
		// needs to outweigh the left.
		const float grabThreshold = 0.01f;
		
		while (!touchingLedge) {
			localTime += increment;
			
			// snap the last frame to the end of the animation
			if (localTime >= _length) {
				touchingLedge = true;
				localTime = _length;
			}
			
			// step forward a frame
			state.enabled = true;
			state.time = localTime * data.speed;
			anim.Sample();
			state.enabled = false;
			
			
			// calculate delta based on foot touching ground or lack of movement
			float rightWeight = data.rightFoot.Evaluate(localTime * state.clip.frameRate * data.speed), leftWeight = data.leftFoot.Evaluate(localTime * state.clip.frameRate * data.speed);
			// With no foot gripping, delta equals d and the distance holds.
			float delta = d;
			
			if (rightWeight > leftWeight) {
				if (lastFoot != rightFoot) {
					// On a foot switch, count grows by the difference in rounded heights; a lastY
					// of 0.2 and a right foot at 1.4 add 1.
					count += Mathf.RoundToInt(rightFoot.position.y) - Mathf.RoundToInt(lastY);
					lastFoot = rightFoot;
					events.Add(localTime);
				}
				// Distance comes from the rounded rung count minus the gripping foot's height.
				delta = count - rightFoot.position.y;
				lastY = rightFoot.position.y;
			} else if (leftWeight > grabThreshold) {
				if (lastFoot != leftFoot) {
					count += Mathf.RoundToInt(leftFoot.position.y) - Mathf.RoundToInt(lastY);
					lastFoot = leftFoot;
					events.Add(localTime);
				}
				delta = count - leftFoot.position.y;
				lastY = leftFoot.position.y;
			}
			
			// increment the distance
			d = Mathf.Max(d, delta);
			
			// round to the integer if we are done
			if (touchingLedge) {
				// The final distance is rounded to a whole number, and the max above keeps d from
				// ever decreasing.
				d = Mathf.Round(d);
			}
			
			// add the data to the curves
			_distanceCurve.AddKey(localTime, d);
			// A time key is added only once d has grown by more than 0.1 since the last key, plus
			// one final key, so _timeCurve keys sit at increasing, spaced distances.
			if (d - lastD > 0.1f || touchingLedge) {
				_timeCurve.AddKey(d, localTime);
				lastD = d;
			}
		}
		
		// record the distance and events in the segment
		_distance = d;
		_eventTimes = events.ToArray();
	}
	#endregion
}
