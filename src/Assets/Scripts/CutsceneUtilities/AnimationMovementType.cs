/// <summary>
/// How an animation segment moves the character.
/// </summary>
public enum AnimationMovementType
{
	WALK,
	CLIMB,
	FALL
}
