using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class SZ3Analytics
{
	public const string flurryApiKey = "YOUR_FLURRY_API_KEY";

	public static void Initialize()
	{
#if UNITY_IOS
		GRFlurryIOS.OnStartSession(flurryApiKey);
#else
		GRFlurryAndroid.OnStartSession(flurryApiKey);
#endif
	}

	public static void ContinueEvent(int level, float completion, bool firstUse, ulong boardLayout)
	{
		LogEvent("continue", "level", level, "completion", completion, "first_use", firstUse, "board_layout", boardLayout);
	}

	public static void RewindEvent(int level, int area, float completion, bool unlockedRewind, int point)
	{
		LogEvent("rewind", "level", level, "area", area, "completion", completion, "unlocked_rewind", unlockedRewind, "point", point);
	}

	public static void FinishLevelEvent(bool firstCompletion, int level, bool finished, float completion, float fooCompletion, float unbiasedCompletion,
		int continues, int rewinds, float seconds, ulong boardLayout, int zombiesKilled, int foo95Attempts, int attempts)
	{
		LogEvent("finish_level", "first_completion", firstCompletion, "level", level, "finished", finished, "completion", completion,
			"foo_completion", fooCompletion, "unbiased_completion", unbiasedCompletion, "continues", continues, "rewinds", rewinds,
			"seconds", seconds, "board_layout", boardLayout, "zombies_killed", zombiesKilled, "foo95_attempts", foo95Attempts, "attempts", attempts);
	}

	public static void FinishSingleLevelEvent(int levelId, bool finished, float fooCompletion, float seconds)
	{
		LogEvent("finish_single_level", "level_id", levelId, "finished", finished, "foo_completion", fooCompletion, "seconds", seconds);
	}

	public static void ZombiesKilledEvent(int zombiesKilled)
	{
		LogEvent("zombies_killed", "count", zombiesKilled);
	}

	public static void GoldSpentEvent(int amount, int goldLeft, int currentLevel, int energy, string source)
	{
		LogEvent("gold_spent", "amount", amount, "gold_left", goldLeft, "current_level", currentLevel, "energy", energy, "source", source);
	}

	public static void RewardClaimedEvent(int progress, int rewardAmount, int balance, int currentLevel, int energy)
	{
		LogEvent("reward_claimed", "progress", progress, "reward_amount", rewardAmount, "balance", balance, "current_level", currentLevel, "energy", energy);
	}

	public static void GateUnlockedEvent(int level, string unlockType)
	{
		LogEvent("gate_unlocked", "level", level, "unlock_type", unlockType);
	}

	public static void PurchaseEvent(int amount, string productId, decimal price, string currencyCode, string receipt, string signature, string transactionId, string path)
	{
		LogEvent("purchase", "amount", amount, "product_id", productId, "price", price, "currency_code", currencyCode,
			"receipt", receipt, "signature", signature, "transaction_id", transactionId, "path", path);
	}

	// Takes name, value pairs
	protected static void LogEvent(string eventName, params object[] parameters)
	{
		var values = new Dictionary<string, string>(parameters.Length / 2);
		for(int i = 0; i < parameters.Length; i += 2)
		{
			values.Add((string)parameters[i], Convert.ToString(parameters[i + 1], CultureInfo.InvariantCulture));
		}

#if UNITY_IOS
		GRFlurryIOS.LogEventWithParameters(eventName, values, false);
#else
		GRFlurryAndroid.LogEventWithParameters(eventName, values, false);
#endif
	}
}
