/// <summary>
/// Which end of a move the moveset's loop is lined up with.
/// </summary>
public enum CharacterMovesetLoopAnchor {
  START,
  END
}
