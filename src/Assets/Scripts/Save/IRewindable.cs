/// <summary>
/// Something in the level that a rewind puts back to how it was when the turn started.
/// </summary>
public interface IRewindable
{
	bool destroyed { get; }
	void StartTurn();
	void Rewind();
}
