/// <summary>
/// The direction a moving platform travels in.
/// </summary>
public enum PlatformMoveType : byte
{
  NONE,
  HORIZONTAL,
  VERTICAL
}
