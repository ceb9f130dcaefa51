/*
 * Popup for incoming requests that switches between an accept-all button, a no-messages note and a
 * login prompt, based on login state and request count. It re-evaluates these when shown and
 * whenever login state or the request list changes, and it dims the background while open.
 */
using UnityEngine;

public class UIMessagesPopup : UIPopup {
	public TweenVisible backgroundDim;
	public GameObject acceptAllButton;
	public GameObject loginButton;
	public GameObject loginMessage;
	public GameObject noMessagesMessage;
	
	protected override void Awake() {
		base.Awake();
		GRFacebook.onLoggedIn += RefreshButtons;
		GRFacebook.onLoggedOut += RefreshButtons;
		SZ3Facebook.onRequestsRefreshed += RefreshButtons;
	}
	
	void OnDestroy() {
		GRFacebook.onLoggedIn -= RefreshButtons;
		GRFacebook.onLoggedOut -= RefreshButtons;
		SZ3Facebook.onRequestsRefreshed -= RefreshButtons;
	}
	
	public override void Show(System.Action callback = null, float additionalDelay = 0) {
		base.Show(callback, additionalDelay);
		RefreshButtons();
		backgroundDim.Show();
	}
	public override void Hide(System.Action callback = null, float additionalDelay = 0) {
		base.Hide(callback, additionalDelay);
		backgroundDim.Hide();
	}
	
	/// <summary>
	/// Logged in: accept-all appears when there is at least one request, and the empty note appears
	/// when there are none. Logged out: only the login button and message appear.
	/// </summary>
	protected void RefreshButtons() {
		bool facebookActive = GRFacebook.loggedIn;
		acceptAllButton.SetActive(facebookActive && SZ3Facebook.facebookRequests.Count > 0);
		noMessagesMessage.SetActive(facebookActive && SZ3Facebook.facebookRequests.Count == 0);
		
		loginButton.SetActive(!facebookActive);
		loginMessage.SetActive(!facebookActive);
	}
}
