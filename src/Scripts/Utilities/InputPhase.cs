/// <summary>
/// Phases an InputWrapper reports for its touch: none, began, held, ended.
/// </summary>
public enum InputPhase
{
    NONE,
    BEGAN,
    HELD,
    ENDED
}
