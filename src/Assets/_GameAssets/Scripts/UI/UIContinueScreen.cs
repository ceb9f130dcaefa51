/*
 * A continue offer. When continues are unlocked, it charges an incremental gold cost that depends
 * on the continues already used; otherwise the continue is free and the close button is hidden.
 * Purchase runs the stored purchase callback on success or opens the IAP menu on failure, and
 * declining a paid continue may first show a loot crate.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIContinueScreen : UIPopup
{
	public Button closeButton;
	public Text cost;
	public GameObject icon;

	protected Action _onPurchase;
	protected int _usedContinues;
	protected float _goalPercentage;
	protected IncrementalCurrencyItem _item;

	public void Show(IncrementalCurrencyItem item, int usedContinues, float goalPercentage, Action purchaseCallback, Action declineCallback)
	{
		_onPurchase = purchaseCallback;
		// A null item means the continue is free; Purchase, Close and the display below all branch
		// on it.
		_item = _TEMP_Progress.progress.unlockedContinue ? item : null;
		_usedContinues = usedContinues;
		_goalPercentage = goalPercentage;

		if(_item != null)
		{
			closeButton.gameObject.SetActive(true);
			cost.text = _item.GetTotalRefillCost(_usedContinues).ToString();
			icon.SetActive(true);
		}
		else
		{
			closeButton.gameObject.SetActive(false);
			cost.text = Language.Get("FREE");
			icon.SetActive(false);
		}

		Show(null, declineCallback);
	}

	public void Purchase()
	{
		if (_item != null)
		{
			// On a failed purchase the popup stays open and the IAP menu is offered for the full
			// refill cost.
			if (!_item.Purchase(_usedContinues))
			{
				UIPersistentElements.instance.iapMenu.Show(_item.GetTotalRefillCost(_usedContinues), null, false, "continue");
				return;
			}

			SZ3Achievements.ContinueUsed();
			SZ3Analytics.GoldSpentEvent(_item.GetTotalRefillCost(_usedContinues), _TEMP_Progress.progress.gold.amount, _TEMP_Progress.progress.currentLevel, _TEMP_Progress.energy.energy, "continue");
		}
		
		ClosePopup(_onPurchase);
	}

	public override void Close()
	{
		// A free continue can't be declined, which matches its hidden close button.
		if (_item == null)
			return;

		// A crate drops only if the player can't afford the continue and reached over 90% of the
		// goal, e.g. cost 40, gold 30, goal 0.95. In that case base.Close runs after the crate
		// popup.
		LootCrate crate = _item.GetTotalRefillCost(_usedContinues) > _TEMP_Progress.progress.gold.amount && _goalPercentage > 0.9f ? LootCrateManager.DropLevelLoseCrate() : null;
		
		if (crate != null)
			UIPersistentElements.instance.cratePopup.Show(crate, null, () => { base.Close(); }, true);
		else
			base.Close();
	}

	protected override void ClosePopup(Action callback)
	{
		// Clearing these keeps a later Purchase or Close from acting on the old item or callback.
		_onPurchase = null;
		_item = null;

		base.ClosePopup(callback);
	}
}
