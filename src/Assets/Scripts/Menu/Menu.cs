/*
 * Runs the menu scene, which is entered either from a level (LevelConfig.levelId is zero or more)
 * or on a fresh start. It scrolls the map to a level, clears the level selection and starts the
 * music one frame later. Tapping the title screen either loads the first level straight away on a
 * first launch, or hides the title and registers for the back button, which shows the title again.
 * Play requests from the level and gate panels go through BeginLoadScene, which ends in
 * DoLoadLevel. Ad sound events mute the music; they are subscribed in Start and removed in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Stores;

public class Menu : MonoBehaviour, IBackButtonListener
{
    public TweenVisible			titleScreen;

    public GameObject			playButton;
    public UIMap				map;
    public UIScrollImageSwap	scrollImageSwap;

    public AudioClip			defaultMusic;
    public AudioClip			dyingLightMusic;
    public AudioSource			music;

    public string				defaultMapDirectory;
    public string				dyingLightMapDirectory;

    /// <summary>
    /// Holds the mute state from before the ads silenced the music, so turning sound back on
    /// restores it and does not unmute music that was already muted.
    /// </summary>
    protected bool				_wasMusicMuted;

    protected bool				_fromLevel;
    /// <summary>
    /// Set after the first hide, so the OnHideTitleScreen callback (reward check, ad startup) runs
    /// only on the first dismissal.
    /// </summary>
    protected bool				_titleScreenHidden;

    private void Awake()
    {
        // Resets the time scale so the menu runs at normal speed whatever scale the previous scene
        // left behind.
        Time.timeScale		= 1.0f;
        music.ignoreListenerVolume	= true;
    }

    private IEnumerator Start()
    {
        Input.multiTouchEnabled		= false;

        // A non-negative levelId marks entry from a level, so the title is skipped and the map
        // scrolls to that level's position.
        if (LevelConfig.levelId >= 0)
        {
            _fromLevel				= true;
            titleScreen.visible		= false;
            UIPersistentElements.instance.FinishLoadScene(null);
            SZ3Facebook.RefreshUserRequests();

            // An organized entry with a negative index has no map position, so the map falls back
            // to the player's current level.
            int level				= _TEMP_Progress.levelsDirectory.organizedLevels[LevelConfig.levelId].index;
            if (level < 0)
                level				= _TEMP_Progress.progress.currentLevel;
            map.ScrollTo(level);

            CheckPunchCard();
            BackButtonRegister.instance.RegisterListener(this);

			SZ3Achievements.PromptAuthentication();
        }
        else
        {
            _fromLevel				= false;
            playButton.SetActive(false);
            // Play stays hidden until the level data update calls back. Both callbacks are
            // OnLevelUpdated, so the button appears whichever outcome is reported.
            LevelUpdater.UpdateLevelData(OnLevelUpdated, OnLevelUpdated);
            map.ScrollTo(_TEMP_Progress.progress.currentLevel);

            if (!_TEMP_Progress.firstLaunch)
                SZ3Achievements.PromptAuthentication();
        }

        // Clears the selection so the next menu entry is not taken as a return from a level.
        LevelConfig.levelId			= -1;
        LevelConfig.reload			= false;

        UIPersistentElements.instance.SetTopBarVisible(true);

        GRAds.onGameSoundToggled	+= ToggleMusic;
        SZ3Ads.onGameSoundToggled	+= ToggleMusic;

        // Yielding a plain value waits one frame in a Unity coroutine, so the music starts a frame
        // after setup.
        yield return 10;

        music.Play();
    }

    private void OnDestroy()
    {
        GRAds.onGameSoundToggled	-= ToggleMusic;
        SZ3Ads.onGameSoundToggled	-= ToggleMusic;


        // Both checks are needed because the register may already be gone while scenes tear down.
        if (BackButtonRegister.created && BackButtonRegister.instance)
            BackButtonRegister.instance.UnRegisterListener(this);
    }

    private void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            SZ3Facebook.CheckEnterFromRequest();
        }
    }

    public void ShowLevelInfo(LevelInfo level)
    {
            UIPersistentElements.instance.levelInfo.Show(level, level.goalImages, OnPlayClicked, null);
    }

    public void ShowGateInfo(GateInfo gate, int currentGateLevel)
    {
        UIPersistentElements.instance.gateInfo.Show(gate, currentGateLevel, OnPlayClicked, null, null);
    }

    public void UnlockAllLevels()
    {
        _TEMP_Progress.progress.UnlockAll();
        Application.LoadLevel("menu");
    }

    public void OnHideTitleScreen()
    {
        // If a reward popup was shown, ad startup is skipped for this dismissal.
        if (CheckPunchCard())
            return;

        if (!_fromLevel)
        {
            SZ3Ads.Startup();
        }
    }

    public bool CheckPunchCard()
    {
        // Churn rewards take priority over the punch card; a positive count means progress was
        // granted and its popup is shown.
        int	progressCount			= ChurnReward.GiveReward();
        if (progressCount > 0)
        {
            UIPersistentElements.instance.churnReward.Show(progressCount);
            return true;
        }

        // The punch card needs an available reward, a current level above 2 and a rewarded video
        // ready.
        if (_TEMP_Progress.punchCard.rewardAvailable && _TEMP_Progress.progress.currentLevel > 2 && GRAds.videoAvailable)
        {
            UIPersistentElements.instance.punchCard.Show();
            return true;
        }

        return false;
    }

    public void OnLevelUpdated()
    {
        playButton.SetActive(true);
    }

    public void OnHideTitleScreenClicked()
    {
        // On a first launch from a fresh start, the map is skipped and the first listed level is
        // loaded directly.
        if (_TEMP_Progress.firstLaunch && !_fromLevel)
        {
            LevelConfig.levelId		= _TEMP_Progress.levelsDirectory.levels[0].levelId;
            OnPlayClicked();
            return;
        }

        BackButtonRegister.instance.RegisterListener(this);
        
        StartCoroutine(DelayedSetTheme());

        // Only the first hide passes the callback; later hides after a back press just animate.
        if (_titleScreenHidden)
            titleScreen.Hide();
        else
            titleScreen.Hide(OnHideTitleScreen);
        _titleScreenHidden			= true;
    }

    public void OnBackButtonClicked()
    {
        BackButtonRegister.instance.UnRegisterListener(this);

        titleScreen.Show();
    }

    protected void OnPlayClicked()
    {
        UIPersistentElements.instance.BeginLoadScene(DoLoadLevel);
    }

    protected void DoLoadLevel()
    {
        Application.LoadLevel("game");
    }

    /// <summary>
    /// Turning sound off remembers the current mute state before forcing mute; turning it on
    /// restores that remembered state.
    /// </summary>
    protected void ToggleMusic(bool on)
    {
        if (on)
        {
            music.mute              = _wasMusicMuted;
        }
        else
        {
            _wasMusicMuted			= music.mute;
            music.mute              = true;
        }
    }

    protected IEnumerator DelayedSetTheme()
    {
        yield return 0;
    }
}
