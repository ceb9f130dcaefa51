/*
 * Converts between local positions, cell coordinates and row-major indices for a width-by-height
 * grid centered on the local origin, and collects square neighborhoods around a cell. Cell (x, y)
 * has index x + y * width, and cell centers sit at half-cell offsets multiplied by scale. Index
 * results outside the grid are -1, while point results are returned unchecked. Only x and y of a
 * position are read, and z is written as 0.
 */
using UnityEngine;

public class GridUtils
{

  	public static int IndexAtPosition(int width, int height, Vector3 localPos, bool clamp = false, float scale = 1f) {
  		localPos.x /= scale;
  		localPos.y /= scale;
  		// Adding half the grid size moves the origin to the grid's corner. With width 4, scale 1
  		// and x = -1.2, floor(0.8) gives column 0, while x = 2.0 gives 4, which is out of range
  		// unless clamp is set.
  		int xind = Mathf.FloorToInt(localPos.x + width * 0.5f);
  		int yind = Mathf.FloorToInt(localPos.y + height * 0.5f);
  		if (clamp) {
  			xind = Mathf.Clamp(xind,0,width-1);
  			yind = Mathf.Clamp(yind,0,height-1);
  		}
  		// After clamping, these checks can no longer reject anything.
  		if (xind < 0 || xind >= width)
  		{
  			return -1;
  		}
  		if (yind < 0 || yind >= height)
  		{
  			return -1;
  		}
  		return xind + yind * width;
  	}

  	public static GridPoint PointAtPosition(int width, int height, Vector3 localPos, bool clamp = false, float scale = 1f) {
  		GridPoint point = new GridPoint();
  		localPos.x /= scale;
  		localPos.y /= scale;
  		point.x = Mathf.FloorToInt(localPos.x + width * 0.5f);
  		point.y = Mathf.FloorToInt(localPos.y + height * 0.5f);
  		if (clamp) {
  			point.x = Mathf.Clamp(point.x,0,width-1);
  			point.y = Mathf.Clamp(point.y,0,height-1);
  		}
  		return point;
  	}

  	public static Vector3 PositionAtPoint(int width, int height, GridPoint point, float scale = 1f) {
  		Vector3 worldPos = new Vector3();
  		// Inverse of PointAtPosition at the cell center: with width 4, column 0 maps to (0 - 2 +
  		// 0.5) = -1.5.
  		worldPos.x = (point.x - width * 0.5f + 0.5f) * scale;
  		worldPos.y = (point.y - height * 0.5f + 0.5f) * scale;
  		worldPos.z = 0;
  		return worldPos;
  	}

  	public static Vector3 PositionAtIndex(int width, int height, int ind, float scale = 1f) {
  		Vector3 worldPos = new Vector3();
  		// A negative ind yields negative coordinates, which are not checked.
  		int yind = ind / width;
  		int xind = ind - yind * width;
  		worldPos.x = (xind - width * 0.5f + (0.5f)) * scale;
  		worldPos.y = (yind - height * 0.5f + (0.5f)) * scale;
  		worldPos.z = 0;
  		return worldPos;
  	}


  	/// <summary>
  	/// Holds (2 * radius + 1) squared entries, filled row by row starting at the lower-left corner
  	/// of the square, with -1 for cells off the grid.
  	/// </summary>
  	public static int[] GetLocalizedIndices(int width, int height, int ind, int radius, bool centerFirst = false) {
  		int plusminus = radius * 2 + 1;
  		int[] indices = new int[plusminus*plusminus];
  		FillLocalizedIndices(indices,width,height,ind,radius,centerFirst);
  		return indices;
  	}

  	public static GridPoint[] GetLocalizedPoints(int width, int height, GridPoint point, int radius, bool centerFirst = false) {
  		int plusminus = radius * 2 + 1;
  		GridPoint[] points = new GridPoint[plusminus*plusminus];
  		FillLocalizedPoints(points,width,height,point,radius,centerFirst);
  		return points;
  	}

  	public static void FillLocalizedIndices(int[] indices, int width, int height, int ind, int radius, bool centerFirst = false) {
  		int plusminus = radius * 2 + 1;
  		int yind = ind / width;
  		int xind = ind - yind * width;
  		int xindbegin = xind - radius;
  		int yindbegin = yind - radius;
  		// Slot i maps to offset (i % plusminus, i / plusminus), so with radius 1 the center is
  		// slot 4.
  		for (int i = 0; i < indices.Length; i++) {
  			int yfrom = i / plusminus;
  			int xfrom = i - yfrom * plusminus;
  			int xaround = xindbegin + xfrom;
  			int yaround = yindbegin + yfrom;
  			if (xaround < 0 || xaround >= width) {
  				indices[i] = -1;
  			} else if (yaround < 0 || yaround >= height) {
  				indices[i] = -1;
  			} else {
  				indices[i] = xaround + yaround * width;
  			}
  		}
  		// The center sits at slot middle. Shifting slots 0 to middle-1 up by one overwrites it,
  		// and the center then goes into slot 0. The order of the other entries is kept.
  		if (centerFirst) {
  			int middle = (indices.Length-1)/2;
  			for (int i = middle; i > 0; i--) {
  				indices[i] = indices[i-1];
  			}
  			indices[0] = ind;
  		}
  	}

  	public static void FillLocalizedPoints(GridPoint[] points, int width, int height, GridPoint point, int radius, bool centerFirst = false) {
  		int plusminus = radius * 2 + 1;
  		int yind = point.y;
  		int xind = point.x;
  		int xindbegin = xind - radius;
  		int yindbegin = yind - radius;
  		for (int i = 0; i < points.Length; i++) {
  			int yfrom = i / plusminus;
  			int xfrom = i - yfrom * plusminus;
  			int xaround = xindbegin + xfrom;
  			int yaround = yindbegin + yfrom;
  			// Points are not bounds-checked, so they may lie off the grid.
  			points[i] = new GridPoint(xaround,yaround);
  		}
  		if (centerFirst) {
  			int middle = (points.Length-1)/2;
  			for (int i = middle; i > 0; i--) {
  				points[i] = points[i-1];
  			}
  			points[0] = point;
  		}
  	}

  	public static GridPoint IndexToPoint(int width, int height, int ind) {
  		GridPoint point = new GridPoint();
  		int yind = ind / width;
  		int xind = ind - yind * width;
  		point.x = xind;
  		point.y = yind;
  		return point;
  	}

  	public static int PointToIndex(int width, int height, GridPoint point) {
  		if (point.x < 0 || point.x >= width) {
  			return -1;
  		}
  		if (point.y < 0 || point.y >= height) {
  			return -1;
  		}
  		return point.y * width + point.x;
  	}


  	public static Bounds GetGridBounds(int width, int height) {
  		// Centered at the origin and one cell larger than the grid on each axis, with depth 1.
  		Bounds bounds = new Bounds(Vector3.zero,new Vector3(width+1,height+1,1));
  		return bounds;
  	}

}
