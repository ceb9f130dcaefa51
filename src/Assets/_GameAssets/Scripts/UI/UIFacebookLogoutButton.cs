/*
 * A logout button shown only when Facebook is initialized, the user is logged in and disable is
 * unset. It hides itself on click and is rechecked on init, login and logout events.
 */
using UnityEngine;

public class UIFacebookLogoutButton : MonoBehaviour
{
	public bool disable;
	
	private void Awake()
	{
		Refresh();

		GRFacebook.onInitialized += Refresh;
		GRFacebook.onLoggedIn += Refresh;
		GRFacebook.onLoggedOut += Refresh;
	}

	private void OnDestroy()
	{
		GRFacebook.onInitialized -= Refresh;
		GRFacebook.onLoggedIn -= Refresh;
		GRFacebook.onLoggedOut -= Refresh;
	}
	
	public void OnClick()
	{
		gameObject.SetActive(false);
		GRFacebook.Logout();
	}

	protected void Refresh()
	{
		gameObject.SetActive(GRFacebook.initialized && GRFacebook.loggedIn && !disable);
	}
}
