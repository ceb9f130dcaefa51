/*
 * Thin static wrapper over the Prime31 Flurry plugin; sessions use the device's unique identifier
 * as the user ID, and any gender string other than "male" or "female" maps to Unknown.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class GRFlurryAndroid : MonoBehaviour
{
	public static void OnStartSession(string apiKey)
	{
		FlurryAnalytics.startSession(apiKey, true);
		FlurryAnalytics.setUserID(SystemInfo.deviceUniqueIdentifier);
	}
	
	public static void LogEvent(string eventName, bool isTimed)
	{
		FlurryAnalytics.logEvent(eventName, isTimed);
	}
	
	public static void LogEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		FlurryAnalytics.logEvent(eventName, parameters, isTimed);
	}
	
	public static void SetGender(string gender)
	{
		FlurryGender g = FlurryGender.Unknown;
		if(gender == "male")
			g = FlurryGender.Male;
		else if(gender == "female")
			g = FlurryGender.Female;
		FlurryAnalytics.setGender(g);
	}
}
