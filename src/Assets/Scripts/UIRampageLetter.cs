/*
 * One animated letter of the rampage banner. It tweens in from a start layout to its authored
 * layout, with rotation and scale, and then shakes itself and the camera. It tweens out to an end
 * layout. Each show and hide adds a random delay within plus or minus delayRange, so the letters
 * stagger. A single stored callback fires after the shake when shown, or after deactivation when
 * hidden.
 */
using UnityEngine;
using System.Collections;

public class UIRampageLetter : TweenVisibleBase
{
	public GoKitLiteRectSettings			startSettings;
	public GoKitLiteRectSettings			endSettings;
	public SerializedGoKitSettings			enterSettings;
	public SerializedGoKitSettings			exitSettings;
	public float 							delayRange;

	public Vector2							shakeRange;
	public float							shakeRotationRange;
	public float							shakeDuration;
	
	public Vector2							cameraShakeRange;
	public float 							cameraShakeDuration;
	
	protected RectTransform					_transform;
	/// <summary>
	/// Target layout for Show, built in Awake before the transform is moved onto the start
	/// settings.
	/// </summary>
	protected GoKitLiteRectSettings			_defaultSettings;
	
	/// <summary>
	/// Authored rotation and scale, captured in Awake and tweened back to by Show.
	/// </summary>
	protected Vector3						_defaultRotation;
	protected Vector3						_defaultScale;
		
	protected System.Action 				_callback;
	
	private void Awake()
	{
		_transform = GetComponent<RectTransform>();
		_defaultSettings = new GoKitLiteRectSettings(startSettings, _transform);
		_defaultRotation = _transform.eulerAngles;
		_defaultScale = _transform.localScale;
		
		// Puts the letter into its hidden pose: start layout, a random integer tilt from -40 to 39
		// degrees, zero scale, and inactive.
		startSettings.SnapTransform(_transform);
		_transform.eulerAngles += new Vector3(0.0f, 0.0f, Random.Range(-40, 40));
		_transform.localScale = Vector3.zero;
		
		gameObject.SetActive(false);
	}
	
	public override void Show()
	{
		Show(null, 0.0f);
	}
	
	public override void Show(System.Action callback)
	{
		Show(callback, 0.0f);
	}
	
	public override void Show(System.Action callback, float additionalDelay)
	{
		_visible = true;
		
		_callback = callback;
		
		gameObject.SetActive(true);
		
		// The random part can be negative. Example: with delayRange 0.1 it may be -0.05, so
		// letters start up to 0.1 s apart.
		float delay = Random.Range(-delayRange, delayRange);
		
		enterSettings.RectTweenTo(_transform, _defaultSettings, OnShown, additionalDelay + delay);
		
		// Rotation and scale add enterSettings.delay explicitly, using the same base delay as the
		// rect tween.
		GoKitLite.instance.rotationTo(_transform, enterSettings.duration, _defaultRotation, 
										additionalDelay + delay + enterSettings.delay, enterSettings.easing.function);
			
		GoKitLite.instance.scaleTo(_transform, enterSettings.duration, _defaultScale, 
										additionalDelay + delay + enterSettings.delay, enterSettings.easing.function);
	}
	
	public override void Hide()
	{
		Hide(null, 0.0f);
	}
	
	public override void Hide(System.Action callback)
	{
		Hide(callback, 0.0f);
	}
	
	/// <summary>
	/// Hiding leaves the scale alone and twists the letter by another random angle as it leaves.
	/// </summary>
	public override void Hide(System.Action callback, float additionalDelay)
	{
		_visible = false;
		
		_callback = callback;
		
		float delay = Random.Range(-delayRange, delayRange);
		
		exitSettings.RectTweenTo(_transform, endSettings, OnHidden, additionalDelay + delay);
		
		GoKitLite.instance.rotationTo(_transform, exitSettings.duration, _transform.eulerAngles + new Vector3(0.0f, 0.0f, Random.Range(-40, 40)), 
										additionalDelay + delay + exitSettings.delay, exitSettings.easing.function);
	}
	
	public override void Reset()
	{
	}
	
	/// <summary>
	/// Show's callback is not fired here. DoShake fires it once the shake has run.
	/// </summary>
	protected void OnShown()
	{
		StartCoroutine(DoShake());
	}
	
	protected void OnHidden()
	{
		gameObject.SetActive(false);
		
		System.Action cb = _callback;
		_callback = null;
		
		if (cb != null)
		{
			cb();
		}
	}
	
	/// <summary>
	/// Timed with realtimeSinceStartup, so the shake lasts shakeDuration of real time whatever the
	/// time scale.
	/// </summary>
	protected System.Collections.IEnumerator DoShake()
	{
		CameraShake.Shake(cameraShakeRange, cameraShakeDuration, true);
		
		Vector3 originalPos = _transform.position;
		Vector3 originalRotation = _transform.eulerAngles;
		float endTime = Time.realtimeSinceStartup + shakeDuration;
		while (Time.realtimeSinceStartup < endTime)
		{
			// The offset is a random point on the line between -shakeRange and shakeRange, so x
			// and y move together. Example: range (4, 2) with t 0.75 gives (2, 1).
			_transform.position = originalPos + Vector3.Lerp(-shakeRange, shakeRange, Random.Range(0f, 1f));
			
			_transform.eulerAngles = originalRotation + new Vector3(0.0f, 0.0f, Random.Range(-shakeRotationRange, shakeRotationRange));
			yield return 0;
		}
		
		// Restores the pose captured when the shake began.
		_transform.position = originalPos;
		_transform.eulerAngles = originalRotation;
		
		System.Action cb = _callback;
		_callback = null;
		
		if (cb != null)
		{
			cb();
		}
	}
}
