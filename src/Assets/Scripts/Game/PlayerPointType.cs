/// <summary>
/// How the player moves on from a point of the path.
/// </summary>
public enum PlayerPointType : byte
{
  WALK,
  CLIMB,
  SLIDE,
  STOP,
  FALL
}
