/*
 * Wraps the Heyzap rewarded-video ad: Initialize starts the SDK, registers OnAdShown and begins a
 * fetch, and ShowVideoAd stores one callback that OnAdShown later calls with whether the reward
 * was earned and whether the ad ran. OnAdShown also tracks fetchingAd, fetches again after each
 * finished view, and mutes game audio while ad audio plays.
 */
using UnityEngine;
using System;
using Heyzap;
using Prime31;

public class GRAds
{
	public static bool		videoAvailable {
		get {return HZIncentivizedAd.IsAvailable();}
	}
	
	public static bool		fetchingAd { get; protected set; }
	
	public static event		System.Action<bool>		onGameSoundToggled;
		
	/// <summary>
	/// Cleared before it is invoked, so a stored callback runs at most once.
	/// </summary>
	protected static System.Action<bool, bool>		_adShownCallback;
	
	protected static float			_previousVolume;
	
	public static void Initialize()
	{
		HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
		HZIncentivizedAd.SetDisplayListener(OnAdShown);
		
		HZIncentivizedAd.Fetch();		
		fetchingAd = true;
	}
	
	public static void ShowVideoAd(System.Action<bool, bool> callback)
	{
		if(!HZIncentivizedAd.IsAvailable()) {
			// No ad ready: reports (false, false) at once and stores nothing.
			if(callback != null)
				callback(false, false);
			return;
		}
		
		_adShownCallback = callback;
		HZIncentivizedAd.Show();
	}
	
	protected static void OnAdShown(string adState, string adTag)
	{
		if(adState == "failed") {
			var	title	= Language.Get("CLAIM_REWARD");
			var message	= Language.Get("REWARD_ERROR");
			var buttons = Language.Get("OK");
			
			EtceteraAndroid.showAlert(title, message, buttons);
			
			var c = _adShownCallback;
			
			_adShownCallback = null;
			
			if(c != null)
				c(false, false);
			return;
		}
		
		if(adState == "available") {
			fetchingAd = false;
			return;
		}
		
		if(adState == "fetch_failed") {
			fetchingAd = false;
			return;
		}
		
		// A complete view reports (true, true); the incomplete branch below reports (false, true);
		// both start the next fetch.
		if(adState == "incentivized_result_complete") {
			HZIncentivizedAd.Fetch();
			fetchingAd = true;
			
			var c = _adShownCallback;
			
			_adShownCallback = null;
			
			if(c != null)
				c(true, true);
			return;
		}
		
		if(adState == "incentivized_result_incomplete") {
			HZIncentivizedAd.Fetch();
			fetchingAd = true;
			
			var c = _adShownCallback;
			
			_adShownCallback = null;
			
			if(c != null)
				c(false, true);
			return;
		}
		
		if(adState == "audio_starting") {
			// Saved so audio_finished can restore it.
			_previousVolume 		= AudioListener.volume;			
			AudioListener.volume 	= 0;
			
			if(onGameSoundToggled != null)
				onGameSoundToggled(false);
				
			return;
		}
		
		if(adState == "audio_finished") {
			AudioListener.volume 	= _previousVolume;
			
			if(onGameSoundToggled != null)
				onGameSoundToggled(true);
			return;
		}
	}
}
