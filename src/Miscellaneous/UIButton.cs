/*
 * Scales a button up while it is pressed and back on click, using a short GoKitLite tween. Presses
 * and clicks are ignored while buttonEnabled is false.
 */
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public bool ignoreTimescale;
	public float pressScale = 1.25f;
	
	protected bool _buttonEnabled;
	
	protected GoKitLite.TweenReference _tweenReference;
	protected Vector3 _defaultScale;
	
	public UIButton() {}
	
	public virtual bool buttonEnabled {
		get { return _buttonEnabled; } 
		set {
			_buttonEnabled = value;
		}
	}

	protected virtual void Awake()
	{
		// The rest scale is captured once, so later outside changes to localScale are overwritten
		// by the next press.
		_defaultScale = transform.localScale;
		buttonEnabled = true;
	}
	
	protected virtual void OnPress(PressInfo p)
	{
		if(!_buttonEnabled) { return; }
		PressScale(p.pressed);
	}
	
	protected virtual void OnClick()
	{
		if(!_buttonEnabled) { return; }
		PressScale(false);
	}
	
	protected virtual void PressScale(bool pressed)
	{
		// Stopping the previous tween first keeps two scale tweens from fighting over the
		// transform.
		_tweenReference.stop(false);
		// With the default pressScale of 1.25, a rest scale of 1 grows to 1.25 over 0.05 s.
		var target	= pressed ? _defaultScale * pressScale : _defaultScale;
		_tweenReference = GoKitLite.instance.scaleTo(transform, 0.05f, target, 0f, GoKitLiteEasing.Quadratic.EaseOut, false, ignoreTimescale).getReference();
	}
}
