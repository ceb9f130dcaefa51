/// <summary>
/// A cell of a grid, counted from the bottom left.
/// </summary>
[System.Serializable]
public struct GridPoint
{
	/// <summary>
	/// A struct: assigning copies it, so changing x or y on a copy leaves the original cell
	/// unchanged.
	/// </summary>
	public int x;
	public int y;

	public GridPoint(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
}
