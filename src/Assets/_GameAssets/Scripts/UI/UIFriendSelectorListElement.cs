/*
 * One row of the friend selector: it shows its user and a toggle whose sprite follows OnToggle.
 * Each Refresh, including the one at Initialize, selects the row again, so refreshing the list
 * reselects every friend.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFriendSelectorListElement : UIListElement<SZ3FacebookUser>
{
	public UIFacebookUser user;
	public Toggle selectedToggle;
	public Image toggleImage;
	public Sprite onSprite;
	public Sprite offSprite;

	public bool selected
	{
		get { return selectedToggle.isOn; }
		set { selectedToggle.isOn = value; }
	}

	public void Reset()
	{
		selectedToggle.isOn = true;
	}

	public override void Initialize(UIList<SZ3FacebookUser> parent, int listIndex)
	{
		base.Initialize(parent, listIndex);
		
		Refresh();
	}

	public override void Refresh()
	{
		base.Refresh();
		
		user.user = item;
		selectedToggle.isOn = true;
	}

	public void OnToggle(bool toggled)
	{
		toggleImage.sprite = toggled ? onSprite : offSprite;
	}
}
