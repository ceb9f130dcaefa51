/*
 * Review prompt that opens on the bribe screen, with the email and review screens hidden.
 * Reviewing opens the Play Store review page and emailing opens an Android email composer. Both
 * then hide the prompt with the callback given to ShowWithCloseCallback.
 */
using UnityEngine;

public class UIReviewBribe : TweenVisible
{
	public TweenVisibleBase				bribeScreen;
	public TweenVisibleBase				emailScreen;
	public TweenVisibleBase				reviewScreen;
	
	protected System.Action				_closeCallback;
	
	public void ShowWithCloseCallback(System.Action closeCallback)
	{
		bribeScreen.visible = true;
		emailScreen.visible = false;
		reviewScreen.visible = false;
		
		_closeCallback = closeCallback;
		
		Show();
	}
	
	public void ReviewApp()
	{
		EtceteraAndroid.openReviewPageInPlayStore(false);
		
		Close();
	}
	
	public void Email()
	{
		EtceteraAndroid.showEmailComposer("contact@studio.example", "Stupid Zombies 3 Feedback", string.Empty, false);
		
		Close();
	}
	
	public void Close()
	{
		Hide(_closeCallback);
	}
}
