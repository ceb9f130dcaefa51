/// <summary>
/// What a tutorial item does while it is shown.
/// </summary>
public enum TutorialAction
{
	DISABLE_AIMING,
	DISABLE_FIRING,
	DISABLE_HUD,
	GIVE_POWERUP
}
