/*
 * Builds a framed rectangular wall mesh, sized in whole units, for a saveable level object. The
 * width, height and four smooth-flag setters keep the size large enough for every bordered side.
 * SerializeData and DeserializeData store that state as two ints and a bit mask. OnPlay rebuilds
 * the mesh into the MeshFilter. GenerateMesh shrinks the inner area by 2 units for each bordered
 * side. It then lays border pieces along those sides with FillSide, adds corner meshes with
 * CombineMesh and a flat inner quad, and merges everything into one mesh whose uv2 is each
 * vertex's local x and y.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class Wall : SaveableObject
{
	/// <summary>
	/// FillSide reads index 0, 1, 2 or 3 for a piece spanning 1, 2, 3 or 4 units along its side, so
	/// each side array is read at those four slots.
	/// </summary>
	public Mesh[] meshesTop;
	public Mesh[] meshesBottom;
	public Mesh[] meshesLeft;
	public Mesh[] meshesRight;

	/// <summary>
	/// A corner mesh is placed one unit outside the inner area's corner, and only when both sides
	/// meeting there are bordered.
	/// </summary>
	public Mesh meshTopLeft;
	public Mesh meshTopRight;

	public Mesh meshBottomLeft;
	public Mesh meshBottomRight;

	public int width
	{
		get { return this._width; }
		set
		{
			// An unchanged value returns early, so the clamp only runs on a real change.
			if (this._width == value)
				return;

			this._width = value;
			// Raises the width to the minimum its bordered sides need; for example, with left and
			// right both bordered, a width of 2 becomes 5.
			this.ClampWidth();
		}
	}
	public int height
	{
		get { return this._height; }
		set
		{
			if (this._height == value)
				return;

			this._height = value;
			this.ClampHeight();
		}
	}

	public bool smoothTop
	{
		get { return this._smoothTop; }
		set
		{
			if (this._smoothTop == value)
				return;

			this._smoothTop = value;
			// Toggling a smooth flag changes the minimum height, so height is re-clamped; turning
			// top smoothing off on a wall of height 1 with a smooth bottom raises it to 3.
			this.ClampHeight();
		}
	}
	public bool smoothBottom
	{
		get { return this._smoothBottom; }
		set
		{
			if (this._smoothBottom == value)
				return;

			this._smoothBottom = value;
			this.ClampHeight();
		}
	}

	public bool smoothLeft
	{
		get { return this._smoothLeft; }
		set
		{
			if (this._smoothLeft == value)
				return;

			this._smoothLeft = value;
			this.ClampWidth();
		}
	}
	public bool smoothRight
	{
		get { return this._smoothRight; }
		set
		{
			if (this._smoothRight == value)
				return;

			this._smoothRight = value;
			this.ClampWidth();
		}
	}

	[SerializeField, HideInInspector]
	protected bool _smoothTop;
	[SerializeField, HideInInspector]
	protected bool _smoothBottom;
	[SerializeField, HideInInspector]
	protected bool _smoothLeft;
	[SerializeField, HideInInspector]
	protected bool _smoothRight;

	[SerializeField, HideInInspector]
	protected int _width = 6;
	[SerializeField, HideInInspector]
	protected int _height = 6;

	public override void SerializeData(BinaryWriter writer)
	{
		base.SerializeData(writer);

		writer.Write(this._width);
		writer.Write(this._height);

		// Bit layout is 1 top, 2 bottom, 4 left, 8 right; a wall bordered only by smooth top and
		// right writes 9.
		byte smooths = 0;
		
		if (this._smoothTop)
			smooths |= 1;
		
		if (this._smoothBottom)
			smooths |= 2;
		
		if (this._smoothLeft)
			smooths |= 4;
		
		if (this._smoothRight)
			smooths |= 8;
		
		writer.Write(smooths);
	}
	/// <summary>
	/// Reads in exactly the order SerializeData writes: base data, width, height, flag byte;
	/// version is passed only to the base class.
	/// </summary>
	public override void DeserializeData(BinaryReader reader, byte version)
	{
		base.DeserializeData(reader, version);

		this._width = reader.ReadInt32();
		this._height = reader.ReadInt32();

		byte smooths = reader.ReadByte();
		
		this._smoothTop = (smooths & 1) == 1;
		this._smoothBottom = (smooths & 2) == 2;
		this._smoothLeft = (smooths & 4) == 4;
		this._smoothRight = (smooths & 8) == 8;
	}

	public override void OnPlay()
	{
		base.OnPlay();

		Transform t = this.transform;

		// When the top edge reaches y 20, height grows by 5 and the centre rises 2.5, so the
		// bottom edge stays put and only the top extends: y 18, height 6 gives bottom 15 before
		// and after.
		if (t.position.y + this._height * 0.5f >= 20f)
		{
			this._height += 5;
			t.position += new Vector3(0f, 2.5f, 0f);
		}

		// Passing true shuffles the order of border pieces along each side.
		this.gameObject.GetComponent<MeshFilter>().sharedMesh = GenerateMesh(true);
	}

	public Mesh GenerateMesh(bool randomize)
	{
		// Every piece and the inner quad lie at local z 10.
		float z = 10f;

		float maxY = this._height * 0.5f;
		float minY = this._height * -0.5f;

		float minX = this._width * -0.5f;
		float maxX = this._width * 0.5f;

		int horizontalSize = this._width;
		int verticalSize = this._height;

		// Each bordered side takes 2 units off the inner area; width 6 with both sides bordered
		// leaves horizontalSize 2, minX -1 and maxX 1.
		if (!this._smoothLeft)
		{
			horizontalSize -= 2;
			minX += 2f;
		}

		if (!this._smoothRight)
		{
			horizontalSize -= 2;
			maxX -= 2f;
		}

		if (!this._smoothTop)
		{
			verticalSize -= 2;
			maxY -= 2f;
		}

		if (!this._smoothBottom)
		{
			verticalSize -= 2;
			minY += 2f;
		}

		List<CombineInstance> combines = new List<CombineInstance>(this.width * this.height);

		// Top and bottom rows start at minX and step right across the inner width, centred 1 unit
		// outside the inner edge so each band is 2 units thick; left and right columns start at
		// maxY and step down.
		if (!this._smoothTop)
			this.FillSide(new Vector3(minX, maxY + 1f, z), Vector3.right, horizontalSize, this.meshesTop, combines, randomize);
		if (!this._smoothBottom)
			this.FillSide(new Vector3(minX, minY - 1f, z), Vector3.right, horizontalSize, this.meshesBottom, combines, randomize);

		if (!this._smoothLeft)
			this.FillSide(new Vector3(minX - 1f, maxY, z), Vector3.down, verticalSize, this.meshesLeft, combines, randomize);
		if (!this._smoothRight)
			this.FillSide(new Vector3(maxX + 1f, maxY, z), Vector3.down, verticalSize, this.meshesRight, combines, randomize);

		if (!this._smoothTop)
		{
			if (!this.smoothLeft)
			{
				combines.Add(this.CombineMesh(this.meshTopLeft, new Vector3(minX - 1f, maxY + 1f, z)));
			}
			if (!this.smoothRight)
			{
				combines.Add(this.CombineMesh(this.meshTopRight, new Vector3(maxX + 1f, maxY + 1f, z)));
			}
		}

		if (!this._smoothBottom)
		{
			if (!this.smoothLeft)
			{
				combines.Add(this.CombineMesh(this.meshBottomLeft, new Vector3(minX - 1f, minY - 1f, z)));
			}
			if (!this.smoothRight)
			{
				combines.Add(this.CombineMesh(this.meshBottomRight, new Vector3(maxX + 1f, minY - 1f, z)));
			}
		}

		// TL, TR, BL, BR
		Mesh m = new Mesh();
		// Vertices are TL, TR, BL, BR; triangles 0,1,2 and 2,1,3 cover the inner rectangle, and
		// all its UVs are zero.
		m.vertices = new Vector3[] { new Vector3(minX, maxY, z), new Vector3(maxX, maxY, z), new Vector3(minX, minY, z), new Vector3(maxX, minY, z) };
		m.triangles = new int[] { 0, 1, 2, 2, 1, 3 };
		m.uv = new Vector2[] { new Vector2(0f, 0f), new Vector2(0f, 0f), new Vector2(0f, 0f), new Vector2(0f, 0f) };
		combines.Add(this.CombineMesh(m, Vector3.zero));

		Mesh fm = new Mesh();
		// Merges into a single submesh and applies each instance's transform.
		fm.CombineMeshes(combines.ToArray(), true, true);

		Vector3[] vs = fm.vertices;
		Vector2[] uv2 = new Vector2[vs.Length];

		// uv2 copies the combined vertex x and y, so anything sampled through uv2 maps one unit of
		// wall to one UV unit.
		for (int i = 0; i < uv2.Length; i++)
		{
			uv2[i] = new Vector2(vs[i].x, vs[i].y);
		}

		fm.uv2 = uv2;

		return fm;
	}

	/// <summary>
	/// Splits size greedily into 4, 3, 2 and 1 unit pieces, so size 10 gives two 4s and one 2. It
	/// then places them one after another from start along space. Each piece is centred half its
	/// length past the running start, which then advances by that length.
	/// </summary>
	protected void FillSide(Vector3 start, Vector3 space, int size, Mesh[] meshes, List<CombineInstance> combines, bool randomize)
	{
		int amount = size;

		int repeat4 = amount / 4;
		amount -= repeat4 * 4;

		int repeat3 = amount / 3;
		amount -= repeat3 * 3;

		int repeat2 = amount / 2;
		amount -= repeat2 * 2;

		int repeat1 = amount;

		// The rotation part is identity; only the translation column changes per piece.
		Matrix4x4 m = new Matrix4x4();

		m.SetColumn(0, Vector3.right);
		m.SetColumn(1, Vector3.up);
		m.SetColumn(2, Vector3.forward);

		for (int i = 0, end = repeat4 + repeat3 + repeat2 + repeat1; i < end; i++)
		{
			// A die over the remaining piece count picks a length in proportion to how many of
			// that length remain; without randomize, dice 0 always takes the longest remaining
			// piece first.
			int diceRange = end - i;
			int dice = randomize ? UnityEngine.Random.Range(0, diceRange) : 0;
			Mesh mesh;
			Vector3 used;

			// Subtracting each count in turn finds the bucket; with two 4s and one 2 left, dice 2
			// gives 0, then 0, then -1, so a 2-unit piece.
			if ((dice -= repeat4) < 0)
			{
				mesh = meshes[3];
				repeat4--;
				used = space * 4f;
			}
			else if ((dice -= repeat3) < 0)
			{
				mesh = meshes[2];
				repeat3--;
				used = space * 3f;
			}
			else if ((dice -= repeat2) < 0)
			{
				mesh = meshes[1];
				repeat2--;
				used = space * 2f;
			}
			else
			{
				mesh = meshes[0];
				repeat1--;
				used = space;
			}

			Vector3 p = start + used * 0.5f;
			m.SetColumn(3, new Vector4(p.x, p.y, p.z, 0f));

			CombineInstance ci = new CombineInstance();
			ci.mesh = mesh;
			ci.subMeshIndex = 0;
			ci.transform = m;
			combines.Add(ci);

			start += used;
		}
	}

	/// <summary>
	/// Wraps a mesh with a pure translation to position, with no rotation or scale.
	/// </summary>
	protected CombineInstance CombineMesh(Mesh m, Vector3 position)
	{
		Matrix4x4 mtx = new Matrix4x4();

		mtx.SetColumn(0, Vector3.right);
		mtx.SetColumn(1, Vector3.up);
		mtx.SetColumn(2, Vector3.forward);
		mtx.SetColumn(3, new Vector4(position.x, position.y, position.z, 0f));

		return new CombineInstance()
		{
			mesh = m,
				subMeshIndex = 0,
				transform = mtx
		};
	}

	/// <summary>
	/// Minimum is 1 plus 2 for each bordered side, which keeps the inner area at least 1 unit wide;
	/// with neither side smooth the minimum is 5.
	/// </summary>
	protected void ClampWidth()
	{
		int minWidth = 1;

		if (!this._smoothLeft)
			minWidth += 2;
		if (!this._smoothRight)
			minWidth += 2;

		this._width = Mathf.Max(this._width, minWidth);
	}
	protected void ClampHeight()
	{
		int minHeight = 1;

		if (!this._smoothTop)
			minHeight += 2;
		if (!this._smoothBottom)
			minHeight += 2;

		this._height = Mathf.Max(this._height, minHeight);
	}
}
