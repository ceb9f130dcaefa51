/*
 * Builds a rectangular frame mesh from tile meshes, sized by the stored width and height. When
 * play starts, OnPlay may enlarge and shift the board near two fixed edges. GenerateMesh then
 * surrounds an inner background quad with corner pieces and edge pieces. FillSide splits each edge
 * into pieces of length 4, 3, 2 and 1, and CombineMesh places single meshes. All of them are
 * merged into one mesh on the MeshFilter. Width and height are written to and read from the binary
 * save data after the base class's data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class Billboard : SaveableObject
{
  /// <summary>
  /// Each side array is indexed by piece length minus one: element 3 holds the 4-unit piece and
  /// element 0 the 1-unit piece, as chosen in FillSide.
  /// </summary>
  public Mesh[] meshesTop;
  public Mesh[] meshesBottom;
  public Mesh[] meshesLeft;
  public Mesh[] meshesRight;
  /// <summary>
  /// Corner meshes are centered one unit outside each corner of the inner background rectangle.
  /// </summary>
  public Mesh meshTopLeft;
  public Mesh meshTopRight;
  public Mesh meshBottomLeft;
  public Mesh meshBottomRight;

  [SerializeField, HideInInspector]
  protected int _width = 6;

  [SerializeField, HideInInspector]
  protected int _height = 6;

  public int width
  {
    get { return _width; }
    // Setting an equal value does nothing; other values are stored and then raised to at least 5
    // by ClampWidth, so 3 becomes 5.
    set
    {
      if (_width == value)
      {
        return;
      }
      _width = value;
      ClampWidth();
    }
  }

  public int height
  {
    get { return _height; }
    // Same rule as width: a new value below 5 is raised to 5.
    set
    {
      if (_height == value)
      {
        return;
      }
      _height = value;
      ClampHeight();
    }
  }

  public override void SerializeData(BinaryWriter writer)
  {
    base.SerializeData(writer); // Call base class first to save the version

    // Width is written before height, and DeserializeData reads them back in that order; loaded
    // values are not clamped.
    writer.Write(_width);
    writer.Write(_height);
  }

  public override void DeserializeData(BinaryReader reader, byte version)
  {
    base.DeserializeData(reader, version); // Call base class first to read the version

    _width = reader.ReadInt32();
    _height = reader.ReadInt32();
  }

  public override void OnPlay()
  {
    base.OnPlay();

    // Scootch up and to the left if it doesn't fit from the top or left
    Transform trans = transform;
    const float kScootchAmt = 2.5f;
    // If the top edge reaches y 20, the board grows 5 units and moves up 2.5, so the bottom edge
    // stays put. For example, y 17 with height 6 has top 20, so it becomes height 11 at y 19.5
    // with the bottom still at 14.
    if (trans.position.y + _height * 0.5f >= 20.0f)
    {
      _height += 5;
      trans.position += new Vector3(0.0f, kScootchAmt, 0.0f);
    }

    // Likewise at the left limit of x -216: width grows by 5 and the board shifts left 2.5,
    // keeping the right edge fixed.
    if (trans.position.x - _width * 0.5f <= -216.0f)
    {
      _width += 5;
      trans.position += new Vector3(-kScootchAmt, 0.0f, 0.0f);
    }

    // The mesh is rebuilt with a randomized piece order each time play starts, after any resize
    // above.
    gameObject.GetComponent<MeshFilter>().sharedMesh = GenerateMesh(true);
  }

  public Mesh GenerateMesh(bool randomize)
  {
    const float kZ = 10.0f;           // The Z pos of the billboard.
    const float kCornerSize = 2f;     // The size of the billboard corners. 

    // Calculate bounds
    float top = _height * 0.5f - kCornerSize;
    // These bounds mark the inner rectangle, inset by the corner size. With width 6, left is -1
    // and right is 1, and widthSize below is 2, the same span.
    float bottom = _height * -0.5f + kCornerSize;
    float left = _width * -0.5f + kCornerSize;
    float right = _width * 0.5f - kCornerSize;

    // Calculate size of sides
    int widthSize = _width - (int)kCornerSize * 2;
    int heightSize = _height - (int)kCornerSize * 2;

    // Create combine array
    var combines = new List<CombineInstance>(width * height);

    // Fill each of the edges
    FillSide(new Vector3(left, top + 1f, kZ), Vector3.right, widthSize, meshesTop, combines, randomize);
    // Top and bottom rows run rightward one unit outside the inner rectangle; the left and right
    // columns start at the top and run downward.
    FillSide(new Vector3(left, bottom - 1f, kZ), Vector3.right, widthSize, meshesBottom, combines, randomize);
    FillSide(new Vector3(left - 1f, top, kZ), Vector3.down, heightSize, meshesLeft, combines, randomize);
    FillSide(new Vector3(right + 1f, top, kZ), Vector3.down, heightSize, meshesRight, combines, randomize);

    // Create corners
    combines.Add(CombineMesh(meshTopLeft, new Vector3(left - 1, top + 1, kZ)));
    combines.Add(CombineMesh(meshTopRight, new Vector3(right + 1, top + 1, kZ)));
    combines.Add(CombineMesh(meshBottomLeft, new Vector3(left - 1, bottom - 1, kZ)));
    combines.Add(CombineMesh(meshBottomRight, new Vector3(right + 1, bottom - 1, kZ)));

    // Create quad for the background    
    var background = new Mesh();
    // The background fills the inner rectangle with all-zero UVs; triangles 0-1-2 and 2-1-3 cover
    // it as two halves.
    background.vertices = new Vector3[4]
    {
      new Vector3(left, top, kZ),
      new Vector3(right, top, kZ),
      new Vector3(left, bottom, kZ),
      new Vector3(right, bottom, kZ),
    };

    background.triangles = new int[6] { 0, 1, 2, 2, 1, 3 };
    background.uv = new Vector2[4] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
    combines.Add(CombineMesh(background, Vector3.zero));

    // Combine meshes
    var mesh = new Mesh();
    // Merges every piece into a single submesh, applying each instance's transform matrix.
    mesh.CombineMeshes(combines.ToArray(), true, true);

    // Create uvs
    Vector3[] vertices = mesh.vertices;
    var uvs = new Vector2[vertices.Length];
    for (int i = 0; i < uvs.Length; i++)
    {
      uvs[i] = new Vector2(vertices[i].x, vertices[i].y);
    }
    // uv2 holds each vertex's local x and y in units, so a vertex at (-1, 2) gets uv2 (-1, 2).
    mesh.uv2 = uvs;

    return mesh;
  }

  protected void FillSide(Vector3 start, Vector3 space, int size,
    Mesh[] meshes, List<CombineInstance> combines, bool randomize)
  {
    int spaceleft = size;

    // We have 4 different meshes per row. Calculate how many we need
    int sizeOf4 = spaceleft / 4;
    // Greedy split: after the 4s the remainder is under 4, so at most one 3, 2 or 1 piece is
    // added. Size 10 gives two 4s and one 2.
    spaceleft -= sizeOf4 * 4;

    int sizeOf3 = spaceleft / 3;
    spaceleft -= sizeOf3 * 3;

    int sizeOf2 = spaceleft / 2;
    spaceleft -= sizeOf2 * 2;

    // Whatever is left, use space-size-1 meshes
    int sizeOf1 = spaceleft;

    // Create the combine instance
    var combine = new CombineInstance();
    // CombineInstance is a struct, so each Add below stores a copy, and later changes to combine
    // leave earlier entries untouched.
    combine.subMeshIndex = 0;

    // Create the matrix for the transform
    var matrix = new Matrix4x4();
    matrix.SetColumn(0, Vector3.right);
    matrix.SetColumn(1, Vector3.up);
    matrix.SetColumn(2, Vector3.forward);

    int sizeTotal = (sizeOf4 + sizeOf3 + sizeOf2 + sizeOf1);
    for (int i = 0; i < sizeTotal; i++)
    {
      int randomized;
      // An index drawn below the remaining piece count, minus each kind's count in turn, picks a
      // kind in proportion to how many of it remain. Without randomize, index 0 places all 4s
      // first, then the 3, 2 or 1.
      int sizePool = sizeTotal - i;
      if (randomize)
      {
        randomized = Random.Range(0, sizePool);
      }
      else
      {
        randomized = 0;
      }

      Mesh mesh;
      Vector3 useSpace;
      if ((randomized -= sizeOf4) < 0)
      {
        mesh = meshes[3];
        sizeOf4 -= 1;
        useSpace = space * 4f;
      }
      else if ((randomized -= sizeOf3) < 0)
      {
        mesh = meshes[2];
        sizeOf3 -= 1;
        useSpace = space * 3f;
      }
      else if ((randomized -= sizeOf2) < 0)
      {
        mesh = meshes[1];
        sizeOf2 -= 1;
        useSpace = space * 2f;
      }
      else
      {
        mesh = meshes[0];
        sizeOf1 -= 1;
        useSpace = space;
      }

      // Update the transform
      Vector3 pos = start + useSpace * 0.5f;
      // Each piece is centered half its length past start, then start advances by its full length,
      // so the pieces abut.
      matrix.SetColumn(3, new Vector4(pos.x, pos.y, pos.z, 0.0f));
      combine.mesh = mesh;
      combine.transform = matrix;

      // Add mesh to combine list
      combines.Add(combine);

      // Update start for next mesh
      start += useSpace;
    }
  }

  protected CombineInstance CombineMesh(Mesh m, Vector3 position)
  {
    // Builds an unrotated, unscaled placement at position for a single mesh.
    var matrix = new Matrix4x4();
    matrix.SetColumn(0, Vector3.right);
    matrix.SetColumn(1, Vector3.up);
    matrix.SetColumn(2, Vector3.forward);
    matrix.SetColumn(3, new Vector4(position.x, position.y, position.z, 0.0f));

    return new CombineInstance() { mesh = m, subMeshIndex = 0, transform = matrix };
  }

  protected void ClampWidth()
  {
    const int minWidth = 5; // Min width in units
    // Anything below 5 becomes 5.
    _width = Mathf.Max(_width, minWidth);
  }

  protected void ClampHeight()
  {
    const int minHeight = 5; // Min height in units
    _height = Mathf.Max(_height, minHeight);
  }
}
