/// <summary>
/// Which goal a bonus point item counts towards.
/// </summary>
public enum BonusPointSelectionType {
	ALL,
	MOSTNEEDED,
	LEASTNEEDED,
	RANDOM
}
