// Jobs 9 to 14: playing levels 1 and 2 of the game data through the host's scenes, with the game's own HUD.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class PlayJobsTests : IDisposable
{
	public PlayJobsTests()
	{
		// Ending first stops any app a previous test left running, and the data folder must be set
		// before Launch so every test starts with fresh progress, gold and rewinds.
		App.End();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("play").FullName);
		App.Launch();
	}

	public void Dispose()
	{
		App.End();
	}

	/// <summary>
	/// The level is chosen before loading, and six seconds of play let the level scene, its
	/// LevelManager and the HUD come up before the lookup.
	/// </summary>
	static LevelManager Play(int level)
	{
		LevelConfig.levelId = level;
		UIPersistentElements.instance.LoadGame();
		PlayerLoop.RunSeconds(6f);
		return Object.FindObjectOfType<LevelManager>();
	}

	// touch, drag and release at a point of the level, given from the shooter's fire point (held past level 1's tutorial)
	static void Touch(LevelManager m, Vector3 toward)
	{
		// Aims are offsets from 1.5 above the character's position. Callers aiming at a world
		// point subtract both the character's position and that height.
		Vector2 at = Camera.main.WorldToScreenPoint(m.character.transform.position + new Vector3(0f, 1.5f, 0f) + toward);
		// Each phase is held for 0.75 seconds of play so the game sees the press, the one-pixel
		// drag and the release on separate frames. The final Step delivers the release.
		Input.SetTouch(at, TouchPhase.Began);
		PlayerLoop.RunSeconds(0.75f);
		Input.SetTouch(at + Vector2.right, TouchPhase.Moved);
		PlayerLoop.RunSeconds(0.75f);
		Input.SetTouch(at + Vector2.right, TouchPhase.Ended);
		PlayerLoop.Step();
	}

	// a shot up and back, out of the level: it kills nothing
	static void Miss(LevelManager m)
	{
		Touch(m, new Vector3(-5f, 5f, 0f));
		// Twenty seconds let the shot leave the level and the turn end before anything else is
		// done.
		PlayerLoop.RunSeconds(20f);
	}

	static void Tap(Component popup, string button)
	{
		EventSystem.Tap(popup.transform.Find(button).gameObject);
	}

	static Zombie[] Standing()
	{
		// Killed zombies are deactivated rather than destroyed (the bomb test checks activeSelf),
		// so only active ones count as standing. This is what lets a rewind bring the count back.
		return Object.FindObjectsOfType<Zombie>().Where(z => z.gameObject.activeInHierarchy).ToArray();
	}

	[Fact]
	public void PuppiesWaitOnTheWalksAndKillsAndPickUpsCountOnTheGoals()
	{
		LevelManager m = Play(2);
		Assert.Equal(2, Object.FindObjectsOfType<LevelGoalItemPuppy>().Length); // three asked for, but only two walks
		Assert.DoesNotContain(null, m.levelGoals[0].settings.SpawnItems(m, m.levelGoals[0])); // no empty slot for the HUD to read
		UIGoalImage[] shown = m.hud.goals.goalImages;
		Assert.Equal("0/12", shown[0].goalText.text);
		Assert.Equal("0/1", shown[1].goalText.text);

		// Only the zombie with the greatest x is blown up, so exactly one kill reaches the zombie
		// goal.
		Explosion.CreateExplosion(Standing().OrderBy(z => z.transform.position.x).Last().transform.position, 1f, 10f, null, null); // past the puppies
		m.character.Move(m.pathPoints[0].movePoints, null); // the walk to the next firing point passes its puppy
		PlayerLoop.RunSeconds(12f);

		// One kill and one puppy picked up: the first goal image reads 1/12, and the second
		// image's check mark at full alpha shows the puppy goal done.
		Assert.Equal(1, m.zombieGoals[0].count);
		Assert.Equal("1/12", shown[0].goalText.text);
		Assert.True(m.levelGoals[0].complete);
		Assert.Equal(1f, shown[1].checkMark.color.a);
	}

	[Fact]
	public void AfterTheFirstPointsShotTheShooterWalksToTheLastAreaWhichOpensWithTheLastStand()
	{
		LevelManager m = Play(1);
		Assert.True(m.hud.topBar.visible); // the goal summary introduced the level and handed over to the HUD
		Assert.False(m.hud.lastStand.lastText.gameObject.activeSelf);
		Transform shooter = m.character.transform;
		float start = shooter.position.x, next = m.pathPoints[1].position.x;
		Touch(m, new Vector3(-5f, 5f, 0f));
		PlayerLoop.RunSeconds(5f);
		Assert.InRange(shooter.position.x, start + 1f, next - 1f); // walking there
		PlayerLoop.RunSeconds(15f);

		// The shooter must stop on the second path point's x, to three decimal places.
		Assert.Equal(next, shooter.position.x, 3);
		Assert.Equal(1, m.currentArea);
		Assert.True(m.hud.lastStand.lastText.gameObject.activeSelf);
		Assert.False(m.turnInProgress);
	}

	[Fact]
	public void LevelOneWonWithShotsToSpareRampagesThenShowsTheScoreAndKeepsTheStars()
	{
		LevelManager m = Play(1);
		// Explosions do the killing; each Miss only spends a shot and lets the turn end.
		for (int shot = 0; shot < 3; shot++)
		{
			foreach (Zombie z in Standing())
				Explosion.CreateExplosion(z.transform.position, 1f, 10f, null, null);
			Miss(m);
		}
		PlayerLoop.RunSeconds(5f);

		Assert.True(LevelManager.rampage); // the goal was met with shots to spare
		Assert.True(m.hud.levelWin.visible);
		Assert.StartsWith("Score: ", m.hud.levelWin.scoreText.text);
		Assert.Equal(GRFacebook.loggedIn, m.hud.levelWin.inviteButton.activeSelf); // invite when logged in, else log in
		Assert.NotEqual(m.hud.levelWin.inviteButton.activeSelf, m.hud.levelWin.loginButton.activeSelf);
		// Index 0 is level 1. currentLevel starts at 0 (a loss leaves it there), and the win moves
		// it to 1.
		Assert.True(_TEMP_Progress.levelsDirectory.levels[0].stars > 0);
		Assert.Equal(1, _TEMP_Progress.progress.currentLevel);

		// the first win past level 4 asks for a review before going on (from level 1: to the map)
		_TEMP_Progress.progress.UnlockToLevel(5);
		Tap(m.hud.levelWin, "Next");
		PlayerLoop.RunSeconds(1f);
		Assert.True(m.hud.reviewBribe.visible);
		Tap(m.hud.reviewBribe, "Close");
		PlayerLoop.RunSeconds(3f);
		// Closing the review prompt still carries on to the menu scene.
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void TheFreeRewindBringsBackTheBarrelTheShotBlewUp()
	{
		LevelManager m = Play(2);
		GameObject barrel = Object.FindObjectOfType<DestroyNode>().gameObject;
		int gold = _TEMP_Progress.progress.gold.amount, standing = Standing().Length;
		float start = m.character.transform.position.x;
		// The target is 0.75 above the barrel, minus the fire point (the character's position plus
		// 1.5 up), which gives the offset Touch expects.
		Touch(m, barrel.transform.position + new Vector3(0f, 0.75f, 0f) - m.character.transform.position - new Vector3(0f, 1.5f, 0f));
		PlayerLoop.RunSeconds(1f);
		// The barrel is deactivated, not destroyed, which is why the rewind can bring back this
		// same object.
		Assert.False(barrel.activeSelf);
		PlayerLoop.RunSeconds(20f);

		m.hud.Rewind(); // the rewind button
		Assert.True(m.hud.rewindScreen.visible);
		Assert.Equal("Free", m.hud.rewindScreen.cost.text);
		Tap(m.hud.rewindScreen, "Rewind");
		PlayerLoop.RunSeconds(15f);

		Assert.True(barrel.activeSelf);
		Assert.Equal(standing, Standing().Length); // the zombies the barrel killed and the walk left behind
		Assert.Equal(0, m.currentArea);
		Assert.Equal(start, m.character.transform.position.x, 3); // walked back
		// The rewind also gives back the shot it took.
		Assert.Equal(m.totalShots, m.shotsRemaining);
		Assert.Equal(gold, _TEMP_Progress.progress.gold.amount);
		Assert.True(_TEMP_Progress.progress.unlockedRewind); // the next one costs gold
	}

	[Fact]
	public void ThePlatformHitAgainAfterARewindKeepsItsPace()
	{
		LevelManager m = Play(2);
		MovingPlatform sliding = Object.FindObjectOfType<MovingPlatform>(); // sliding 4 in 2 seconds, to and fro
		Transform platform = sliding.transform;
		// Units per second: a slide of 4 in 2 seconds gives 2.
		float pace = sliding.moveAmount / sliding.moveSettings.duration;
		bool moved = false;
		Vector3 aim = new Vector3(-27.5f, -8f, 0f) - m.character.transform.position - new Vector3(0f, 1.5f, 0f); // the middle of its track
		Touch(m, aim);
		PlayerLoop.RunSeconds(20f);
		m.Rewind();
		PlayerLoop.RunSeconds(15f);

		Touch(m, aim);
		// Twelve quarter-second samples span three seconds, longer than one slide, so a platform
		// left standing fails `moved`.
		for (int i = 0; i < 12; i++)
		{
			float x = platform.position.x, time = Time.time;
			PlayerLoop.RunSeconds(0.25f);
			// At 2 a second over 0.25 seconds, the bound is 0.5 plus 2 × fixedDeltaTime.
			Assert.InRange(Mathf.Abs(platform.position.x - x), 0f, pace * (Time.time - time + Time.fixedDeltaTime)); // its own pace, one fixed step's room
			moved |= platform.position.x != x;
		}
		Assert.True(moved);
	}

	[Fact]
	public void PowerupBoxesRespawnIntoTheirOwnSlots()
	{
		// Slots follow list order: 0 is the double box, 1 the nuke.
		var prefabs = new System.Collections.Generic.List<PowerupBox> { new GameObject("double").AddComponent<PowerupBoxDouble>(), new GameObject("nuke").AddComponent<PowerupBoxNuke>() };
		var boxes = new PowerupBoxSettings(prefabs, 0);
		Camera eye = new GameObject("eye").AddComponent<Camera>();
		eye.transform.position = new Vector3(0f, 0f, -10f);

		// Spawning slot 1 first checks that a box goes into the slot it is given, not the next
		// free one.
		boxes.SpawnBox(1, Vector3.zero); // the second before the first
		boxes.SpawnBox(0, new Vector3(-100f, 0f, 0f));
		// The camera at z -10 sees the origin but not x -100, so only slot 0's box is reclaimed
		// and one box is needed.
		boxes.ReclaimBoxes(eye); // the first has left the screen
		Assert.Equal(1, boxes.neededCount);
		boxes.SpawnBox(0, Vector3.zero);
		Assert.True(boxes[0] && boxes[1]);
		Assert.Equal(0, boxes.neededCount);
	}

	[Fact]
	public void OutOfShotsTheFirstContinueIsFreeTheNextCostsGoldAndDecliningLoses()
	{
		LevelManager m = Play(2);
		// Every shot is missed, so the continue prompt opens with the goal unmet.
		for (int shot = 0; shot < m.totalShots; shot++)
			Miss(m);
		UIContinueScreen prompt = m.hud.continueScreen;
		Assert.True(prompt.visible);
		Assert.Equal("Free", prompt.cost.text);
		Assert.False(prompt.closeButton.gameObject.activeSelf);

		Tap(prompt, "Continue");
		PlayerLoop.RunSeconds(2f);
		Assert.Equal(LevelManager.CONTINUE_SHOTS, m.shotsRemaining);
		Miss(m);
		Miss(m);
		Assert.True(prompt.visible);
		Assert.NotEqual("Free", prompt.cost.text);

		Tap(prompt, "Close");
		PlayerLoop.RunSeconds(3f);
		Assert.True(m.hud.levelLose.visible);
		// A loss leaves currentLevel at 0.
		Assert.Equal(0, _TEMP_Progress.progress.currentLevel);
	}

	[Fact]
	public void TheBombPowerupBlowsUpWhereTouchedThenTheShooterAimsAgain()
	{
		LevelManager m = Play(1);
		UIPowerupInGameManager powerups = m.hud.powerups;
		EventSystem.Tap(powerups.explosionButton.gameObject);
		Assert.True(powerups.instructions.gameObject.activeSelf);
		Zombie zombie = Standing()[0];

		Touch(m, zombie.transform.position - m.character.transform.position - new Vector3(0f, 1.5f, 0f));
		// No play time is run after the touch: the bomb has gone off within the touch's own
		// frames.
		Assert.False(zombie.gameObject.activeSelf);
		Assert.False(powerups.explosionButton.isOn);
		Assert.Null(m.selectedPowerup);
		// The bomb spends no shot. The ordinary shot after it spends one.
		Assert.Equal(m.totalShots, m.shotsRemaining);

		Touch(m, new Vector3(5f, 5f, 0f));
		PlayerLoop.RunSeconds(1f);
		Assert.Equal(m.totalShots - 1, m.shotsRemaining);
	}

	[Fact]
	public void AZombiePowerupReleasedOnAZombieIsKeptWhileFiringIsHeld()
	{
		LevelManager m = Play(2);
		m.character.allowFiring = false; // as a tutorial step holds it
		Zombie zombie = Standing()[0];
		foreach (SelectablePowerup p in new SelectablePowerup[] { ScriptableObject.CreateInstance<SelectablePowerupDouble>(), ScriptableObject.CreateInstance<SelectablePowerupReplace>() })
		{
			p.Initialize(m, m.hud.powerups, null);
			p.Select();
			Touch(m, zombie.transform.position - m.character.transform.position);
			// While firing is held, a release on a zombie keeps the powerup selected instead of
			// using it.
			Assert.Same(p, m.selectedPowerup);
		}
	}

	// a shot that misses while every zombie standing is blown up
	static void KillAll(LevelManager m)
	{
		// The zombies are blown up after the release, while the shot is in the air, so the turn
		// that ends is the one that meets the goal.
		Touch(m, new Vector3(-5f, 5f, 0f));
		foreach (Zombie z in Standing())
			Explosion.CreateExplosion(z.transform.position, 1f, 10f, null, null);
		PlayerLoop.RunSeconds(20f);
	}

	[Fact]
	public void RewindTakesBackTheRampageWithTheTurnThatStartedItAndKeepsItAfterALaterTurn()
	{
		LevelManager m = Play(1);
		m.AddShots(3); // the roulette's More shots
		UIGoalImage goal = m.hud.goals.goalImages[0];
		KillAll(m);
		Assert.True(LevelManager.rampage);
		Assert.Equal(0f, goal.goalText.color.a);

		m.Rewind();
		PlayerLoop.RunSeconds(15f);
		Assert.False(LevelManager.rampage);
		Assert.True(m.hud.goals.visible);
		Assert.Equal(1f, goal.goalText.color.a); // the count shows again, the check mark goes
		Assert.Equal(0f, goal.checkMark.color.a);

		KillAll(m);
		Miss(m);
		// This rewind takes back only the miss. The rampage began in the turn before it, so it
		// stays.
		m.Rewind();
		PlayerLoop.RunSeconds(2f);
		Assert.True(LevelManager.rampage);
		Assert.False(m.hud.goals.visible);
	}

	[Fact]
	public void ShotsTheRouletteAddsAllFireAndTheCounterLosesAnIconEachShot()
	{
		LevelManager m = Play(1);
		m.AddShots(3); // the roulette's More shots
		// Level 1 has three shots; with the roulette's three the counter starts at six, one Image
		// per shot.
		for (int shots = 6; shots > 0; shots--)
		{
			Assert.Equal(shots, m.shotsRemaining);
			Assert.Equal(shots, m.hud.shotCounter.GetComponentsInChildren<Image>().Length);
			Miss(m);
		}
		Assert.True(m.hud.continueScreen.visible); // out of shots
	}
}
