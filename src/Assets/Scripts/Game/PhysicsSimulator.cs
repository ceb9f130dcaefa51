using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Simulates grid physics and movement.
/// </summary>
public class PhysicsSimulator : MonoBehaviour
{
  protected GridSpaceOrientation [,] _physicsGrid;
  protected GridPhysicsObject [,] _occupiedSpaces;
  protected GridPhysicsObject _physicsObject;
  protected LevelSettings _settings;
  protected GridPhysicsBox [] _objects;

  /// <summary>
  /// Init the physics for the specified settings.
  /// </summary>
  /// <param name="settings">Settings.</param>
  public void Init (LevelSettings settings)
  {
    _settings = settings;
    _physicsGrid = new GridSpaceOrientation [settings.grid.width, settings.grid.height];
    _occupiedSpaces = new GridPhysicsObject [settings.grid.width, settings.grid.height];

    // Handle all of the 1x1 objecst.
    _objects = settings.transform.GetComponentsInChildren<GridPhysicsBox> ();

    for (var i = 0; i < _objects.Length; ++i)
    {
      // Scale 1 with localPosition, so child positions are read in grid units relative to the
      // level.
      GridPoint point = GridUtils.PointAtPosition (_settings.grid.width, _settings.grid.height, _objects [i].transform.localPosition, false, 1);
      _objects [i].Add (point.x, point.y, _occupiedSpaces);
    }

    // Construct a 2D array of the platforms
    var grid = settings.grid;
    // Flattened grid spaces are unpacked into the 2D array used by Move.
    for (var i = 0; i < grid.gridSpaces.Length; ++i)
    {
      GridPoint point = GridUtils.IndexToPoint (grid.width, grid.height, i);
      _physicsGrid [point.x, point.y] = grid.gridSpaces [i];
    }
  }

  /// <summary>
  /// Simulate the path of the specified object.
  /// </summary>
  public void Simulate (GridPhysicsObject o)
  {
    _physicsObject = o;
    _physicsObject.Add (0, 0, _occupiedSpaces);

    var cont = true;
    var steps = 0;

    while (cont)
    {
      // Get the amount of ticks until then next grid space
      var ticks = _physicsObject.TicksUntilNextGridSpace ();

      // Check the other objects
      for (var i = 0; i < _objects.Length; ++i)
      {
        var indTicks = _objects [i].TicksUntilNextGridSpace ();
        if (indTicks <= 0) continue;
        if (indTicks < ticks || ticks < 0) ticks = indTicks;
      }

      // Break if it's bad.
      if (ticks < 0)
      {
        Debug.Log ("ticks bad");
        break;
      }

      // Now move by that amount
      cont = _physicsObject.Move (ticks, _physicsGrid, _occupiedSpaces);

      for (var i = 0; i < _objects.Length; ++i)
        cont = _objects [i].Move (ticks, _physicsGrid, _occupiedSpaces) || cont;

      // Collisions are checked only after all objects have moved this step.
      _physicsObject.CheckCollisions (_occupiedSpaces);

      for (var i = 0; i < _objects.Length; ++i)
        _objects [i].CheckCollisions (_occupiedSpaces);

      ++steps;
    }

    Debug.Log (steps);
  }

  /// <summary>
  /// Playback the physics.
  /// </summary>
  public void Playback (Action callback)
  {
    // Requires Simulate to have run first, because replay reads _physicsObject.
    StartCoroutine (DoPlayback (callback));
  }

  /// <summary>
  /// Plays back the physics.
  /// </summary>
  protected IEnumerator DoPlayback (Action callback)
  {
    bool cont = true;
    float t = 0f;

    while (cont)
    {
      t += Time.deltaTime;
      // t is total elapsed time, so each Replay gets an absolute time, not a delta.
      cont = _physicsObject.Replay (t, _settings.grid);

      for (var i = 0; i < _objects.Length; ++i)
        cont = _objects [i].Replay (t, _settings.grid) || cont;

      yield return 0;
    }

    if (callback != null)
      callback ();
  }
}
