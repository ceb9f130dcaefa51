using UnityEngine;

public class UIPunchCard : UIPopup
{
	public UIPunchCardReward[]						rewards;
	
	public Transform								timeParent;
	public UIDateTime								refreshTime;
	
	public GameObject								claimButton;
	public GameObject								waitText;
	public GameObject								claimingText;
	public GameObject								unavailableText;

	public TweenVisible								backgroundDim;
		
	protected PunchCard								_card;
	protected bool									_rewardAvailable;
	protected bool									_claimAvailable;
	
	protected bool									_claiming;

	/// <summary>
	/// Polls card and ad state each frame and refreshes only when something changed.
	/// </summary>
	private void Update()
	{
		if (_rewardAvailable != _card.rewardAvailable)
		{
			RefreshRewardAvailable();
		}
		
		if (!_rewardAvailable)
		{
			refreshTime.UpdateTime(_card.cooldownTimer);
		}
		
		if (_claimAvailable != (_rewardAvailable
			&& GRAds.videoAvailable && !_claiming))
		{
			RefreshClaimAvailable();
		}
	}
	
	public override void Show(System.Action callback, float additionalDelay)
	{
		base.Show(callback, additionalDelay);
		backgroundDim.Show();
	}
	
	public override void Hide(System.Action callback, float additionalDelay)
	{
		base.Hide(callback, additionalDelay);
		backgroundDim.Hide();
	}
		
	public void Initialize(PunchCard c)
	{
		refreshTime.SetPrefix(Language.Get("REWARD_CLAIM_TIMER") + System.Environment.NewLine);
		
		_card = c;
		Refresh();
		
		RefreshRewardAvailable();
	}
	
	public void CollectReward()
	{
		// Set before the ad starts so the claim button hides and Update keeps it hidden while the
		// video plays.
		_claiming = true;
		
		GRAds.ShowVideoAd(OnCollectReward);
		RefreshClaimAvailable();
	}
	
	public void Refresh()
	{
		for (int i = 0; i < rewards.Length; ++i)
		{
			rewards[i].SetStatus(i, _card.progress);
		}
		
		// The card's progress must be a valid index into rewards.
		timeParent.position = rewards[_card.progress].transform.position;
	}
	
	public void RefreshRewardAvailable()
	{
		_rewardAvailable = _card.rewardAvailable;
		
		if (!_rewardAvailable)
		{
			refreshTime.UpdateTime(_card.cooldownTimer);
		}
		
		RefreshClaimAvailable();
	}
	
	public void RefreshClaimAvailable()
	{
		_claimAvailable = _rewardAvailable && GRAds.videoAvailable && !_claiming;
		
		if (_rewardAvailable)
		{
			refreshTime.SetText(GRAds.videoAvailable ? Language.Get("CLAIM") : string.Empty);
		}
		
		claimButton.SetActive(_claimAvailable);
		waitText.SetActive(GRAds.videoAvailable && ! _claiming && !_rewardAvailable);
		// Shown whenever no video ad is ready, whatever the reward state.
		unavailableText.SetActive( ! GRAds.videoAvailable && ! _claiming);
		claimingText.SetActive(_claiming);
	}
	
	/// <summary>
	/// The reward is claimed and progress saved only on success. The popup closes on success or
	/// when the ad never loaded, and stays open otherwise.
	/// </summary>
	protected void OnCollectReward(bool success, bool loaded)
	{
		_claiming = false;
		
		if (success)
		{
			_card.ClaimCurrentReward();
			
			_TEMP_Progress.Save();
		}
		
		Refresh();
		RefreshRewardAvailable();
		
		if (success || ! loaded)
		{
			Hide();
		}
	}
}
