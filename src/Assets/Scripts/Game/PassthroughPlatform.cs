using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Class to give platforms collision that doesn't extend outwards.
/// </summary>
[RequireComponent (typeof (BoxCollider))]
[RequireComponent (typeof (MeshRenderer))]
[RequireComponent (typeof (MeshFilter))]
public class PassthroughPlatform : SaveableObject
{
  /// <summary>
  /// Mesh for the left side of the platform.
  /// </summary>
  public Mesh leftMesh;

  /// <summary>
  /// Mesh for the right side of the platform.
  /// </summary>
  public Mesh rightMesh;

  /// <summary>
  /// Meshes that make up edges of rotators and trailers.
  /// </summary>
  public Mesh[] fillMeshes;

  // Track smoothing left.
  protected bool _smoothLeft;

  // Track smoothing right.
  protected bool _smoothRight;

  [HideInInspector]
  [SerializeField]
  protected int _width = 2;

  /// <summary>
  /// Gets or sets the width.
  /// </summary>
  /// <value>The width.</value>
  public int width
  {
    get { return _width; }

    set
    {
      // Unlike MovingPlatform, values below 2 are raised to 2 instead of ignored.
      var val = Mathf.Max (value, 2);
      if (val == _width) return;

      _width = val;
      ResizeCollider ();
    }
  }

  #region Overrides

  /// <summary>
  /// Serializes the data.
  /// </summary>
  /// <param name="writer">Writer.</param>
  public override void SerializeData (BinaryWriter writer)
  {
    base.SerializeData (writer);

    writer.Write (_width);
  }

  /// <summary>
  /// Deserializes the data.
  /// </summary>
  /// <param name="reader">Reader.</param>
  /// <param name="version">Version.</param>
  public override void DeserializeData (BinaryReader reader, byte version)
  {
    base.DeserializeData (reader, version);
    // Must mirror SerializeData. Width is not clamped on read.
    _width = reader.ReadInt32 ();
  }

  /// <summary>
  /// Called when the game starts.
  /// </summary>
  public override void OnPlay ()
  {
    base.OnPlay ();

    // Smooth must run before this, because the end caps depend on flags it sets.
    GetComponent<MeshFilter> ().sharedMesh = GenerateMesh ();
    ResizeCollider ();
  }

  #endregion

  /// <summary>
  /// Generates the mesh.
  /// </summary>
  public Mesh GenerateMesh ()
  {
    // Define variables
    var amount = _width;
    var meshes = new List<CombineInstance> (_width);

    // Start position needs to be at one side depending on if right side smoothing is wanted
    var position = new Vector3 (-_width * 0.5f + 0.5f, 0f, -5f);

    // Create left side if wanted.
    if (_smoothLeft)
    {
      // The left cap takes the first slot, so the fill starts one tile further right.
      --amount;
      meshes.Add (CombineMesh (leftMesh, position));
      ++position.x;
    }

    // Create right side if wanted.
    if (_smoothRight)
    {
      --amount;
      // The right cap takes the last slot. Reducing amount stops the fill before it.
      meshes.Add (CombineMesh (rightMesh, new Vector3 (_width * 0.5f - 0.5f, 0f, -5f)));
    }

    // Create the meshes that make up the masse
    for (var i = 0; i < amount; ++i)
    {
      var pos = position + new Vector3 (i, 0f, 0);
      meshes.Add (CombineMesh (fillMeshes [UnityEngine.Random.Range (0, fillMeshes.Length)], pos));
    }

    var mesh = new Mesh ();
    mesh.CombineMeshes (meshes.ToArray ());

    return mesh;
  }

  /// <summary>
  /// Determines if this platform should be smooth.
  /// </summary>
  public void Smooth (Grid g)
  {
    // Vars
    var position = transform.position;
    // One tile beyond each edge. For width 4 the offset is 2.5, the centre of each neighbouring
    // cell.
    var offset = new Vector3 ((_width * 0.5f) + 0.5f, 0f, 0f);

    // Grab points to the left and right and do a check.
    var leftPoint = GridUtils.PointAtPosition (g.width, g.height, position - offset, false, g.scale);
    var rightPoint = GridUtils.PointAtPosition (g.width, g.height, position + offset, false, g.scale);

    // An empty neighbour means that end is exposed and gets a cap. The flags are only ever set,
    // never cleared.
    if (g [leftPoint] == GridSpaceOrientation.None)
      _smoothLeft = true;

    if (g [rightPoint] == GridSpaceOrientation.None)
      _smoothRight = true;
  }

  #region Protected

  /// <summary>
  /// Combines the mesh.
  /// </summary>
  protected CombineInstance CombineMesh (Mesh m, Vector3 position)
  {
    var mat = new Matrix4x4 ();
    mat.SetColumn (0, Vector3.right);
    mat.SetColumn (1, Vector3.up);
    mat.SetColumn (2, Vector3.forward);
    mat.SetColumn (3, new Vector4 (position.x, position.y, position.z, 0));

    return new CombineInstance
    {
      mesh = m,
      subMeshIndex = 0,
      transform = mat
    };
  }

  /// <summary>
  /// Resizes the collider.
  /// </summary>
  protected void ResizeCollider ()
  {
    var collider = GetComponent<Collider> () as BoxCollider;
    // The mesh is centred on the origin, so the collider is too.
    collider.center = Vector3.zero;
    collider.size = new Vector3 (_width, 1f, 30f); // Z must always be 30.
  }

  #endregion
}
