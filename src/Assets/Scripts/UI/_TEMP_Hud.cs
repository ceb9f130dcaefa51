/*
 * Drives the in-level HUD and routes the end-of-level flows. It shows and hides the bars, keeps
 * the rewind button in step with progress and the level manager, and opens popups for rewind,
 * quitting, continuing, winning and losing. The back button is handled only while this is
 * registered with BackButtonRegister, which happens between ShowHUD or ShowButtons and the
 * matching hide. Every exit, replay and next-level path ends in
 * UIPersistentElements.BeginLoadScene with a loader that loads the menu or game scene. When an ad
 * hook returns true, the loader waits 0.1 seconds first.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
public class _TEMP_Hud : MonoBehaviour, IBackButtonListener
{
	public UIShotCounter shotCounter;
	public UIGoalDisplay goals;
	public UIPointManager points;
	public UIGoalSummary goalSummary;
	public UILevelWin levelWin;
	public UILevelLose levelLose;
	public UIQuitLevel quitLevel;
	public UIContinueScreen continueScreen;
	public UIRewind rewindScreen;
	public TweenVisible topBar;
	public TweenVisible bottomBar;
	public UITutorialText tutorialText;
	public UIStarDisplay stars;
	public UIReviewBribe reviewBribe;
	public TweenVisible backgroundDim;
	public UILastStand lastStand;
	public UIRampage rampage;
	public Button rewindButton;
	public Button restartButton;
	public UIButtonHighlight rewindButtonHighlight;
	public Button menuButton;
	public TweenVisible menuButtonTween;
	public CanvasGroup topBarGroup;
	public CanvasGroup bottomBarGroup;
	public TweenVisible finishGameBackgroundDim;
	public UIJumpScare jumpScare;
	public UIPowerupInGameManager powerups;
	
	/// <summary>
	/// Must run before the first Update, which reads _manager. The rewind and restart buttons are
	/// mutually exclusive: restart shows only in single-screen levels.
	/// </summary>
	public void Initialize(LevelManager m, IGoal[] goals, int shots){
		_manager = m;
		_goals = goals;
		shotCounter.Initialize(shots);
		powerups.Initialize(m);
		rewindButton.gameObject.SetActive(!m.singleScreen);
		restartButton.gameObject.SetActive(m.singleScreen);
	}
	
	public void UseBullet(){
		shotCounter.UseShot();
	}
	
	protected void Awake() {
		GoKitLite.init();
	}
	
	protected void Start() {
		if(!UIPersistentElements.instance)
			return;
		
		UIPersistentElements.instance.Reset();
		UIPersistentElements.instance.SetTopBarVisible(false);
	}
	
	protected void Update() {
		// The rewind button shows while progress has unlocked rewind or the rewind tutorial runs,
		// or whenever progress is not initialized. It never shows in single-screen levels. Its
		// active state is written only when it changes.
		bool active = true;
		if(_TEMP_Progress.initialized)
			active = _TEMP_Progress.progress.unlockedRewind || _rewindTutorial;
		active &= !_manager.singleScreen;
		if(rewindButton.gameObject.activeSelf != active)
			rewindButton.gameObject.SetActive(active);
		rewindButton.interactable = _manager.rewindAvailable;
	}
	
	public void ShowHUD(){
		topBar.Show();
		bottomBar.Show();
		BackButtonRegister.instance.RegisterListener(this);
	}
	
	public void HideHUD(){
		topBar.Hide();
		bottomBar.Hide();
		BackButtonRegister.instance.UnRegisterListener(this);
	}
	
	public void ShowButtons(){
		goals.FadeGoalsIn();
		_fadeTween.stop(false);
		// Both bars fade from the top bar's current alpha. So a HideButtons that interrupts a
		// fade-in continues from where it was, down to 0.25.
		_fadeStartValue = topBarGroup.alpha;
		_fadeTween = GoKitLite.instance.customAction(transform, 0.2f, DoFadeBarsIn, 0f, GoKitLiteEasing.Quadratic.EaseOut).getReference();
		menuButton.interactable = true;
		rewindButton.enabled = true;
		BackButtonRegister.instance.RegisterListener(this);
	}
	
	public void HideButtons(){
		goals.FadeGoalsOut();
		_fadeTween.stop(false);
		_fadeStartValue = topBarGroup.alpha;
		_fadeTween = GoKitLite.instance.customAction(transform, 0.2f, DoFadeBarsOut, 0f, GoKitLiteEasing.Quadratic.EaseIn).getReference();
		menuButton.interactable = false;
		rewindButton.enabled = false;
		BackButtonRegister.instance.UnRegisterListener(this);
	}
	
	public void ShowCounters(){
		bottomBar.Hide();
		goals.ShowCounters();
	}
	
	public void CollectCounters(Action callback, bool lastShot=false){
		if (!lastShot)
			bottomBar.Show();
		goals.CollectCounters(callback);
	}
	
	protected void DoFadeBarsIn(Transform trans, float t){
		float value = Mathf.Lerp(_fadeStartValue, 1f, t);
		topBarGroup.alpha = value;
		bottomBarGroup.alpha = value;
	}
	
	protected void DoFadeBarsOut(Transform trans, float t){
		float value = Mathf.Lerp(_fadeStartValue, 0.25f, t);
		topBarGroup.alpha = value;
		bottomBarGroup.alpha = value;
	}
	
	public void RewindTutorial(){
		// This flag makes Update show the rewind button before it is unlocked. OnRewind clears it
		// again.
		_rewindTutorial = true;
		topBar.Hide();
		backgroundDim.Show();
		shotCounter.gameObject.SetActive(false);
		
		tutorialText.Show("按下回溯键重新射击！");
	}
	
	public void Rewind(){
		// If tutorial text is showing, it is hidden first and Rewind is passed as the callback.
		// The second call then finds the text hidden and opens the rewind screen.
		if(tutorialText.visible) {
			tutorialText.Hide(Rewind);
			return;
		}
		HideHUD();
		backgroundDim.Show();
		rewindScreen.Show(_TEMP_Progress.levelRewind, OnRewind, OnPopupClosed);
	}
	
	protected void OnRewind() {
		OnPopupClosed();
		// The shot counter hidden by RewindTutorial is shown again only if the tutorial was
		// running.
		if(_rewindTutorial)
			shotCounter.gameObject.SetActive(true);
		_rewindTutorial = false;
		_manager.Rewind();
	}
	
	public void FinishGame(int stars, int score) {
		HideHUD();
		
		// Any star count above zero counts as a win.
		_wonLevel = stars > 0;
		_firstWin = false;
		
		LevelInfo sLevel = _TEMP_Progress.levelsDirectory.organizedLevels[LevelConfig.levelId];
		if(_wonLevel){
			
			finishGameBackgroundDim.Show();
			// The last argument is true for levels whose directory index is negative.
			levelWin.Show(stars, score, NextLevel, ReturnToMenu, sLevel.index < 0);
		} else {
			backgroundDim.Show();
			// The stored goals are passed to the lose popup so it can show progress toward each
			// goal.
			levelLose.Show(_goals, _manager.characterPrefab.loseSprite, Restart, Exit);
		}
		
	}

	public void ShowMenu() {
		// Single-screen levels go straight to the menu with no confirmation prompt.
		if(_manager.singleScreen) {
			OnExit();
			return;
		}
		HideHUD();
		backgroundDim.Show();
		quitLevel.Prompt(OnExit, OnPopupClosed);
	}
	
	protected void OnPopupClosed() {
		ShowHUD();
		backgroundDim.Hide();
	}
	
	public void NextLevel() {
		// The review prompt takes priority. When it closes, OnNextLevel runs and the crate drop
		// below is not reached.
		if(_TEMP_Progress.ReviewBribe()) {
			reviewBribe.ShowWithCloseCallback(OnNextLevel);
			return;
		}
		
		LevelInfo sLevel = _TEMP_Progress.levelsDirectory.organizedLevels[LevelConfig.levelId];
		// Negative level indexes get the challenge crate, and all others get the level crate. Both
		// the accept and close paths of the crate popup lead to OnNextLevel.
		LootCrate drop = sLevel.index<0 ? LootCrateManager.DropChallengeWinCrate() : LootCrateManager.DropLevelWinCrate();
		if(drop!=null) {
			UIPersistentElements.instance.cratePopup.Show(drop, OnNextLevel, OnNextLevel, false);
			return;
		}
		OnNextLevel();
	}

	public void ReturnToMenu() {
		if(_TEMP_Progress.ReviewBribe()) {
			reviewBribe.ShowWithCloseCallback(OnExit);
			return;
		}
		
		OnExit();
	}


	public void Restart() {
		OnRestart();
	}
	
	public void Exit() {
		OnExit();
	}

	protected void OnRestart() {
		LevelInfo sLevel = _TEMP_Progress.levelsDirectory.organizedLevels[LevelConfig.levelId];
		// Regular levels reopen their info popup. Negative-index levels show the gate popup when a
		// gate level is set, otherwise they replay at once.
		if(sLevel.index >= 0){
			UIPersistentElements.instance.levelInfo.Show(sLevel, sLevel.goalImages, ReplayLevel, OnExit, false);
		} else {
			if(_TEMP_Progress.progress.currentGateLevel >= 0) {
				GateInfo gateInfo = _TEMP_Progress.levelsDirectory.organizedGates[_TEMP_Progress.progress.currentLevel];
				UIPersistentElements.instance.gateInfo.Show(gateInfo, _TEMP_Progress.progress.currentGateLevel, ReplayLevel, OnExit, OnExit, false);
			} else {
				ReplayLevel();
			}
		}
	}

	protected void OnNextLevel() {
		LevelInfo sLevel = _TEMP_Progress.levelsDirectory.organizedLevels[LevelConfig.levelId];
		// Levels past index 4 also ask for notification permission.
		if(sLevel.index>4)
			SZ3Notifications.AskForNotifications();
		if(sLevel.index<0){
			UIPersistentElements.instance.dailyLevel.Show(null, OnExit, PlayNextLevel, false);
			
		} else{
			int newLevelIndex = sLevel.index + 1;
			// Returns to the menu after the last level, after index 0, or when the next index
			// starts a gate. For example, index 3 with 4 levels gives 4, which is at least 4, so
			// it exits.
			if(newLevelIndex >= _TEMP_Progress.levelsDirectory.levels.Length || sLevel.index == 0) {
				OnExit();
				return;
			}
			
			if(_TEMP_Progress.levelsDirectory.organizedGates.ContainsKey(newLevelIndex)) {
				OnExit();
				return;
			}
			
			LevelInfo newLevel = _TEMP_Progress.levelsDirectory.levels[newLevelIndex];
			UIPersistentElements.instance.levelInfo.Show(newLevel, newLevel.goalImages, PlayNextLevel, OnExit, false);
		}
	} 
	
	protected void OnExit() {
		UIPersistentElements.instance.BeginLoadScene(DoLoadMenu);
	}
	
	public void ReplayLevel() {
		UIPersistentElements.instance.BeginLoadScene(DoReloadLevel);
	}
	
	public void PlayNextLevel() {
		UIPersistentElements.instance.BeginLoadScene(DoLoadNextLevel);
	}

	protected void DoLoadMenu() {
		_TEMP_IL2CPPAnimationFix.CleanupAnimations();
		
		LevelConfig.reload = false;
		// The audio stop and the ad hook are reached only when any one of these holds: no punch
		// card reward, current level at most 2, or no video ad. When the hook returns true, the
		// menu loads after the short wait, and otherwise it loads at once.
		if(!_TEMP_Progress.punchCard.rewardAvailable || _TEMP_Progress.progress.currentLevel<=2 || !GRAds.videoAvailable){
			_manager.GetComponent<AudioSource>().Stop();	
			if(SZ3Ads.ReturnToMenu(_manager.singleScreen)){
				StartCoroutine(DoLoadLevel("menu"));
				return;
			}
		}
		Application.LoadLevel("menu");
		
			
	}
	
	protected void DoReloadLevel() {
		_TEMP_IL2CPPAnimationFix.CleanupAnimations();
		
		LevelConfig.reload = true;
		// Single-screen levels reload without consulting the ad hook.
		if (_manager.singleScreen) {
			Application.LoadLevel("game");
			return;
		}

		if(SZ3Ads.RestartLevel(false)){
			StartCoroutine(DoLoadLevel("game"));
			return;
		} else {
			Application.LoadLevel("game");
		}
	}
	
	protected void DoLoadNextLevel() {
		_TEMP_IL2CPPAnimationFix.CleanupAnimations();
		LevelConfig.reload = false;
		
		if(SZ3Ads.NextLevel(_manager.singleScreen)){
			StartCoroutine(DoLoadLevel("game"));
			return;
		} else {
			Application.LoadLevel("game");
		}
	}
	
	protected IEnumerator DoLoadLevel(string level){
		// Waits 0.1 seconds before loading the named scene. All three loaders use this path when
		// their ad hook returns true.
		yield return new WaitForSeconds(0.1f);
		Application.LoadLevel(level);
	}
	
	public void ContinuePrompt(IGoal[] goals, int usedContinues, Action accept, Action decline) {
		bottomBar.Hide();
		float counted = 0;
		float required = 0;
		// Counts are capped at each goal's need, so extra progress on one goal does not cover
		// another. For example, goals (need 10, count 12) and (need 5, count 2) give 12 over 15,
		// or 0.8. With no goals, 0/0 gives NaN.
		for(int i = 0; i < goals.Length; ++i) {
			counted += Mathf.Min(goals[i].amountNeeded, goals[i].count);
			required += goals[i].amountNeeded;
		}
		continueScreen.Show(_TEMP_Progress.levelContinue, usedContinues, counted / required, accept, decline);
	}
	
	// every goal is met: the goal display gives way to the rampage
	public void CompleteGoals(){
		goals.Hide();
	}
	
	// a rewind took the rampage back: show the goals again
	public void RevertGoals(){
		goals.Show();
	}
	
	public void Rampage(Action callback){
		HideHUD();
		// The HUD is shown again after the rampage ends, and only then is the optional callback
		// run.
		rampage.Rampage(delegate {
			ShowHUD();
			if(callback!=null)
				callback();
		});
	}

	/// <summary>
	/// Top bar alpha at the start of the current bar fade. Both fade steps lerp from it.
	/// </summary>
	protected float _fadeStartValue;
	protected bool _wonLevel;
	protected bool _firstWin;
	
	protected IGoal[] _goals;
	
	protected LevelManager _manager;
	
	/// <summary>
	/// The current bar fade is stopped before each new one starts, so two fades never fight over
	/// the alpha.
	/// </summary>
	protected GoKitLite.TweenReference _fadeTween;
	
	protected bool _rewindTutorial;
	
	/// <summary>
	/// The back button acts like the menu button, including the direct exit in single-screen
	/// levels.
	/// </summary>
	public void OnBackButtonClicked() {
		ShowMenu();
	}
}
