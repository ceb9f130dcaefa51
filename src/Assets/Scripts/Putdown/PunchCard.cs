using UnityEngine;
using System;

public class PunchCard
{
    public const string progressKey = "_progress";
    public const string cooldownKey = "_cooldown";

    public PunchCard(PunchCardReward[] rewards, int cooldown, ObfuscatedFile file, string name)
    {
        _rewards = rewards;
        _cooldownTime = cooldown;
        _file = file;
        _name = name;

        progress = _file.GetInt(string.Concat(_name, progressKey), 0);
        // With no saved time, the target is set _cooldownTime seconds from now, so the first
        // reward waits one full cooldown.
        cooldownTarget = _file.GetDateTime(string.Concat(_name, cooldownKey), DateTime.UtcNow.AddSeconds(_cooldownTime));
    }

    public int progress { get; protected set; }
    public DateTime cooldownTarget { get; protected set; }
    public TimeSpan cooldownTimer { get { return cooldownTarget - DateTime.UtcNow; } }
    /// <summary>
    /// The reward becomes claimable once the target time has passed, which is also when
    /// cooldownTimer turns negative.
    /// </summary>
    public bool rewardAvailable { get { return cooldownTarget < DateTime.UtcNow; } }
    public PunchCardReward currentReward
    {
        get
        {
            if (progress < 0 || progress >= _rewards.Length)
            {
                return null;
            }
            return _rewards[progress];
        }
    }

    public void ClaimCurrentReward()
    {
        if (!rewardAvailable)
        {
            return;
        }

        currentReward.Claim();
        // Analytics is sent before progress advances, so it reports the index of the reward just
        // claimed.
        SZ3Analytics.RewardClaimedEvent(progress, currentReward.rewardAmount, currentReward.rewardCurrency.amount, _TEMP_Progress.progress.currentLevel, _TEMP_Progress.energy.energy);
        progress++;
        // Rewards cycle: with 5 rewards, claiming at progress 4 moves it to 5, which wraps back to
        // 0.
        if (progress >= _rewards.Length)
        {
            progress = 0;
        }
        cooldownTarget = DateTime.UtcNow.AddSeconds(_cooldownTime);
        Save();
    }

    public void Save()
    {
        // Stores both values under the same name-prefixed keys the constructor reads.
        _file.SetInt(string.Concat(_name, progressKey), progress);
        _file.SetDateTime(string.Concat(_name, cooldownKey), cooldownTarget);
    }

    protected PunchCardReward[] _rewards;
    protected int _cooldownTime;
    protected ObfuscatedFile _file;
    protected string _name;
}
