// How many fields UIDateTime shows before the seconds.
public enum UIDateTimePrecision
{
	/// <summary>
	/// Values count up from 0 in this order, Seconds 0 to Days 3.
	/// </summary>
	Seconds,
	Minutes,
	Hours,
	Days
}
