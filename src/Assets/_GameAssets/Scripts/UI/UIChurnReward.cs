/*
 * A popup that shows a reward excuse and a coin amount with a dimmed background, and claims the
 * reward when it closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIChurnReward : UIPopup
{
	public Text excuse;
	public Text amount;
	public TweenVisible backgroundDim;

	public override bool visible
	{
		set
		{
			// Assignments that don't change the state return early, so the dim is toggled only on
			// a real change.
			if(_visible == value)
				return;

			backgroundDim.visible = value;

			base.visible = value;
		}
	}

	public void Show(int coins)
	{
		excuse.text = ChurnReward.GetRewardExcuse();
		amount.text = "x" + coins;

		Show();
	}

	public override void Show(Action callback, float additionalDelay)
	{
		backgroundDim.Show();

		base.Show(callback, additionalDelay);
	}

	protected override void ClosePopup(Action callback)
	{
		// The reward is claimed when the popup closes, not when it is shown.
		ChurnReward.ClaimReward();

		backgroundDim.Hide();

		base.ClosePopup(callback);
	}
}
