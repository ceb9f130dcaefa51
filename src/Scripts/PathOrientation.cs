/// <summary>
/// What the times along a path are measured by.
/// </summary>
public enum PathOrientation {
    DISTANCE,
    X,
    Y
}
