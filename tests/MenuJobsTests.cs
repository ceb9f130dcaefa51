// Jobs 3, 6, 15, 16 and 17: back button, options, tutorials and quitting in a level, seasonal extras,
// through the host's scenes and the game data.
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// IDisposable makes xUnit call Dispose after each test, ending the app and restoring the console.
/// </summary>
public class MenuJobsTests : IDisposable
{
	/// <summary>
	/// The quit test finds "Application.Quit" in what the host writes to the console, so output is
	/// gathered here.
	/// </summary>
	readonly StringWriter _log = new StringWriter();
	/// <summary>
	/// The previous writer is kept so Dispose can put it back; otherwise later tests would write
	/// into this one.
	/// </summary>
	readonly TextWriter _out = Console.Out;

	public MenuJobsTests()
	{
		App.End();
		// Set before Launch, so each test's app uses a new, empty data directory.
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("menujobs").FullName);
		Console.SetOut(_log);
		App.Launch();
	}

	public void Dispose()
	{
		App.End();
		Console.SetOut(_out);
	}

	static void Relaunch()
	{
		// Ending and launching again keeps the same data directory, which the language check
		// relies on to see a saved choice.
		App.End();
		App.Launch();
	}

	static void Tap(string name)
	{
		Program.Run("tap " + name);
		// One second of frames lets the tap's transitions finish before anything is asserted.
		PlayerLoop.RunSeconds(1f);
	}

	static void Back()
	{
		Program.Run("back");
		PlayerLoop.RunSeconds(1f);
	}

	// level 1 starts with the first-shot tutorial
	static LevelManager PlayLevel1()
	{
		Tap("1");
		Tap("Play");
		// Two more seconds let the game scene load.
		PlayerLoop.RunSeconds(2f);
		Assert.Equal("game", Application.loadedLevelName);
		return Find<LevelManager>();
	}

	static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	[Fact]
	public void BackClosesThePopupThenShowsTheTitleThenQuits()
	{
		Relaunch();
		Menu menu = Find<Menu>();
		Tap("playButton");
		Assert.False(menu.titleScreen.visible);
		Tap("1");
		UILevelInfo info = UIPersistentElements.instance.levelInfo;
		Assert.True(info.visible);
		Back();
		// The first Back only closes the level info popup; the title stays hidden until the
		// second, and the third quits.
		Assert.False(info.visible);
		Assert.False(menu.titleScreen.visible);
		Back();
		Assert.True(menu.titleScreen.visible);
		Assert.DoesNotContain("Application.Quit", _log.ToString());
		Back();
		Assert.Contains("Application.Quit", _log.ToString());
	}

	[Fact]
	public void OptionsSwitchSoundMusicAndLanguageAndKeepThem()
	{
		Tap("optionsButton");
		Assert.True(Find<UIOptionsPopup>().visible);
		Tap("sound");
		Tap("music");
		Assert.Equal("Sound : Off", Find<UISoundButton>().buttonText.text);
		Assert.Equal(0f, AudioListener.volume);
		Assert.True(Find<Menu>().music.mute);
		Tap("star2");
		Tap("star4");
		UIRadioButtonManager stars = Find<UIRadioButtonManager>();
		// The radio manager keeps one choice, so picking star4 after star2 clears star2's icon.
		Assert.Equal("4", ((UIRatingButton)stars.selectedButton).rating);
		Assert.False(((UIRatingButton)stars.buttons[1]).selectedIcon.activeSelf);
		Tap("ZH");
		Relaunch();
		Assert.Equal(LanguageCode.ZH, Language.CurrentLanguage());
		Tap("optionsButton");
		Assert.Equal("音乐 : 关", Find<UIMuteButton>().buttonText.text);
		// The language setting carries over relaunches, so it is set back to English for the tests
		// that read English text.
		Language.SwitchLanguage(LanguageCode.EN);
	}

	[Fact]
	public void TheTutorialShowsEachStepAndHoldsFiringUntilTheHold()
	{
		LevelManager m = PlayLevel1();
		UITutorialText tutorial = m.hud.tutorialText;
		Assert.True(tutorial.visible);
		Assert.Equal("Touch and drag to aim", tutorial.instructionsText.text);
		Assert.False(m.character.allowFiring);
		Vector2 fire = Camera.main.WorldToScreenPoint(m.character.transform.position);
		// Touch points are screen offsets in pixels from the shooter.
		Input.SetTouch(fire + new Vector2(150f, 200f), TouchPhase.Began);
		PlayerLoop.RunSeconds(0.5f);
		Input.SetTouch(fire + new Vector2(300f, 250f), TouchPhase.Moved);
		PlayerLoop.RunSeconds(1f);
		Assert.Equal("Let go to fire", tutorial.instructionsText.text);
		Assert.True(m.character.allowFiring);
		Input.SetTouch(fire + new Vector2(300f, 250f), TouchPhase.Ended);
		PlayerLoop.RunSeconds(1f);
		Assert.False(tutorial.visible);
		// Releasing fires one shot, taking one from the total.
		Assert.Equal(m.totalShots - 1, m.shotsRemaining);
	}

	[Fact]
	public void TheHudAsksBeforeQuittingAndQuittingReturnsToTheMenu()
	{
		PlayLevel1();
		Tap("menuButton");
		UIQuitLevel prompt = Find<UIQuitLevel>();
		Assert.True(prompt.visible);
		// The quit prompt pauses the game with a time scale of 0, and Close restores 1.
		Assert.Equal(0f, Time.timeScale);
		Tap("Close");
		Assert.False(prompt.visible);
		Assert.Equal(1f, Time.timeScale);
		Back();
		Assert.True(prompt.visible);
		Tap("Quit");
		PlayerLoop.RunSeconds(2f);
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.False(Find<Menu>().titleScreen.visible);
	}

	// Holidays reads the system clock (DateTime.Now), so these follow today's real date
	static string Season(DateTime d)
	{
		// The bounds are midnight and the checks are strict, so 17 October at 10:00 counts as
		// Halloween while 1 November at 00:00 does not.
		if (d > new DateTime(d.Year, 10, 17) && d < new DateTime(d.Year, 11, 1))
			return "Halloween";
		if (d > new DateTime(d.Year, 12, 4) && d < new DateTime(d.Year, 12, 26))
			return "Christmas";
		if (d > new DateTime(d.Year, 3, 13) && d < new DateTime(d.Year, 4, 2))
			return "Easter";
		return "City";
	}

	[Fact]
	public void TodaysSeasonDressesTheLevelAndKeepsTheJumpScareForHalloween()
	{
		string season = Season(DateTime.Now);
		LevelManager m = PlayLevel1();
		Assert.Equal(season, m.themeSettings.displayName);
		// City maps to "city", any other season to "city_" plus its lower-cased name, such as
		// "city_halloween".
		Assert.Equal(season == "City" ? "city" : "city_" + season.ToLower(), _TEMP_Progress.levelsDirectory.levels[0].themeMenuSettings.backgroundName);
		Zombie zombie = Find<Zombie>();
		Assert.Equal(season == "Halloween", zombie.halloweenHat != null);
		Assert.Equal(season == "Christmas", zombie.christmasHat != null);
		Assert.Equal(season == "Easter", zombie.easterHat != null);
		Assert.Equal(season == "Halloween", m.hud.jumpScare != null);
	}

	[Fact]
	public void SpookyModeHoldsOnlyAtHalloweenAndTheOptionsOfferItOnlyThen()
	{
		bool halloween = Season(DateTime.Now) == "Halloween";
		Relaunch(); // not the first launch: at Halloween the menu asks
		Assert.Equal(halloween, Find<UISpookyModePopup>().visible);
		UIJumpScare.spookyMode = true;
		// Setting spooky mode only sticks during Halloween.
		Assert.Equal(halloween, UIJumpScare.spookyMode);
		UIJumpScare.OnShowSpookyModePrompt();
		Tap("optionsButton");
		Assert.Equal(halloween, Find<UIOptionsPopup>().spookyModeParent.activeSelf);
	}
}
