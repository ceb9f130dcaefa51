/*
 * Offers the same static analytics calls as the Android wrapper, but every body is empty, so each
 * call does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class GRFlurryIOS : MonoBehaviour
{
	public static void OnStartSession(string apiKey)
	{
	}
	
	public static void LogEvent(string eventName, bool isTimed)
	{
	}
	
	public static void LogEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
	}
	
	public static void SetGender(string gender)
	{
	}
}
