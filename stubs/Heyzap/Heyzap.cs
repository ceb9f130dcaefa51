// Stands in for the Heyzap ads SDK (Heyzap): an ad is always available; showing one writes a log line and the display listener
// hears "show", "audio_starting", then "incentivized_result_complete" (rewarded video), "audio_finished" and "hide", on later frames.
using Amazon.Runtime.Internal;
using UnityEngine;

namespace Heyzap
{
	public delegate void AdDisplayListener(string state, string tag);

	public class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;

		public static void Start(string publisherId, int options)
		{
			Debug.Log("Heyzap: started");
		}

		internal static void Tell(AdDisplayListener listener, string tag, params string[] states)
		{
			foreach(string state in states)
				UnityMainThreadDispatcher.Post(() => { if(listener != null) listener(state, tag); });
		}
	}

	public class HZShowOptions
	{
		public string Tag { get; set; }
	}

	public class HZIncentivizedAd
	{
		static AdDisplayListener _listener;

		public static void SetDisplayListener(AdDisplayListener listener) { _listener = listener; }
		public static bool IsAvailable() { return true; }

		public static void Fetch()
		{
			HeyzapAds.Tell(_listener, "default", "available");
		}

		public static void Show()
		{
			Debug.Log("Heyzap: rewarded video shown");
			HeyzapAds.Tell(_listener, "default", "show", "audio_starting", "incentivized_result_complete", "audio_finished", "hide");
		}
	}

	public class HZInterstitialAd
	{
		static AdDisplayListener _listener;

		public static void SetDisplayListener(AdDisplayListener listener) { _listener = listener; }
		public static bool IsAvailable(string tag) { return true; }

		public static void Fetch(string tag)
		{
			HeyzapAds.Tell(_listener, tag, "available");
		}

		public static void ShowWithOptions(HZShowOptions options)
		{
			Debug.Log("Heyzap: interstitial shown (" + options.Tag + ")");
			HeyzapAds.Tell(_listener, options.Tag, "show", "audio_starting", "audio_finished", "hide");
		}
	}
}
