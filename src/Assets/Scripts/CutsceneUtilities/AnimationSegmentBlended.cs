/*
 * Crossfades a start clip into an end clip over a baked length, looping both at a shared phase,
 * and reports forward distance along x. In the editor, SampleData sets the length and, for walking
 * types, SampleWalk steps through the blend, poses the rig with Animation.Sample and accumulates
 * foot travel into a time-to-distance curve, its inverse and a list of foot-change times. The
 * runtime methods only read those baked fields, so SampleData has to run before them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class AnimationSegmentBlended : AnimationSegment
{
	public AnimationData startData;
	public AnimationData endData;
	
	public int blendLoops;

	[HideInInspector()]
	[SerializeField()]
	protected float _length;
	public override float length
	{
		get
		{
			return this._length;
		}
	}

	public override float fallLength
	{
		get
		{
			return 0f;
		}
	}

	/// <summary>
	/// Total x distance baked by SampleWalk, the final sum of its loop.
	/// </summary>
	[SerializeField()]
	[HideInInspector()]
	protected float _distance;
	public override float distance
	{
		get
		{
			return this._distance;
		}
	}

	public override Vector3 endPosition
	{
		get
		{
			// Fall and climb segments report no movement; others move only along x.
			if(movementType == AnimationMovementType.FALL || movementType == AnimationMovementType.CLIMB)
				return Vector3.zero;

			return new Vector3(_distance, 0f, 0f);
		}
	}

	/// <summary>
	/// Maps time to accumulated distance; _timeCurve is its inverse, keyed by distance.
	/// </summary>
	[SerializeField()]
	protected AnimationCurve _distanceCurve;
	[SerializeField()]
	protected AnimationCurve _timeCurve;

	/// <summary>
	/// Times at which the planted foot changed during sampling.
	/// </summary>
	[SerializeField()]
	[HideInInspector()]
	protected float[] _eventTimes;
	

	//METHODS
	public override Vector3 UpdateAnimation(Animation anim, float time, float weight)
	{
		this.SetFrameWeight(anim, time, weight);

		return new Vector3(_distanceCurve.Evaluate(time), 0f, 0f);
	}

	public override void SetFirstFrameWeight(Animation anim, float weight)
	{
		this.SetFrameWeight(anim, 0f, weight);
	}

	public override void SetLastFrameWeight(Animation anim, float weight)
	{
		this.SetFrameWeight(anim, this._length, weight);
	}

	/// <summary>
	/// Weights shift linearly from the start clip to the end clip across _length, scaled by weight,
	/// and both clips share one looping phase whose period is lerped between their speed-adjusted
	/// lengths. Example: _length 4, time 1, a 1 s start clip and a 2 s end clip at speed 1 give
	/// timeMod 0.25, weights 0.75 and 0.25, blendTime 1.25 and normalizedTime 0.8 on both.
	/// </summary>
	public override void SetFrameWeight(Animation anim, float time, float weight)
	{
		AnimationState startState = anim[startData.clipName];
		AnimationState endState = anim[endData.clipName];
		
		startState.enabled = true;
		endState.enabled = true;

		float totalLength = _length;
		
		float timeMod = time / totalLength;
		
		startState.weight = (1f - timeMod) * weight;
		endState.weight = timeMod * weight;
		
		
		float blendTime = Mathf.Lerp(startState.length / startData.speed, 
		                                     endState.length / endData.speed, 
		                                     timeMod);
		
		float adjustedTime = time / blendTime;
		// Only the fractional part is kept, so both clips wrap instead of running past their end.
		adjustedTime = adjustedTime - Mathf.Floor(adjustedTime);
		
		startState.normalizedTime = adjustedTime;
		endState.normalizedTime = adjustedTime;
	}

	public override void FinishUpdateAnimation(Animation anim)
	{
		anim[startData.clipName].enabled = false;
		anim[endData.clipName].enabled = false;
	}

	public override float GetTimeToDistance(float d)
	{
		// Distances outside 0.._distance read the curve's end keys.
		return _timeCurve.Evaluate(Mathf.Clamp(d, 0f, _distance));
	}

	public override Vector3 PositionAtDistance(float d)
	{
		if(movementType == AnimationMovementType.FALL || movementType == AnimationMovementType.CLIMB)
			return Vector3.zero;

		return new Vector3(d, 0f, 0f);
	}

	public override float FallLengthAtTime(float time)
	{
		return 0f;
	}

	public override float GetDepth(float time)
	{
		return 0f;
	}

	public override bool CheckEvent(float previousTime, float currentTime)
	{
		for(int u = 0; u < _eventTimes.Length; u++)
		{
			// Both bounds are exclusive, so an event exactly at previousTime or currentTime is not
			// reported.
			if(_eventTimes[u] > previousTime && _eventTimes[u] < currentTime)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public override void SampleData(Animation anim, Transform leftFoot, Transform rightFoot, float increment)
	{
		AnimationClip startClip = anim.GetClip(startData.clipName);
		AnimationClip endClip = anim.GetClip(endData.clipName);
		
		// A missing clip leaves every baked field as it was.
		if(startClip == null)
		{
			Debug.LogWarning("no animation attached: " + startData.clipName);
			return;
		}
		if(endClip == null)
		{
			Debug.LogWarning("no animation attached: " + endData.clipName);
			return;
		}
		
		// Example: a 1.2 s end clip, blendLoops 3 and speed 1.5 give a length of 2.4 s.
		this._length = anim.GetClip(endData.clipName).length * blendLoops / endData.speed;
		
		this._distanceCurve = new AnimationCurve();
		this._timeCurve = new AnimationCurve();
		
		// Fall and climb keep empty curves; _distance and _eventTimes are not touched here.
		if(movementType == AnimationMovementType.FALL || movementType == AnimationMovementType.CLIMB)
		{
			return;
		}

		this.SampleWalk(anim, leftFoot, rightFoot, increment);
	}

	[Conditional("UNITY_EDITOR")]
	protected void SampleWalk(Animation anim, Transform leftFoot, Transform rightFoot, float increment)
	{
		AnimationState startState = anim[startData.clipName];
		AnimationState endState = anim[endData.clipName];
		
		_distanceCurve.AddKey(0f, 0f);
		_timeCurve.AddKey(0f, 0f);
		
		//SAMPLE START
		startState.enabled = true;
		endState.enabled = true;
		
		startState.time = 0f;
		endState.time = 0f;
		// Poses the rig at the start clip's first frame so the foot positions read below are the
		// starting ones.
		startState.weight = 1f;
		endState.weight = 0f;
		
		anim.Sample();
		
		startState.enabled = false;
		endState.enabled = false;
		
		float startClipLength = startState.length / startData.speed;
		float endClipLength = endState.length / endData.speed;
		
		// Last key times of the foot curves, used to stretch the shared phase across each curve's
		// full range.
		float startRightFootLength = startData.rightFoot.keys[startData.rightFoot.keys.Length - 1].time;
		float startLeftFootLength = startData.leftFoot.keys[startData.leftFoot.keys.Length - 1].time;
		
		float endRightFootLength = endData.rightFoot.keys[endData.rightFoot.keys.Length - 1].time;
		float endLeftFootLength = endData.leftFoot.keys[endData.leftFoot.keys.Length - 1].time;
		
		List<float> eventTimes = new List<float>(10);
		
		bool loopAnimations = true;
		
		float time = 0f;
		
		float startRightX = rightFoot.position.x;
		float startLeftX = leftFoot.position.x;

		float prevX = 0f;
		
		float d = 0f;
		
		Transform footPlanting = null;
		
		while(loopAnimations)
		{
			startState.enabled = true;
			endState.enabled = true;
			
			time += increment;
			
			// The final step is clamped so the last key lands exactly on _length.
			if(time >= _length)
			{
				loopAnimations = false;
				time = _length;
			}
			
			float timeMod = time / _length;
			
			startState.weight = 1f - timeMod;
			endState.weight = timeMod;
			
			float blendTime = Mathf.Lerp(startClipLength, endClipLength, timeMod);
			float adjustedTime = time / blendTime;
			adjustedTime = adjustedTime - Mathf.Floor(adjustedTime);
			
			startState.normalizedTime = adjustedTime;
			endState.normalizedTime = adjustedTime;
			
			anim.Sample();
			
			startState.enabled = false;
			endState.enabled = false;
			
			// Foot curves are read at the same phase the clips were posed at, then blended with
			// the same weights as the clips.
			float startRightX2 = startData.rightFoot.Evaluate(adjustedTime * startRightFootLength);
			float startLeftX2 = startData.leftFoot.Evaluate(adjustedTime * startLeftFootLength);
			
			float endRightX2 = endData.rightFoot.Evaluate(adjustedTime * endRightFootLength);
			float endLeftX2 = endData.leftFoot.Evaluate(adjustedTime * endLeftFootLength);
			
			float rightX2 = Mathf.Lerp(startRightX2, endRightX2, timeMod);
			float leftX2 = Mathf.Lerp(startLeftX2, endLeftX2, timeMod);
			
			float curX = 0f;
			
			Transform curFoot;

			// The foot with the higher blended curve value counts as planted; if the left value is
			// 0 as well, no foot counts and the previous step's travel is reused. Travel is how
			// far that foot's x dropped since the last sample.
			if(rightX2 > leftX2)
			{
				curX = startRightX - rightFoot.position.x;
				curFoot = rightFoot;
			}
			else if(leftX2 != 0f)
			{
				curX = startLeftX - leftFoot.position.x;
				curFoot = leftFoot;
			}
			else
			{
				curX = prevX;
				curFoot = null;
			}
			
			// Each change of planted foot, including to or from none, records an event time.
			if(curFoot != footPlanting)
			{
				eventTimes.Add(time);
				footPlanting = curFoot;
			}
			
			// Each step adds at least 0.01, so d strictly rises and no two _timeCurve keys share a
			// distance.
			curX = Mathf.Max(0.01f, curX);
			
			prevX = curX;
			
			d += curX;
			
			_distanceCurve.AddKey(time, d);
			_timeCurve.AddKey(d, time);
			
			// Reference positions move to this sample so the next step measures only new travel.
			startRightX = rightFoot.position.x;
			startLeftX = leftFoot.position.x;
		}
		
		_distance = d;
		_eventTimes = eventTimes.ToArray();
	}
}
