using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ServicesTests
{
	// A fresh device: its own data folder, the services started in Initializer's order
	static string StartDevice(Action beforeStart = null)
	{
		string dir = Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		PlayerLoop.Reset();
		if(beforeStart != null)
			beforeStart();
		GRCognito.Initialize();
		SZ3Analytics.Initialize();
		SZ3Dynamo.Initialize();
		_TEMP_Progress.Initialize();
		SZ3Friends.Initialize();
		SZ3Facebook.Initialize();
		SZ3IAP.Initialize();
		SZ3Achievements.Initialize();
		return dir;
	}

	[Fact]
	public void ProgressSyncsThroughCognitoAndTheConflictGoesThePlayersWay()
	{
		SZ3ProgressData conflict = null;
		StartDevice(() =>
		{
			// another device got further with less gold
			Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "remote"));
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "remote", SZ3SavedProgressData.fileNameSmall + ".json"),
				"{\"currentLevel\":{\"Value\":\"5\",\"SyncCount\":1},\"gold\":{\"Value\":\"10\",\"SyncCount\":1},\"deviceId\":{\"Value\":\"other\",\"SyncCount\":1}}");
		});
		_TEMP_Progress.progress.onSyncConflict += c => conflict = c;
		PlayerLoop.RunFrames(3);
		Assert.NotNull(conflict);
		Assert.Equal(0, _TEMP_Progress.progress.currentLevel);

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
		File.WriteAllText(Path.Combine(table, "friend.json"), File.ReadAllText(Path.Combine(table, GRFacebook.userId + ".json")).Replace(GRFacebook.userId, "friend"));
		SZ3Facebook.facebookFriends.Add(new SZ3FacebookUser(new Dictionary<string, object> { { "id", "friend" }, { "name", "Friend" } }));
		SZ3Dynamo.RefreshFriendsData();
		PlayerLoop.RunFrames(3);
		Assert.Equal(0.75f, SZ3Dynamo.scores["friend"][level]);
	}

	[Fact]
	public void AGoldPurchaseFailsUnpaidAndAddsTheGoldOnceWhenPaid()
	{
		StartDevice();
		PlayerLoop.RunFrames(2);
		int gold = _TEMP_Progress.progress.gold.amount;
		SZ3IAP.gold[0].Purchase();
		PlayerLoop.RunFrames(2);
		Assert.Equal(gold, _TEMP_Progress.progress.gold.amount);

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
		for(int i = 0; i < 3; i++)
			SZ3Achievements.KillZombie();
		SZ3Achievements.ReportAchievements();
		SZ3Achievements.ReportAchievements();
		Assert.Equal(3, PlayGamesPlatform.Instance.GetAchievement(SZ3Achievements.killedZombiesId).CurrentSteps);
	}
}
