/// <summary>
/// How a spawn weight moves between its curve's keys.
/// </summary>
public enum WeightInterpolation
{
	CONSTANT
}
