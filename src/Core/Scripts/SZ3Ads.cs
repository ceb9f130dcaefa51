using UnityEngine;
using System;
using Heyzap;
using Prime31;

public class SZ3Ads
{
	protected static bool	_paidUser = false;
	public static event System.Action<bool>		onGameSoundToggled;
	
	public static bool	paidUser {
		get {
			return _paidUser;
		}
		
		// Tags depend on paid status, so ads are fetched again under the new tags.
		set {
			if(_paidUser == value) {
				return;
			}
			
			_paidUser = value;
			
			HZInterstitialAd.Fetch (GetTag ("StartUp"));	
			HZInterstitialAd.Fetch (GetTag ("NextLevel"));	
			HZInterstitialAd.Fetch (GetTag ("RestartLevel"));	
			HZInterstitialAd.Fetch (GetTag ("MainMenu"));			
		}
	}
	

	protected static float _previousVolume;

	static int _playCounter;
	/// <summary>
	/// Without force, an in-game ad is offered on every second call at most.
	/// </summary>
	const int SHOW_ADS_PLAYS = 2;

	public static void Initialize()
	{
		Debug.Log ("Initialize");
		_playCounter = 0;
		HZInterstitialAd.SetDisplayListener(AdListener);

		HZInterstitialAd.Fetch (GetTag("StartUp"));	
		HZInterstitialAd.Fetch (GetTag("NextLevel"));	
		HZInterstitialAd.Fetch (GetTag("RestartLevel"));	
		HZInterstitialAd.Fetch (GetTag("MainMenu"));	


	}

	public static void Startup()
	{
		Debug.Log ("Startup");
		// The very first launch only records the key, so startup ads begin from the second launch.
		if(PlayerPrefs.HasKey("adsfirststart"))
		{
			HZInterstitialAd.ShowWithOptions(new HZShowOptions() { Tag = GetTag("StartUp") });
		}
		else
		{
			PlayerPrefs.SetInt("adsfirststart",1);
		}
	}

	public static bool NextLevel(bool force=false)
	{
		Debug.Log ("Next Level");
		return ShowInGameAd (GetTag ("NextLevel"), force);
	}

	public static bool RestartLevel(bool force=false)
	{
		Debug.Log ("Restart Level");
		return ShowInGameAd (GetTag ("RestartLevel"), force);

	}

	public static bool ReturnToMenu(bool force=false)
	{
		Debug.Log ("Return to Menu");
		return ShowInGameAd (GetTag ("MainMenu"), force);
	}

	static bool ShowInGameAd(string location, bool force)
	{
		// Force sets the counter to the threshold, so an ad shows now if one is available.
		if (force)
			_playCounter = SHOW_ADS_PLAYS;
		else
			_playCounter++;

		if (_playCounter >= SHOW_ADS_PLAYS && HZInterstitialAd.IsAvailable (location)) 
		{
			// The counter resets only when an ad shows. A miss leaves it at or above the
			// threshold, so the next call tries again.
			_playCounter = 0;
			HZInterstitialAd.ShowWithOptions(new HZShowOptions() { Tag = location });
			// Pauses the game. The hide and failed states set the time scale back to 1.
			Time.timeScale = 0;
			return true;
		}
		return false;
	}

	protected static void AdListener(String adState, String adTag)
	{
		if (adState.Equals("show"))
		{
			Time.timeScale = 0;
		}
		if (adState.Equals("hide"))
		{				
			// Notify the user that they can stop pausing their game here.
			// The ad will be dismissed automatically.
			if(!HZInterstitialAd.IsAvailable(adTag))
				HZInterstitialAd.Fetch(adTag); //Get the next resource
			Time.timeScale = 1;
		}
		if (adState.Equals("click"))
		{
			// You can use this state to know when an ad has been clicked.
			// This is useful for keeping track of statistics that are
			// used to measure the effectiveness your campaigns.
		}
		if (adState.Equals("failed"))
		{
			if(!HZInterstitialAd.IsAvailable(adTag))
				HZInterstitialAd.Fetch(adTag); //Get the next resource
			Time.timeScale = 1;
		}
		if (adState.Equals("available"))
		{
			// You can use this state to know when an ad is available, typically for preloading ads.
		}
		if (adState.Equals("Fetch_failed"))
		{
			// You can use this state to know when an ad failed to fetch, and might need to be fetched again.
		}		
		if (adState.Equals("audio_starting"))
		{
			_previousVolume 		= AudioListener.volume;			
			AudioListener.volume 	= 0;
			
			if(onGameSoundToggled != null)
				onGameSoundToggled(false);
		}
		
		if (adState.Equals("audio_finished")) {
			AudioListener.volume 	= _previousVolume;
			
			if(onGameSoundToggled != null)
				onGameSoundToggled(true);
		}
	}
	/// <summary>
	/// Paid users get separate placements, with "_PaidUser" appended to the tag.
	/// </summary>
	protected static string GetTag(string baseTag)
	{		
		if (!_paidUser)
						return baseTag;

				return baseTag + "_PaidUser";

	}
}
