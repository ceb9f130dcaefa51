/*
 * Base for grid physics objects whose positions are fixed-point: a cell index plus a local offset
 * per axis, where unitsPerGridSpace spans one cell and gridSpaceCenter is its middle. Velocity is
 * in units per tick. Subclasses simulate ahead and append keyframes, each holding a position and
 * the ticks elapsed since the previous keyframe. Replay walks those keyframes to animate the
 * transform, and Awake must create the list before any keyframe is recorded.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class GridPhysicsObject : MonoBehaviour
{
    public const long unitsPerGridSpace = 18014398509481984;   // (1 << 54)
    public const long ticksPerTimeUnit = 1048576;               // (1 << 20)
    public const long timeUnitsPerSecond = 16;
    public const long ticksPerSecond = ticksPerTimeUnit * timeUnitsPerSecond;
    public const long unitsPerTick = 1073741824;    // (1 << 30)
    public const long gridSpaceCenter = 9007199254740992;     // (1 << 53)

    protected int _gridX;
    protected int _gridY;
    protected long _localX;
    protected long _localY;
    protected long _xVelocity;
    protected long _yVelocity;

    protected List<PhysicsKeyframe> _keyframes;
    protected long _ticksSinceLastKeyframe;

    protected Grid _drawGrid;

    public abstract void Add(int gX, int gY, GridPhysicsObject[,] objects);

    // Returns the number of ticks until this object reaches the center of another grid space.
    public abstract long TicksUntilNextGridSpace();

    /**
        Moves the object across the number of ticks.

        Returns whether the object has moved to a new grid space.
    */
    public abstract bool Move(long ticks, GridSpaceOrientation[,] grid, GridPhysicsObject[,] objects);

    public abstract void CheckCollisions(GridPhysicsObject[,] objects);

    protected GridPhysicsObject()
    {
    }

    void Awake()
    {
        _keyframes = new List<PhysicsKeyframe>(20);
    }

    public virtual bool Replay(float time, Grid g)
    {
        _ticksSinceLastKeyframe = 0;

        if (_keyframes.Count == 0)
        {
            return false;
        }

        _drawGrid = g;

        // time is in time units of 2^20 ticks, so 1.5 becomes 1,572,864 ticks.
        long ticks = (long)(time * ticksPerTimeUnit);
        if (ticks < _keyframes[0].ticks)
        {
            // Do nothing
            return true;
        }

        // Keyframe ticks are durations, so they are summed. For durations 0, 100 and 50 and a
        // target of 120, the third keyframe is the first whose total exceeds it, giving f = (120 -
        // 100) / 50 = 0.4. i - 1 is never -1, because the earlier check keeps the first total at
        // or below ticks.
        long tickCount = 0;
        long prevTickCount = 0;
        for (int i = 0; i < _keyframes.Count; i++)
        {
            prevTickCount = tickCount;
            tickCount += _keyframes[i].ticks;
            if (tickCount > ticks)
            {
                float f = (float)(ticks - prevTickCount) / (float)(_keyframes[i].ticks);
                // The fraction
                Vector3 v = KeyframeToPosition(_keyframes[i - 1], g);
                Vector3 w = KeyframeToPosition(_keyframes[i], g);
                transform.position = Vector3.Lerp(v, w, f);
                return true;
            }
        }
        // Past the last keyframe the object rests at its final position and the list is cleared,
        // so later calls return false until new keyframes exist.
        transform.position = KeyframeToPosition(_keyframes[_keyframes.Count - 1], g);
        _keyframes.Clear();
        return false;
    }

    protected virtual Vector3 KeyframeToPosition(PhysicsKeyframe k, Grid g)
    {
        Vector3 v = GridUtils.PositionAtPoint(g.width, g.height, new GridPoint(k.gridX, k.gridY));
        // The local offset from the center, as a fraction of a cell, is added to the cell's
        // position: local 0 adds -0.5 and the center adds 0.
        return v + new Vector3((k.localX - gridSpaceCenter) / (float)unitsPerGridSpace, (k.localY - gridSpaceCenter) / (float)unitsPerGridSpace, 0f);
    }
}
