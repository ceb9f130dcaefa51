/*
 * Shows the energy count, optionally as energy/max, and a recharge countdown while energy isn't
 * full. The text is rewritten only when the energy value changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEnergyDisplay : MonoBehaviour 
{
	public UIDateTime rechargeTime;
	public Text energyDisplay;
	public bool showMaxEnergy;

	protected EnergySystem _energySystem;
	protected int _previousEnergy;
	
	public void Initialize(EnergySystem e)
	{
		_energySystem = e;
		// Starting at -1 makes the first Update draw for any non-negative energy.
		_previousEnergy = -1;
	}

	private void Update()
	{
		if (_energySystem == null)
			return;
		
		if(!_energySystem.energyFull)
			rechargeTime.UpdateTime(_energySystem.rechargeTimer);

		if (_previousEnergy == _energySystem.energy)
			return;

		_previousEnergy = _energySystem.energy;

		// FULL is written only on an energy change, replacing the countdown once energy fills.
		if(_energySystem.energyFull)
			rechargeTime.SetText(Language.Get("FULL"));

		if (showMaxEnergy)
			energyDisplay.text = _energySystem.energy + "/" + _energySystem.maxEnergy;
		else
			energyDisplay.text = _energySystem.energy.ToString();
	}
}
