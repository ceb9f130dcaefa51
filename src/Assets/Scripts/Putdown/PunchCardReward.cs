/*
 * Holds one reward as a Currency and an amount; Claim grants that amount through Currency.Give,
 * then shows a localized alert telling the player the reward was added.
 */
using UnityEngine;

public class PunchCardReward
{
    public Currency rewardCurrency { get; protected set; }
    public int rewardAmount { get; protected set; }

    public PunchCardReward(Currency reward, int amount)
    {
        rewardCurrency = reward;
        rewardAmount = amount;
    }

    public void Claim()
    {
        rewardCurrency.Give(rewardAmount);
        string t = Language.Get("CLAIMED_REWARD");
        string m = Language.Get("GOLD_ADDED");
        string b = Language.Get("CONTINUE");
        EtceteraAndroid.showAlert(t, m, b);
    }
}
