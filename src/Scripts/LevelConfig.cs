/// <summary>
/// Static level selection state: a reload flag and a level id that defaults to -1.
/// </summary>
public class LevelConfig
{
    public static bool reload;
    public static int levelId = -1;
}
