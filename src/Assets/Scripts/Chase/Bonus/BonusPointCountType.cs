/// <summary>
/// How many points a bonus point item gives: a fixed amount, or what is needed plus the count value.
/// </summary>
public enum BonusPointCountType {
	AMOUNT,
	NEEDED
}
