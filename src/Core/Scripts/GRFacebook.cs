/*
 * Wraps the Facebook SDK's start-up and login and turns their callbacks into static events.
 * Initialize calls FB.Init; its callback sets initialized, raises onInitialized and, when a
 * session was already restored, also raises onLoggedIn. Login raises onLoginBegin and asks for the
 * read permissions, and its result raises one of onLoggedInFailed, onLoggedInCancelled or
 * onLoggedIn.
 */
using UnityEngine;
using System;
using Facebook.Unity;

public class GRFacebook
{
	public static readonly string[] readPermissions = { "public_profile", "user_friends" };

	public static bool initialized { get; protected set; }

	public static bool loggedIn
	{
		// initialized is checked first, so FB.IsLoggedIn is not read before FB.Init has completed.
		get { return initialized && FB.IsLoggedIn; }
	}

	public static string userId
	{
		// Null whenever loggedIn is false, which includes the time before initialization.
		get { return loggedIn ? AccessToken.CurrentAccessToken.UserId : null; }
	}

	public static string accessToken
	{
		get { return loggedIn ? AccessToken.CurrentAccessToken.TokenString : null; }
	}

	public static event Action onInitialized;
	public static event Action onLoginBegin;
	public static event Action onLoggedIn;
	public static event Action onLoggedInFailed;
	public static event Action onLoggedInCancelled;
	public static event Action onLoggedOut;

	public static void Initialize()
	{
		// initialized is only set in OnInitComplete, so a second call made while FB.Init is still
		// pending calls it again.
		if(initialized)
			return;

		FB.Init(OnInitComplete);
	}

	public static void Login()
	{
		if(onLoginBegin != null)
			onLoginBegin();

		FB.LogInWithReadPermissions(readPermissions, OnLoginComplete);
	}

	public static void Logout()
	{
		// onLoggedOut is raised right after FB.LogOut, without waiting for a callback.
		FB.LogOut();

		if(onLoggedOut != null)
			onLoggedOut();
	}

	protected static void OnInitComplete()
	{
		initialized = true;

		if(onInitialized != null)
			onInitialized();

		if(FB.IsLoggedIn && onLoggedIn != null)
			onLoggedIn();
	}

	protected static void OnLoginComplete(ILoginResult result)
	{
		if(!string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("Facebook login failed: " + result.Error);

			if(onLoggedInFailed != null)
				onLoggedInFailed();
			return;
		}

		// A result with no error but no session counts as cancelled, not failed.
		if(result.Cancelled || !FB.IsLoggedIn)
		{
			if(onLoggedInCancelled != null)
				onLoggedInCancelled();
			return;
		}

		if(onLoggedIn != null)
			onLoggedIn();
	}
}
