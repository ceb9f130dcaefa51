using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class SZ3Achievements
{
    public const string fileName = "JurassicWorld";
    public const string numberOfPurchasesKey = "ChurnProbability";
    public const string authenticateKey = "ShouldAuthenticate";
    public const string promptKey = "ShouldPromptAuthenticate";
    public const string killedZombiesKey = "killedZombies";
    public const string smashedZombiesKey = "smashedZombies";
    public const string burnedZombiesKey = "burnedZombies";
    public const string explodedZombiesKey = "explodedZombies";
    public const string headshottedZombiesKey = "headshottedZombiesKey";
    public const int killedFirstZombiesRequirement = 50;
    public const int killedZombiesRequirement = 10000;
    public const int smashedZombiesRequirement = 1000;
    public const int burnedZombiesRequirement = 1000;
    public const int explodedZombiesRequirement = 1000;
    public const int headshottedZombiesRequirement = 500;
    public const string killedFirstZombiesId = "ACHIEVEMENT_ID_KILLED_FIRST_ZOMBIES";
    public const string killedZombiesId = "ACHIEVEMENT_ID_KILLED_ZOMBIES";
    public const string smashedZombiesId = "ACHIEVEMENT_ID_SMASHED_ZOMBIES";
    public const string burnedZombiesId = "ACHIEVEMENT_ID_BURNED_ZOMBIES";
    public const string explodedZombiesId = "ACHIEVEMENT_ID_EXPLODED_ZOMBIES";
    public const string headshottedZombiesId = "ACHIEVEMENT_ID_HEADSHOTTED_ZOMBIES";
    public const string starsLeaderboardId = "LEADERBOARD_ID_STARS";

    public static bool finishedInitialization { get; protected set; }

    public static int killedZombies { get { return _killedZombies; } }
    public static int smashedZombies { get { return _smashedZombies; } }
    public static int burnedZombies { get { return _burnedZombies; } }
    public static int explodedZombies { get { return _explodedZombies; } }
    public static int headshottedZombies { get { return _headshottedZombies; } }
    /// <summary>
    /// Ratios are not clamped: 75 kills give 1.5 toward the 50-kill target.
    /// </summary>
    public static float killedFirstZombiesPercentage { get { return (float)_killedZombies / (float)killedFirstZombiesRequirement; } }
    public static float killedZombiesPercentage { get { return (float)_killedZombies / (float)killedZombiesRequirement; } }
    public static float smashedZombiesPercentage { get { return (float)_smashedZombies / (float)smashedZombiesRequirement; } }
    public static float burnedZombiesPercentage { get { return (float)_burnedZombies / (float)burnedZombiesRequirement; } }
    public static float explodedZombiesPercentage { get { return (float)_explodedZombies / (float)explodedZombiesRequirement; } }
    public static float headshottedZombiesPercentage { get { return (float)_headshottedZombies / (float)headshottedZombiesRequirement; } }

    public static void Initialize()
    {
        // Must run before any save or stats fetch, since _saveFile is created only here.
        _saveFile = new ObfuscatedFile(fileName);

        _killedZombies = _saveFile.GetInt(killedZombiesKey, 0);
        _smashedZombies = _saveFile.GetInt(smashedZombiesKey, 0);
        _burnedZombies = _saveFile.GetInt(burnedZombiesKey, 0);
        _explodedZombies = _saveFile.GetInt(explodedZombiesKey, 0);
        _headshottedZombies = _saveFile.GetInt(headshottedZombiesKey, 0);
        // Paid status starts from the purchase count saved by an earlier stats fetch, before any
        // sign-in happens.
        SZ3Ads.paidUser = _saveFile.GetInt(numberOfPurchasesKey, 0) > 0;

        PlayGamesPlatform.Activate();
        // Silent sign-in happens only when an earlier successful sign-in stored 1 under
        // authenticateKey.
        bool autologin = PlayerPrefs.GetInt(authenticateKey, 0) == 1;
        if (autologin)
        {
            Social.localUser.Authenticate(
                (bool success) =>
                {
                    // On success, finishedInitialization waits for GetStats to finish; on failure
                    // it is set at once.
                    if (success)
                    {
                        GetStats();
                    }
                    else
                    {
                        finishedInitialization = true;
                    }

                    if (PlayerPrefs.HasKey(authenticateKey))
                    {
                        return;
                    }

                    if (success)
                    {
                        OnFirstLogin();
                        PlayerPrefs.SetInt(authenticateKey, 1);
                    }
                    else
                    {
                        PlayerPrefs.SetInt(authenticateKey, 0);
                    }
                });
        }
        else
        {
            // With no remembered sign-in, initialization finishes without contacting the service.
            finishedInitialization = true;
        }
    }

    public static void PromptAuthentication()
    {
        if (Social.localUser.authenticated)
        {
            return;
        }

        // The prompt is offered once: the flag defaults to 1 and is cleared before asking, so a
        // declined or failed attempt is not repeated.
        if (PlayerPrefs.GetInt(promptKey, 1) == 0)
        {
            return;
        }
        PlayerPrefs.SetInt(promptKey, 0);

        Social.localUser.Authenticate(
            (bool success) =>
            {
                if (!success)
                {
                    return;
                }

                // Gold already held counts as a gold source only when the remembered-sign-in key
                // has never been written.
                if (!PlayerPrefs.HasKey(authenticateKey))
                {
                    OnFirstLogin();
                }

                GetStats();

                PlayerPrefs.SetInt(authenticateKey, 1);
            });
    }

    public static void KillZombie()
    {
        // Counters change only in memory; Save or ReportAchievements writes them to the file.
        _killedZombies++;
    }

    public static void SmashZombie()
    {
        _smashedZombies++;
    }

    public static void BurnZombie()
    {
        _burnedZombies++;
    }

    public static void ExplodeZombie()
    {
        _explodedZombies++;
    }

    public static void HeadshotZombie()
    {
        _headshottedZombies++;
    }

    public static void Save()
    {
        _saveFile.SetInt(killedZombiesKey, _killedZombies);
        _saveFile.SetInt(smashedZombiesKey, _smashedZombies);
        _saveFile.SetInt(burnedZombiesKey, _burnedZombies);
        _saveFile.SetInt(explodedZombiesKey, _explodedZombies);
        _saveFile.SetInt(headshottedZombiesKey, _headshottedZombies);

        _saveFile.Save();
    }

    public static void ReportAchievements()
    {
        int numberOfStars = _TEMP_Progress.levelsDirectory.stars;

        // Without a signed-in user, only the local save happens.
        if (Social.localUser.authenticated)
        {
            // Achievements the service does not return, and ones already unlocked, are skipped.
            Achievement kzf = PlayGamesPlatform.Instance.GetAchievement(killedFirstZombiesId);
            if (kzf != null)
            {
                if (!kzf.IsUnlocked)
                {
                    // Increments by the gap between the local counter and the steps already
                    // recorded, never by a negative amount; 30 local kills against 25 recorded
                    // steps adds 5.
                    PlayGamesPlatform.Instance.IncrementAchievement(killedFirstZombiesId, Mathf.Max(_killedZombies - kzf.CurrentSteps, 0), null);
                }
            }

            Achievement kz = PlayGamesPlatform.Instance.GetAchievement(killedZombiesId);
            if (kz != null)
            {
                if (!kz.IsUnlocked)
                {
                    PlayGamesPlatform.Instance.IncrementAchievement(killedZombiesId, Mathf.Max(_killedZombies - kz.CurrentSteps, 0), null);
                }
            }

            Achievement sz = PlayGamesPlatform.Instance.GetAchievement(smashedZombiesId);
            if (sz != null)
            {
                if (!sz.IsUnlocked)
                {
                    PlayGamesPlatform.Instance.IncrementAchievement(smashedZombiesId, Mathf.Max(_smashedZombies - sz.CurrentSteps, 0), null);
                }
            }

            Achievement bz = PlayGamesPlatform.Instance.GetAchievement(burnedZombiesId);
            if (bz != null)
            {
                if (!bz.IsUnlocked)
                {
                    PlayGamesPlatform.Instance.IncrementAchievement(burnedZombiesId, Mathf.Max(_burnedZombies - bz.CurrentSteps, 0), null);
                }
            }

            Achievement ez = PlayGamesPlatform.Instance.GetAchievement(explodedZombiesId);
            if (ez != null)
            {
                if (!ez.IsUnlocked)
                {
                    PlayGamesPlatform.Instance.IncrementAchievement(explodedZombiesId, Mathf.Max(_explodedZombies - ez.CurrentSteps, 0), null);
                }
            }

            Achievement hz = PlayGamesPlatform.Instance.GetAchievement(headshottedZombiesId);
            if (hz != null)
            {
                if (!hz.IsUnlocked)
                {
                    PlayGamesPlatform.Instance.IncrementAchievement(headshottedZombiesId, Mathf.Max(_headshottedZombies - hz.CurrentSteps, 0), null);
                }
            }

            // Posts the star total from the levels directory to the leaderboard.
            Social.ReportScore(numberOfStars, starsLeaderboardId, null);
        }

        // Counters are saved whether or not the user is signed in.
        Save();
    }

    public static void ShowAchievements()
    {
        if (!Social.localUser.authenticated)
        {
            // Signs in first if needed and opens the UI only on success, with the same
            // first-login, stats and PlayerPrefs handling as PromptAuthentication.
            Social.localUser.Authenticate(
                (bool success) =>
                {
                    if (!success)
                    {
                        return;
                    }

                    if (!PlayerPrefs.HasKey(authenticateKey))
                    {
                        OnFirstLogin();
                    }

                    GetStats();
                    
                    PlayerPrefs.SetInt(authenticateKey, 1);
                    Social.ShowAchievementsUI();
                });
        }
        else
        {
            Social.ShowAchievementsUI();
        }
    }

    public static void ShowStars()
    {
        if (!Social.localUser.authenticated)
        {
            // Follows the same flow as ShowAchievements, ending with the leaderboard UI.
            Social.localUser.Authenticate(
                (bool success) =>
                {
                    if (!success)
                    {
                        return;
                    }

                    if (!PlayerPrefs.HasKey(authenticateKey))
                    {
                        OnFirstLogin();
                    }

                    GetStats();

                    PlayerPrefs.SetInt(authenticateKey, 1);
                    Social.ShowLeaderboardUI();
                });
        }
        else
        {
            Social.ShowLeaderboardUI();
        }
    }

    public static void GoldSource(uint amount)
    {
        // Amounts go to Play Games events through IncrementEvent, which drops them while signed
        // out.
        IncrementEvent("EVENT_ID_GOLD_SOURCE", amount);
    }

    public static void GoldSink(uint amount)
    {
        IncrementEvent("EVENT_ID_GOLD_SINK", amount);
    }

    public static void ContinueUsed()
    {
        IncrementEvent("EVENT_ID_CONTINUE_USED", 1);
    }

    public static void AntiChurnIncentiveGiven()
    {
        IncrementEvent("EVENT_ID_ANTI_CHURN_INCENTIVE", 1);
    }

    protected static ObfuscatedFile _saveFile;
    protected static int _killedZombies;
    protected static int _smashedZombies;
    protected static int _burnedZombies;
    protected static int _explodedZombies;
    protected static int _headshottedZombies;

    protected static void IncrementEvent(string id, uint amount)
    {
        // Events raised while signed out are dropped, not queued.
        if (!Social.localUser.authenticated)
        {
            return;
        }

        PlayGamesPlatform.Instance.Events.IncrementEvent(id, amount);
    }

    /// <summary>
    /// Casts Social.localUser to the Play Games user, which PlayGamesPlatform.Activate in
    /// Initialize sets up.
    /// </summary>
    protected static void GetStats()
    {
        ((PlayGamesLocalUser)Social.localUser).GetStats(
            (CommonStatusCodes rc, PlayerStats stats) =>
            {
                // Any status at or below Success counts as success. A purchase count above zero
                // marks a paid user and is saved, and a churn probability above 0.8 enables the
                // churn reward.
                if (rc <= CommonStatusCodes.Success)
                {
                    if (stats.HasNumberOfPurchases())
                    {
                        _saveFile.SetInt(numberOfPurchasesKey, stats.NumberOfPurchases);
                        _saveFile.Save();

                        SZ3Ads.paidUser = stats.NumberOfPurchases > 0;
                    }

                    if (stats.HasChurnProbability())
                    {
                        ChurnReward.rewardEnabled = stats.ChurnProbability > 0.8f;
                    }
                }

                // Runs for any status, so initialization finishes even when the stats request
                // fails.
                finishedInitialization = true;
            });
    }
    
    protected static void OnFirstLogin()
    {
        // Reports the player's whole current gold balance as a single gold-source event.
        GoldSource((uint)_TEMP_Progress.progress.gold.amount);
    }
}
