/*
 * Zombie-targeting powerup driven by the first input. After a touch begins, a raycast on the
 * zombie layer highlights the zombie under the finger and moves the highlight as it changes. On
 * release over a zombie, the highlight is cleared and Use runs if firing is allowed.
 */
using UnityEngine;

public class SelectablePowerupDouble : SelectablePowerup
{
	protected bool _touched;
	protected Zombie _selectedZombie;
	
	public override void UpdatePowerup(bool allowAiming, bool allowFiring)
	{
		if (!InputManager.inputs[0].uncaught)
		{
			return;
		}

		if (InputManager.inputs[0].inputPhase == InputPhase.BEGAN)
		{
			_touched = true;
		}
		
		// _touched becomes true only on a BEGAN phase, and Select resets it. A touch already in
		// progress when the powerup was selected is therefore ignored.
		if (InputManager.inputs[0].inputPhase == InputPhase.NONE || !_touched)
		{
			return;
		}
		
		Ray ray = InputManager.inputs[0].cameraRay;
		RaycastHit hit;
		
		Zombie selectedZombie = null;

		if (Physics.Raycast(ray, out hit, 1000, 1 << Zombie.DEFAULT_LAYER))
		{
			selectedZombie = hit.collider.GetComponent<Zombie>();
		}
		
		// The highlight is toggled only when the target changes, not on every frame.
		if (selectedZombie != _selectedZombie)
		{
			if (_selectedZombie != null)
			{
				_selectedZombie.HighlightMaterial(false);
			}
			
			if (selectedZombie != null)
			{
				selectedZombie.HighlightMaterial(true);
			}
			
			_selectedZombie = selectedZombie;
		}
		
		if (InputManager.inputs[0].inputPhase == InputPhase.ENDED)
		{
			_touched = false;

			if (_selectedZombie != null)
			{
				_selectedZombie.HighlightMaterial(false);
				_selectedZombie = null;

				// With firing disabled, the release still clears the target, but the powerup stays
				// selected because Use is skipped.
				if (!allowFiring)
				{
					return;
				}

				Use();
			}
		}
	}
	
	public override void Select()
	{
		base.Select();
		
		_touched = false;
		_selectedZombie = null;
	}
}
