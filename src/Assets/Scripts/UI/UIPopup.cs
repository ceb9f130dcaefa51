/*
 * Base popup that registers for the back button while visible and closes when back is pressed.
 * Show(onShown, onClosed) stores a close callback, which Close passes to Hide and clears, so a
 * later Close with no new Show runs no callback.
 */
using UnityEngine;

public class UIPopup : TweenVisible, IBackButtonListener {
	protected System.Action _closeCallback;
	
	public override bool visible {
		set {
			if(_visible == value) return;
			if(value) BackButtonRegister.instance.RegisterListener(this);
			else BackButtonRegister.instance.UnRegisterListener(this);
			base.visible = value;
		}
	}
	
	public void OnBackButtonClicked() {
		Close();
	}
	
	public override void Show(System.Action callback = null, float additionalDelay = 0) {
		BackButtonRegister.instance.RegisterListener(this);
		base.Show(callback, additionalDelay);
	}
	
	public virtual void Show(System.Action onShown, System.Action onClosed, float additionalDelay = 0) {
		_closeCallback = onClosed;
		Show(onShown, additionalDelay);
	}
	
	public virtual void Close() {
		ClosePopup(_closeCallback);
	}
	
	protected virtual void ClosePopup(System.Action callback) {
		_closeCallback = null;
		BackButtonRegister.instance.UnRegisterListener(this);
		Hide(callback);
	}
}
