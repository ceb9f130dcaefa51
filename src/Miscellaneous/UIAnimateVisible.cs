/*
 * Plays the Animator states Default, Shown and Hidden, and runs one-shot callbacks when showing or
 * hiding completes. OnShown and OnHidden perform the completion step. Each clears its stored
 * callback before invoking it, so a callback that calls Show or Hide again can store a new
 * callback without it being wiped.
 */
using UnityEngine;

public class UIAnimateVisible : MonoBehaviour
{
	public const string		defaultAnim		= "Default";
	public const string		showAnim		= "Shown";
	public const string		hideAnim		= "Hidden";
	
	protected				Animator _animator;
	protected				System.Action _onShown;
	protected				System.Action _onHidden;
	
	public UIAnimateVisible() {}
	
	protected virtual void Awake()
	{
		_animator			= GetComponent<Animator>();
	}
	
	public virtual	void Show()
	{
		// Every Show overload replaces both stored callbacks, so a hide callback set earlier is
		// dropped unless it is passed again.
		_onShown			= null;
		_onHidden			= null;
		
		DoShow();
	}
	
	public virtual void Show(System.Action showCallback)
	{
		_onShown			= showCallback;
		_onHidden			= null;
		
		DoShow();
	}
	
	public virtual void Show(System.Action showCallback, System.Action hideCallback)
	{
		_onShown			= showCallback;
		_onHidden			= hideCallback;
		
		DoShow();
	}

	/// <summary>
	/// Hide without arguments keeps any hide callback that Show stored.
	/// </summary>
	public virtual void Hide()
	{
		DoHide();
	}
	
	public virtual void Hide(System.Action hideCallback)
	{
		_onHidden			= hideCallback;
		
		DoHide();
	}

	public virtual void Reset()
	{
		_animator.Play(defaultAnim);
	}
	     
	protected virtual void DoShow()
	{
		_animator.Play(showAnim);
	}
	
	protected virtual void DoHide()
	{
		_animator.Play(hideAnim);
	}

	protected virtual void OnShown()
	{
		var callback	= _onShown;
		_onShown		= null;
		if( callback != null ) { callback(); }
	}
	
	protected virtual void OnHidden()
	{
		var callback	= _onHidden;
		_onHidden		= null;
		if( callback != null ) { callback(); }
	}
}
