/*
 * Pooled floating score label that pops up over a target, updates its value, and then either flies
 * to a destination or shrinks away. The shown value is points times multiplier, while rawPoints
 * keeps the unmultiplied count; a zero value can show override text and colour instead. The fly
 * and hide paths end in OnMove or OnHide, which run the stored callback and then return the object
 * to its pool through Free.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPointDisplay : RecycleableObject {
	public Text textMesh;
	
	public Outline outline;
	
	public bool bonus;
	public string zeroOverrideText;
	public Color zeroOverrideColor;

	public int points {get; protected set;}
	public int rawPoints {get; protected set;}
	
	protected GoKitLite.TweenReference _tween;
	protected System.Action _hideCallback;
	protected System.Action<int, int> _moveCallback;
	
	/// <summary>
	/// _shown guards against a double show and a double hide; Free and the hide paths clear it.
	/// </summary>
	protected bool _shown;
	protected Vector3 _target;
	protected Vector3 _defaultScale;
	
	protected override void Awake() {
		base.Awake();
		_defaultScale = _transform.localScale;
	}
	
	public override void Free() {
		_tween.stop();
		_shown = false;
		points = -1;
		
		base.Free();
	}
	
	public void Show(int p, int m, Color c) {
		// A label that is already visible is left alone; SetPoints is the way to change its value.
		if(_shown) return;
		
		_tween.stop();
		_hideCallback = null;
		_moveCallback = null;
		
		_transform.localScale = Vector3.zero;
		
		points = p * m;
		rawPoints = p;
		
		// Hovering labels are drawn at 75% opacity; MoveToTarget raises this to full when
		// collecting.
		c.a = 0.75f;
		
		SetText(c);
		_shown = true;
		
		
		// Grows to three quarters of its default size, then waits for SetPoints, MoveToTarget or
		// Hide.
		_tween = GoKitLite.instance.scaleTo(_transform, 0.25f, _defaultScale * 0.75f, 0.0f, GoKitLiteEasing.Back.EaseOut).getReference();
	}
	
	public void Show(int p, int m, Color c, Vector3 target, UIPointSplatter splatter, System.Action<int, int> cb) {
		_hideCallback = null;
		_moveCallback = cb;
		_target = target;
		_transform.localScale = Vector3.zero;
		
		points = p * m;
		rawPoints = p;
		SetText(c);
		
		_shown = true;
		
		UIPointSplatter s = splatter.GetNext() as UIPointSplatter;
		s.Show(c, _transform.position);
		
		// Bigger values pop bigger: 5 points add 0.5 to each axis of the default scale.
		float scaleUp = points * 0.1f;
		
		_tween = GoKitLite.instance.scaleTo(_transform, 0.25f, _defaultScale + new Vector3(scaleUp, scaleUp, scaleUp), 0.0f, GoKitLiteEasing.Back.EaseOut).setCompletionHandler(DoMove).getReference();
	}
	
	/// <summary>
	/// Shows a zero value that grows to full size and then hides itself, calling cb once it is
	/// gone.
	/// </summary>
	public void Show(Color c, System.Action cb) {
		_transform.localScale = Vector3.zero;
		
		points = 0;
		rawPoints = 0;
		SetText(c);
		
		_tween.stop();
		_shown = false;
		_hideCallback = cb;
		
		_tween = GoKitLite.instance.scaleTo(_transform, 0.25f, _defaultScale, 0.0f, GoKitLiteEasing.Back.EaseOut).setCompletionHandler(DoHide).getReference();
	}
	
	public void Hide(System.Action cb) {
		if(!_shown) return;
		
		_tween.stop();
		_shown = false;
		_hideCallback = cb;
		
		DoHide(_transform);
	}
	
	public void Hide(Color c, System.Action cb) {
		if(!_shown) return;
		
		points = 0;
		rawPoints = 0;
		SetText(c);
		
		_tween.stop();
		_shown = false;
		_hideCallback = cb;
		
		DoHide(_transform);
	}
	
	public void SetPoints(int p, int m, Color c) {
		int newPoints = p * m;
		if(!_shown) {
			Show(p, m, c);
			return;
		}
		
		// Unchanged totals skip the text and colour rebuild.
		if(points == newPoints) return;
		
		points = newPoints;
		rawPoints = p;
		
		c.a = 0.75f;
		
		SetText(c);
	}
	
	public void MoveToTarget(Vector3 target, int p, int m, UIPointSplatter splatter, System.Action<int, int> cb) {
		points = p * m;
		rawPoints = p;
		_target = target;
		
		Color c = textMesh.color;
		
		c.a = 1f;
		
		SetText(c);
		
		_moveCallback = cb;
		
		UIPointSplatter s = splatter.GetNext() as UIPointSplatter;
		s.Show(c, _transform.position);
		
		float scaleUp = points * 0.1f;
		
		_tween = GoKitLite.instance.scaleTo(_transform, 0.1f, _defaultScale + new Vector3(scaleUp, scaleUp, scaleUp), 0.0f, GoKitLiteEasing.Back.EaseOut).setCompletionHandler(DoMove).getReference();
	}
	
	public void SetParent(Transform t) {
		_transform.SetParent(t, true);
	}
	
	public void SetPosition(Vector2 pos) {
		_transform.localPosition = pos;
	}
	
	protected void DoMove(Transform t) {
		// Flies to _target over 0.4 seconds after a 0.5 second delay, easing in.
		_tween = GoKitLite.instance.positionTo(_transform, 0.4f, _target, 0.5f, GoKitLiteEasing.Quadratic.EaseIn).setCompletionHandler(OnMove).getReference();
	}
	
	protected void DoHide(Transform t) {
		_tween = GoKitLite.instance.scaleTo(_transform, 0.25f, Vector3.zero, 0.1f, GoKitLiteEasing.Back.EaseIn).setCompletionHandler(OnHide).getReference();
	}
	
	protected void OnHide(Transform t) {
		// The callback is taken and cleared before it runs, so it fires once per hide.
		System.Action cb = _hideCallback;
		_hideCallback = null;
		if(cb != null) cb();
		Free();
	}
	
	protected void OnMove(Transform t) {
		System.Action<int, int> cb = _moveCallback;
		_moveCallback = null;
		if(cb != null) cb(points, rawPoints);
		Free();
	}
	
	protected void SetText(Color c) {
		if(points == 0 && !string.IsNullOrEmpty(zeroOverrideText)) {
			textMesh.text = zeroOverrideText;
			c = zeroOverrideColor;
		}
		else {
			textMesh.text = "+"+points;
		}
		
		textMesh.color = c;
		
		// The outline uses the inverted colour scaled to a fifth, keeping the text's alpha: white
		// text gets a black outline, and black text gets a 0.2 grey one.
		Color outlineColor = new Color(1-c.r, 1-c.g, 1-c.b, c.a) * 0.2f;
		outlineColor.a = c.a;
		outline.effectColor = outlineColor;
	}
}
