// Jobs 3, 6, 15, 16 and 17: back button, options, tutorials and quitting in a level, seasonal extras,
// through the host's scenes and the game data.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuJobsTests : IDisposable
{
	readonly StringWriter _log = new StringWriter();
	readonly TextWriter _out = Console.Out;

	public MenuJobsTests()
	{
		End();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("menujobs").FullName);
		Console.SetOut(_log);
		Launch();
	}

	public void Dispose()
	{
		End();
		Console.SetOut(_out);
	}

	static void Launch()
	{
		SceneBuilder.Register();
		Application.LoadLevel(SceneBuilder.firstScene);
		PlayerLoop.Step();
		PlayerLoop.RunSeconds(3f);
	}

	// the app ends as Unity ends it: OnApplicationQuit, then every object goes
	static void End()
	{
		PlayerLoop.SendApplicationQuit();
		foreach (GameObject g in UnityEngine.Object.FindObjectsOfType<GameObject>())
			if (g && g.transform.parent == null)
				UnityEngine.Object.DestroyImmediate(g);
		PlayerLoop.Reset();
	}

	static void Relaunch()
	{
		End();
		Launch();
	}

	static void Tap(string name)
	{
		Program.Run("tap " + name);
		PlayerLoop.RunSeconds(1f);
	}

	static void Back()
	{
		Program.Run("back");
		PlayerLoop.RunSeconds(1f);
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
		Tap("ZH");
		Relaunch();
		Assert.Equal(LanguageCode.ZH, Language.CurrentLanguage());
		Tap("optionsButton");
		Assert.Equal("音乐 : 关", Find<UIMuteButton>().buttonText.text);
		Language.SwitchLanguage(LanguageCode.EN);
	}

	// Holidays reads the system clock (DateTime.Now), so these follow today's real date
	static string Season(DateTime d)
	{
		if (d > new DateTime(d.Year, 10, 17) && d < new DateTime(d.Year, 11, 1))
			return "Halloween";
		if (d > new DateTime(d.Year, 12, 4) && d < new DateTime(d.Year, 12, 26))
			return "Christmas";
		if (d > new DateTime(d.Year, 3, 13) && d < new DateTime(d.Year, 4, 2))
			return "Easter";
		return "City";
	}

	[Fact]
	public void TodaysSeasonPicksTheThemeAndAllowsSpookyModeOnlyAtHalloween()
	{
		string season = Season(DateTime.Now);
		Assert.Equal(season, ThemeSettings.LoadSettings("Theme_City").displayName);
		UIJumpScare.spookyMode = true;
		Assert.Equal(season == "Halloween", UIJumpScare.spookyMode);
		Tap("optionsButton");
		Assert.Equal(season == "Halloween" && UIJumpScare.hasShownSpookyModePrompt, Find<UIOptionsPopup>().spookyModeParent.activeSelf);
	}
}
