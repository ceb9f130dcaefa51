/*
 * An energy popup offering a refill, a Facebook life request, and a toggle for the lives-full
 * notification. A refill is free until usedRefill is set; after that it costs gold, and the IAP
 * menu opens when the purchase fails. The buy and request buttons hide while energy is full. The
 * background dim is optional per show and resets to on after each hide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIEnergyPopup : UIPopup
{
	public UIEnergyDisplay energyDisplay;
	public UIRequestLives requestLives;
	public Text cost;
	public GameObject image;
	public GameObject purchaseButton;
	public GameObject requestButton;
	public TweenVisible backgroundDim;
	public Toggle notifyFull;

	protected bool _dimBackground;
	protected string _path;

	protected override void Start()
	{
		base.Start();

		energyDisplay.Initialize(_TEMP_Progress.energy);
		// Dims by default; Show(bool, string) can turn the dim off for one showing.
		_dimBackground = true;

		SZ3Facebook.onFriendsRefreshed += OnFacebookFriendsRefreshed;
	}

	private void OnDestroy()
	{
		SZ3Facebook.onFriendsRefreshed -= OnFacebookFriendsRefreshed;
	}

	private void Update()
	{
		bool energyNotFull = !_TEMP_Progress.energy.energyFull;

		// Comparing first means SetActive is called only when the state changes.
		if(energyNotFull != purchaseButton.activeSelf)
			purchaseButton.SetActive(energyNotFull);
		
		if(energyNotFull != requestButton.activeSelf)
			requestButton.SetActive(energyNotFull);
	}

	public void Show(string path)
	{
		_path = path;
		notifyFull.isOn = SZ3Notifications.sendLivesNotification;
		
		Show(null, null);
	}

	public void Show(bool dimBg, string path)
	{
		_path = path;
		_dimBackground = dimBg;
		notifyFull.isOn = SZ3Notifications.sendLivesNotification;
		
		Show(null, null);
	}

	public override void Show(Action callback, float additionalDelay)
	{
		bool usedRefill = _TEMP_Progress.progress.usedRefill;
		// usedRefill false means the next refill is free.
		cost.text = usedRefill ? _TEMP_Progress.energy.refillCost.ToString() : Language.Get("FREE");
		notifyFull.isOn = SZ3Notifications.sendLivesNotification;


		if (_dimBackground)
			backgroundDim.Show();

		base.Show(callback, additionalDelay);
	}

	public override void Hide(Action callback, float additionalDelay)
	{
		if (_dimBackground)
			backgroundDim.Hide();
		
		// Resets the flag so the next plain Show dims again.
		_dimBackground = true;
		
		base.Hide(callback, additionalDelay);
	}

	public void Purchase()
	{
		// Captured before the purchase so analytics records the energy the player had.
		int prevEnergy = _TEMP_Progress.energy.energy;
		
		if (_TEMP_Progress.progress.usedRefill)
		{
			if (!_TEMP_Progress.energy.Purchase())
			{
				UIPersistentElements.instance.iapMenu.Show(_TEMP_Progress.energy.refillCost, null, false, _path + "_energy");
				return;
			}
			
			SZ3Analytics.GoldSpentEvent(_TEMP_Progress.energy.refillCost, _TEMP_Progress.progress.gold.amount, _TEMP_Progress.progress.currentLevel, prevEnergy, _path + "_energy");
		}
		else
		{
			_TEMP_Progress.energy.Cheat();
		}

		// Called on both the free and the paid path.
		_TEMP_Progress.progress.UseRefill();

		Close();
	}
	
	public void RequestLives()
	{
		if (!GRFacebook.loggedIn)
		{
			// Without a login, only a login tagged with the path starts. The request list can open
			// later through OnFacebookFriendsRefreshed while the popup is visible.
			SZ3Facebook.Login(_path + "_request_lives");
			return;
		}

		requestLives.Show();
	}

	public void OnNotifyFullClicked()
	{
		SZ3Notifications.sendLivesNotification = notifyFull.isOn;
	}
	
	protected void OnFacebookFriendsRefreshed()
	{
		if(!visible)
			return;

		requestLives.Show();
	}
}
