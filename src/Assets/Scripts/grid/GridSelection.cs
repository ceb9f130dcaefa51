using UnityEngine;

/// <summary>
/// A rectangle of cells of a grid, from start to end inclusive.
/// </summary>
[System.Serializable]
public struct GridSelection
{
	public GridPoint start;
	public GridPoint end;
	public int width;
	public int height;

	/// <summary>
	/// The same selection on a grid whose cells are scale times smaller.
	/// </summary>
	public GridSelection(GridSelection s, int scale)
	{
		start = new GridPoint(s.start.x * scale, s.start.y * scale);
		width = s.width * scale;
		height = s.height * scale;
		end = new GridPoint(start.x + width - 1, start.y + height - 1);
	}

	/// <summary>
	/// The cells of a w by h grid of the given cell scale that the bounds cover.
	/// </summary>
	public GridSelection(Bounds b, int w, int h, int scale)
	{
		start = new GridPoint(Mathf.RoundToInt(b.min.x / scale + w * 0.5f), Mathf.RoundToInt(b.min.y / scale + h * 0.5f));
		end = new GridPoint(Mathf.RoundToInt(b.max.x / scale + w * 0.5f) - 1, Mathf.RoundToInt(b.max.y / scale + h * 0.5f) - 1);
		width = end.x - start.x + 1;
		height = end.y - start.y + 1;
	}

	public Bounds GetBounds(int w, int h, int scale)
	{
		Bounds b = new Bounds();
		b.SetMinMax(new Vector3((start.x - w * 0.5f) * scale, (start.y - h * 0.5f) * scale, -0.5f),
			new Vector3((end.x + 1 - w * 0.5f) * scale, (end.y + 1 - h * 0.5f) * scale, 0.5f));
		return b;
	}

	public bool CheckValid(int w, int h)
	{
		return start.x >= 0 && start.y >= 0 && end.x < w && end.y < h && width > 0 && height > 0;
	}

	public GridSelection GetShiftedSelection(int x, int y)
	{
		GridSelection s = this;
		s.start.x += x;
		s.start.y += y;
		s.end.x += x;
		s.end.y += y;
		return s;
	}
}
