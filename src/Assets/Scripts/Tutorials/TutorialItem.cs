/*
 * One tutorial step. Begin shows its instructions and applies the listed restrictions. Update
 * tracks touch hold time and tests the continue conditions. End hides the text and sets each
 * restricted flag back on.
 */
using UnityEngine;

[System.Serializable]
public class TutorialItem
{
	public string instructions;
	public TutorialAction[] actions;
	public TutorialContinueCondition[] continueConditions;
	
	protected float _holdTime;
	
	public void Begin(LevelManager manager)
	{
		manager.hud.tutorialText.Show(instructions);
		
		// Begin zeroes the timer, so hold time never carries over from the previous step.
		_holdTime = 0;
		
		for (int i = 0; i < actions.Length; i++)
		{
			switch (actions[i])
			{
				case TutorialAction.DISABLE_AIMING: manager.character.allowAiming = false; break;
				case TutorialAction.DISABLE_FIRING: manager.character.allowFiring = false; break;
				case TutorialAction.DISABLE_HUD: manager.eventSystem.enabled = false; break;
				case TutorialAction.GIVE_POWERUP: break;
			}
		}
	}
	
	public void End(LevelManager manager)
	{
		manager.hud.tutorialText.Hide();
		
		for (int i = 0; i < actions.Length; i++)
		{
			switch (actions[i])
			{
				case TutorialAction.DISABLE_AIMING: manager.character.allowAiming = true; break;
				case TutorialAction.DISABLE_FIRING: manager.character.allowFiring = true; break;
				case TutorialAction.DISABLE_HUD: manager.eventSystem.enabled = true; break;
				case TutorialAction.GIVE_POWERUP: break;
			}
		}
	}
	
	public bool Update(LevelManager manager)
	{
		if (InputManager.inputs[0].inputPhase == InputPhase.BEGAN)
		{
			// A new touch restarts the hold timer; releasing does not reset it.
			_holdTime = 0;
		}
		
		if (InputManager.inputs[0].inputPhase == InputPhase.HELD)
		{
			_holdTime += Time.deltaTime;
		}
		
		// Conditions are ANDed. HOLD plus RELEASE passes only on a release after more than 1 s
		// held, and a step with no conditions ends on its first Update.
		bool cont = true;
		
		for (int i = 0; i < continueConditions.Length; i++)
		{
			switch (continueConditions[i])
			{
				case TutorialContinueCondition.HOLD: cont &= (_holdTime > 1.0f); break;
				case TutorialContinueCondition.RELEASE: cont &= (InputManager.inputs[0].inputPhase == InputPhase.ENDED); break;
				// Checks LevelManager's current selection, so a powerup selected before this step
				// began also satisfies it.
				case TutorialContinueCondition.EQUIP_POWERUP: cont &= (manager.selectedPowerup != null); break;
			}
		}
		
		return cont;
	}
}
