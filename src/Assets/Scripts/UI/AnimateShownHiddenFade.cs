/*
 * Tweens one float property on the renderer's own material between its value at Awake and
 * hiddenValue. It uses the same show, hide, snap and one-shot callback flow as the colour
 * animator. Reading materialRenderer.material gives a per-renderer material instance, so the
 * shared material is left unchanged. Objects hidden by default get hiddenValue in Awake and are
 * deactivated one frame later.
 */
using UnityEngine;
using System.Collections;
using System;
public class AnimateShownHiddenFade : MonoBehaviour
{
	public float hiddenValue = 0f;
	
	public float showDuration = 0.2f;
	public float hideDuration = 0.2f;
	public float showDelay = 0f;
	public float hideDelay = 0f;
	public bool defaultHidden = true;
	
	public bool ignoreTimescale = false;
	
	public SerializedGoKitEasing showFunction;
	public SerializedGoKitEasing hideFunction;
	
	public Renderer materialRenderer;
	public string fadeParameter = "_Fade";
	
	public bool shown {get; protected set;}
	
	protected GoKitLite.TweenReference _tweenReference;
	
	protected Material _material;
	protected float _defaultValue;
	
	protected float _startingValue;
	protected float _endingValue;
	
	protected Action _callback;
	
	protected virtual void Awake() {
		_material = materialRenderer.material;
		// Read before hiddenValue is written, so the default keeps the material's authored value.
		_defaultValue = _material.GetFloat(fadeParameter);
		
		shown = !defaultHidden;
		if(defaultHidden) {
			_material.SetFloat(fadeParameter, hiddenValue);
		}
	}
	
	protected virtual IEnumerator Start() {
		//make sure this gets applied before deactivating the object
		yield return 0;
		
		if(defaultHidden) {
			gameObject.SetActive(false);
		}
	}
	
	public virtual void Show(Action callback) {
		shown = true;
		_endingValue = _defaultValue;
		
		gameObject.SetActive(true);
		_callback = callback;
		Animate(showDuration, showDelay, showFunction.function);
	}
	
	public virtual void Hide(Action callback) {
		shown = false;
		_endingValue = hiddenValue;
		
		_callback = callback;
		Animate(hideDuration, hideDelay, hideFunction.function);
	}
	
	public virtual void SnapShow() {
		_tweenReference.stop(false);
		shown = true;
		gameObject.SetActive(true);
		_material.SetFloat(fadeParameter, _defaultValue);
	}
	
	/// <summary>
	/// Deactivates unconditionally, because this class has no alwaysActive option.
	/// </summary>
	public virtual void SnapHide() {
		_tweenReference.stop(false);
		shown = false;
		gameObject.SetActive(false);
		_material.SetFloat(fadeParameter, hiddenValue);
	}
	
	protected virtual void Animate(float duration, float delay, Func<float, float, float> easing) {
		_tweenReference.stop(false);
		
		// Starting from the current value lets a reversed tween continue smoothly. For example,
		// hiding at 0.6 with hiddenValue 0 lerps from 0.6 to 0.
		_startingValue = _material.GetFloat(fadeParameter);
		
		_tweenReference = GoKitLite.instance.customAction(transform, duration, DoAnim, delay, easing, ignoreTimescale)
			.setCompletionHandler(FinishAnim).getReference();
	}
	
	protected virtual void DoAnim(Transform tran, float t) {
		// Mathf.Lerp clamps t to 0..1, so eased values past the ends hold at the start or end
		// value.
		_material.SetFloat(fadeParameter, Mathf.Lerp(_startingValue, _endingValue, t));
	}
	
	protected virtual void FinishAnim(Transform t) {
		if(!shown) {
			gameObject.SetActive(false);
		}
		
		// The callback is cleared before it is invoked, so one started from inside it survives.
		Action hold = _callback;
		_callback = null;
		if(hold != null) {
			hold();
		}
	}
}
