// Stands in for prime31's GoKitLite (the game's fork): a MonoBehaviour that advances transform and custom tweens each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoKitLite : MonoBehaviour
{
	public enum LoopType { None, Loop, RestartFromBeginning, PingPong }

	public struct TweenReference
	{
		internal Tween _tween;

		public bool active { get { return _tween != null && !_tween.done; } }

		public void stop(bool bringToCompletion = false)
		{
			if (active)
				_tween.stop(bringToCompletion);
		}
	}

	public class Tween
	{
		internal Transform transform;
		internal float duration, delay, elapsed;
		internal Func<float, float, float> ease;
		internal bool isTimeScaleIndependent, started, done, reversed;
		internal LoopType loopType;
		internal int loops;
		internal Func<Vector3> getter;
		internal Action<Vector3> setter;
		internal Vector3 start, target;
		internal bool isRelative;
		internal Action<Transform, float> customAction;
		internal Action<Transform> onComplete;

		public Tween setCompletionHandler(Action handler)
		{
			onComplete = handler == null ? null : (Action<Transform>)(t => handler());
			return this;
		}

		public Tween setCompletionHandler(Action<Transform> handler)
		{
			onComplete = handler;
			return this;
		}

		// loops < 0 repeats until stopped
		public Tween setLoopType(LoopType type, int loops = -1)
		{
			loopType = type;
			this.loops = loops;
			return this;
		}

		public TweenReference getReference()
		{
			return new TweenReference { _tween = this };
		}

		internal void stop(bool bringToCompletion)
		{
			if (bringToCompletion && transform != null)
			{
				loopType = LoopType.None;
				tick(float.MaxValue);
			}
			done = true;
		}

		// advances the tween; returns true once it has finished
		internal bool tick(float deltaTime)
		{
			if (delay > 0f)
			{
				delay -= deltaTime;
				if (delay > 0f)
					return false;
				deltaTime = -delay;
			}

			if (!started)
			{
				started = true;
				if (getter != null)
				{
					start = getter();
					if (isRelative)
						target += start;
				}
			}

			elapsed = Mathf.Min(elapsed + deltaTime, duration);
			float p = reversed ? duration - elapsed : elapsed;
			float t = p >= duration ? 1f : p <= 0f ? 0f : ease(p, duration);
			if (setter != null)
				setter(start + (target - start) * t);
			else
				customAction(transform, t);

			if (elapsed < duration)
				return false;

			if (loopType == LoopType.None || loops == 0)
			{
				done = true;
				if (onComplete != null)
					onComplete(transform);
				return true;
			}

			if (loops > 0)
				loops--;
			elapsed = 0f;
			if (loopType == LoopType.PingPong)
				reversed = !reversed;
			return false;
		}
	}

	static GoKitLite _instance;

	protected List<Tween> _tweens = new List<Tween>();

	public static GoKitLite instance
	{
		get
		{
			if (!_instance)
			{
				GameObject go = new GameObject("GoKitLite");
				go.hideFlags = HideFlags.HideInHierarchy;
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<GoKitLite>();
			}
			return _instance;
		}
	}

	public static void init()
	{
		GoKitLite i = instance;
	}

	protected void Update()
	{
		int count = _tweens.Count;
		for (int i = 0; i < count; i++)
		{
			Tween tween = _tweens[i];
			if (tween.done)
				continue;
			if (tween.transform == null)
				tween.done = true;
			else
				tween.tick(tween.isTimeScaleIndependent ? Time.unscaledDeltaTime : Time.deltaTime);
		}
		_tweens.RemoveAll(t => t.done);
	}

	protected Tween Add(Transform t, float duration, float delay, Func<float, float, float> ease, bool isTimeScaleIndependent)
	{
		// This stub allocates a new Tween on every call and drops finished ones, unlike GoKitLite,
		// which reuses tweens from a pool to avoid garbage.
		Tween tween = new Tween { transform = t, duration = duration, delay = delay, ease = ease, isTimeScaleIndependent = isTimeScaleIndependent };
		_tweens.Add(tween);
		return tween;
	}

	protected Tween Add(Transform t, float duration, Vector3 target, float delay, Func<float, float, float> ease, bool isRelative, bool isTimeScaleIndependent, Func<Vector3> getter, Action<Vector3> setter)
	{
		Tween tween = Add(t, duration, delay, ease, isTimeScaleIndependent);
		tween.target = target;
		tween.isRelative = isRelative;
		tween.getter = getter;
		tween.setter = setter;
		return tween;
	}

	public Tween positionTo(Transform t, float duration, Vector3 targetPosition, float delay, Func<float, float, float> easeFunction, bool isRelative = false, bool isTimeScaleIndependent = false)
	{
		return Add(t, duration, targetPosition, delay, easeFunction, isRelative, isTimeScaleIndependent, () => t.position, v => t.position = v);
	}

	public Tween localPositionTo(Transform t, float duration, Vector3 targetPosition, float delay, Func<float, float, float> easeFunction, bool isRelative = false, bool isTimeScaleIndependent = false)
	{
		return Add(t, duration, targetPosition, delay, easeFunction, isRelative, isTimeScaleIndependent, () => t.localPosition, v => t.localPosition = v);
	}

	public Tween rotationTo(Transform t, float duration, Vector3 targetEulers, float delay, Func<float, float, float> easeFunction, bool isRelative = false, bool isTimeScaleIndependent = false)
	{
		return Add(t, duration, targetEulers, delay, easeFunction, isRelative, isTimeScaleIndependent, () => t.eulerAngles, v => t.eulerAngles = v);
	}

	public Tween localRotationTo(Transform t, float duration, Vector3 targetEulers, float delay, Func<float, float, float> easeFunction, bool isRelative = false, bool isTimeScaleIndependent = false)
	{
		return Add(t, duration, targetEulers, delay, easeFunction, isRelative, isTimeScaleIndependent, () => t.localEulerAngles, v => t.localEulerAngles = v);
	}

	public Tween scaleTo(Transform t, float duration, Vector3 targetScale, float delay, Func<float, float, float> easeFunction, bool isRelative = false, bool isTimeScaleIndependent = false)
	{
		return Add(t, duration, targetScale, delay, easeFunction, isRelative, isTimeScaleIndependent, () => t.localScale, v => t.localScale = v);
	}

	public Tween customAction(Transform t, float duration, Action<Transform, float> action, float delay, Func<float, float, float> easeFunction, bool isTimeScaleIndependent = false)
	{
		Tween tween = Add(t, duration, delay, easeFunction, isTimeScaleIndependent);
		tween.customAction = action;
		return tween;
	}
}
