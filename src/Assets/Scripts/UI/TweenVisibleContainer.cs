/*
 * Awake records each child and its authored scale. Animate stores each child's current fraction of
 * that scale, so a tween reversed midway resumes from there. One linear tween runs for tweenTime,
 * and DoTween splits it into staggered slots, easing each child with the chosen easing. Hide never
 * deactivates the object; it only shrinks the children.
 */
using UnityEngine;

// Shows and hides by scaling its children in and out one after another, on unscaled time.
// The container itself stays where it is; OnTweenFinished runs after each show or hide.
public class TweenVisibleContainer : TweenVisibleBase {
	public float childTime = 0.2f;
	public float childInterval = 0.05f;
	public SerializedGoKitEasing showEasing;
	public SerializedGoKitEasing hideEasing;
	
	protected Transform[] _children = new Transform[0];
	protected Vector3[] _childScales = new Vector3[0];
	protected float[] _childFrom = new float[0];
	protected GoKitLite.TweenReference _containerTween;
	protected System.Action _tweenCallback;
	protected System.Func<float, float, float> _childEasing;
	
	/// <summary>
	/// Example: 4 children with childTime 0.2 and childInterval 0.05 give 0.2 + 0.05 * 3 = 0.35 s;
	/// with no children the time is childTime alone.
	/// </summary>
	protected float tweenTime {
		get { return childTime + childInterval * Mathf.Max(_children.Length - 1, 0); }
	}
	
	protected virtual void Awake() {
		_visible = true;
		// Only the children present at Awake are animated; children added later keep their own
		// scale.
		_children = new Transform[transform.childCount];
		_childScales = new Vector3[_children.Length];
		_childFrom = new float[_children.Length];
		for(int i = 0; i < _children.Length; i++) {
			_children[i] = transform.GetChild(i);
			_childScales[i] = _children[i].localScale;
		}
	}
	
	public override bool visible {
		get { return _visible; }
		set {
			_containerTween.stop(false);
			_tweenCallback = null;
			_visible = value;
			for(int i = 0; i < _children.Length; i++) {
				_children[i].localScale = value ? _childScales[i] : Vector3.zero;
			}
		}
	}
	
	public sealed override void Show() {
		Show(null, 0f);
	}
	
	public sealed override void Show(System.Action callback) {
		Show(callback, 0f);
	}
	
	public override void Show(System.Action callback, float additionalDelay) {
		if(!gameObject.activeSelf) {
			gameObject.SetActive(true);
			// Activating the object and then setting visible false shrinks every child to zero, so
			// the show starts from nothing.
			visible = false;
		}
		_visible = true;
		Animate(callback, additionalDelay, showEasing);
	}
	
	public sealed override void Hide() {
		Hide(null, 0f);
	}
	
	public sealed override void Hide(System.Action callback) {
		Hide(callback, 0f);
	}
	
	public override void Hide(System.Action callback, float additionalDelay) {
		_visible = false;
		Animate(callback, additionalDelay, hideEasing);
	}
	
	public override void Reset() {
		visible = false;
	}
	
	protected void Animate(System.Action callback, float delay, SerializedGoKitEasing easing) {
		_containerTween.stop(false);
		_tweenCallback = callback;
		_childEasing = easing.function;
		for(int i = 0; i < _children.Length; i++) {
			// Only x is read to measure the fraction; a child whose authored x is zero counts as
			// starting from 0.
			_childFrom[i] = _childScales[i].x == 0f ? 0f : _children[i].localScale.x / _childScales[i].x;
		}
		_containerTween = GoKitLite.instance.customAction(transform, tweenTime, DoTween, delay, GoKitLiteEasing.Linear.EaseNone, true)
			.setCompletionHandler(OnTweenFinished).getReference();
	}
	
	// progress runs linearly over the whole container; each child eases over its own slot of it
	protected void DoTween(Transform t, float progress) {
		float elapsed = progress * tweenTime;
		float target = _visible ? 1f : 0f;
		for(int i = 0; i < _children.Length; i++) {
			// Example with childInterval 0.05 and childTime 0.2: at elapsed 0.12, child 0 is 0.12
			// s into its slot, child 2 is 0.02 s in, and child 3 has not started.
			float childElapsed = Mathf.Clamp(elapsed - childInterval * i, 0f, childTime);
			// A finished slot is forced to exactly 1, so each child lands on its target scale
			// whatever the easing returns at the end.
			float eased = childElapsed >= childTime ? 1f : _childEasing(childElapsed, childTime);
			_children[i].localScale = _childScales[i] * (_childFrom[i] + (target - _childFrom[i]) * eased);
		}
	}
	
	protected virtual void OnTweenFinished() {
		System.Action callback = _tweenCallback;
		_tweenCallback = null;
		if(callback != null) callback();
	}
}
