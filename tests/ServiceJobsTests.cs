// Jobs 27-34 through the host's scenes: Facebook inbox and lives request, friends' score list, achievements and leaderboard,
// ads muting the music, analytics and leaderboard on quitting a level, notifications, the remote level update, remote images.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ServiceJobsTests : IDisposable
{
	/// <summary>
	/// Kept so that Dispose can restore the server address that the Download helper replaces. The
	/// field is static, so one test's address would otherwise reach the next test.
	/// </summary>
	static readonly string _server = LevelServerUpdate.serverURL;
	/// <summary>
	/// Friends as the Facebook graph gives them. The tests read the first name in lists, and the id
	/// in request logs and score files.
	/// </summary>
	static readonly Dictionary<string, object> Ann = new Dictionary<string, object> { { "id", "ann" }, { "name", "Ann Lee" }, { "first_name", "Ann" } };
	static readonly Dictionary<string, object> Bob = new Dictionary<string, object> { { "id", "bob" }, { "name", "Bob Day" }, { "first_name", "Bob" } };
	/// <summary>
	/// Whatever the game writes to the console during a test lands here, for the asserts on log
	/// lines.
	/// </summary>
	readonly StringWriter _log = new StringWriter();
	readonly TextWriter _out = Console.Out;

	/// <summary>
	/// Each test starts with the app ended, Facebook logged out, an empty data folder of its own
	/// and the console captured.
	/// </summary>
	public ServiceJobsTests()
	{
		App.End();
		FB.LogOut();
		string dir = Directory.CreateTempSubdirectory("servjobs").FullName;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		Console.SetOut(_log);
	}

	public void Dispose()
	{
		// The friend and request lists are static and filled by the tests, so they are emptied for
		// the next test.
		App.End();
		FB.friends.Clear();
		FB.requests.Clear();
		LevelServerUpdate.serverURL = _server;
		Console.SetOut(_out);
	}

	// the app starts as a new process: the level updater reads this device's cache
	static void Launch()
	{
		// The flag is static and outlives App.End in the test process, so it is cleared here for
		// the updater to load its cache again.
		typeof(LevelUpdater).GetField("_initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		App.Launch();
	}

	static void Tap(string name)
	{
		// One second of play after the tap lets popups finish opening and callbacks answer before
		// the test looks.
		Program.Run("tap " + name);
		PlayerLoop.RunSeconds(1f);
	}

	static T[] All<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectsOfType<T>();
	}

	static bool Shown(string name)
	{
		return Program.Shown().Any(b => b.name == name);
	}

	// a level update file as the server gives it: file version, level count, then id, version and difficulty per level
	static string UpdateFile(int fileVersion, ushort levelVersion, float difficulty)
	{
		// The file name carries the level version, so two updates written in one test do not
		// overwrite each other.
		string path = Path.Combine(Application.persistentDataPath, "update" + levelVersion + ".bytes");
		using (var w = new BinaryWriter(File.Create(path)))
		{
			w.Write(fileVersion);
			// A level count of 1, then level id 1 as a ushort, which is what GetLevelData(1) reads
			// in the tests.
			w.Write(1);
			w.Write((ushort)1);
			w.Write(levelVersion);
			w.Write(difficulty);
		}
		// A file URI, so the updater fetches it the way it would fetch a server address.
		return new Uri(path).AbsoluteUri;
	}

	// ---- 27: Facebook ----

	static Dictionary<string, object> Request(string id)
	{
		return new Dictionary<string, object> { { "id", id }, { "from", Ann }, { "message", "Have a life!" } };
	}

	[Fact]
	public void LoggingInFromTheInboxListsAFriendsLifeAcceptGivesItAndLogOutEmptiesTheInbox()
	{
		FB.requests.Add(Request("r1"));
		Launch();
		// Use takes one life from 5. Accept's life then shows as the climb from 4 back to 5.
		_TEMP_Progress.energy.Use();
		Tap("messagesButton");
		Tap("messagesLogin");
		UIRequestListElement request = All<UIRequestListElement>().Single();
		Assert.Equal("Ann", request.sender.userName.text);
		Assert.Equal("Have a life!", request.message.text);

		Tap("Accept");
		Assert.Equal(5, _TEMP_Progress.energy.energy);
		Assert.Empty(FB.requests);
		Assert.Empty(All<UIRequestListElement>());
		Assert.True(Shown("noMessages"));

		Tap("facebookLogout");
		Assert.True(Shown("messagesLogin"));
		Assert.DoesNotContain("Exception", _log.ToString()); // the highlighted inbox button
	}

	[Fact]
	public void ADeletedRequestGivesNoLife()
	{
		FB.requests.Add(Request("r1"));
		Launch();
		_TEMP_Progress.energy.Use();
		Tap("messagesButton");
		Tap("messagesLogin");
		// Delete removes the request without giving its life, so 4 remains from the one Use.
		Tap("Delete");
		Assert.Equal(4, _TEMP_Progress.energy.energy);
		Assert.Empty(FB.requests);
	}

	[Fact]
	public void AnAcceptedRequestWhoseDeletionDidNotReachFacebookIsNotRedeemedAgain()
	{
		FB.requests.Add(Request("r1"));
		Launch();
		_TEMP_Progress.energy.Use();
		_TEMP_Progress.energy.Use();
		// Two uses leave 3 lives. Accepting r1 gives one back, making 4, and r1 arriving a second
		// time must leave the list empty and the lives at 4.
		SZ3Facebook.Login("test");
		PlayerLoop.RunFrames(3);
		SZ3Facebook.AcceptAllRequests();
		FB.requests.Add(Request("r1"));
		SZ3Facebook.RefreshUserRequests();
		PlayerLoop.RunFrames(2);
		Assert.Empty(SZ3Facebook.facebookRequests);
		Assert.Equal(4, _TEMP_Progress.energy.energy);
	}

	[Fact]
	public void AskingForLivesLogsInAndAsksOnlyTheFriendsLeftTicked()
	{
		FB.friends.Add(Ann);
		FB.friends.Add(Bob);
		Launch();
		_TEMP_Progress.energy.Use();
		UIPersistentElements.instance.energyPopup.Show("top_bar");
		PlayerLoop.RunSeconds(1f);
		Tap("RequestLives");
		UIRequestLives picker = UIPersistentElements.instance.energyPopup.requestLives;
		Assert.True(picker.visible);
		UIFriendSelectorListElement[] friends = All<UIFriendSelectorListElement>();
		Assert.Equal(new[] { "Ann", "Bob" }, friends.Select(f => f.user.userName.text).OrderBy(n => n));

		// Unticking Bob leaves only Ann. The dialog answers as cancelled, its log names ann alone,
		// and the picker closes anyway.
		EventSystem.Tap(friends.First(f => f.user.userName.text == "Bob").selectedToggle.gameObject);
		Tap("SendLives");
		Assert.Contains("\"Send me a life\" to ann cancelled", _log.ToString());
		Assert.False(picker.visible);
	}

	// ---- 28: friends' scores ----

	[Fact]
	public void AFriendsScoresSavedByLevelIdInDynamoAreListedInTheLevelInfo()
	{
		FB.friends.Add(Ann);
		string table = Path.Combine(Application.persistentDataPath, "remote", "dynamodb", "SZ3Friends");
		Directory.CreateDirectory(table);
		// Level 1 with a score of 0.5, which the level info shows as 500.
		File.WriteAllText(Path.Combine(table, "ann.json"), "{\"id\":\"ann\",\"levelScores\":\"1:0.5\"}");
		Launch();
		Tap("facebookLogin");
		// the start's and the sign-in's credentials both answer after the friends came: two loads of their scores at once
		GRCognito.RefreshCredentials();
		GRCognito.RefreshCredentials();
		Tap("1");
		UIScoreListElement row = All<UIScoreListElement>().Single();
		Assert.Equal("1. Ann", row.userName.text);
		Assert.Equal("500", row.score.text);
		Assert.DoesNotContain("Exception", _log.ToString());
	}

	// ---- 29 and 31: achievements, leaderboard, analytics ----

	[Fact]
	public void TheAchievementsButtonShowsTheAchievementsAndTheLeaderboardButtonTheStars()
	{
		Launch();
		Tap("achievementsButton");
		Tap("leaderboardButton");
		Assert.Contains("Play Games: achievements shown", _log.ToString());
		Assert.Contains("Play Games: leaderboard shown", _log.ToString());
	}

	[Fact]
	public void QuittingALevelSendsItsFinishToFlurryAndTheStarsToTheLeaderboard()
	{
		Launch();
		// Signs in to the achievements service first, so the star count can be sent to the
		// leaderboard.
		SZ3Achievements.PromptAuthentication();
		Tap("playButton");
		PlayerLoop.RunSeconds(2f);
		_TEMP_Hud hud = All<_TEMP_Hud>().Single();
		hud.ShowMenu();
		// The level is quit through the menu's confirmation rather than won, hence finished=False
		// and a score of 0 stars.
		hud.quitLevel.Accept();
		PlayerLoop.RunSeconds(3f);
		Assert.Contains("Flurry: finish_level first_completion=False, level=1, finished=False", _log.ToString());
		Assert.Contains("Play Games: score 0 on " + SZ3Achievements.starsLeaderboardId, _log.ToString());
	}

	// ---- 30: ads ----

	[Fact]
	public void AVideoAdMutesTheMenuMusicUntilItEnds()
	{
		Launch();
		AudioSource music = All<Menu>().Single().music;
		float volume = AudioListener.volume;
		bool mutedWhileShown = false;
		// The callback records the mute state at the moment the ad reports, so the test can
		// compare it with the state once the ad is over.
		GRAds.ShowVideoAd((watched, loaded) => mutedWhileShown = watched && music.mute && AudioListener.volume == 0f);
		PlayerLoop.RunFrames(2);
		Assert.True(mutedWhileShown);
		Assert.False(music.mute);
		Assert.Equal(volume, AudioListener.volume);
	}

	// ---- 32: notifications ----

	[Fact]
	public void LeavingSchedulesTheComeBackNotificationAndComingBackCancelsIt()
	{
		Launch();
		// Pausing stands for leaving the app, and resuming for coming back.
		PlayerLoop.SendApplicationPause(true);
		Assert.Contains("Notification " + SZ3Notifications.comeBackID + " scheduled", _log.ToString());
		PlayerLoop.SendApplicationPause(false);
		Assert.Contains("Notification " + SZ3Notifications.comeBackID + " cancelled", _log.ToString());
	}

	[Fact]
	public void WithTheLivesFullNoticeTurnedOffLeavingWithoutLivesSchedulesNoLivesNotification()
	{
		Launch();
		while(!_TEMP_Progress.energy.energyEmpty)
			_TEMP_Progress.energy.Use();
		UIPersistentElements.instance.energyPopup.Show("top_bar");
		// This toggle in the lives popup turns the lives-full notice off.
		Tap("notifyFull");
		PlayerLoop.SendApplicationPause(true);
		Assert.DoesNotContain("Notification " + SZ3Notifications.livesFullID + " scheduled", _log.ToString());
	}

	// ---- 33: remote level update ----

	// the updater's download, as a caller without a success callback makes it (the menu gives one and is answered at once)
	static bool Download(string url)
	{
		LevelServerUpdate.serverURL = url;
		bool failed = false;
		// The success callback is null, as from a caller without one. Only the failure callback
		// marks the outcome, after half a second of play.
		LevelUpdater.UpdateLevelData(null, () => failed = true);
		PlayerLoop.RunSeconds(0.5f);
		return !failed;
	}

	[Fact]
	public void TheTestUpdateIsDownloadedCachedAndSetsTheLevelsDifficultyAtTheNextStart()
	{
		Launch();
		byte[] update = null;
		// The bundled test update's bytes, used to compare against what the download caches.
		LevelTestUpdate.LoadFile(b => update = b, null);
		PlayerLoop.RunSeconds(1.5f);
		Assert.True(Download(new Uri(Path.Combine(AppContext.BaseDirectory, "Resources", LevelTestUpdate.testFilePath + ".bytes")).AbsoluteUri));
		// one level's update is cached as it came
		Assert.Equal(update, File.ReadAllBytes(Path.Combine(Application.persistentDataPath, LevelUpdater.cachedDataPath)));
		// Ending and launching again makes the next start read the cached update from this data
		// folder.
		App.End();
		Launch();
		Tap("playButton");
		Tap("1");
		Tap("Play");
		PlayerLoop.RunSeconds(2f);
		// The level played takes the difficulty from the cached update, which is 2 in the bundled
		// file.
		Assert.Equal(2f, All<LevelManager>().Single().difficultyModifier);
	}

	[Fact]
	public void AnOlderDownloadLeavesTheNewerUpdate()
	{
		Launch();
		Assert.True(Download(UpdateFile(LevelUpdater.fileVersion, 3, 2.5f)));
		// Version 3 with 2.5 is kept. Version 2 with 0.5 is older and leaves 2.5 in place.
		Assert.True(Download(UpdateFile(LevelUpdater.fileVersion, 2, 0.5f)));
		Assert.Equal(2.5f, LevelUpdater.GetLevelData(1).difficultyModifier);
	}

	[Fact]
	public void AMissingUpdateOrOneOfAnotherVersionFailsAndLeavesNoData()
	{
		Launch();
		Assert.False(Download(new Uri(Path.Combine(Application.persistentDataPath, "none.bytes")).AbsoluteUri));
		// The file version is one above what the updater reads, so the update is refused like the
		// missing file.
		Assert.False(Download(UpdateFile(LevelUpdater.fileVersion + 1, 2, 2.5f)));
		Assert.Null(LevelUpdater.GetLevelData(1));
		Assert.True(Shown("playButton"));
	}

	// ---- 34: remote images ----

	[Fact]
	public void RemoteImagesStopAtFiftyAndAReleasedOnesPlaceIsReusedWithoutItsTexture()
	{
		// Any readable file can serve as the image source; here it is the test assembly itself.
		string url = new Uri(typeof(ServiceJobsTests).Assembly.Location).AbsoluteUri;
		var images = new RemoteImageManager();
		for(int i = 0; i < 50; i++)
			images.AddImage("user" + i, url, 8, 8);
		// Fifty places are full, so a fifty-first user gets null.
		Assert.Null(images.AddImage("user50", url, 8, 8));
		// Asking for user3 again returns its existing sprite, which is kept to be checked after
		// its release.
		Sprite released = images.AddImage("user3", url, 8, 8);
		images.RemoveImage("user3");
		// Removing user3 frees one place, and user50 now takes it.
		Assert.NotNull(images.AddImage("user50", url, 8, 8));
		PlayerLoop.RunFrames(1);
		Assert.True(released == null && released.texture == null); // the released image's texture goes with its place
		// The places are full again, so user3 cannot come back.
		Assert.Null(images.AddImage("user3", url, 8, 8));
	}
}
