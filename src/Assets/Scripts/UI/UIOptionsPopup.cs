/*
 * Options popup with a background dim and a spooky-mode toggle that is offered only during
 * Halloween, after the spooky-mode prompt has been shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOptionsPopup : UIPopup {
	public TweenVisible backgroundDim;
	public GameObject spookyModeParent;
	public Toggle spookyModeToggle;
	
	public override void Show(System.Action callback, float additionalDelay) {
		backgroundDim.Show();
		spookyModeParent.SetActive(Holidays.isHalloween && UIJumpScare.hasShownSpookyModePrompt);
		// Syncs the toggle to the stored mode before the popup appears.
		spookyModeToggle.isOn = UIJumpScare.spookyMode;
		base.Show(callback, additionalDelay);
	}
	
	public override void Hide(System.Action callback, float additionalDelay) {
		backgroundDim.Hide();
		base.Hide(callback, additionalDelay);
	}
	
	public void ToggleSpookyMode(bool on) {
		if(UIJumpScare.spookyMode == on) return;
		UIJumpScare.spookyMode = on;
	}
}
