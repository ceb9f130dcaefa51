/// <summary>
/// What sits at a point of the level map's path.
/// </summary>
public enum LevelPathSegmentPointType
{
    LEVEL,
    GATE
}
