/*
 * Simulates a one-cell box on a fixed-point grid that rests until hit, then slides until blocked.
 * TicksUntilNextGridSpace sizes a step and Move advances by it. The box appends a keyframe
 * whenever its motion starts or stops, and the base class replays those keyframes. Each unblocked
 * Move registers the box in every free cell of the objects array that its footprint covers.
 */
using UnityEngine;

public class GridPhysicsBox : GridPhysicsObject
{
    public GridPhysicsBox()
    {
    }

    /// <summary>
    /// Places the box at rest at the center of cell (gX, gY) and registers it there, overwriting
    /// whatever that cell held.
    /// </summary>
    public override void Add(int gX, int gY, GridPhysicsObject[,] objects)
    {
        _gridX = gX;
        _gridY = gY;
        _localX = gridSpaceCenter;
        _localY = gridSpaceCenter;
        _xVelocity = 0;
        _yVelocity = 0;
        objects[gX, gY] = this;
    }

    // Returns the number of ticks until this object reaches the center of another grid space.
    public override long TicksUntilNextGridSpace()
    {
        // Returns -1 at rest. Otherwise each moving axis measures the signed distance to the next
        // cell center ahead: its own cell's center while short of it, else the neighbour's. At the
        // exact center that distance is unitsPerGridSpace moving right but 0 moving left. The
        // truncated quotient plus 1 is the first tick that reaches or passes that center, and the
        // smaller result of the moving axes wins.
        if (_xVelocity == 0 && _yVelocity == 0)
        {
            return -1;
        }

        long xOfCenter;
        if (_xVelocity < 0)
        {
            if (_localX >= gridSpaceCenter)
            {
                xOfCenter = -(_localX - gridSpaceCenter);
            }
            else
            {
                xOfCenter = -(_localX + gridSpaceCenter);
            }
        }
        else
        {
            if (_localX >= gridSpaceCenter)
            {
                xOfCenter = (unitsPerGridSpace - (_localX - gridSpaceCenter));
            }
            else
            {
                xOfCenter = (unitsPerGridSpace - (_localX + gridSpaceCenter));
            }
        }
        long yOfCenter;
        if (_yVelocity < 0)
        {
            if (_localY >= gridSpaceCenter)
            {
                yOfCenter = -(_localY - gridSpaceCenter);
            }
            else
            {
                yOfCenter = -(_localY + gridSpaceCenter);
            }
        }
        else
        {
            if (_localY >= gridSpaceCenter)
            {
                yOfCenter = (unitsPerGridSpace - (_localY - gridSpaceCenter));
            }
            else
            {
                yOfCenter = (unitsPerGridSpace - (_localY + gridSpaceCenter));
            }
        }

        long tX;
        if (_xVelocity != 0)
        {
            tX = xOfCenter / _xVelocity;
        }
        else
        {
            tX = -1;
        }
        long tY;
        if (_yVelocity != 0)
        {
            tY = yOfCenter / _yVelocity;
        }
        else
        {
            tY = -1;
        }
        if (tY < 0)
        {
            return tX + 1;
        }
        if (tX < 0)
        {
            return tY + 1;
        }
        if (tX < tY)
        {
            return tX + 1;
        }
        return tY + 1;
    }

    /**
        Moves the object across the number of ticks.

        Returns whether the object has moved to a new grid space.
    */
    public override bool Move(long ticks, GridSpaceOrientation[,] grid, GridPhysicsObject[,] objects)
    {
        // At rest the elapsed ticks still accumulate, so the next keyframe's duration covers the
        // idle time.
        if (_xVelocity == 0 && _yVelocity == 0)
        {
            _ticksSinceLastKeyframe += ticks;
            return false;
        }

        // Only one cell boundary per axis is detected. A step sized by TicksUntilNextGridSpace
        // ends just past the next center, which stays inside the neighbouring cell.
        long x = _localX + ticks * _xVelocity;
        long y = _localY + ticks * _yVelocity;

        int xDir = 0;
        int yDir = 0;

        if (x >= unitsPerGridSpace)
        {
            xDir = 1;
        }
        else if (x < 0)
        {
            xDir = -1;
        }
        if (y >= unitsPerGridSpace)
        {
            yDir = 1;
        }
        else if (y < 0)
        {
            yDir = -1;
        }
        int gX = _gridX + xDir;
        int gY = _gridY + yDir;

        // x and y are the location there
        long newX = x - xDir * unitsPerGridSpace;
        long newY = y - yDir * unitsPerGridSpace;

        int highX;
        int highY;
        int lowX;
        int lowY;

        // Find which grid spaces it's possibly colliding with on x axis
        if (newX > gridSpaceCenter)
        {
            lowX = gX;
            highX = gX + 1;
        }
        else if (newX < gridSpaceCenter)
        {
            lowX = gX - 1;
            highX = gX;
        }
        else
        {
            lowX = gX;
            highX = gX;
        }
        // Find which grid spaces it's possibly colliding with
        if (newY > gridSpaceCenter)
        {
            lowY = gY;
            highY = gY + 1;
        }
        else if (newY < gridSpaceCenter)
        {
            lowY = gY - 1;
            highY = gY;
        }
        else
        {
            lowY = gY;
            highY = gY;
        }

        bool collision = false;
        for (int i = lowY; i <= highY; i++)
        {
            for (int j = lowX; j <= highX; j++)
            {
                if (grid[j, i] == GridSpaceOrientation.None)
                {
                    continue;
                }
                collision = true;
                break;
            }
        }
        // Find which grid spaces it's possibly colliding with on x axis
        int lowXOld;
        int highXOld;
        // The starting footprint is found the same way. Every cell in it that still points at this
        // box is cleared before the outcome is known, so a blocked move re-registers only the home
        // cell.
        if (_localX > gridSpaceCenter)
        {
            lowXOld = _gridX;
            highXOld = _gridX + 1;
        }
        else if (_localX < gridSpaceCenter)
        {
            lowXOld = _gridX - 1;
            highXOld = _gridX;
        }
        else
        {
            lowXOld = _gridX;
            highXOld = _gridX;
        }
        // Find which grid spaces it's possibly colliding with
        int highYOld;
        int lowYOld;
        if (_localY > gridSpaceCenter)
        {
            highYOld = _gridY + 1;
            lowYOld = _gridY;
        }
        else if (_localY < gridSpaceCenter)
        {
            highYOld = _gridY;
            lowYOld = _gridY - 1;
        }
        else
        {
            highYOld = _gridY;
            lowYOld = _gridY;
        }

        // Free up grid space it's leaving regardless
        for (int i = lowYOld; i <= highYOld; i++)
        {
            for (int j = lowXOld; j <= highXOld; j++)
            {
                if (objects[j, i] != this)
                {
                    continue;
                }
                objects[j, i] = null;
            }
        }

        // Did not collide
        if (!collision)
        {
            // Occupy the new grid space if it's not taken
            for (int i = lowY; i <= highY; i++)
            {
                for (int j = lowX; j <= highX; j++)
                {
                    if (objects[j, i] != null)
                    {
                        continue;
                    }
                    objects[j, i] = this;
                }
            }
            // Cells held by another object keep that object, so the box can be registered in fewer
            // cells than it covers. Any unblocked step returns true, even when gX and gY equal the
            // old cell.
            _localX = newX;
            _localY = newY;
            _gridX = gX;
            _gridY = gY;

            _ticksSinceLastKeyframe += ticks;
            return true;
        }
        // Blocked: the box goes back to its old cell's center instead of stopping at the contact
        // point. The keyframe's duration includes this step's ticks, and the box then comes to
        // rest.
        _localX = gridSpaceCenter;
        _localY = gridSpaceCenter;
        objects[_gridX, _gridY] = this;

        // Create a new keyframe
        PhysicsKeyframe keyframe;
        keyframe = new PhysicsKeyframe();
        keyframe.gridX = _gridX;
        keyframe.gridY = _gridY;
        keyframe.localX = _localX;
        keyframe.localY = _localY;
        keyframe.ticks = _ticksSinceLastKeyframe + ticks;
        _keyframes.Add(keyframe);

        _xVelocity = 0;
        _yVelocity = 0;
        _ticksSinceLastKeyframe = 0;

        return false;
    }

    public override void CheckCollisions(GridPhysicsObject[,] objects)
    {
    }

    /// <summary>
    /// Velocities add to any motion already under way. The keyframe marks the cell center, where a
    /// resting box sits after Add or a blocked Move, and closes the idle span counted so far.
    /// </summary>
    public void Hit(long xV, long yV)
    {
        _xVelocity += xV;
        _yVelocity += yV;

        // Create a new keyframe
        PhysicsKeyframe keyframe;
        keyframe = new PhysicsKeyframe();
        keyframe.gridX = _gridX;
        keyframe.gridY = _gridY;
        keyframe.localX = gridSpaceCenter;
        keyframe.localY = gridSpaceCenter;
        keyframe.ticks = _ticksSinceLastKeyframe;
        _keyframes.Add(keyframe);

        _ticksSinceLastKeyframe = 0;
    }
}
