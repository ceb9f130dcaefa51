/*
 * Holds a tile map as a flat array of orientation values and turns it into render meshes, shadow
 * meshes and box colliders. Constructors copy, resize, pad or read a grid. Edits through the
 * indexer, SetSpaceAtIndex, FillGridAtIndex and MoveSelection each end by calling
 * SetGridOrientation, so occupied neighbors get orientations that fit the new layout. Edge finding
 * and collider and shadow sampling are handed to GridOrientationUtils. Serialize writes the sparse
 * form that the BinaryReader constructor reads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class Grid
{
	public Grid(int w, int h)
	{
		_width = w;
		_height = h;
		_scale = 1;
		_gridSpaces = new GridSpaceOrientation[w * h];
	}
	public Grid(int w, int h, int s)
	{
		_width = w;
		_height = h;
		_scale = s;
		_gridSpaces = new GridSpaceOrientation[w * h];
	}
	public Grid(Grid g)
	{
		_width = g._width;
		_height = g._height;
		_scale = g._scale;
		// Copies element by element into a new array, so edits to one grid do not affect the
		// other.
		_gridSpaces = new GridSpaceOrientation[g._gridSpaces.Length];
		for (int i = 0; i < _gridSpaces.Length; ++i)
			_gridSpaces[i] = g._gridSpaces[i];
	}
	/// <summary>
	/// Keeps the cells whose coordinates exist in both sizes; cells outside g stay at the enum's
	/// default value, and orientations are not recomputed.
	/// </summary>
	public Grid(int w, int h, Grid g)
	{
		_width = w;
		_height = h;
		_scale = g._scale;
		_gridSpaces = new GridSpaceOrientation[w * h];
		
		for (int i = 0; i < _gridSpaces.Length; ++i)
		{
			GridPoint p = GridUtils.IndexToPoint(_width, _height, i);
			int gi = GridUtils.PointToIndex(g._width, g._height, p);
			if (gi < 0)
				continue;
			
			_gridSpaces[i] = g._gridSpaces[gi];
		}
	}
	
	/// <summary>
	/// Copies g with the specified additional grid spaces on each side.
	/// Border is solid.
	/// </summary>
	public Grid(Grid g, int left, int right, int top, int bottom)
	{
		// Padding on the left, right and top repeats g's nearest edge cell by clamping. Below,
		// with bottom 3, new rows 0 and 1 are skipped and left at the default. Row 2 maps to y -1,
		// has no index in g and becomes Bottom_Alone, and rows from 3 up copy g.
		_width = g.width + left + right;
		_height = g.height + top + bottom;
		_scale = g._scale;
		_gridSpaces = new GridSpaceOrientation[_width * _height];
		
		for (int i = 0; i < _gridSpaces.Length; ++i)
		{
			GridPoint p = GridUtils.IndexToPoint(_width, _height, i);
			
			p.x -= left;
			p.y -= bottom;
			
			if (p.x < 0)
				p.x = 0;
			if (p.x >= g._width)
				p.x = g._width - 1;
			if (p.y < -1)
				continue;
			if (p.y >= g._height)
				p.y = g._height - 1;

			int gi = GridUtils.PointToIndex(g._width, g._height, p);
			if (gi < 0) // points along bottom line need orientation
				_gridSpaces[i] = GridSpaceOrientation.Bottom_Alone;
			else
				_gridSpaces[i] = g._gridSpaces[gi];
		}
		
		// update any orientation we could have corrupted when expanding the grid
		for (int i = 0; i < _gridSpaces.Length; ++i)
		{
			GridPoint p = GridUtils.IndexToPoint(_width, _height, i);
			
			p.x -= left;
			p.y -= bottom;
			
			// Cells inside g's original area are left as copied; only padding cells, and their
			// neighbors through SetGridOrientation, are recomputed.
			if ( p.x >= 0 && p.x < g._width && p.y >= 0 && p.y < g._height )
				continue;
				
			SetGridOrientation(i, false);
		}
		
	}
	public Grid(BinaryReader reader)
	{
		// Reads the layout Serialize writes: width, height and scale as 32-bit ints, a 16-bit
		// count, then that many pairs of a 16-bit cell index and an orientation byte. Cells not
		// listed stay at the default.
		_width = reader.ReadInt32();
		_height = reader.ReadInt32();
		_scale = reader.ReadInt32();
		int count = reader.ReadUInt16();
		
		_gridSpaces = new GridSpaceOrientation[_width * _height];

		for (int i = 0; i < count; ++i)
			_gridSpaces[reader.ReadUInt16()] = (GridSpaceOrientation)reader.ReadByte();
	}

	public int width { get { return _width; } }
	public int height { get { return _height; } }
	public int scale { get { return _scale; } set { _scale = value; }}
	public GridSpaceOrientation[] gridSpaces { get { return _gridSpaces; } }
	
	/// <summary>
	/// Out-of-range reads give None, and out-of-range writes are ignored. A write also recomputes
	/// orientations around the cell, so the stored value can differ from the one assigned.
	/// </summary>
	public GridSpaceOrientation this[GridPoint p]
	{
		get
		{
			int i = GridUtils.PointToIndex(_width, _height, p);
			if (i < 0)
				return GridSpaceOrientation.None;
			return _gridSpaces[i];
		}
		set
		{
			int i = GridUtils.PointToIndex(_width, _height, p);
			if (i < 0)
				return;

			_gridSpaces[i] = value;
			SetGridOrientation(i, false);
		}
	}
	public bool empty
	{
		get
		{
			for (int i = 0; i < _gridSpaces.Length; ++i)
			{
				if (_gridSpaces[i] != GridSpaceOrientation.None)
					return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Sets a value at the specified index.
	/// </summary>
	public void SetSpaceAtIndex(int index, GridSpaceOrientation val, bool explicitValue = false)
	{
		// Unlike the indexer, this does not range-check the index; explicitValue is passed through
		// to GetSpaceOrientation for the cell and its neighbors.
		_gridSpaces[index] = val;
		SetGridOrientation(index, explicitValue);
	}
	
	public void FillGridAtIndex(int index, bool val)
	{
		// get all connected deco
		byte[] states = GridOrientationUtils.GetConnectedPoints(index, _width, _height, _gridSpaces, val);

		// set whole chunks to filled value
		for (int i = 0; i < states.Length; ++i)
		{
			// Bit 0 of each state marks a cell connected to index. Only those cells are set, to
			// Alone when filling and None when clearing, and each set is followed by a recompute
			// of its neighbors.
			if ((states[i] & 1) != 1)
				continue;

			_gridSpaces[i] = val ? GridSpaceOrientation.Alone : GridSpaceOrientation.None;
			SetGridOrientation(i, false);
		}
	}

	public GridSelection ShiftSelection(GridSelection selectedArea, int xMove, int yMove, bool dupe)
	{
		// A shift that would leave the grid returns the original selection and moves nothing.
		GridSelection shiftedArea = selectedArea.GetShiftedSelection(xMove, yMove);

		if (!shiftedArea.CheckValid(_width, _height))
			return selectedArea;

		MoveSelection(selectedArea, shiftedArea, dupe);

		return shiftedArea;
	}

	public void MoveSelection(GridSelection selectedArea, GridSelection newArea, bool dupe)
	{
		// Source tiles are buffered before any write, so overlapping source and target rectangles
		// move correctly; without dupe the source is cleared first. Orientations over both
		// rectangles are recomputed only after all writes, so each cell sees the final layout.
		if (!selectedArea.CheckValid(_width, _height))
			return;
		if (!newArea.CheckValid(_width, _height))
			return;

		int xSize = selectedArea.width;
		int ySize = selectedArea.height;

		GridSpaceOrientation[,] movedOrientations = new GridSpaceOrientation[xSize, ySize];

		for (int x = 0; x < xSize; ++x)
		{
			for (int y = 0; y < ySize; ++y)
			{
				GridPoint p = new GridPoint(selectedArea.start.x + x, selectedArea.start.y + y);
				int i = GridUtils.PointToIndex(_width, _height, p);
				movedOrientations[x, y] = _gridSpaces[i];

				if (dupe)
					continue;

				_gridSpaces[i] = GridSpaceOrientation.None;
			}
		}
		for (int x = 0; x < xSize; ++x)
		{
			for (int y = 0; y < ySize; ++y)
			{
				int i = GridUtils.PointToIndex(_width, _height, new GridPoint(newArea.start.x + x, newArea.start.y + y));
				_gridSpaces[i] = movedOrientations[x, y];
			}
		}

		// recalc edge tiles after deleting now empty ones.
		for (int x = selectedArea.start.x; x <= selectedArea.end.x; ++x)
		{
			for (int y = selectedArea.start.y; y <= selectedArea.end.y; ++y)
			{
				int i = GridUtils.PointToIndex(_width, _height, new GridPoint(x, y));
				SetGridOrientation(i, false);
			}
		}

		// recalc edge tiles after placing tiles.
		for (int x = newArea.start.x; x <= newArea.end.x; ++x)
		{
			for (int y = newArea.start.y; y <= newArea.end.y; ++y)
			{
				int i = GridUtils.PointToIndex(_width, _height, new GridPoint(x, y));
				SetGridOrientation(i, false);
			}
		}
	}

	/// <summary>
	/// Creates the grid mesh.
	/// </summary>
	public Mesh CreateGridMesh(BlockCollection collection)
	{
		return CreateMeshSection(collection, 0 , _width);
	}

	public void CreateMeshSections(BlockCollection collection, int sectionWidth)
	{
		// Splits the grid into vertical strips, each on its own new GameObject with no parent.
		// Width 50 with sectionWidth 16 gives grid_mesh_0 to grid_mesh_2 over columns 0-15, 16-31
		// and 32-47, and grid_mesh_3 over 48-49. The objects are neither returned nor kept.
		int fullSections = _width / sectionWidth;
		int partialWidth = _width - (fullSections * sectionWidth);
		for (int s = 0; s < fullSections; ++s)
		{
			int sx = s * sectionWidth;
			int ex = (s + 1) * sectionWidth;

			GameObject g = new GameObject("grid_mesh_" + s);
			g.AddComponent<MeshFilter>().sharedMesh = CreateMeshSection(collection, sx, ex);
			g.AddComponent<MeshRenderer>().sharedMaterial = collection.material;
		}

		if (partialWidth > 0)
		{
			int sx = fullSections * sectionWidth;
			int ex = _width;
			
			GameObject g = new GameObject("grid_mesh_" + fullSections);
			g.AddComponent<MeshFilter>().sharedMesh = CreateMeshSection(collection, sx, ex);
			g.AddComponent<MeshRenderer>().sharedMaterial = collection.material;
		}
	}

	public byte[] GetEdges(List<GridPoint> startPoints)
	{
		return GridOrientationUtils.GetEdges(_width, _height, _gridSpaces, startPoints);
	}

	public byte[] GetEdges()
	{
		return GridOrientationUtils.GetEdges(_width, _height, _gridSpaces);
	}

	public List<BlockColliderData> SampleBlockColliders(byte[] edges, bool createBorders)
	{
		return GridOrientationUtils.SampleBlockColliders(_width, _height, edges, createBorders, 1.0f);
	}

	public List<AngledColliderData> SampleAngledColliders(byte[] edges)
	{
		return GridOrientationUtils.SampleAngledColliders(_width, _height, edges, _gridSpaces, 1.0f);
	}

	public Mesh GenerateShadows(Color color, float lightingAngle, float distance)
	{
		// Each shadow becomes one quad: the top vertices take color and the bottom ones white,
		// with the same two-triangle layout as the other quad meshes.
		List<ShadowData> shadows = GridOrientationUtils.GenerateShadows(this, lightingAngle, distance);

		Vector3[] verts = new Vector3[shadows.Count * 4];
		int[] tris = new int[shadows.Count * 6];
		Color[] colors = new Color[verts.Length];
		for (int i = 0; i < shadows.Count; ++i)
		{
			int i4 = i * 4;
			verts[i4 + 0] = shadows[i].topLeft;
			verts[i4 + 1] = shadows[i].topRight;
			verts[i4 + 2] = shadows[i].bottomLeft;
			verts[i4 + 3] = shadows[i].bottomRight;

			colors[i4 + 0] = color;
			colors[i4 + 1] = color;
			colors[i4 + 2] = Color.white;
			colors[i4 + 3] = Color.white;

			int i6 = i * 6;
			tris[i6 + 0] = i4;
			tris[i6 + 1] = i4 + 1;
			tris[i6 + 2] = i4 + 2;
			tris[i6 + 3] = i4 + 1;
			tris[i6 + 4] = i4 + 3;
			tris[i6 + 5] = i4 + 2;
		}

		return new Mesh { vertices = verts, triangles = tris, colors = colors };
	}

	public List<BoxCollider> GenerateColliders(int layer, List<GridPoint> startPoints, bool createBorders = true)
	{
		// Block colliders come first in the returned list, then angled ones, and each collider
		// gets its own new GameObject placed in world space. The two overloads differ only in the
		// GetEdges call they make.
		byte[] edges = GetEdges(startPoints);
		List<BlockColliderData> blocks = SampleBlockColliders(edges, createBorders);
		List<AngledColliderData> angled = SampleAngledColliders(edges);

		List<BoxCollider> colliders = new List<BoxCollider>(blocks.Count + angled.Count);
		for (int i = 0; i < blocks.Count; ++i)
		{
			BoxCollider c = CreateBlockCollider(blocks[i], layer);
			colliders.Add(c);
		}
		for (int i = 0; i < angled.Count; ++i)
		{
			BoxCollider c = CreateAngledCollider(angled[i], layer);
			colliders.Add(c);
		}

		return colliders;
	}

	public List<BoxCollider> GenerateColliders(int layer, bool createBorders = true)
	{
		byte[] edges = GetEdges();
		List<BlockColliderData> blocks = SampleBlockColliders(edges, createBorders);
		List<AngledColliderData> angled = SampleAngledColliders(edges);

		List<BoxCollider> colliders = new List<BoxCollider>(blocks.Count + angled.Count);
		for (int i = 0; i < blocks.Count; ++i)
		{
			BoxCollider c = CreateBlockCollider(blocks[i], layer);
			colliders.Add(c);
		}
		for (int i = 0; i < angled.Count; ++i)
		{
			BoxCollider c = CreateAngledCollider(angled[i], layer);
			colliders.Add(c);
		}

		return colliders;
	}

	public BoxCollider CreateBlockCollider(BlockColliderData data, int layer)
	{
		GameObject go = new GameObject("block_collider");
		BoxCollider bc = go.AddComponent<BoxCollider>();
		go.transform.position = data.position;
		bc.size = data.scale;
		go.layer = layer;

		return bc;
	}

	public BoxCollider CreateAngledCollider(AngledColliderData data, int layer)
	{
		GameObject go = new GameObject("angled_collider");
		BoxCollider bc = go.AddComponent<BoxCollider>();
		Transform t = go.transform;
		t.position = data.position;

		// Turns the box 45 degrees toward the slope's side; an orientation outside these four
		// keeps the default up direction.
		switch (data.direction)
		{
		case GridSpaceOrientation.Upper_Left_Angled:
			t.up = new Vector3(-0.7f, 0.7f, 0.0f);
			break;
		case GridSpaceOrientation.Upper_Right_Angled:
			t.up = new Vector3(0.7f, 0.7f, 0.0f);
			break;
		case GridSpaceOrientation.Bottom_Left_Angled:
			t.up = new Vector3(-0.7f, -0.7f, 0.0f);
			break;
		case GridSpaceOrientation.Bottom_Right_Angled:
			t.up = new Vector3(0.7f, -0.7f, 0.0f);
			break;
		}

		// The width grows by sqrt 2 so that a unit cell's diagonal is covered. The box is 1/sqrt 2
		// thick, and its center drops by half of that, which puts its top face on the slope line
		// through position.
		bc.size = new Vector3(data.scale.x * angledColliderXScale, angledColliderYScale, data.scale.z);
		bc.center = new Vector3(0.0f, -0.35355338f, 0.0f);
		go.layer = layer;

		return bc;
	}

	public void Serialize(BinaryWriter writer)
	{
		writer.Write(_width);
		writer.Write(_height);
		writer.Write(_scale);
		// The tile count is not known until the loop ends, so a zero placeholder is written here
		// and filled in afterwards. The final seek to the end lets later writes append. The stream
		// must be seekable, and the cell index and the count are stored as 16-bit values.
		long countPos = writer.BaseStream.Position;
		writer.Write((ushort)0); // we'll fill this in at the end when we know what non empty tiles are
		ushort count = 0;
		for (int i = 0; i < _gridSpaces.Length; ++i)
		{
			if (_gridSpaces[i] == GridSpaceOrientation.None)
				continue;
			writer.Write((ushort)i);
			writer.Write((byte)_gridSpaces[i]);
			++count;
		}
		writer.BaseStream.Position = countPos;
		writer.Write(count);
		writer.Seek(0, SeekOrigin.End);
	}

	public void RemoveSections(int[] sections, int sectionWidth)
	{
		// Removes the listed strips and packs the rest to the left; the height stays the same and
		// orientations are not recomputed. Example: width 50, sectionWidth 16, sections {1} gives
		// a new width of 34. Strip 0 stays at 0-15, strip 2 moves from 32-47 to 16-31, and the
		// partial strip 3 moves from 48-49 to 32-33.
		int fullSections = _width / sectionWidth;
		int partialWidth = _width - (sectionWidth * sections.Length);
		
		GridSpaceOrientation[] newArray = new GridSpaceOrientation[partialWidth * _height];
		
		int at = 0;
		
		for (int s = 0; s <= fullSections; ++s)
		{
			if (System.Array.IndexOf(sections, s) >= 0)
				continue;
			
			int sx = s * sectionWidth;
			int ati = at * sectionWidth;
			for (int j = 0; j < sectionWidth && j + sx < _width; ++j)
			{
				int x = j + sx;
				int nx = j + ati;
				
				for (int y = 0; y < _height; ++y)
				{
					int oi = GridUtils.PointToIndex(_width, _height, new GridPoint(x, y));
					int ni = GridUtils.PointToIndex(partialWidth, _height, new GridPoint(nx, y));
					
					newArray[ni] = _gridSpaces[oi];
				}
			}
			++at;
		}

		_width = partialWidth;
		_gridSpaces = newArray;
	}

	protected void AdjustSize(int w, int h)
	{
		// Keeps the cells whose coordinates exist in both sizes and leaves the rest at the
		// default, without recomputing orientations.
		GridSpaceOrientation[] newArray = new GridSpaceOrientation[w * h];
		for (int i = 0; i < newArray.Length; ++i)
		{
			GridPoint p = GridUtils.IndexToPoint(w, h, i);
			int oi = GridUtils.PointToIndex(_width, _height, p);
			if (oi < 0)
				continue;
			newArray[i] = _gridSpaces[oi];
		}

		_width = w;
		_height = h;
		
		_gridSpaces = newArray;
	}

	protected void SetGridOrientation(int index, bool explicitValue)
	{
		// Walks the cell and its surrounding indices, skipping negative (out-of-range) and empty
		// ones, so None cells are never changed. Each occupied cell's new orientation comes from
		// its 5 by 5 neighborhood (radius 2, 25 indices).
		int[] indices = GridOrientationUtils.GetSurroundingIndices(_width, _height, index);
		int[] localIndices = new int[25];
		
		for (int i = 0; i < indices.Length; ++i)
		{
			int ii = indices[i];
			if (ii < 0)
				continue;

			if (_gridSpaces[ii] == GridSpaceOrientation.None)
				continue;
			
			GridUtils.FillLocalizedIndices(localIndices, _width, _height, ii, 2, false);
			
			// reset prefab sprite
			_gridSpaces[ii] = GridOrientationUtils.GetSpaceOrientation(localIndices, _gridSpaces, explicitValue);
		}
	}

	protected Mesh CreateMeshSection(BlockCollection collection, int startX, int endX)
	{
		// The matrix scales each block by _scale and places it at its cell position with z -5.
		// Columns run from startX inclusive to endX exclusive. Each occupied cell adds the first
		// block mesh listed for its orientation value in collection.
		List<CombineInstance> combines = new List<CombineInstance>((endX - startX) * _height);
		Matrix4x4 mat = new Matrix4x4();
		mat.SetColumn(0, Vector3.right * _scale);
		mat.SetColumn(1, Vector3.up * _scale);
		mat.SetColumn(2, Vector3.forward * _scale);

		for (int x = startX; x < endX; ++x)
		{
			for (int y = 0; y < _height; ++y)
			{
				int idx = GridUtils.PointToIndex(_width, _height, new GridPoint(x, y));

				if (_gridSpaces[idx] == GridSpaceOrientation.None)
					continue;

				Vector3 pos = GridUtils.PositionAtIndex(_width, _height, idx, _scale);
				mat.SetColumn(3, new Vector4(pos.x, pos.y, -5.0f, 0.0f));
				CombineInstance ci = new CombineInstance { mesh = collection.orientations[(int)_gridSpaces[idx]].blocks[0], subMeshIndex = 0, transform = mat };

				combines.Add(ci);
			}
		}

		Mesh combinedMesh = new Mesh();
		// Merges the submeshes into one and applies each instance's matrix.
		combinedMesh.CombineMeshes(combines.ToArray(), true, true);
		combinedMesh.RecalculateBounds();

		return combinedMesh;
	}

	/// <summary>
	/// Serialized by Unity but hidden from the inspector.
	/// </summary>
	[SerializeField, HideInInspector]
	protected int _width;
	[SerializeField, HideInInspector]
	protected int _height;
	[SerializeField, HideInInspector]
	protected int _scale;
	[SerializeField, HideInInspector]
	protected GridSpaceOrientation[] _gridSpaces;

	/// <summary>
	/// These are sqrt 2 and 1/sqrt 2, which size angled colliders to a cell's diagonal.
	/// </summary>
	public const float angledColliderXScale = 1.4142135f;
	public const float angledColliderYScale = 0.70710677f;
}
