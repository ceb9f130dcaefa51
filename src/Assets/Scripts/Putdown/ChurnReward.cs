using UnityEngine;

// Gold for a player the play services think is about to stop playing (SZ3Achievements turns it on).
public static class ChurnReward
{
    public const int rewardAmount = 5;

    public static bool rewardEnabled { get; set; }

    // gives the reward once and returns the gold given, 0 when there is none
    public static int GiveReward()
    {
        if (!rewardEnabled)
        {
            return 0;
        }

        rewardEnabled = false;
        _TEMP_Progress.progress.gold.Give(rewardAmount);
        return rewardAmount;
    }

    public static string GetRewardExcuse()
    {
        return Language.Get("CHURN_REWARD_EXCUSE");
    }

    public static void ClaimReward()
    {
        SZ3Achievements.AntiChurnIncentiveGiven();
    }
}
