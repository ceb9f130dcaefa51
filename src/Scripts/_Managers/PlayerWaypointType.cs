/// <summary>
/// How the player gets to a waypoint.
/// </summary>
public enum PlayerWaypointType {
   NONE,
   WALK,
   LADDER,
   CHUTE,
   FALL,
   ZOMBIE
}
