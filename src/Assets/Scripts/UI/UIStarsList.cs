/*
 * Builds a friends leaderboard holding only friends with at least one star, ordered from most
 * stars to fewest. Start hands one reused list to the base UIList and the list is rebuilt on every
 * friends refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIStarsList : UIList<SZ3UserInfo>
{
    protected List<SZ3UserInfo> _friends;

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
        // Before Start creates the list there is nothing to fill, so earlier calls are ignored.
        if(_friends == null)
        {
            return;
        }
        _friends.Clear();
        for(int i = 0; i < SZ3Friends.friends.Count; i++)
        {
            if(SZ3Friends.friends[i].stars <= 0)
            {
                continue;
            }
            _friends.Add(SZ3Friends.friends[i]);
        }
        _friends.Sort(CompareUsers);
        base.Refresh();
    }

    /// <summary>
    /// Higher star counts sort first; ties and null entries compare equal, and List.Sort does not
    /// keep their previous order.
    /// </summary>
    protected int CompareUsers(SZ3UserInfo user0, SZ3UserInfo user1)
    {
        if(user0 == null || user1 == null)
        {
            return 0;
        }
        if(user0.stars == user1.stars)
        {
            return 0;
        }
        return (user0.stars > user1.stars) ? -1 : 1;
    }
}
