/*
 * Popup for asking Facebook friends for lives. Each Show resets the friend list and turns
 * select-all on. Sending passes the selected users to SZ3Facebook and hides the popup. When the
 * friend list refreshes, it shows the request view if there are friends and the invite view if
 * there are none.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIRequestLives : UIPopup
{	
	public GameObject						requestDisplay;
	public GameObject						inviteDisplay;
		
	public UIFriendSelectorList				friendsList;
	public Button							sendButton;
	public Toggle							selectAll;
	
	protected override void Start()
	{
		base.Start();
		
		SZ3Facebook.onFriendsRefreshed += OnFriendsListRefreshed;
	}
	
	private void OnDestroy()
	{
		SZ3Facebook.onFriendsRefreshed -= OnFriendsListRefreshed;
	}
	
	private void Update()
	{
		bool isSelected = friendsList.GetSelectedFriendCount() > 0;
		// The send button is interactable only while at least one friend is selected, and the
		// property is written only when that changes.
		if (isSelected != sendButton.interactable)
		{
			sendButton.interactable = isSelected;
		}
	}
	
	public override void Show(System.Action callback, float additionalDelay)
	{
		friendsList.Reset();
		selectAll.isOn = true;
		
		base.Show(callback, additionalDelay);
	}
	
	public void RequestLives()
	{
		List<SZ3FacebookUser> users = friendsList.GetSelectedUsers();
		
		SZ3Facebook.RequestLives(users);
		
		Hide();
	}
	
	public void InviteFriends()
	{
		SZ3Facebook.InviteFriendsDialogue("invite_dialogue");
	}
	
	protected void OnFriendsListRefreshed()
	{
		requestDisplay.SetActive(SZ3Facebook.facebookFriends.Count != 0);
		inviteDisplay.SetActive(SZ3Facebook.facebookFriends.Count == 0);
	}
}
