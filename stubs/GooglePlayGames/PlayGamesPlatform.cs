// Stands in for Google Play Games for Unity (GooglePlayGames, GooglePlayGames.BasicApi): not signed in until the player
// authenticates, then a local player; achievement steps are kept while the program runs, reports succeed and are logged.
// The player stats have no churn probability unless a test has called PlayGamesLocalUser.SetNextChurnProbability.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, IEventsClient
	{
		static PlayGamesPlatform _instance;
		readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();
		readonly Dictionary<string, int> _steps = new Dictionary<string, int>();

		public static PlayGamesPlatform Instance
		{
			get { return _instance ?? (_instance = new PlayGamesPlatform()); }
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return _localUser; } }
		public IEventsClient Events { get { return this; } }

		public Achievement GetAchievement(string achievementId)
		{
			if(!_localUser.authenticated)
				return null;
			int steps;
			_steps.TryGetValue(achievementId, out steps);
			return new Achievement { CurrentSteps = steps };
		}

		public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
		{
			_steps[achievementId] = GetAchievement(achievementId).CurrentSteps + steps;
			Debug.Log("Play Games: achievement " + achievementId + " at " + _steps[achievementId] + " steps");
			if(callback != null)
				callback(true);
		}

		public void IncrementEvent(string eventId, uint stepsToIncrement)
		{
			Debug.Log("Play Games: event " + eventId + " +" + stepsToIncrement);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Play Games: score " + score + " on " + board);
			if(callback != null)
				callback(true);
		}

		/// <summary>
		/// Nothing is shown here; the real call opens the Google Play Games achievements screen.
		/// </summary>
		public void ShowAchievementsUI()
		{
			Debug.Log("Play Games: achievements shown");
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("Play Games: leaderboard shown");
		}
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		static float? _nextChurnProbability;

		public bool authenticated { get; private set; }

		/// Test hook: the next player stats report this churn probability. Nothing in the game calls it.
		public static void SetNextChurnProbability(float probability)
		{
			_nextChurnProbability = probability;
		}

		public void Authenticate(Action<bool> callback)
		{
			// Sign-in succeeds at once here with no sign-in screen; the real one can fail or be
			// cancelled.
			authenticated = true;
			Debug.Log("Play Games: signed in as the local player");
			callback(true);
		}

		public void GetStats(Action<CommonStatusCodes, PlayerStats> callback)
		{
			var stats = new PlayerStats();
			if(authenticated && _nextChurnProbability.HasValue)
			{
				stats.ChurnProbability = _nextChurnProbability.Value;
				stats.hasChurnProbability = true;
				_nextChurnProbability = null;
			}
			callback(authenticated ? CommonStatusCodes.Success : CommonStatusCodes.SignInRequired, stats);
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes { SuccessCached = -1, Success = 0, SignInRequired = 4 }

	public class Achievement
	{
		public bool IsUnlocked { get; internal set; }
		public int CurrentSteps { get; internal set; }
	}

	public class PlayerStats
	{
		internal bool hasChurnProbability;
		public int NumberOfPurchases { get; internal set; }
		public float ChurnProbability { get; internal set; }
		/// <summary>
		/// Always false here; real stats come from Google Play services.
		/// </summary>
		public bool HasNumberOfPurchases() { return false; }
		public bool HasChurnProbability() { return hasChurnProbability; }
	}
}

namespace GooglePlayGames.BasicApi.Events
{
	public interface IEventsClient
	{
		void IncrementEvent(string eventId, uint stepsToIncrement);
	}
}
