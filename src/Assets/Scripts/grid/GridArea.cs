/// <summary>
/// A run of cells of a grid starting at a point.
/// </summary>
public struct GridArea
{
	public GridPoint start;
	public int width;
	public int height;

	public GridArea(GridPoint start, int width, int height)
	{
		this.start = start;
		this.width = width;
		this.height = height;
	}
}
