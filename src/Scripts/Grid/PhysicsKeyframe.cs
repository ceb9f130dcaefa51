/// <summary>
/// A recorded state of a grid physics object: its grid space, its fixed point offset within it, and the ticks since the last keyframe.
/// </summary>
public struct PhysicsKeyframe
{
    public int gridX;
    public int gridY;
    public long localX;
    public long localY;
    public long ticks;
}
