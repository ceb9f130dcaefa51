/*
 * Keeps a punch card button's label and highlight in step with the card and with video ad
 * availability by polling each frame. While no reward is ready it shows the card's cooldown timer.
 * Once a reward is ready it shows a claim or none text, depending on whether a video ad is
 * available, and it is highlighted only when both hold. Initialize must run before the first
 * Update, which reads _card.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPunchCardButton : MonoBehaviour
{
	public UIDateTime										refreshTime;
	
	public UIButtonHighlight								highlight;
	
	protected PunchCard										_card;
	/// <summary>
	/// Cached states that Update compares against, so refreshes happen only on a change.
	/// </summary>
	protected bool											_rewardAvailable;
	protected bool											_claimAvailable;
	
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
		
		if (_claimAvailable != _rewardAvailable
			&& GRAds.videoAvailable)
		{
			RefreshClaimAvailable();
		}
	}
		
	public void Initialize(PunchCard c)
	{
		_card = c;
		
		RefreshRewardAvailable();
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
		_claimAvailable = _rewardAvailable && GRAds.videoAvailable;
		
		if (_rewardAvailable)
		{
			refreshTime.SetText(GRAds.videoAvailable ? Language.Get("CLAIM") : Language.Get("NONE"));
		}
		
		highlight.highlighted = _claimAvailable;
	}
}
