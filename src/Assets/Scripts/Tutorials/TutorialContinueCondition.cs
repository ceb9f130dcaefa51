/// <summary>
/// What the player must do before a tutorial item moves on.
/// </summary>
public enum TutorialContinueCondition
{
	HOLD,
	RELEASE,
	EQUIP_POWERUP
}
