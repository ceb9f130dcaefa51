// Stands in for Prime31 Etcetera for Android (global EtceteraAndroid; the game calls it without `using Prime31`): alerts, e-mail
// and the review page are written to the log; local notifications are kept in a list.
using System.Collections.Generic;
using UnityEngine;

public class EtceteraAndroid
{
	static readonly Dictionary<int, string> _notifications = new Dictionary<int, string>();

	public static void showAlert(string title, string message, string positiveButton)
	{
		Debug.Log("Alert: " + title + ": " + message + " [" + positiveButton + "]");
	}

	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		Debug.Log("E-mail to " + toAddress + ": " + subject + ": " + text);
	}

	public static void openReviewPageInPlayStore(bool openedFromMarketApp)
	{
		Debug.Log("Play Store review page opened");
	}

	public static void scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode)
	{
		_notifications[requestCode] = title + ": " + subtitle + " in " + secondsFromNow + "s";
		Debug.Log("Notification " + requestCode + " scheduled: " + _notifications[requestCode]);
	}

	public static void cancelNotification(int requestCode)
	{
		if(_notifications.Remove(requestCode))
			Debug.Log("Notification " + requestCode + " cancelled");
	}
}
