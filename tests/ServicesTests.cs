/*
 * Each test sets up a new device: NewDevice gives it a data folder of its own through
 * GAME_DATA_DIR and resets the player loop. StartDevice then starts the services in a fixed order,
 * with an optional step before that to lay down files the start should find. Tests act through the
 * services' static calls and run frames so that queued answers arrive. They then check static
 * state, or the console text that Logged captures around one action.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Jobs 19, 21, 27-32 and 34: cloud save, store, Facebook, friends' scores, achievements, ads, analytics, notifications and server calls
// through the game's own service code and its outside-library stand-ins.
public class ServicesTests
{
	static string NewDevice()
	{
		// A new GUID per call, so no two tests share saved progress or cached remote files.
		string dir = Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		PlayerLoop.Reset();
		return dir;
	}

	// A fresh device: its own data folder, the services started in Initializer's order
	static string StartDevice(Action beforeStart = null)
	{
		string dir = NewDevice();
		// Runs after the data folder is set but before any service starts, so files it writes are
		// there when the services first read.
		if(beforeStart != null)
			beforeStart();
		GRCognito.Initialize();
		SZ3Analytics.Initialize();
		SZ3Dynamo.Initialize();
		_TEMP_Progress.Initialize();
		SZ3Facebook.Initialize();
		SZ3IAP.Initialize();
		SZ3Achievements.Initialize();
		return dir;
	}

	static string Logged(Action action)
	{
		var log = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is swapped for the writer only while the action runs, then the old writer
		// is put back.
		Console.SetOut(log);
		action();
		Console.SetOut(console);
		return log.ToString();
	}

	// the cloud copy of another device's progress
	static void OtherDeviceSynced(int level, int gold)
	{
		Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "remote"));
		// Each field is stored as a string Value with a SyncCount of 1, and the deviceId is other,
		// so the record reads as another device's progress.
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "remote", SZ3SavedProgressData.fileNameSmall + ".json"),
			"{\"currentLevel\":{\"Value\":\"" + level + "\",\"SyncCount\":1},\"gold\":{\"Value\":\"" + gold + "\",\"SyncCount\":1},\"deviceId\":{\"Value\":\"other\",\"SyncCount\":1}}");
	}

	[Fact]
	public void ProgressSyncsThroughCognitoAndTheConflictGoesThePlayersWay()
	{
		SZ3ProgressData conflict = null;
		// another device got further with less gold
		StartDevice(() => OtherDeviceSynced(5, 10));
		_TEMP_Progress.progress.onSyncConflict += c => conflict = c;
		PlayerLoop.RunFrames(3);
		Assert.NotNull(conflict);
		// While the conflict is unanswered, the local level stays at 0.
		Assert.Equal(0, _TEMP_Progress.progress.currentLevel);

		// Passing false takes the cloud copy: level 5 and gold 10 after three more frames.
		_TEMP_Progress.progress.ResolveSyncConflict(false);
		PlayerLoop.RunFrames(3);
		Assert.Equal(5, _TEMP_Progress.progress.currentLevel);
		Assert.Equal(10, _TEMP_Progress.progress.gold.amount);
	}

	[Fact]
	public void ScoresAreSavedToDynamoAndAFriendsScoresLoaded()
	{
		string dir = StartDevice();
		SZ3Facebook.Login("test");
		PlayerLoop.RunFrames(3);
		LevelInfo level = _TEMP_Progress.levelsDirectory.levels[0];
		level.score = 0.75f;
		SZ3Dynamo.SubmitPlayerData();
		PlayerLoop.RunFrames(2);

		// a friend's device saved the same scores
		string table = Path.Combine(dir, "remote", "dynamodb", "SZ3Friends");
		// Copies the player's own score record under the id friend, so the friend has the same
		// 0.75 on the first level.
		File.WriteAllText(Path.Combine(table, "friend.json"), File.ReadAllText(Path.Combine(table, GRFacebook.userId + ".json")).Replace(GRFacebook.userId, "friend"));
		SZ3Facebook.facebookFriends.Add(new SZ3FacebookUser(new Dictionary<string, object> { { "id", "friend" }, { "name", "Friend" } }));
		SZ3Dynamo.RefreshFriendsData();
		PlayerLoop.RunFrames(3);
		// Scores are looked up first by friend id and then by the LevelInfo.
		Assert.Equal(0.75f, SZ3Dynamo.scores["friend"][level]);
	}

	[Fact]
	public void AGoldPurchaseFailsUnpaidAndAddsTheGoldOnceWhenPaid()
	{
		StartDevice();
		PlayerLoop.RunFrames(2);
		int gold = _TEMP_Progress.progress.gold.amount;
		// Without PayNextPurchase the purchase goes unpaid, and the gold stays where it was.
		SZ3IAP.gold[0].Purchase();
		PlayerLoop.RunFrames(2);
		Assert.Equal(gold, _TEMP_Progress.progress.gold.amount);

		// Only the next purchase is paid, so the gold grows by exactly one pack's amount.
		UnityPurchasing.PayNextPurchase();
		SZ3IAP.gold[0].Purchase();
		PlayerLoop.RunFrames(2);
		Assert.Equal(gold + SZ3IAP.gold[0].amount, _TEMP_Progress.progress.gold.amount);
	}

	[Fact]
	public void ZombieKillsAreReportedAsAchievementSteps()
	{
		StartDevice();
		SZ3Achievements.PromptAuthentication();
		// the service keeps the player's steps across launches; this device reports how far its own count is ahead
		int before = PlayGamesPlatform.Instance.GetAchievement(SZ3Achievements.killedZombiesId).CurrentSteps;
		// If the service already holds 2 steps, the count reaches 5 kills, and the service must
		// then report 5.
		for(int i = 0; i < before + 3; i++)
			SZ3Achievements.KillZombie();
		SZ3Achievements.ReportAchievements();
		// Reporting twice must not add the steps again.
		SZ3Achievements.ReportAchievements();
		Assert.Equal(before + 3, PlayGamesPlatform.Instance.GetAchievement(SZ3Achievements.killedZombiesId).CurrentSteps);
	}

	[Fact]
	public void FacebookLogInGivesTheLocalUserACancelledInviteFailsAndLogOutForgetsHim()
	{
		StartDevice();
		SZ3Facebook.Login("test");
		PlayerLoop.RunFrames(3);
		Assert.True(GRFacebook.loggedIn);
		Assert.Equal("Local", SZ3Facebook.user.firstName);
		Assert.Empty(SZ3Facebook.facebookFriends);

		bool failed = false;
		// The success callback is null. Only the failure flag is watched, and the invite dialog
		// here ends as a failure.
		SZ3Facebook.Invite3FriendsDialogue(null, () => failed = true, "test");
		PlayerLoop.RunFrames(2);
		Assert.True(failed);

		GRFacebook.Logout();
		Assert.False(GRFacebook.loggedIn);
		Assert.Null(SZ3Facebook.user);
	}

	[Fact]
	public void AWatchedVideoPaysAndAnInterstitialPausesTheGameUntilItCloses()
	{
		NewDevice();
		GRAds.Initialize();
		SZ3Ads.Initialize();
		bool watched = false;
		GRAds.ShowVideoAd((success, loaded) => watched = success);
		// NextLevel(true) shows an interstitial at once and stops game time. Two frames later the
		// ad has closed and the time scale is back at 1.
		Assert.True(SZ3Ads.NextLevel(true));
		Assert.Equal(0f, Time.timeScale);
		PlayerLoop.RunFrames(2);
		Assert.True(watched);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AnalyticsEventsReachFlurryWithTheirValues()
	{
		Assert.Contains("gate_unlocked level=4, unlock_type=purchased", Logged(() => SZ3Analytics.GateUnlockedEvent(4, "purchased")));
	}

	[Fact]
	public void LeavingWithNoLivesSchedulesTheLivesFullNotification()
	{
		StartDevice();
		// Lives are used up first, since the lives-full notice is scheduled only when none are
		// left.
		while(!_TEMP_Progress.energy.energyEmpty)
			_TEMP_Progress.energy.Use();
		Assert.Contains("Notification " + SZ3Notifications.livesFullID + " scheduled", Logged(() => PlayerLoop.SendApplicationPause(true)));
	}

	[Fact]
	public void ServerCallsAnswerWithoutACodeOrAVerdict()
	{
		NewDevice();
		GRCognito.Initialize();
		string code = null;
		// The verdict starts as SUCCESS, so UNKNOWN can only come from the server answer.
		GR_IAP_Validation verdict = GR_IAP_Validation.SUCCESS;
		Lambda_DLPromoCodes.Invoke(c => code = c);
		GRInAppPurchaseLambda.Invoke("ValidateReceipt", "order", "receipt", "signature", v => verdict = v);
		PlayerLoop.RunFrames(2);
		Assert.Equal(string.Empty, code);
		Assert.Equal(GR_IAP_Validation.UNKNOWN, verdict);
	}
}
