using System;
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
}
