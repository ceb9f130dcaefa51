/// <summary>
/// A swipe state: none, held, or one of four directions.
/// </summary>
public enum SwipePhase
{
    NONE,
    SWIPEHELD,
    SWIPELEFT,
    SWIPERIGHT,
    SWIPEUP,
    SWIPEDOWN
}
