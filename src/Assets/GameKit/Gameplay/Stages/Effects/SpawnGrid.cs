/*
 * Stores a flat integer grid for editing spawn layouts, where each cell holds a value and -1 fills
 * fresh or out-of-range cells. Points are turned into flat indices with GridUtils. The
 * constructors create, copy or resize a grid. The indexer reads and writes by point, ignoring
 * points outside the grid, and ShiftSelection moves or duplicates a rectangular block in place.
 */
using UnityEngine;
using System;

[Serializable]
public class SpawnGrid
{
	[SerializeField]
	[HideInInspector]
	protected int _width;

	[HideInInspector]
	[SerializeField]
	protected int _height;

	[SerializeField]
	[HideInInspector]
	protected int[] _gridSpaces;
	
	[SerializeField]
	[HideInInspector]
	protected int _scale = 1;
	
	public SpawnGrid( int w, int h )
	{
		_width = w;
		_height = h;

		_scale = 1;

		_gridSpaces = new int[w*h];
		for ( int i = 0; i < _gridSpaces.Length; ++i )
		{
			_gridSpaces[i] = -1;
		}
	}

	public SpawnGrid( int w, int h, int s )
	{
		_width = w;
		_height = h;

		_scale = s;

		_gridSpaces = new int[w*h];
		for ( int i = 0; i < _gridSpaces.Length; ++i )
		{
			_gridSpaces[i] = -1;
		}
	}

	/// <summary>
	/// Copies element by element, so the new grid does not share the source array.
	/// </summary>
	public SpawnGrid( SpawnGrid g )
	{
		_width = g._width;
		_height = g._height;
		_scale = g._scale;

		_gridSpaces = new int[g._gridSpaces.Length];
		for ( int i = 0; i < _gridSpaces.Length; ++i )
		{
			_gridSpaces[i] = g._gridSpaces[i];
		}
	}

	/// <summary>
	/// Resizes by matching points. Each new cell takes the source value at the same point, or -1 if
	/// that point lies outside the source grid, which PointToIndex signals with a negative index.
	/// </summary>
	public SpawnGrid( int w, int h, SpawnGrid g )
	{
		_width = w;
		_height = h;
		_scale = g.scale;

		_gridSpaces = new int[w*h];
		for ( int i = 0; i < _gridSpaces.Length; ++i )
		{
			GridPoint p = GridUtils.IndexToPoint( _width, _height, i );
			int ind = GridUtils.PointToIndex( g._width, g._height, p );
			if ( ind < 0 ) 
			{
				_gridSpaces[i] = -1;
			}
			else
			{
				_gridSpaces[i] = g._gridSpaces[ind];
			}
		}
	}

	public int width { get { return _width; }}
	public int height { get { return _height; }}
	public int scale { get { return _scale; } set { _scale = value; } }
	public int[] gridSpaces { get { return _gridSpaces; } }



	public int this[GridPoint p]
	{
		get 
		{ 
			int ind = GridUtils.PointToIndex( _width, _height, p );
			// Out-of-range reads return -1 and out-of-range writes are dropped, so callers need no
			// bounds check.
			if ( ind < 0 ) return -1;
			return _gridSpaces[ind]; 
		}
		set 
		{
			int ind = GridUtils.PointToIndex( _width, _height, p );
			if ( ind < 0 ) return;
			_gridSpaces[ind] = value;
		}
	}

	/// <summary>
	/// Writes by flat index with no range check, widening the sbyte to int.
	/// </summary>
	public void SetSpaceAtIndex( int index, sbyte val, bool explicitValue = false )
	{
		_gridSpaces[index] = val;
	}

	/// <summary>
	/// Returns the selection unchanged if any edge would leave the grid. Otherwise it returns the
	/// selection shifted by (xMove, yMove).
	/// </summary>
	public GridSelection ShiftSelection( GridSelection selectedArea, int xMove, int yMove, bool dupe )
	{
		// do shift checks
		if ( selectedArea.start.x + xMove < 0 ) return selectedArea;
		if ( selectedArea.end.x + xMove >= _width ) return selectedArea;
		if ( selectedArea.start.y + yMove < 0 ) return selectedArea;
		if ( selectedArea.end.y + yMove >= _height ) return selectedArea;

		// These are inclusive spans minus one; a selection from x 2 to 4 gives w 2, hence the
		// buffer's +1.
		int w = (selectedArea.end.x - selectedArea.start.x);
		int h = (selectedArea.end.y - selectedArea.start.y);

		int[,] buffer = new int[w+1, h+1];

		for ( int i = 0; i <= w; ++i )
		{
			for ( int j = 0; j <= h; ++j )
			{
				GridPoint p = new GridPoint( selectedArea.start.x + i, selectedArea.start.y + j );
				int ind = GridUtils.PointToIndex( _width, _height, p );
				// Each cell is buffered before it can be cleared, so a block that overlaps its own
				// destination is still copied correctly.
				buffer[i, j] = _gridSpaces[ind];

				if ( !dupe )
				{
					// Without dupe, only cells the moved block will not cover become 0 (not -1).
					// With x 2..4 and xMove 1, only i 0 (column 2) is cleared. With xMove -1, only
					// i 2 (column 4) is cleared, because i > w + xMove.
					if ( i < xMove ) _gridSpaces[ind] = 0;
					if ( i > ( w + xMove ) ) _gridSpaces[ind] = 0;
					if ( j < yMove ) _gridSpaces[ind] = 0;
					if ( j > ( h + yMove ) ) _gridSpaces[ind] = 0;
				}
			}
		}

		selectedArea.start.x += xMove;
		selectedArea.end.x += xMove;
		selectedArea.start.y += yMove;
		selectedArea.end.y += yMove;

		// The second pass writes the buffer at the shifted position.
		for ( int i = 0; i <= w; ++i )
		{
			for ( int j = 0; j <= h; ++j )
			{
				GridPoint p = new GridPoint( selectedArea.start.x + i, selectedArea.start.y + j );
				int ind = GridUtils.PointToIndex( _width, _height, p );
				_gridSpaces[ind] = buffer[i, j];
			}
		}

		return selectedArea;
	}
}
