/*
 * A daily level popup. It fills one button per daily level, shows the stars list and a countdown
 * to the next change, and swaps the invite and login buttons to match the Facebook login state.
 * Each frame it asks DailyLevelManager to refresh and redraws when that returns true. Picking a
 * level sets LevelConfig.levelId and hands control to the play callback instead of closing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIDailyLevel : UIPopup
{
	public UIDailyLevelButton[] levelButtons;
	public TweenVisible backgroundDim;
	public UIStarsList stars;
	public GameObject inviteButton;
	public GameObject loginButton;
	public UIDateTime timer;
	
	protected Action _playCallback;

	protected override void Awake()
	{
		base.Awake();

		GRFacebook.onLoggedIn += RefreshButtons;
		GRFacebook.onLoggedOut += RefreshButtons;

		timer.SetPrefix(Language.Get("TIME_REMAINING") + " ");
	}

	/// <summary>
	/// Unsubscribes from the static events so they don't call back into a destroyed popup.
	/// </summary>
	private void OnDestroy()
	{
		GRFacebook.onLoggedIn -= RefreshButtons;
		GRFacebook.onLoggedOut -= RefreshButtons;
	}

	private void Update()
	{
		timer.UpdateTime(DailyLevelManager.changeCountdown);

		if(DailyLevelManager.RefreshDailyLevels())
			Refresh();
	}

	public void Show(Action onShown, Action onClosed, Action onPlayed, bool dimBackground = false)
	{
		if(dimBackground)
			backgroundDim.Show();
		
		_playCallback = onPlayed;

		RefreshButtons();

		Show(onShown, onClosed, 0f);
	}

	public override void Show(Action callback, float additionalDelay)
	{
		DailyLevelManager.RefreshDailyLevels();
		Refresh();

		base.Show(callback, additionalDelay);
	}

	public void OnLevelButtonClicked(int level)
	{
		LevelConfig.levelId = DailyLevelManager.dailyLevels[level].levelId;
		
		// The popup is left without its close path: the back button listener is removed and the
		// close callback dropped, so only the play callback fires.
		BackButtonRegister.instance.UnRegisterListener(this);
		
		Action callback = _playCallback;
		_playCallback = null;
		_closeCallback = null;
		
		if(callback != null)
			callback();
	}

	public void InviteFriends()
	{
		SZ3Facebook.InviteFriendsDialogue("level_select");
	}

	protected void RefreshButtons()
	{
		bool loggedIn = GRFacebook.loggedIn;

		inviteButton.SetActive(loggedIn);
		loginButton.SetActive(!loggedIn);
	}

	protected void Refresh()
	{
		// Assumes dailyLevels has at least as many entries as levelButtons.
		for (int i = 0; i < levelButtons.Length; i++)
		{
			levelButtons[i].SetLevel(DailyLevelManager.dailyLevels[i]);
		}

		stars.Refresh();
	}

	protected override void ClosePopup(Action callback)
	{
		backgroundDim.Hide();
		_playCallback = null;

		base.ClosePopup(callback);
	}
}
