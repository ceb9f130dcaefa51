/*
 * A list of Facebook friends with a selection toggle each, built from SZ3Facebook.facebookFriends
 * and refreshed when friends refresh. The selection helpers cast each element to read or set its
 * toggle. GetSelectedUsers pairs element i with item i, so both lists must keep the same order and
 * length.
 */
using System.Collections.Generic;

public class UIFriendSelectorList : UIList<SZ3FacebookUser>
{
	private void Start()
	{
		Initialize(SZ3Facebook.facebookFriends);

		SZ3Facebook.onFriendsRefreshed += Refresh;
	}

	private void OnDestroy()
	{
		SZ3Facebook.onFriendsRefreshed -= Refresh;
	}

	public void Reset()
	{
		for (int i = 0; i < _listElements.Count; i++)
		{
			(_listElements[i] as UIFriendSelectorListElement).Reset();
		}
	}

	public List<SZ3FacebookUser> GetSelectedUsers()
	{
		// The capacity is the element count, the most users that can be selected.
		var users = new List<SZ3FacebookUser>(_listElements.Count);

		for (int i = 0; i < _listElements.Count; i++)
		{
			var element = _listElements[i] as UIFriendSelectorListElement;

			if (!element.selected)
				continue;

			users.Add(_items[i]);
		}

		return users;
	}

	public void SelectAllUsers(bool selected)
	{
		for (int i = 0; i < _listElements.Count; i++)
		{
			var element = _listElements[i] as UIFriendSelectorListElement;
			element.selected = selected;
		}
	}

	public int GetSelectedFriendCount()
	{
		int c = 0;

		for (int i = 0; i < _listElements.Count; i++)
		{
			var element = _listElements[i] as UIFriendSelectorListElement;

			if(!element.selected)
				continue;

			c++;
		}

		return c;
	}

}
