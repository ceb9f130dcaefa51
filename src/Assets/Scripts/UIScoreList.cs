/*
 * Score list for one level. It owns a list that it hands to the base list once. Refresh refills
 * that list with friends whose score on the level is above zero, sorted highest first, and shows
 * the no-friends message when the list is empty. SZ3Friends refreshes trigger a Refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIScoreList : UIList<SZ3UserInfo> 
{
	public GameObject						noFriendsMessage;

	public LevelInfo						level
	{
		get;
		protected set;
	}
	
	protected List<SZ3UserInfo>				_friends;
	
	private void Start()
	{
		_friends = new List<SZ3UserInfo>(10);
		Initialize(_friends);
		
		SZ3Friends.onFriendsRefreshed += Refresh;
	}
	
	private void OnDestroy()
	{
		SZ3Friends.onFriendsRefreshed -= Refresh;
	}
	
	public override void Refresh()
	{
		// SetLevel can call this before Start has created the list, so it returns early then.
		if (_friends == null)
		{
			return;
		}
		
		_friends.Clear();
		
		// With no level set, the list stays empty and the no-friends message shows.
		if (level != null)
		{	
			for (int i = 0; i < SZ3Friends.friends.Count; ++i)
			{
				if (SZ3Friends.friends[i][level] <= 0.0f)
				{
					continue;
				}
				_friends.Add(SZ3Friends.friends[i]);
			}
		}
		
		_friends.Sort(CompareUsers);
		
		noFriendsMessage.SetActive(_friends.Count == 0);
		
		base.Refresh();
	}
	
	public void SetLevel(LevelInfo l)
	{
		level = l;
		
		Refresh();
	}
	
	/// <summary>
	/// Does not refresh, so shown rows stay until the next Refresh.
	/// </summary>
	public void ClearLevel()
	{
		level = null;
	}
	
	/// <summary>
	/// Sorts in descending order. Example: scores 3 and 5 return 1, so 5 is placed first.
	/// </summary>
	protected int CompareUsers(SZ3UserInfo user0, SZ3UserInfo user1)
	{		
		if ( user0 == null || user1 == null)
		{
			return 0;
		}
		
		if (user0[level] == user1[level])
		{
			return 0;
		}
		
		return user0[level] > user1[level] ? -1 : 1;
	}
}
