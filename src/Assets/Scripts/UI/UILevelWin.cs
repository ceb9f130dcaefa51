/*
 * Level-won popup with a timed reveal. Show records the star count and the next callback, fills
 * the score list for the level in LevelConfig.levelId, and opens the base popup with
 * AnimateManhole as its first callback. The reveal runs as a chain: AnimateManhole, AnimateTitle,
 * AnimateStars, ShowButtons. The manhole drops, one to three stars land with a punch and sound
 * each, then the title, score and next button appear. Next closes with the stored next callback.
 * The loot crate button is shown in Show when a crate exists and hidden again in Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class UILevelWin : UIPopup
{
	public Animation manholeAnimation;
	public Animation starAnimation0;
	public Animation starAnimation1;
	public Animation starAnimation2;
	public TweenVisible title;
	public TweenVisible score;
	public TweenVisible nextButton;
	public Text scoreText;
	public GameObject cameraParent;
	public UIScoreList scoreList;
	public GameObject inviteButton;
	public GameObject loginButton;
	public ParticleSystem manholeSlam;
	public ParticleSystem starPunch0;
	public ParticleSystem starPunch1;
	public ParticleSystem starPunch2;

	protected Action _nextCallback;
	protected int _starCount;
	protected bool _hideRestartButton;

	protected override void Awake()
	{
		base.Awake();
		
		// The animated pieces start hidden and are turned on one at a time during the reveal.
		manholeAnimation.gameObject.SetActive(false);
		starAnimation0.gameObject.SetActive(false);
		starAnimation1.gameObject.SetActive(false);
		starAnimation2.gameObject.SetActive(false);

		_TEMP_IL2CPPAnimationFix.AddAnimation(manholeAnimation);
		_TEMP_IL2CPPAnimationFix.AddAnimation(starAnimation0);
		_TEMP_IL2CPPAnimationFix.AddAnimation(starAnimation1);
		_TEMP_IL2CPPAnimationFix.AddAnimation(starAnimation2);

		GRFacebook.onLoggedIn += RefreshButtons;
		GRFacebook.onLoggedOut += RefreshButtons;
	}
	
	void OnDestroy()
	{
		GRFacebook.onLoggedIn -= RefreshButtons;
		GRFacebook.onLoggedOut -= RefreshButtons;
	}

	public void Show(int stars, int score, Action onNext, Action onClose, bool hideRestart = false)
	{
		cameraParent.SetActive(true);
		scoreList.SetLevel(_TEMP_Progress.levelsDirectory.organizedLevels[LevelConfig.levelId]);
		_nextCallback = onNext;
		_starCount = stars;
		_hideRestartButton = hideRestart;

		scoreText.text = Language.Get("SCORE") + ": " + score;
		SFXManager.PlaySound("level_win", false, 0f, 1, 0, true, 1);

		// The persistent loot crate button appears only when a crate exists. Hide turns it off
		// again.
		if(LootCrateManager.currentCrate != null)
		{
			UIPersistentElements.instance.lootCrateButton.gameObject.SetActive(true);
		}

		RefreshButtons();

		Show(AnimateManhole, onClose);
	}

	public override void Hide(Action callback, float additionalDelay)
	{
		base.Hide(callback, additionalDelay);
		UIPersistentElements.instance.lootCrateButton.gameObject.SetActive(false);
	}

	public void Next()
	{
		ClosePopup(_nextCallback);
	}

	public void InviteFriends()
	{
		SZ3Facebook.InviteFriendsDialogue("level_win");
	}

	protected void AnimateManhole()
	{
		// WaitForSeconds follows scaled time, so the timeScale is reset to 1 here. A leftover
		// value of 0 would stall the reveal coroutines.
		Time.timeScale = 1.0f;
		manholeAnimation.gameObject.SetActive(true);
		manholeAnimation.Play("Victory_Manhole_Drop", PlayMode.StopAll);
		StartCoroutine(AnimateTitle());
	}

	protected IEnumerator AnimateTitle()
	{
		yield return new WaitForSeconds(0.2f);
		manholeSlam.Play(true);
		SFXManager.PlaySound("manhole_drop", false, 0f, 1, 0, true, 1);
		// Waits until 0.1 seconds before the drop clip ends. AnimateStars then adds its own 0.1
		// second wait before the first star.
		yield return new WaitForSeconds(manholeAnimation["Victory_Manhole_Drop"].length - 0.1f);
		
		StartCoroutine(AnimateStars());
	}

	protected IEnumerator AnimateStars()
	{
		yield return new WaitForSeconds(0.1f);

		starAnimation0.gameObject.SetActive(true);
		starAnimation0.Play("Victory_Star_01", PlayMode.StopAll);

		yield return new WaitForSeconds(0.16f);

		manholeAnimation.Play("Victory_Manhole_Punch", PlayMode.StopAll);
		starPunch0.Play(true);
		manholeSlam.Play(true);

		SFXManager.PlaySound("star_drop", false, 0f, 1, 0, true, 1);

		// A _starCount of 1 or less stops after the first star. For example, 2 plays stars 0 and 1
		// and then shows the buttons.
		if(_starCount <= 1)
		{
			ShowButtons();
			yield break;
		}

		starAnimation1.gameObject.SetActive(true);
		starAnimation1.Play("Victory_Star_02", PlayMode.StopAll);
		yield return new WaitForSeconds(0.16f);

		manholeAnimation.Play("Victory_Manhole_Punch", PlayMode.StopAll);
		starPunch1.Play(true); 
		manholeSlam.Play(true);

		SFXManager.PlaySound("star_drop", false, 0f, 1, 0, true, 1);

		if(_starCount <= 2)
		{
			ShowButtons();
			yield break;
		}

		starAnimation2.gameObject.SetActive(true);
		starAnimation2.Play("Victory_Star_03", PlayMode.StopAll);
			
		yield return new WaitForSeconds(0.16f);

		manholeAnimation.Play("Victory_Manhole_Punch", PlayMode.StopAll);
		starPunch2.Play(true); 
		manholeSlam.Play(true);

		SFXManager.PlaySound("star_drop", false, 0f, 1, 0, true, 1);

		// After three stars, about 0.58 seconds have passed since the manhole finished: 0.1 plus 3
		// × 0.16.
		ShowButtons();
	}

	protected void ShowButtons()
	{
		title.Show();
		score.Show();
		nextButton.Show();
	}

	protected void RefreshButtons()
	{
		bool loggedIn = GRFacebook.loggedIn;
		inviteButton.SetActive(loggedIn);
		loginButton.SetActive(!loggedIn);
	}

	protected override void ClosePopup(Action callback)
	{
		// Next has already passed the callback in as the argument, so clearing the field here does
		// not stop it. It only keeps a later close from reusing it.
		_nextCallback = null;
		base.ClosePopup(callback);
	}

}
