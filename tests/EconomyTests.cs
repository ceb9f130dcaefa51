/*
 * Checks that progress, gold, level scores, rewind and continue prices and lives go through the
 * game's save code. Every test starts in a fresh temporary data folder, and Start stands for a
 * restart by resetting the loop and loading the first scene, so values checked after it were read
 * from disk. Tests that change a file between runs reset the loop, edit or write the file, and
 * only then call Start.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Jobs 18, 20, 21 (gold) and the rewind/continue items: progress, gold and lives through the game's own save code.
public class EconomyTests : IDisposable
{
	public EconomyTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("economy").FullName);
		// The game is started in the constructor, so every test begins with the first scene loaded
		// and the starting 50 gold.
		Start();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	// the game started again on the same device: everything in memory is gone, the save files stay
	static void Start()
	{
		PlayerLoop.Reset();
		SceneBuilder.Register();
		Application.LoadLevel(SceneBuilder.firstScene);
		PlayerLoop.Step();
	}

	class EditedFile : ObfuscatedFile
	{
		public EditedFile(string name) : base(name) {}

		public void Edit(string key, int change)
		{
			// This reaches the protected int table by the hashed key, adds the change and marks
			// the file dirty so Save writes it, the same as an edit made outside the game.
			_intValues[GRHash.GetHash(key)] += change;
			_dirty = true;
			Save();
		}
	}

	[Fact]
	public void ProgressGoldAndScoresAreSavedAndReadBack()
	{
		LevelInfo level = _TEMP_Progress.levelsDirectory.levels[0];
		_TEMP_Progress.FinishLevel(0, level.levelId, 1f, 1f, 1234f);
		_TEMP_Progress.progress.gold.Give(7);

		Start();
		Assert.Equal(1, _TEMP_Progress.progress.currentLevel);
		// 57 is the starting 50 plus the 7 given.
		Assert.Equal(57, _TEMP_Progress.progress.gold.amount);
		Assert.Equal(1234f, _TEMP_Progress.levelsDirectory.organizedLevels[level.levelId].score);
	}

	[Fact]
	public void GoldEditedInTheSaveFileIsRefused()
	{
		_TEMP_Progress.progress.gold.Give(7);
		PlayerLoop.Reset();
		new EditedFile(SZ3SavedProgressData.fileName).Edit(SZ3ProgressData.goldKey, 1000);

		Start();
		// After 1000 is added to the stored gold, the game reads the starting 50 and not the
		// edited value.
		Assert.Equal(50, _TEMP_Progress.progress.gold.amount);
	}

	[Fact]
	public void RewindAndContinueAreBoughtWithGoldAndRefusedWhenShort()
	{
		Currency gold = _TEMP_Progress.progress.gold;
		Assert.True(_TEMP_Progress.levelRewind.Purchase());
		Assert.True(_TEMP_Progress.levelContinue.Purchase(2));
		// A rewind costs 6 and a continue for 2 costs 9 + 2 * 3 = 15, so 50 - 6 - 15 = 29 is left.
		Assert.Equal(50 - 6 - (9 + 2 * 3), gold.amount);

		Assert.False(_TEMP_Progress.levelContinue.Purchase(7));
		while (_TEMP_Progress.levelRewind.Purchase()) {}
		// A continue for 7 would cost 9 + 21 = 30, more than 29, so it is refused. Rewinds are
		// then bought at 6 each until refused, leaving 29 % 6 = 5.
		Assert.Equal(29 % 6, gold.amount);
	}

	[Fact]
	public void LivesAreUsedRechargeOneAtATimeAndAreRefilledFirstFreeThenForGold()
	{
		_TEMP_Progress.StartLevel(0);
		_TEMP_Progress.StartLevel(0);
		// Two level starts take 5 lives down to 3 and begin an 1800-second recharge.
		Assert.Equal(3, _TEMP_Progress.energy.energy);
		Assert.InRange(_TEMP_Progress.energy.rechargeTimer.TotalSeconds, 1790, 1800);
		_TEMP_Progress.Save();

		// a little more than one recharge passes while the game is closed
		PlayerLoop.Reset();
		ObfuscatedFile save = new ObfuscatedFile(_TEMP_Progress.saveFileName);
		// The stored recharge time is set ten seconds in the past. After Start, one life has come
		// back (4) and the timer is about ten seconds into the next recharge.
		save.SetDateTime("energy" + EnergySystem.rechargeKey, DateTime.UtcNow.AddSeconds(-10));
		save.Save();
		Start();
		Assert.Equal(4, _TEMP_Progress.energy.energy);
		Assert.InRange(_TEMP_Progress.energy.rechargeTimer.TotalSeconds, 1780, 1790);
		PlayerLoop.RunSeconds(3f); // the menu's top bar
		Assert.StartsWith("29:", UIPersistentElements.instance.energy.rechargeTime.time.text);

		UIEnergyPopup popup = UIPersistentElements.instance.energyPopup;
		// The first refill is free, so gold stays at 50. After another life is used, the second
		// refill costs 9.
		popup.Purchase();
		Assert.True(_TEMP_Progress.energy.energyFull);
		Assert.Equal(50, _TEMP_Progress.progress.gold.amount);

		_TEMP_Progress.StartLevel(0);
		popup.Purchase();
		Assert.True(_TEMP_Progress.energy.energyFull);
		Assert.Equal(50 - 9, _TEMP_Progress.progress.gold.amount);
	}
}
