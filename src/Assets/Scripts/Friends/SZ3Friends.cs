/*
 * Static registry of the local user and the friends list. Initialize must run first: it creates
 * both, seeds default friends and subscribes to Facebook, Dynamo, progress and logout events.
 * While logged in, a friends refresh rebuilds the list, a scores refresh calls RefreshScores on
 * every entry, and a progress sync only re-raises onFriendsRefreshed. Logout restores the
 * defaults. Each refresh raises the specific event before the general onFriendsRefreshed.
 */
using UnityEngine;

using System.Collections.Generic;

public class SZ3Friends
{
	// Logic events
	public static event System.Action onUserRefreshed;
	public static event System.Action onFriendsRefreshed;
	public static event System.Action onFriendsListRefreshed;
	public static event System.Action onFriendsScoresRefreshed;
	
	public static SZ3LocalUserInfo user { get; protected set; }
	public static List<SZ3UserInfo> friends { get; protected set; }
	
	public static void Initialize()
	{
		user = new SZ3LocalUserInfo();
		friends = new List<SZ3UserInfo>(10);
		
		// The default friends are added before the handlers are subscribed. The list therefore
		// holds the user plus defaults until a Facebook friends refresh arrives while logged in.
		SZ3Friends.AddDefaultFriends();
		
		SZ3Facebook.onUserRefreshed += OnUserRefreshed;
		SZ3Facebook.onFriendsRefreshed += OnFriendsRefreshed;
		SZ3Dynamo.onFriendsRefreshed += OnScoresRefreshed;
		_TEMP_Progress.progress.onSyncSuccess += OnProgressSynced;
        GRFacebook.onLoggedOut += OnLoggedOut;
	}
	
	protected static void OnUserRefreshed()
	{
		// Refreshes that arrive after logout are ignored, so the default list is not overwritten.
		if (!GRFacebook.loggedIn)
		{
			return;
		}
		
		user.UpdateUser(SZ3Facebook.user);

		if (onUserRefreshed != null)
		{
			onUserRefreshed();
		}
	}
	
	protected static void OnFriendsRefreshed()
	{
		if (!GRFacebook.loggedIn)
		{
			return;
		}
		
		friends.Clear();

		// The local user is always entry 0; the default friends are replaced by the Facebook list.
		friends.Add(user);

		for (int i = 0; i < SZ3Facebook.facebookFriends.Count; i++)
		{
			friends.Add(new SZ3FacebookUserInfo(SZ3Facebook.facebookFriends[i]));
		}
		
		if (onFriendsListRefreshed != null)
		{
			onFriendsListRefreshed();
		}
		
		if (onFriendsRefreshed != null)
		{
			onFriendsRefreshed();
		}
	}
	
	protected static void OnScoresRefreshed()
	{
		if (!GRFacebook.loggedIn)
		{
			return;
		}
		
		for (int i = 0; i < friends.Count; i++)
		{
			friends[i].RefreshScores();
		}
		
		if (onFriendsScoresRefreshed != null)
		{
			onFriendsScoresRefreshed();
		}
		
		if (onFriendsRefreshed != null)
		{
			onFriendsRefreshed();
		}
	}
	
	protected static void OnProgressSynced(bool levelChanged)
	{
		if (!GRFacebook.loggedIn)
		{
			return;
		}
		
		if (onFriendsRefreshed != null)
		{
			onFriendsRefreshed();
		}
	}

    protected static void OnLoggedOut()
    {
        // AddDefaultFriends appends without clearing, so the list is cleared first to avoid
        // duplicate entries.
        friends.Clear();

        user.Logout();

        AddDefaultFriends();
    }

    protected static void AddDefaultFriends()
    {
        friends.Add(user);

        DefaultFriend[] defFriends = _TEMP_Progress.levelsDirectory.defaultFriends;

        for (int i = 0; i < defFriends.Length; i++)
        {
            friends.Add(new SZ3DefaultUserInfo(defFriends[i]));
        }

        if (onFriendsListRefreshed != null)
        {
            onFriendsListRefreshed();
        }

        if (onFriendsScoresRefreshed != null)
        {
            onFriendsScoresRefreshed();
        }

        if (onFriendsRefreshed != null)
        {
            onFriendsRefreshed();
        }
    }
}
