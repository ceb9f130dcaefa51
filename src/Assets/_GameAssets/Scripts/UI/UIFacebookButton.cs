/*
 * A login button shown only when Facebook is initialized, the user is logged out and disable is
 * unset. It is rechecked on each login-state event.
 */
using UnityEngine;

public class UIFacebookButton : MonoBehaviour
{
	public bool disable;
	public string path;

	private void Awake()
	{
		Refresh();

		GRFacebook.onInitialized += Refresh;
		GRFacebook.onLoggedIn += Refresh;
		GRFacebook.onLoggedInFailed += Refresh;
		GRFacebook.onLoggedInCancelled += Refresh;
		GRFacebook.onLoggedOut += Refresh;
	}

	private void OnDestroy()
	{
		GRFacebook.onInitialized -= Refresh;
		GRFacebook.onLoggedIn -= Refresh;
		GRFacebook.onLoggedInFailed -= Refresh;
		GRFacebook.onLoggedInCancelled -= Refresh;
		GRFacebook.onLoggedOut -= Refresh;
	}
	
	public void OnClick()
	{
		// Hidden before the login starts; a failed or cancelled login shows it again through
		// Refresh.
		gameObject.SetActive(false);
		SZ3Facebook.Login(path);
	}

	protected void Refresh()
	{
		gameObject.SetActive(GRFacebook.initialized && !GRFacebook.loggedIn && !disable);
	}
}
