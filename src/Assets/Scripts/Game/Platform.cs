using UnityEngine;
using System;

/// <summary>
/// Class to contain functionality for platforms.
/// </summary>
[RequireComponent (typeof (MeshRenderer))]
[RequireComponent (typeof (BoxCollider))]
[RequireComponent (typeof (MeshFilter))]
public class Platform : MonoBehaviour
{
  /// <summary>
  /// The chance 1 in odds that it won't be destroyed.
  /// </summary>
  public int odds;

  /// <summary>
  /// Width 1x1 Meshes.
  /// </summary>
  public Mesh [] meshesWidth1;

  /// <summary>
  /// Width 2x1 Meshes.
  /// </summary>
  public Mesh [] meshesWidth2;

  /// <summary>
  /// Width 3x1 Meshes.
  /// </summary>
  public Mesh [] meshesWidth3;

  /// <summary>
  /// Width 4x1 Meshes.
  /// </summary>
  public Mesh [] meshesWidth4;

  /// <summary>
  /// Width 5x1 Meshes.
  /// </summary>
  public Mesh [] meshesWidth5;

  /// <summary>
  /// Width 6x1 Meshes.
  /// </summary>
  public Mesh mesh6x1;

  [HideInInspector]
  [SerializeField]
  protected int _width = 1;

  [SerializeField]
  [HideInInspector]
  protected int _height = 1;

  /// <summary>
  /// Gets or sets the width.
  /// </summary>
  /// <value>The width.</value>
  public int width
  {
    get { return _width; }

    set
    {
      // Width 6 exists only as 6x1, so 6 is allowed only when height is 1.
      var val = (_height == 1) ? Mathf.Clamp (value, 1, 6) : Mathf.Clamp (value, 1, 5);

      if (val != _width)
      {
        _width = val;
        SetCollider ();
      }
    }
  }

  /// <summary>
  /// Gets or sets the height.
  /// </summary>
  /// <value>The height.</value>
  public int height
  {
    get { return _height; }

    set
    {
      // Mirrors width, so meshesWidth1 needs six entries and the other arrays need five.
      var val = (_width == 1) ? Mathf.Clamp (value, 1, 6) : Mathf.Clamp (value, 1, 5);

      if (val != _height)
      {
        _height = val;
        SetCollider ();
      }
    }
  }

  /// <summary>
  /// Gets the mesh.
  /// </summary>
  /// <value>The mesh.</value>
  public Mesh mesh
  {
    get
    {
      switch (_width)
      {
        case 1:
        return meshesWidth1 [_height - 1];
        case 2:
        return meshesWidth2 [_height - 1];
        case 3:
        return meshesWidth3 [_height - 1];
        case 4:
        return meshesWidth4 [_height - 1];
        case 5:
        return meshesWidth5 [_height - 1];
      }

      // Only width 6 reaches this point, and the setters force height 1 for it.
      return mesh6x1;
    }
  }

  #region Unity Callbacks

  /// <summary>
  /// Awake this instance.
  /// </summary>
  public void Awake ()
  {
    // The int Range excludes its upper bound, so the platform survives with a chance of 1 in odds.
    // An odds of 1 always survives.
    if (UnityEngine.Random.Range (0, odds) != 0)
    {
      // Destroy is deferred to the end of the frame. Deactivating first hides the object and stops
      // it right away.
      gameObject.SetActive (false);
      Destroy (gameObject);
      return;
    }

    GetComponent<MeshFilter> ().sharedMesh = mesh;
    SetCollider ();
  }

  #endregion

  #region Protected

  /// <summary>
  /// Sets the collider.
  /// </summary>
  protected void SetCollider ()
  {
    var collider = GetComponent<BoxCollider> ();
    // Depth is fixed at 4 whatever the size.
    collider.size = new Vector3 (_width, _height, 4f);
  }

  #endregion
}
