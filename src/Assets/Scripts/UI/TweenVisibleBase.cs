using UnityEngine;

// Something that can be shown and hidden, usually animated: the base of popups and HUD elements.
public abstract class TweenVisibleBase : MonoBehaviour {
	/// <summary>
	/// Show and Hide set this at once, so it gives the state being headed to, not whether the
	/// animation has ended.
	/// </summary>
	protected bool _visible;
	
	public virtual bool visible {
		get { return _visible; }
		set { _visible = value; }
	}
	
	public abstract void Show();
	public abstract void Show(System.Action callback);
	public abstract void Show(System.Action callback, float additionalDelay);
	public abstract void Hide();
	public abstract void Hide(System.Action callback);
	public abstract void Hide(System.Action callback, float additionalDelay);
	
	// hides at once and drops any callback
	public abstract void Reset();
}
