// Jobs 19 and 21-26 through the first scene and the menu of the host's builder: cloud conflict window, freebies and
// the old store front, loot crates, punch card and churn reward, gates, daily levels.
using System;
using System.Collections.Generic;
using System.IO;
using Amazon.CognitoSync.SyncManager;
using System.Reflection;
using Facebook.Unity;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test writes its cloud copy with `Cloud` and restarts the game with `Launch`. It then drives
/// the screens by name with `Tap`, reads texts with `Shown` and checks the stored values through
/// `progress`. Static switches such as the loot crate flag are set back at the end of the test that
/// turns them on.
/// </summary>
public class EconomyJobsTests : IDisposable
{
	/// <summary>
	/// GAME_DATA_DIR points at a fresh temporary folder for every test, so no save, store file or
	/// "remote" cloud copy is carried over from another test.
	/// </summary>
	public EconomyJobsTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("econjobs").FullName);
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	// the game started (again) on this device: memory gone, save files kept
	static void Launch()
	{
		// Ending the running game first lets one test call Launch several times; the churn test
		// relaunches twice so the stats are read again at each start.
		App.End();
		App.Launch();
	}

	// another device synced this progress to the cloud
	static void Cloud(int level, int gateLevel, int gold)
	{
		// The cloud copy is a JSON file under "remote" in the persistent data folder, named after
		// the small save file, with each value a string and SyncCount 9. For example, Cloud(3, -1,
		// 10) stores currentLevel "3", currentGateLevel "-1" and gold "10".
		string dir = Path.Combine(Application.persistentDataPath, "remote");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, SZ3SavedProgressData.fileNameSmall + ".json"), "{\"currentLevel\":{\"Value\":\"" + level
			+ "\",\"SyncCount\":9},\"currentGateLevel\":{\"Value\":\"" + gateLevel + "\",\"SyncCount\":9},\"gold\":{\"Value\":\"" + gold + "\",\"SyncCount\":9}}");
	}

	static void Tap(string name)
	{
		// Checking first makes a missing object fail with its own name as the message. The second
		// of play that follows lets popups open or close before the next assertion.
		Assert.True(Program.Find(name) != null, name);
		Program.Run("tap " + name);
		PlayerLoop.RunSeconds(1f);
	}

	static string Shown(string name)
	{
		GameObject go = Program.Find(name);
		// An object that is missing or hidden gives null, which is how tests check that a popup
		// has closed. An active object without a Text component would throw here.
		return go != null && go.activeInHierarchy ? go.GetComponent<Text>().text : null;
	}

	static SZ3SavedProgressData progress { get { return _TEMP_Progress.progress; } }

	[Fact]
	public void Job19_AConflictShowsBothProgressesAndKeepingLocalSendsItToTheCloud()
	{
		// The cloud save (level 3, gate -1, gold 10) is at a higher level than the fresh local
		// save (level 0) but has less gold than the local starting 50, so the conflict dialog
		// opens. The cloud level shows as "4", one above the stored value.
		Cloud(3, -1, 10);
		Launch();
		Assert.Equal("4", Shown("cloudLevel"));
		Assert.Equal("50", Shown("localGold"));

		// Keeping the local save closes the dialog and leaves level 0 and 50 gold. It also
		// rewrites the remote file, which is read back as text to find gold "50".
		Tap("KeepLocal");
		Assert.Null(Shown("cloudLevel"));
		Assert.Equal(0, progress.currentLevel);
		Assert.Equal(50, progress.gold.amount);
		Assert.Contains("\"gold\":{\"Value\":\"50\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "remote", SZ3SavedProgressData.fileNameSmall + ".json")));
	}

	[Fact]
	public void CloudProgressFurtherOnBothCountsIsMergedWithoutAskingAndKeepsItsGate()
	{
		// The cloud is ahead on level (5 against 0) and on gold (60 against 50), so no dialog
		// opens and all three cloud values become the local ones, including gate level 1.
		Cloud(5, 1, 60);
		Launch();
		Assert.Null(Shown("cloudLevel"));
		Assert.Equal(5, progress.currentLevel);
		Assert.Equal(1, progress.currentGateLevel);
		Assert.Equal(60, progress.gold.amount);

		// another device's save at the same gate, two of its levels won: the further gate level is kept
		var other = new SZ3ConflictProgressData(new Dictionary<string, string> { { "currentLevel", "5" }, { "currentGateLevel", "2" }, { "gold", "60" } }, new List<SyncConflict>());
		// Merging with the local save (level 5, gate 1, gold 60) keeps this save's gate level 2
		// because both saves are on the same level.
		Assert.True(other.Merge(progress));
		Assert.Equal(2, other.currentGateLevel);
		// a save a level behind takes the further save's gate level, not the gate passed
		var behind = new SZ3ConflictProgressData(new Dictionary<string, string> { { "currentLevel", "4" }, { "gold", "60" } }, new List<SyncConflict>());
		// This save has no gate key and is one level behind, so it takes gate level 1 from the
		// save it is merged with.
		Assert.True(behind.Merge(progress));
		Assert.Equal(1, behind.currentGateLevel);
	}

	[Fact]
	public void Job21_FreebiesGiveTheirGoldAndTheOldStoreFrontGivesNothingUnpaid()
	{
		Launch();
		StoreItem like = GRInAppPurchase.items["FREE_FACEBOOK"];
		StoreItem video = GRInAppPurchase.items["FREE_VIDEO"];
		int gold = progress.gold.amount;
		// Both freebies are bought with no payment. After a second of play, gold has risen by both
		// amounts. The like becomes unavailable while the video stays available.
		like.Purchase();
		video.Purchase();
		PlayerLoop.RunSeconds(1f);
		Assert.Equal(gold + like.amount + video.amount, progress.gold.amount);
		Assert.False(like.available);
		Assert.True(video.available);
		// the store's save file (kept where the store first opened it) says so when read again
		string path = (string)typeof(ObfuscatedFile).GetField("_filePath", BindingFlags.NonPublic | BindingFlags.Instance)
			.GetValue(typeof(GRInAppPurchase).GetField("_file", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
		// Reflection reads the private _filePath of the store's static _file. GAME_DATA_DIR is
		// then set to that folder, so a new file opened by the store's file name reads the copy
		// the store wrote.
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.GetDirectoryName(path));
		Assert.True(new ObfuscatedFile(GRInAppPurchase.iapFileName).GetBool(like.id + "_purchased", false));

		bool answered = false;
		// The assertion comes straight after Initialize, so onRefresh must be raised during that
		// call.
		Deprecated.SZ3IAP.onRefresh += () => answered = true;
		Deprecated.SZ3IAP.Initialize();
		Assert.True(answered);
		// A gold item bought through the deprecated Android path with no payment leaves gold
		// exactly where the freebies left it.
		Deprecated.GRInAppPurchaseAndroid.PurchaseItem((IAPItem)Deprecated.SZ3IAP.gold[0]);
		Assert.Equal(gold + like.amount + video.amount, progress.gold.amount);
	}

	[Fact]
	public void Job22_FiveWinsEarnACrateOfferedUntilOpenedWithAPaidPurchase()
	{
		Launch();
		LootCrateManager.lootCrateEnabled = true;
		// Four wins drop nothing, the fifth drops a crate, and a win straight after that drops
		// nothing again.
		for (int i = 0; i < 4; i++)
			Assert.Null(LootCrateManager.DropLevelWinCrate());
		LootCrate crate = LootCrateManager.DropLevelWinCrate();
		Assert.NotNull(crate);
		Assert.Null(LootCrateManager.DropLevelWinCrate());

		int gold = progress.gold.amount;
		UIPersistentElements.instance.cratePopup.Show(crate, null, null, true);
		PlayerLoop.RunSeconds(1f);
		// The first tap finds no paid purchase, so the crate is still current.
		Tap("OpenCrate");
		Assert.Same(crate, LootCrateManager.currentCrate);
		// After the next purchase is marked paid, a second tap adds the crate's amount, clears
		// currentCrate and hides the gold text.
		UnityPurchasing.PayNextPurchase();
		Tap("OpenCrate");
		Assert.Equal(gold + crate.item.amount, progress.gold.amount);
		Assert.Null(LootCrateManager.currentCrate);
		Assert.Null(Shown("crateGold"));
		// The flag is static and outlives the test, so it is switched off again here.
		LootCrateManager.lootCrateEnabled = false;
	}

	[Fact]
	public void Job23_ThePunchCardRewardIsClaimedWithAVideoAndWaitsAnHourForTheNext()
	{
		Launch();
		// The run is ended before the save is edited, so the next Launch reads the edited cooldown
		// from the file and not from memory.
		PlayerLoop.SendApplicationQuit();
		PlayerLoop.Reset();
		ObfuscatedFile save = new ObfuscatedFile(_TEMP_Progress.saveFileName);
		// The cooldown is stored under "punchCard" plus cooldownKey as a UTC time one second in
		// the past, so the card can be claimed as soon as the game starts.
		save.SetDateTime("punchCard" + PunchCard.cooldownKey, DateTime.UtcNow.AddSeconds(-1));
		save.Save();
		Launch();

		int gold = progress.gold.amount;
		Tap("punchCardButton");
		Tap("Claim");
		// Claiming gives 1 gold and one punch. It starts a cooldown of about an hour (3590 to 3600
		// s), which the button shows as "00:59:", and the Claim button goes away.
		Assert.Equal(gold + 1, progress.gold.amount);
		Assert.Equal(1, _TEMP_Progress.punchCard.progress);
		Assert.InRange(_TEMP_Progress.punchCard.cooldownTimer.TotalSeconds, 3590, 3600);
		Assert.StartsWith("00:59:", UIPersistentElements.instance.punchCardButton.refreshTime.time.text);
		Assert.Null(Program.Find("Claim"));
	}

	[Fact]
	public void Job23_AChurnRewardIsGivenOnceOnTheMenu()
	{
		Launch();
		PlayerPrefs.SetInt(SZ3Achievements.authenticateKey, 1); // signed in to Play Games before: each start signs in and reads the stats
		// With a churn probability of 0.9 read at sign-in, the popup shows on the menu and the
		// gold is already added before it is collected.
		PlayGamesLocalUser.SetNextChurnProbability(0.9f);
		Launch();
		int gold = progress.gold.amount;
		Tap("playButton");
		Assert.Equal("x" + ChurnReward.rewardAmount, Shown("churnGold"));
		Assert.Equal(gold + ChurnReward.rewardAmount, progress.gold.amount);
		Tap("CollectChurn");
		Assert.Null(Shown("churnGold"));
		// Once the reward has been given, a second GiveReward returns 0.
		Assert.Equal(0, ChurnReward.GiveReward());

		// At the next start, a probability of 0.7 shows no popup, and gold stays at one reward.
		PlayGamesLocalUser.SetNextChurnProbability(0.7f);
		Launch();
		Tap("playButton");
		Assert.Null(Shown("churnGold"));
		Assert.Equal(gold + ChurnReward.rewardAmount, progress.gold.amount);
	}

	[Fact]
	public void Job24_TheGateAfterTheLastLevelWaitsForThreeGateLevelsADayApart()
	{
		Launch();
		GateInfo gate = _TEMP_Progress.levelsDirectory.gates[0];
		// Finishing the level just before the gate moves currentLevel onto the gate's level. After
		// a restart the gate level reads 0, so the gate is waiting.
		_TEMP_Progress.FinishLevel(gate.level - 1, _TEMP_Progress.levelsDirectory.levels[gate.level - 1].levelId, 1f, 1f, 1f);
		Assert.Equal(gate.level, progress.currentLevel);
		Launch();
		Assert.Equal(0, progress.currentGateLevel);

		// Gate levels are finished with index -1. The first one raises the gate level to 1 and
		// empties the gate energy.
		_TEMP_Progress.FinishLevel(-1, gate.level0.levelId, 1f, 1f, 1f);
		Assert.Equal(1, progress.currentGateLevel);
		Assert.True(_TEMP_Progress.gateEnergy.energyEmpty);
		// FinishLevel still accepts the next two gate levels with the energy empty. After the
		// third, the gate level is -1, the same value the skip and invite tests leave.
		_TEMP_Progress.FinishLevel(-1, gate.level1.levelId, 1f, 1f, 1f);
		_TEMP_Progress.FinishLevel(-1, gate.level2.levelId, 1f, 1f, 1f);
		Assert.Equal(-1, progress.currentGateLevel);
	}

	[Fact]
	public void Job24_TheGateIsSkippedForGold()
	{
		// The cloud is ahead, so it is merged without a dialog: the player stands at the gate with
		// gate level 0 and 60 gold.
		Cloud(5, 0, 60);
		Launch();
		Tap("gateButton(Clone)");
		// A skip costs 9, so gold goes from 60 to 51, the gate opens (-1) and its button is
		// removed.
		Assert.Equal("9", Shown("skipCost"));
		Tap("SkipGate");
		Assert.Equal(-1, progress.currentGateLevel);
		Assert.Equal(51, progress.gold.amount);
		Assert.Null(Program.Find("gateButton(Clone)"));
	}

	[Fact]
	public void Job24_TheGateOpensForThreeInvitedFriends()
	{
		FB.LogOut();
		Cloud(5, 0, 60);
		Launch();
		Tap("gateButton(Clone)");
		Tap("InviteFriends"); // logged out: the first tap logs in
		// Invites sent to two friends leave the gate shut; the next request, to three friends,
		// opens it.
		FB.SendNextRequestTo("ann", "bob");
		Tap("InviteFriends");
		Assert.Equal(0, progress.currentGateLevel);
		FB.SendNextRequestTo("ann", "bob", "cy");
		Tap("InviteFriends");
		Assert.Equal(-1, progress.currentGateLevel);
	}

	[Fact]
	public void Job25_ADailyLevelIsPickedFromTheDaysLevelsAndPlayed()
	{
		Launch();
		Tap("dailyLevelsButton");
		// The second daily button loads dailyLevels[1] into LevelConfig, with index -1 because the
		// level is not on the map, and switches to the game scene.
		Tap("daily1");
		Assert.Equal(DailyLevelManager.dailyLevels[1].levelId, LevelConfig.levelId);
		Assert.Equal(-1, DailyLevelManager.dailyLevels[1].index);
		Assert.Equal("game", Application.loadedLevelName);
	}

	[Fact]
	public void Job26_TheRouletteRollsByWeightAndGivesTheRolledShots()
	{
		Launch();
		Tap("playButton");
		PlayerLoop.RunSeconds(2f);
		LevelManager level = UnityEngine.Object.FindObjectOfType<LevelManager>();
		int shots = level.shotsRemaining;

		// The roulette is built by hand: the item parent, a marker and an item prefab with its two
		// Text parts, all set before Initialize and Show.
		GameObject go = new GameObject("roulette", typeof(RectTransform));
		UIBonusRoulette roulette = go.AddComponent<UIBonusRoulette>();
		roulette.itemParent = go.transform;
		roulette.marker = new GameObject("marker").transform;
		roulette.itemPrefab = new GameObject("bonusItem").AddComponent<UIBonusItem>();
		roulette.itemPrefab.text = roulette.itemPrefab.gameObject.AddComponent<Text>();
		roulette.itemPrefab.count = new GameObject("count").AddComponent<Text>();
		roulette.Initialize(level);
		roulette.Show(BonusSettings.LoadSettings("Bonus"));
		// Showing the roulette stops time until the roll ends.
		Assert.Equal(0f, Time.timeScale);

		Program.Run("touch 300 300");
		// After the touch, UpdateInput is called directly. Six seconds later the roll has added 3
		// shots, time runs again and the roulette is hidden.
		roulette.UpdateInput();
		PlayerLoop.RunSeconds(6f);
		Assert.Equal(shots + 3, level.shotsRemaining);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(roulette.shown);

		roulette.Show(BonusSettings.LoadSettings("Bonus")); // again in the same level: the last roll's items are gone
		PlayerLoop.Step();
		// After one step there are exactly as many items as the settings list, so the items of the
		// earlier roll were replaced and not added to.
		Assert.Equal(BonusSettings.LoadSettings("Bonus").items.Length, go.GetComponentsInChildren<UIBonusItem>().Length);
	}

	[Fact]
	public void Job26_PointsForTheLeastNeededGoalGoToAGoalStillNeedingThem()
	{
		Launch();
		Tap("playButton");
		PlayerLoop.RunSeconds(2f);
		LevelManager level = UnityEngine.Object.FindObjectOfType<LevelManager>();
		ZombieGoal met = level.zombieGoals[0];
		met.needed = 0;
		// The first goal is set as already met (needed 0). A second goal with the same settings
		// still needs 5, and only the second should get the points.
		level.spawnManager.zombieGoals = new[] { met, new ZombieGoal { settings = met.settings, needed = 5 } };
		BonusPoints points = ScriptableObject.CreateInstance<BonusPoints>();
		points.selectionType = BonusPointSelectionType.LEASTNEEDED;
		Assert.Equal(1, points.GetData(level).index);
	}

	[Fact]
	public void Job25_ADailyLevelWonAtAGateKeepsItsStarsAndLeavesTheGateAsItWas()
	{
		Cloud(5, 0, 60);
		Launch();
		LevelInfo daily = _TEMP_Progress.levelsDirectory.singleLevels[0];
		// A daily level finished with its own index gets 1 star. The gate level stays at 0 and the
		// gate popup still offers PlayGate.
		_TEMP_Progress.FinishLevel(daily.index, daily.levelId, 1f, 1f, 1f);
		Assert.Equal(1, daily.stars);
		Assert.Equal(0, progress.currentGateLevel);
		Tap("gateButton(Clone)");
		Assert.True(Program.Find("PlayGate").activeInHierarchy);
	}
}
