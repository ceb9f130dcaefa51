// Stand-in for Unity's animation: legacy Animation/AnimationState/AnimationClip, Animator, and
// AnimationCurve/Keyframe. Nothing moves bones; states remember what was played and their time runs
// with Time.time; curves evaluate for real (Hermite between keys).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public WrapMode preWrapMode, postWrapMode;

		/// <summary>An empty curve, as Unity gives a serialized curve that was never set.</summary>
		public AnimationCurve() : this(new Keyframe[0]) { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float s = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, s), new Keyframe(timeEnd, valueEnd, s, 0f));
		}

		/// <summary>Inserts a key in time order (flat tangents); -1 when a key already has that time.</summary>
		public int AddKey(float time, float value)
		{
			int i = 0;
			while (i < keys.Length && keys[i].time < time) i++;
			if (i < keys.Length && keys[i].time == time) return -1;
			var list = new List<Keyframe>(keys);
			list.Insert(i, new Keyframe(time, value));
			keys = list.ToArray();
			return i;
		}

		/// <summary>Outside the keys: clamped, looped or ping-ponged by the wrap modes; between two keys:
		/// cubic Hermite with their tangents (a step where one is infinite).</summary>
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			float start = keys[0].time, end = keys[keys.Length - 1].time, span = end - start;
			WrapMode wrap = time < start ? preWrapMode : time > end ? postWrapMode : WrapMode.Once;
			if (span > 0f && wrap == WrapMode.Loop) time = start + Mathf.Repeat(time - start, span);
			else if (span > 0f && wrap == WrapMode.PingPong) time = start + Mathf.PingPong(time - start, span);
			if (time <= start) return keys[0].value;
			if (time >= end) return keys[keys.Length - 1].value;
			int i = 1;
			while (keys[i].time < time) i++;
			Keyframe a = keys[i - 1], b = keys[i];
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt
				+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
		}
	}

	public sealed class AnimationClip : Object
	{
		/// <summary>Seconds; a placeholder clip lasts one second unless its data says otherwise.</summary>
		public float length { get; set; } = 1f;
		public float frameRate = 30f;
		public WrapMode wrapMode;
		public void SampleAnimation(GameObject go, float time) { }
	}

	/// <summary>A clip's playing state in an Animation; while enabled its time advances with Time.time at its speed.</summary>
	public sealed class AnimationState
	{
		bool _enabled;
		float _time, _stamp, _speed = 1f;

		internal AnimationState(AnimationClip clip) { this.clip = clip; }
		public AnimationClip clip { get; private set; }
		public string name { get { return clip.name; } }
		public float weight;
		public int layer;
		public float length { get { return clip.length; } }

		/// <summary>Brings the time up to now; a clip that does not loop stops and rewinds past its end, as in Unity.</summary>
		void Advance()
		{
			if (_enabled) _time += (Time.time - _stamp) * _speed;
			_stamp = Time.time;
			bool once = clip.wrapMode == WrapMode.Default || clip.wrapMode == WrapMode.Once;
			if (_enabled && once && (_speed >= 0f ? _time >= length : _time <= 0f)) { _enabled = false; _time = 0f; }
		}

		public bool enabled { get { Advance(); return _enabled; } set { Advance(); _enabled = value; } }
		public float time { get { Advance(); return _time; } set { Advance(); _time = value; } }
		public float speed { get { return _speed; } set { Advance(); _speed = value; } }
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
	}

	/// <summary>Legacy animation: named states, made on first use with a placeholder clip of that name
	/// (the stand-in has no animation files). Play enables a state and stops the others.</summary>
	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> _states = new List<AnimationState>();
		/// <summary>The name of the last state played (nothing is drawn; the host and tests read it).</summary>
		public string lastPlayed { get; private set; }

		public AnimationState this[string name]
		{
			get
			{
				var s = _states.Find(x => x.name == name);
				if (s == null) _states.Add(s = new AnimationState(new AnimationClip { name = name }));
				return s;
			}
		}

		public bool isPlaying { get { return _states.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { return this[name].enabled; }

		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			var s = this[animation];
			foreach (AnimationState o in _states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.enabled = false;
			if (!s.enabled) s.time = 0f;
			s.enabled = true;
			s.weight = 1f;
			lastPlayed = animation;
			return true;
		}

		/// <summary>Plays now when nothing plays, else the state is left for later (the stand-in keeps no queue).</summary>
		public AnimationState PlayQueued(string animation)
		{
			if (!isPlaying) Play(animation);
			return this[animation];
		}

		public void Stop() { foreach (AnimationState s in _states) { s.enabled = false; s.time = 0f; } }
		public void Sample() { }
		public AnimationClip GetClip(string name) { return this[name].clip; }
		public void RemoveClip(AnimationClip clip) { _states.RemoveAll(s => s.clip == clip); }
		public IEnumerator GetEnumerator() { return _states.ToArray().GetEnumerator(); }
	}

	public struct AnimatorStateInfo
	{
		internal int _hash;
		internal float _normalizedTime;
		public bool IsName(string name) { return _hash != 0 && Animator.StringToHash(name) == _hash; }
		public float length { get { return Animator.stateLength; } }
		public float normalizedTime { get { return _normalizedTime; } }
	}

	/// <summary>Mecanim animator: remembers the state played per layer and when; parameters are kept.</summary>
	public class Animator : Behaviour
	{
		/// <summary>Each state lasts a second: the stand-in has no controller data.</summary>
		public const float stateLength = 1f;
		readonly Dictionary<int, KeyValuePair<int, float>> _layers = new Dictionary<int, KeyValuePair<int, float>>();
		readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

		public static int StringToHash(string name) { return name.GetHashCode(); }

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			float t = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
			_layers[Math.Max(layer, 0)] = new KeyValuePair<int, float>(stateNameHash, Time.time - t * stateLength);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			KeyValuePair<int, float> s;
			if (!_layers.TryGetValue(layerIndex, out s)) return new AnimatorStateInfo();
			return new AnimatorStateInfo { _hash = s.Key, _normalizedTime = (Time.time - s.Value) / stateLength };
		}

		public void StopPlayback() { }
		public void SetFloat(string name, float value) { _floats[name] = value; }
		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
		public void SetLookAtPosition(Vector3 lookAtPosition) { }
		public void SetLookAtWeight(float weight) { }
	}
}
