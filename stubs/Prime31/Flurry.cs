// Stands in for Prime31 Flurry Analytics (Prime31.FlurryAnalytics, FlurryGender): sessions and events are written to the log; the user id and gender are taken and dropped.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	public enum FlurryGender { Unknown, Male, Female }

	public class FlurryAnalytics
	{
		public static void startSession(string apiKey, bool enableCrashReporting)
		{
			Debug.Log("Flurry: session started");
		}

		public static void setUserID(string userId)
		{
		}

		public static void setGender(FlurryGender gender)
		{
		}

		public static void logEvent(string eventName, bool isTimed)
		{
			Debug.Log("Flurry: " + eventName);
		}

		public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
		{
			Debug.Log("Flurry: " + eventName + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
		}
	}
}
