/*
 * Fills one leaderboard row with a user's picture, one-based rank and first name, and star count;
 * index 0 reads as 1. followed by the name.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStarListElement : UIListElement<SZ3UserInfo>
{
    public Image userImage;
    public Text userName;
    public Text stars;

    public override void Refresh()
    {
        base.Refresh();
        userImage.sprite = _list.items[_index].image;
        userName.text = (_index + 1) + ". " + _list.items[_index].firstName;
        stars.text = _list.items[_index].stars.ToString();
    }
}
