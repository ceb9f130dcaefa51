/*
 * Schedules Android local notifications when the game exits and cancels them when it resumes. On
 * exit it sets a come-back reminder and, if the player has no lives left and allows it, a
 * lives-full alert. A PlayerPrefs flag stores that choice, defaulting to on.
 */
using UnityEngine;

public class SZ3Notifications : MonoBehaviour
{
    public const string sendLivesNotificationId = "sendLivesNotification";
    public const string askedForNotificationId = "askedForNotifications";
    public const int comeBackID = 1000;
    public const int livesFullID = 2000;

    public static bool sendLivesNotification
    {
        get
        {
            return PlayerPrefs.GetInt(sendLivesNotificationId, 1) == 1;
        }

        set
        {
            PlayerPrefs.SetInt(sendLivesNotificationId, value?1:0);
        }
    }

    public static void AskForNotifications()
    {

    }

    public static void OnResume()
    {
        EtceteraAndroid.cancelNotification(comeBackID);
        EtceteraAndroid.cancelNotification(livesFullID);
    }

    public static void OnExit()
    {
        // Both IDs are cancelled first, so rescheduling replaces earlier notifications instead of
        // adding to them.
        EtceteraAndroid.cancelNotification(comeBackID);
        EtceteraAndroid.cancelNotification(livesFullID);

        // The come-back reminder fires 3 days, or 259,200 seconds, after exit.
        EtceteraAndroid.scheduleNotification(3 * 24 * 60 * 60, Language.Get("COME_BACK_TITLE"), Language.Get("COME_BACK_TEXT"), Language.Get("COME_BACK_TICKER"), string.Empty, comeBackID);

        if (sendLivesNotification && _TEMP_Progress.energy.energy <= 0)
        {
            // Time until lives are full is the time left on the current recharge plus one full
            // rate for each remaining life; for example, max 5, rate 1800 and timer 600 give 4 ×
            // 1800 + 600 = 7800 seconds.
            int s = (_TEMP_Progress.energy.maxEnergy - 1) * _TEMP_Progress.energy.rechargeRate + (int)_TEMP_Progress.energy.rechargeTimer.TotalSeconds;
            EtceteraAndroid.scheduleNotification(s, Language.Get("LIVES_FULL_TITLE"), Language.Get("LIVES_FULL_TEXT"), Language.Get("LIVES_FULL_TICKER"), string.Empty, livesFullID);
        }
    }
}
