// Jobs 1, 2, 4, 5 and 7: the game started as the host starts it, through its scenes and data.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class HostStartTests : IDisposable
{
	public HostStartTests()
	{
		// Ending any earlier run first lets every test start from the first scene, in a fresh data
		// folder, after one step.
		App.End();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("host").FullName);
		SceneBuilder.Register();
		Application.LoadLevel(SceneBuilder.firstScene);
		PlayerLoop.Step();
	}

	public void Dispose()
	{
		App.End();
	}

	static void ToMenu()
	{
		// Three seconds take the game from the first scene to the menu, and the assertion checks
		// that it arrived.
		PlayerLoop.RunSeconds(3f);
		Assert.Equal("menu", Application.loadedLevelName);
	}

	static void TapLevel(int number)
	{
		// The button is found by the number on its label, and First throws if no label matches.
		UILevelButton button = UnityEngine.Object.FindObjectsOfType<UILevelButton>().First(b => b.text.text == number.ToString());
		EventSystem.Tap(button.gameObject);
		PlayerLoop.RunSeconds(1f);
	}

	[Fact]
	public void StartLoadsTheMenuWithTheTopBar()
	{
		// Progress is already loaded after the first step, before the menu.
		Assert.NotNull(_TEMP_Progress.progress);
		ToMenu();
		UIPersistentElements ui = UIPersistentElements.instance;
		Assert.True(ui.currency.gameObject.activeInHierarchy);
		// The top bar starts with 50 gold and 5 lives.
		Assert.Equal("50", ui.currency.currencyCount.text);
		Assert.True(ui.energy.gameObject.activeInHierarchy);
		Assert.Equal("5", ui.energy.energyDisplay.text);
	}

	[Fact]
	public void ScenesLoadBehindTheLoadingScreenAndKeepThePersistentUI()
	{
		ToMenu();
		UIPersistentElements ui = UIPersistentElements.instance;
		// The level is set before LoadGame. The loading screen shows at once, and the same
		// persistent UI survives the switch to the game scene.
		LevelConfig.levelId = 1;
		ui.LoadGame();
		Assert.True(ui.loadingScreen.visible);
		PlayerLoop.RunSeconds(2f);
		Assert.Equal("game", Application.loadedLevelName);
		Assert.Same(ui, UIPersistentElements.instance);
		Assert.Null(UnityEngine.Object.FindObjectOfType<Menu>());

		// back from the level: the menu lifts the loading screen
		ui.LoadMenu();
		PlayerLoop.RunSeconds(3f);
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.False(ui.loadingScreen.visible);
	}

	[Fact]
	public void TheMapHasAButtonPerLevelAndGateWithOnlyTheFirstOpen()
	{
		ToMenu();
		// Sorting by label text works for the single-digit labels: only level 1 can be tapped, and
		// there is one gate button.
		UILevelButton[] buttons = UnityEngine.Object.FindObjectsOfType<UILevelButton>().OrderBy(b => b.text.text).ToArray();
		Assert.Equal(new[] { "1", "2", "3", "4", "5" }, buttons.Select(b => b.text.text));
		Assert.Equal(new[] { true, false, false, false, false }, buttons.Select(b => b.GetComponent<Button>().interactable));
		Assert.Single(UnityEngine.Object.FindObjectsOfType<UIGateButton>());
		TapLevel(2);
		// Tapping locked level 2 does not open the info panel.
		Assert.False(UIPersistentElements.instance.levelInfo.visible);
	}

	[Fact]
	public void LevelOnesInfoShowsItsGoalsAndPlayBuildsTheLevelWhereATouchDragReleaseFires()
	{
		ToMenu();
		TapLevel(1);
		UILevelInfo info = UIPersistentElements.instance.levelInfo;
		Assert.True(info.visible);
		// The first goal image shows "zombie" and the second is hidden. Play sets level 1, and
		// after 6 s the level has 2 path points, a character and zombies.
		Assert.True(info.goalImages[0].gameObject.activeSelf);
		Assert.Equal("zombie", info.goalImages[0].sprite.name);
		Assert.False(info.goalImages[1].gameObject.activeSelf);
		EventSystem.Tap(info.transform.Find("Play").gameObject);
		Assert.Equal(1, LevelConfig.levelId);
		PlayerLoop.RunSeconds(6f);
		LevelManager m = UnityEngine.Object.FindObjectOfType<LevelManager>();
		Assert.Equal(2, m.pathPoints.Length);
		Assert.NotNull(m.character);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<Zombie>());
		Assert.Equal(m.totalShots, m.shotsRemaining);

		Vector2 fire = Camera.main.WorldToScreenPoint(m.character.transform.position);
		// The touch begins off the character's screen point, drags to a second point and is
		// released there, which uses exactly one shot.
		Input.SetTouch(fire + new Vector2(150f, 200f), TouchPhase.Began);
		PlayerLoop.RunSeconds(1f);
		Input.SetTouch(fire + new Vector2(300f, 250f), TouchPhase.Moved);
		PlayerLoop.RunSeconds(1f);
		Input.SetTouch(fire + new Vector2(300f, 250f), TouchPhase.Ended);
		PlayerLoop.RunSeconds(1f);
		Assert.Equal(m.totalShots - 1, m.shotsRemaining);
	}
}
