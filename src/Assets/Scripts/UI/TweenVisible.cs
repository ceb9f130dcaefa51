/*
 * Show and Hide first set _visible to the target, then start one tween from the object's current
 * pose. A show cut short by a hide therefore turns back from wherever it stopped. DoTween reads
 * _visible on each step to choose the end pose. OnTweenFinished deactivates a hidden object before
 * it runs the stored callback. The visible setter skips the tween and snaps straight to the pose.
 */
using UnityEngine;

// Shows and hides its object by tweening it between its authored pose and a hidden pose, on unscaled time
// so popups open while the game is paused. The object is inactive while hidden.
public class TweenVisible : TweenVisibleBase {
	public Vector3 hiddenPosition;
	public Vector3 hiddenScale = Vector3.zero;
	public float showTime = 0.25f;
	public float hideTime = 0.2f;
	public SerializedGoKitEasing showEasing;
	public SerializedGoKitEasing hideEasing;
	
	/// <summary>
	/// The shown pose is captured once, in Awake or on the first pose call, so later moves of the
	/// object are never taken as its shown pose.
	/// </summary>
	protected bool _poseKnown;
	protected Vector3 _shownPosition;
	protected Vector3 _shownScale;
	protected Vector3 _fromPosition;
	protected Vector3 _fromScale;
	protected GoKitLite.TweenReference _visibleTween;
	protected System.Action _tweenCallback;
	
	protected virtual void Awake() {
		_visible = true;
		KnowPose();
	}
	
	protected virtual void Start() {
	}
	
	public override bool visible {
		get { return _visible; }
		set {
			_visibleTween.stop(false);
			_tweenCallback = null;
			_visible = value;
			SetPose(value ? 1f : 0f);
			gameObject.SetActive(value);
		}
	}
	
	public sealed override void Show() {
		Show(null, 0f);
	}
	
	public sealed override void Show(System.Action callback) {
		Show(callback, 0f);
	}
	
	public override void Show(System.Action callback, float additionalDelay) {
		// An inactive object is first put in the hidden pose, so the show grows from there and not
		// from wherever it was left.
		if(!gameObject.activeSelf) {
			SetPose(0f);
			gameObject.SetActive(true);
		}
		_visible = true;
		Animate(callback, additionalDelay, showTime, showEasing);
	}
	
	public sealed override void Hide() {
		Hide(null, 0f);
	}
	
	public sealed override void Hide(System.Action callback) {
		Hide(callback, 0f);
	}
	
	public override void Hide(System.Action callback, float additionalDelay) {
		_visible = false;
		// An inactive object is already hidden, so any running tween is dropped and the callback
		// runs at once instead of after a tween.
		if(!gameObject.activeSelf) {
			_visibleTween.stop(false);
			_tweenCallback = null;
			if(callback != null) callback();
			return;
		}
		Animate(callback, additionalDelay, hideTime, hideEasing);
	}
	
	public override void Reset() {
		visible = false;
	}
	
	protected void Animate(System.Action callback, float delay, float time, SerializedGoKitEasing easing) {
		KnowPose();
		_visibleTween.stop(false);
		_tweenCallback = callback;
		// DoTween blends from these starting values, which lets a reversal midway continue
		// smoothly from the current pose.
		_fromPosition = transform.localPosition;
		_fromScale = transform.localScale;
		_visibleTween = GoKitLite.instance.customAction(transform, time, DoTween, delay, easing.function, true)
			.setCompletionHandler(OnTweenFinished).getReference();
	}
	
	// the shown pose is the one the object was made with
	protected void KnowPose() {
		if(_poseKnown) return;
		_poseKnown = true;
		_shownPosition = transform.localPosition;
		_shownScale = transform.localScale;
	}
	
	// t: 0 hidden, 1 shown
	protected void SetPose(float t) {
		KnowPose();
		_fromPosition = _shownPosition + hiddenPosition;
		// hiddenScale multiplies each axis and hiddenPosition is an offset: shown scale (2,2,1)
		// with hiddenScale (0,0,0) hides at (0,0,0), and hiddenPosition (0,-5,0) hides 5 units
		// below the shown position.
		_fromScale = Vector3.Scale(_shownScale, hiddenScale);
		transform.localPosition = _fromPosition + (_shownPosition - _fromPosition) * t;
		transform.localScale = _fromScale + (_shownScale - _fromScale) * t;
	}
	
	protected void DoTween(Transform t, float progress) {
		Vector3 position = _visible ? _shownPosition : _shownPosition + hiddenPosition;
		Vector3 scale = _visible ? _shownScale : Vector3.Scale(_shownScale, hiddenScale);
		t.localPosition = _fromPosition + (position - _fromPosition) * progress;
		t.localScale = _fromScale + (scale - _fromScale) * progress;
	}
	
	protected void OnTweenFinished() {
		if(!_visible) gameObject.SetActive(false);
		System.Action callback = _tweenCallback;
		_tweenCallback = null;
		if(callback != null) callback();
	}
}
