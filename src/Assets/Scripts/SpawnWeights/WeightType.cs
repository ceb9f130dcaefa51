/// <summary>
/// What a spawn weight's curve is evaluated against.
/// </summary>
public enum WeightType
{
	GOALS,
	PROGRESS
}
