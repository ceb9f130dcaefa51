using System;

/// <summary>
/// Picks the day's levels from the single levels of the LevelsDirectory. The set changes every day at midnight (UTC).
/// </summary>
public class DailyLevelManager
{
	public const int dailyLevelCount = 3; //the levels offered each day

	/// <summary>
	/// Today's levels. An entry is null when the directory has fewer single levels than a day offers.
	/// </summary>
	public static LevelInfo[] dailyLevels
	{
		get; protected set;
	}

	/// <summary>
	/// Time left until the next set of levels.
	/// </summary>
	public static TimeSpan changeCountdown
	{
		get {return DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow;}
	}

	protected static int _day = -1; //the day dailyLevels were picked for, counted from DateTime.MinValue

	static DailyLevelManager()
	{
		RefreshDailyLevels();
	}

	/// <summary>
	/// Picks the levels again when the day has changed. Returns true when they changed.
	/// </summary>
	public static bool RefreshDailyLevels()
	{
		int day = (int)(DateTime.UtcNow.Ticks / TimeSpan.TicksPerDay);
		if(day == _day)
		{
			return false;
		}
		_day = day;

		LevelInfo[] singles = _TEMP_Progress.levelsDirectory.singleLevels;
		dailyLevels = new LevelInfo[dailyLevelCount];
		for(int i=0; i<dailyLevelCount && i<singles.Length; i++)
		{
			dailyLevels[i] = singles[(day*dailyLevelCount + i) % singles.Length];
		}
		return true;
	}
}
