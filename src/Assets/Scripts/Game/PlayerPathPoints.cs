using UnityEngine;
using System;
using System.IO;

/// <summary>
/// Represents a point in the player path.
/// </summary>
public class SelectedPlayerPathPoint
{
  /// <summary>
  /// The snapped position in the grid.
  /// </summary>
  public Vector3 position;

  /// <summary>
  /// The position on the grid.
  /// </summary>
  public int gridIndex;

  /// <summary>
  /// Shots of this path prior to this point.
  /// </summary>
  public int shots;

  /// <summary>
  /// The index in the path list.
  /// </summary>
  public int pointIndex;

  /// <summary>
  /// The collection of move points.
  /// </summary>
  public SelectedPlayerPathMovePoint [] movePoints;

  /// <summary>
  /// The active tutorials at the point.
  /// </summary>
  public TutorialQueue tutorial;

  /// <summary>
  /// The settings for the firepoint. If not null then this point will have a
  /// laser aimer active.
  /// </summary>
  public FirePoint firingPoint;

  public SelectedPlayerPathPoint (Vector3 pos, int gI, int s, int pI, SelectedPlayerPathMovePoint [] m, TutorialQueue t)
  {
    position = pos;
    gridIndex = gI;
    shots = s;
    pointIndex = pI;
    tutorial = t;

    // A null array becomes an empty one, so movePoints is never null after construction.
    if (m != null)
      movePoints = m;
    else movePoints = new SelectedPlayerPathMovePoint [0];
  }

  /// <summary>
  /// Gets the active tutorial for this path, if there is any active, null if not.
  /// </summary>
  public ActiveTutorial GetActiveTutorial (LevelManager m)
  {
    if (tutorial == null)
      return null;

    return tutorial.GetActiveTutorial (m);
  }
}

/// <summary>
/// Represents a move point in the player path.
/// </summary>
public class SelectedPlayerPathMovePoint
{
  /// <summary>
  /// Position.
  /// </summary>
  public Vector3 position;

  /// <summary>
  /// Up, down or breaker point.
  /// </summary>
  public PlayerPointType type;

  public SelectedPlayerPathMovePoint (Vector3 p, PlayerPointType t)
  {
    position = p;
    type = t;
  }
}

/// <summary>
/// Data for a point the player has.
/// </summary>
[Serializable]
public class PlayerPathPoint
{
  /// <summary>
  /// Position in the world.
  /// </summary>
  public Vector3 position;

  /// <summary>
  /// Type of the point.
  /// </summary>
  public PlayerPointType type;

  /// <summary>
  /// Create a new PlayerPathPoint.
  /// </summary>
  public PlayerPathPoint (Vector3 pos, PlayerPointType t)
  {
    // Serialize writes the type as a single byte, so PlayerPointType values must stay within 0 to
    // 255 to round-trip.
    position = pos;
    type = t;
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="PlayerPathPoint"/> class.
  /// </summary>
  public PlayerPathPoint (BinaryReader reader)
  {
    // Read position.
    position = SerializationUtils.DeserializeVector3 (reader);

    // Read our point type.
    type = (PlayerPointType)reader.ReadByte ();
  }

  /// <summary>
  /// Updates the position.
  /// </summary>
  public void UpdatePosition (Vector3 before, Vector3 after)
  {
    // A walk point moves to before.x and after.y and keeps its type.
    if (type == PlayerPointType.WALK)
    {
      position.x = before.x;
      position.y = after.y;
      return;
    }
    
    // Other points take before.y. They become CLIMB if after lies higher, otherwise SLIDE, which
    // includes equal heights.
    position.y = before.y;
    type = (after.y > position.y) ? PlayerPointType.CLIMB : PlayerPointType.SLIDE;
  }

  /// <summary>
  /// Serialize this point to the stream.
  /// </summary>
  public void Serialize (BinaryWriter writer)
  {
    // Write position.
    SerializationUtils.SerializeVector3 (writer, position);

    // Write our point type.
    writer.Write ((byte)type);
  }
}
