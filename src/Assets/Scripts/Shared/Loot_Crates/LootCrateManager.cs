/*
 * Hands out loot crates from points earned by level results, keeping points, the cooldown end and
 * the crate expiry in PlayerPrefs. DropCrate adds points, then creates a crate only when crates
 * are enabled, no crate is active, the IAP item is available, points reach 10 and the cooldown has
 * passed. It then resets points and starts the cooldown. Reading currentCrate discards an expired
 * crate. Buying the crate item clears it through CollectCrate.
 */
using UnityEngine;
using System;

public static class LootCrateManager 
{
    /// <summary>
    /// Values are in seconds: a crate lasts one hour and the cooldown is one day.
    /// </summary>
    public const int					lootCrateDuration		= 3600;
    public const int					nextCrateCooldown		= 86400;
    public const int					lootCrateRequiredPoints	= 10;
    public const int					winLevelPoints			= 2;
    public const int					winChallengePoints		= 1;
    public const int					loseLevelPoints			= 2;

    public const string					lootCrateTimeKey		= "lootCrateTime";
    public const string					nextCrateTimeKey		= "nextCrateTime";
    public const string					cratePointsKey			= "cratePoints";

    public static bool					lootCrateEnabled;

    public static int					cratePoints				{	get; private set;		}
    public static DateTime				nextCrateTime			{	get; private set;		}

    private static LootCrate				_currentCrate;
    public static LootCrate				currentCrate
    {
        get
        {
            if (_currentCrate == null)
                return null;

            if (_currentCrate.expired)
                _currentCrate		= null;

            return _currentCrate;
        }
    }

    static LootCrateManager()
    {
        // A missing cooldown time defaults to now, so crates can drop at once. A missing crate
        // time defaults to a day ago, so no crate is restored.
        nextCrateTime				= DateTime.Parse(PlayerPrefs.GetString(nextCrateTimeKey, DateTime.UtcNow.ToString()));
        cratePoints					= PlayerPrefs.GetInt(cratePointsKey, 0);

        DateTime crateTime			= DateTime.Parse(PlayerPrefs.GetString(lootCrateTimeKey, DateTime.UtcNow.AddDays(-1).ToString()));
        if (crateTime > DateTime.UtcNow)
            _currentCrate		= GetCrate(crateTime);


        SZ3IAP.lootCrate.onPurchased += CollectCrate;
    }

    public static LootCrate DropLevelWinCrate()
    {
        return DropCrate(winLevelPoints);
    }

    public static LootCrate DropChallengeWinCrate()
    {
        return DropCrate(winChallengePoints);
    }

    public static LootCrate DropLevelLoseCrate()
    {
        return DropCrate(loseLevelPoints);
    }

    public static LootCrate DropCrate(int points)
    {
        if (!lootCrateEnabled)
            return null;

        // Points are added and saved even when no crate drops. For example, five wins at 2 points
        // each reach the 10 required.
        cratePoints						+= points;
        PlayerPrefs.SetInt(cratePointsKey, cratePoints);

        if (currentCrate != null)
            return null;

        if (!SZ3IAP.lootCrate.available)
            return null;

        if (cratePoints < lootCrateRequiredPoints)
            return null;

        if (DateTime.UtcNow < nextCrateTime)
            return null;
        
        nextCrateTime				= DateTime.UtcNow.AddSeconds(nextCrateCooldown);

        cratePoints					= 0;
        _currentCrate				= GetCrate(DateTime.UtcNow.AddSeconds(lootCrateDuration));

        PlayerPrefs.SetString(nextCrateTimeKey,		nextCrateTime.ToString());
        PlayerPrefs.SetInt(cratePointsKey,			cratePoints);
        PlayerPrefs.SetString(lootCrateTimeKey,		currentCrate.expirationTime.ToString());

        return currentCrate;
    }

    private static void CollectCrate()
    {
        _currentCrate						= null;

        // Stores an expiry one second in the past, so the crate is not restored on the next load.
        DateTime crateTime					= DateTime.UtcNow.AddSeconds(-1);
        PlayerPrefs.SetString(lootCrateTimeKey, crateTime.ToString());
    }

    private static LootCrate GetCrate(DateTime expirationTime)
    {
        return new LootCrate(SZ3IAP.lootCrate, expirationTime);
    }
}
