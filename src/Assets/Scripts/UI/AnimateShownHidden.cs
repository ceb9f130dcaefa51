/*
 * Tweens a transform's local position, rotation and scale between a default pose captured in Awake
 * and a hidden pose derived from it. The object is activated before showing and deactivated after
 * hiding unless alwaysActive is set. Show, Hide and their delayed forms set the target and store a
 * callback. They then start a GoKitLite tween that calls DoAnim on each step and FinishAnim at the
 * end. The snap forms stop any tween and set the pose at once. The shown flag changes as soon as a
 * call is made, so during a tween it holds the target state.
 */
using UnityEngine;
using System.Collections;
using System;
public class AnimateShownHidden : MonoBehaviour
{
	/// <summary>
	/// The hidden pose is the default position plus hiddenPosition, the default rotation plus
	/// hiddenRotation, and the default scale multiplied per axis by hiddenScale.
	/// </summary>
	public Vector3 hiddenPosition = Vector3.zero;
	public Vector3 hiddenRotation = Vector3.zero;
	public Vector3 hiddenScale = Vector3.one;
	
	public float showDuration = 0.2f;
	public float hideDuration = 0.2f;
	public float showDelay = 0f;
	public float hideDelay = 0f;
	public bool defaultHidden = true;
	
	public bool ignoreTimescale = false;
	public bool alwaysActive;
	
	public SerializedGoKitEasing showFunction;
	public SerializedGoKitEasing hideFunction;
	
	protected Transform _transform;
	
	public bool shown {get; protected set;}
	
	
	protected GoKitLite.TweenReference _tweenReference;
	
	/// <summary>
	/// Captured in Awake and rebased only by SetDefaults. Every show target and every hidden pose
	/// is computed from these values.
	/// </summary>
	protected Vector3 _defaultPosition;
	protected Vector3 _defaultRotation;
	protected Vector3 _defaultScale;
	
	protected Vector3 _startPosition;
	protected Vector3 _startRotation;
	protected Vector3 _startScale;
	
	protected Vector3 _targetPosition;
	protected Vector3 _targetRotation;
	protected Vector3 _targetScale;
	
	protected Action _callback;
	
	protected virtual void Awake() {
		_transform = transform;
		_defaultPosition = _transform.localPosition;
		_defaultRotation = _transform.localEulerAngles;
		_defaultScale = _transform.localScale;
		shown = !defaultHidden;
	}
	
	/// <summary>
	/// The OnStart hook runs first for subclasses. Only objects still hidden get the hidden pose
	/// here.
	/// </summary>
	protected virtual IEnumerator Start() {
		OnStart();
		if(shown)
			yield break;
		
		_transform.localPosition = _defaultPosition + hiddenPosition;
		_transform.localEulerAngles = _defaultRotation + hiddenRotation;
		_transform.localScale = Vector3.Scale(_defaultScale, hiddenScale);
		
		//make sure this gets applied before deactivating the object
		yield return 0;
		
		// Checking shown again after the wait lets a Show made during that frame keep the object
		// active.
		if(!alwaysActive && !shown) {
			gameObject.SetActive(false);
		}
	}
	
	protected virtual void OnStart() {
		
	}
	
	public virtual void Show(Action callback) {
		shown = true;
		_targetPosition = _defaultPosition;
		_targetRotation = _defaultRotation;
		_targetScale = _defaultScale;
		
		gameObject.SetActive(true);
		_callback = callback;
		Animate(showDuration, showDelay, showFunction.function);
	}
	
	public virtual void Hide(Action callback) {
		shown = false;
		_targetPosition = _defaultPosition + hiddenPosition;
		_targetRotation = _defaultRotation + hiddenRotation;
		_targetScale = Vector3.Scale(_defaultScale, hiddenScale);
		
		_callback = callback;
		Animate(hideDuration, hideDelay, hideFunction.function);
	}
	
	public virtual void SnapShow() {
		// Stopping the tween first keeps a running tween from overwriting the snapped pose on its
		// next step.
		_tweenReference.stop(false);
		shown = true;
		_transform.localPosition = _defaultPosition;
		_transform.localEulerAngles = _defaultRotation;
		_transform.localScale = _defaultScale;
		gameObject.SetActive(true);
	}
	
	public virtual void SnapHide() {
		_tweenReference.stop(false);
		shown = false;
		_transform.localPosition = _defaultPosition + hiddenPosition;
		_transform.localEulerAngles = _defaultRotation + hiddenRotation;
		_transform.localScale = Vector3.Scale(_defaultScale, hiddenScale);
		if(!alwaysActive) {
			gameObject.SetActive(false);
		}
	}
	
	public virtual void ShowDelayed(Action callback, float delay) {
		shown = true;
		_targetPosition = _defaultPosition;
		_targetRotation = _defaultRotation;
		_targetScale = _defaultScale;
		
		gameObject.SetActive(true);
		_callback = callback;
		// The extra delay adds to showDelay. For example, showDelay 0.1 with delay 0.5 starts the
		// tween after 0.6.
		Animate(showDuration, showDelay + delay, showFunction.function);
	}
	
	public virtual void HideDelayed(Action callback, float delay) {
		shown = false;
		_targetPosition = _defaultPosition + hiddenPosition;
		_targetRotation = _defaultRotation + hiddenRotation;
		_targetScale = Vector3.Scale(_defaultScale, hiddenScale);
		
		_callback = callback;
		Animate(hideDuration, hideDelay + delay, hideFunction.function);
	}
	
	public virtual void SetDefaults() {
		// Refuses while a tween runs, because the transform would hold a partway pose.
		if(_tweenReference.active) {
			Debug.LogWarning("Can't set anim defaults while animating");
			return;
		}
		
		_defaultPosition = _transform.localPosition;
		_defaultRotation = _transform.localEulerAngles;
		_defaultScale = _transform.localScale;
	}
	
	protected virtual void Animate(float duration, float delay, Func<float, float, float> easing) {
		_tweenReference.stop(false);
		
		_startPosition = _transform.localPosition;
		// When hiding, rotation starts from the current euler angles. When showing, it starts from
		// the configured hidden rotation instead of the value read back, which Unity returns
		// within 0 to 360. So a hiddenRotation z of -90 lerps from -90 to 0 rather than from 270.
		if(!shown) {
			_startRotation = _transform.localEulerAngles;
		} else {
			_startRotation = _defaultRotation + hiddenRotation;
		}
		_startScale = _transform.localScale;
		
		_tweenReference = GoKitLite.instance.customAction(_transform, duration, DoAnim, delay, easing, ignoreTimescale)
			.setCompletionHandler(FinishAnim).getReference();
	}
	
	protected virtual void DoAnim(Transform tran, float t) {
		_transform.localPosition = VectorUtils.Lerp(_startPosition, _targetPosition, t);
		_transform.localEulerAngles = VectorUtils.Lerp(_startRotation, _targetRotation, t);
		_transform.localScale = VectorUtils.Lerp(_startScale, _targetScale, t);
	}
	
	protected virtual void FinishAnim(Transform t) {
		if(!shown && !alwaysActive) {
			gameObject.SetActive(false);
		}
		
		// The callback is cleared before it is invoked. If it starts another Show or Hide, the new
		// callback it stores is not wiped.
		Action hold = _callback;
		_callback = null;
		if(hold != null) {
			hold();
		}
	}
}
