/*
 * Keeps the player's Facebook state in static members and tells the UI about changes through three
 * events. Initialize must run before anything else here: it creates the lists, the image manager
 * and the file of accepted request ids, then subscribes to log-in and log-out. Logging in starts
 * three Graph API reads (user, friends, requests). Each reply either replaces its data and raises
 * its event, or is logged as an error and leaves the old data as it was. Accepting a request gives
 * a life, records its id and then deletes the request.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Facebook.Unity;

public class SZ3Facebook
{
	/// <summary>
	/// Name of the file that stores the ids of accepted requests.
	/// </summary>
	public const string fileName = "facebookRequests";
	/// <summary>
	/// Query suffix added to both /me and /me/friends, so every user entry comes with its id, names
	/// and picture.
	/// </summary>
	public const string userFields = "?fields=id,name,first_name,last_name,picture";
	public const string inviteTitle = "Stupid Zombies 3";
	public const string inviteMessage = "Come and blast zombies with me!";
	public const string livesTitle = "Send me a life";
	public const string livesMessage = "I'm out of lives, can you send me one?";
	public const string livesData = "life";
	/// <summary>
	/// Invite3FriendsDialogue calls ok only if at least this many friends were invited.
	/// </summary>
	public const int inviteCount = 3;

	public static SZ3FacebookUser user { get; protected set; }

	// Both lists are kept for good: the UI lists hold them and refresh when they change
	public static List<SZ3FacebookUser> facebookFriends { get; protected set; }
	public static List<SZ3FacebookRequest> facebookRequests { get; protected set; }

	public static RemoteImageManager images { get; protected set; }

	public static event Action onUserRefreshed;
	public static event Action onFriendsRefreshed;
	public static event Action onRequestsRefreshed;

	// ids of requests already accepted, so one isn't redeemed twice if its deletion didn't reach Facebook
	protected static ObfuscatedFile _file;

	public static void Initialize()
	{
		facebookFriends = new List<SZ3FacebookUser>();
		facebookRequests = new List<SZ3FacebookRequest>();
		images = new RemoteImageManager();
		_file = new ObfuscatedFile(fileName);

		GRFacebook.onLoggedIn += OnLoggedIn;
		GRFacebook.onLoggedOut += OnLoggedOut;

		GRFacebook.Initialize();
	}

	public static void Login(string source)
	{
		Debug.Log("Facebook login from " + source);

		GRFacebook.Login();
	}

	public static void Save()
	{
		_file.Save();
	}

	/// <summary>
	/// Does nothing while logged out; when logged in, the reply goes to OnRequestsLoaded.
	/// </summary>
	public static void RefreshUserRequests()
	{
		if(!GRFacebook.loggedIn)
			return;

		FB.API("/me/apprequests?fields=id,from,message", HttpMethod.GET, OnRequestsLoaded);
	}

	/// <summary>
	/// Reloads requests only when the app link's URL contains request_ids.
	/// </summary>
	public static void CheckEnterFromRequest()
	{
		FB.GetAppLink(result =>
		{
			if(!string.IsNullOrEmpty(result.Url) && result.Url.Contains("request_ids"))
				RefreshUserRequests();
		});
	}

	public static void InviteFriendsDialogue(string source)
	{
		FB.AppRequest(inviteMessage, null, new List<object> { "app_non_users" }, null, null, source, inviteTitle, result =>
		{
			Debug.Log("Invited " + (result.To == null ? 0 : result.To.Count()) + " friends from " + source);
		});
	}

	public static void Invite3FriendsDialogue(Action ok, Action fail, string source)
	{
		FB.AppRequest(inviteMessage, null, new List<object> { "app_non_users" }, null, null, source, inviteTitle, result =>
		{
			// For example, cancelling or picking 2 friends calls fail, while picking 3 or more
			// calls ok.
			if(result.Cancelled || !string.IsNullOrEmpty(result.Error) || result.To.Count() < inviteCount)
			{
				if(fail != null)
					fail();
				return;
			}

			if(ok != null)
				ok();
		});
	}

	public static void RequestLives(List<SZ3FacebookUser> users)
	{
		FB.AppRequest(livesMessage, users.Select(u => u.id), null, null, null, livesData, livesTitle, result =>
		{
			Debug.Log("Asked " + (result.To == null ? 0 : result.To.Count()) + " friends for lives");
		});
	}

	public static void AcceptAllRequests()
	{
		// Walks the list backwards, so an entry removed during the loop does not shift the entries
		// still to visit.
		for(int i = facebookRequests.Count - 1; i >= 0; i--)
		{
			facebookRequests[i].Accept();
		}
	}

	// A request is a friend's life
	public static void AcceptRequest(SZ3FacebookRequest request)
	{
		_TEMP_Progress.energy.Give();

		// The id is recorded and saved before the delete call, so the skip check in
		// OnRequestsLoaded holds even if the delete never reaches Facebook.
		_file.SetBool(request.id, true);
		Save();

		DeleteRequest(request);
	}

	public static void DeleteRequest(SZ3FacebookRequest request)
	{
		// The request is removed locally and the event fires right away, without waiting for the
		// DELETE reply; a failed delete is only logged.
		facebookRequests.Remove(request);

		FB.API("/" + request.id, HttpMethod.DELETE, result =>
		{
			if(!string.IsNullOrEmpty(result.Error))
				Debug.Log("Couldn't delete request: " + result.Error);
		});

		if(onRequestsRefreshed != null)
			onRequestsRefreshed();
	}

	protected static void OnLoggedIn()
	{
		FB.API("/me" + userFields, HttpMethod.GET, OnUserLoaded);
		FB.API("/me/friends" + userFields, HttpMethod.GET, OnFriendsLoaded);

		RefreshUserRequests();
	}

	protected static void OnLoggedOut()
	{
		user = null;
		facebookFriends.Clear();
		facebookRequests.Clear();

		if(onFriendsRefreshed != null)
			onFriendsRefreshed();

		if(onRequestsRefreshed != null)
			onRequestsRefreshed();
	}

	protected static void OnUserLoaded(IGraphResult result)
	{
		if(!string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("Couldn't load Facebook user: " + result.Error);
			return;
		}

		// The first load creates the user; later loads refresh that same object, so anything
		// holding it sees the new values.
		if(user == null)
			user = new SZ3FacebookUser(result.ResultDictionary);
		else
			user.Refresh(result.ResultDictionary);

		if(onUserRefreshed != null)
			onUserRefreshed();
	}

	protected static void OnFriendsLoaded(IGraphResult result)
	{
		if(!string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("Couldn't load Facebook friends: " + result.Error);
			return;
		}

		facebookFriends.Clear();

		foreach(IDictionary<string, object> friend in Data(result))
		{
			facebookFriends.Add(new SZ3FacebookUser(friend));
		}

		if(onFriendsRefreshed != null)
			onFriendsRefreshed();
	}

	protected static void OnRequestsLoaded(IGraphResult result)
	{
		if(!string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("Couldn't load Facebook requests: " + result.Error);
			return;
		}

		facebookRequests.Clear();

		foreach(IDictionary<string, object> request in Data(result))
		{
			string id = request["id"] as string;
			// A request whose id was stored as true is left out, so it can't give a second life.
			if(_file.GetBool(id, false))
				continue;

			facebookRequests.Add(new SZ3FacebookRequest(id, new SZ3FacebookUser(request["from"] as IDictionary<string, object>), request["message"] as string));
		}

		if(onRequestsRefreshed != null)
			onRequestsRefreshed();
	}

	protected static IEnumerable<object> Data(IGraphResult result)
	{
		// Graph list replies hold their entries under "data"; the as cast gives null if that value
		// isn't enumerable.
		return result.ResultDictionary["data"] as IEnumerable<object>;
	}
}
