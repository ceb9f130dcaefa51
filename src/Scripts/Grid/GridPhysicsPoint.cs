/*
 * Simulates a fired point that moves in straight lines and bounces off solid and diagonal grid
 * cells until it has collided 10 times. Fire sets the start and the velocity.
 * TicksUntilNextGridSpace sizes each step to end just past the next cell edge or diagonal. Move
 * advances by that step, tests the cell it lands in and reflects on contact. CheckCollisions
 * bounces the point off a box in its new cell, and every launch and bounce adds a keyframe.
 */
using UnityEngine;

public class GridPhysicsPoint : GridPhysicsObject
{
    protected int _collisions;
    protected int _lastGridX;
    protected int _lastGridY;
    protected long _lastLocalX;
    protected long _lastLocalY;

    public GridPhysicsPoint()
    {
    }

    public override void Add(int gX, int gY, GridPhysicsObject[,] objects)
    {
        // Registers the point at its stored cell without changing its position, overwriting that
        // entry.
        objects[_gridX, _gridY] = this;
    }

    /// <summary>
    /// Starts a shot from the center of cell p with velocity xDir * 400 and yDir * 400 units per
    /// tick, so directions (1, -1) give (400, -400). The launch keyframe's ticks are not set here.
    /// </summary>
    public void Fire(long xDir, long yDir, GridPoint p)
    {
        // Create a new keyframe
        PhysicsKeyframe keyframe;
        keyframe = new PhysicsKeyframe();
        keyframe.gridX = p.x;
        keyframe.gridY = p.y;
        keyframe.localX = gridSpaceCenter;
        keyframe.localY = gridSpaceCenter;
        _keyframes.Add(keyframe);

        _gridX = p.x;
        _gridY = p.y;
        _localX = gridSpaceCenter;
        _localY = gridSpaceCenter;
        _xVelocity = xDir * 25 * timeUnitsPerSecond;
        _yVelocity = yDir * 25 * timeUnitsPerSecond;
    }

    // Returns the number of ticks until this object reaches the center of another grid space.
    public override long TicksUntilNextGridSpace()
    {
        // Returns -1 once 10 collisions are counted or when at rest. Unlike the box, the axis
        // distances here run to the cell edge ahead, local 0 or unitsPerGridSpace, not to a
        // center.
        if (_collisions >= 10)
        {
            return -1;
        }
        if (_xVelocity == 0 && _yVelocity == 0)
        {
            return -1;
        }

        long xOfCenter;
        if (_xVelocity < 0)
        {
            xOfCenter = -_localX;
        }
        else
        {
            xOfCenter = unitsPerGridSpace - _localX;
        }
        long yOfCenter;
        if (_yVelocity < 0)
        {
            yOfCenter = -_localY;
        }
        else
        {
            yOfCenter = unitsPerGridSpace - _localY;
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

        // The same is done in rotated coordinates x + y and y - x, whose zero lines modulo one
        // cell are the cell's diagonals, so a step also ends just past a diagonal. Sums are folded
        // back into one cell: a local x of 3/4 and y of 1/2 of a cell sum to 5/4, stored as 1/4.
        long xPlusYVelocity = _xVelocity + _yVelocity;
        long yMinusXVelocity = _yVelocity - _xVelocity;
        long localXPlusY = _localX + _localY;
        long localYMinusX = unitsPerGridSpace + _localY - _localX;
        // Normalize it for the grid space
        if (localXPlusY >= unitsPerGridSpace)
        {
            localXPlusY -= unitsPerGridSpace;
        }
        // Normalize it for the grid space
        if (localYMinusX >= unitsPerGridSpace)
        {
            localYMinusX -= unitsPerGridSpace;
        }
        long xPlusYOfCenter;
        if (xPlusYVelocity < 0)
        {
            xPlusYOfCenter = -localXPlusY;
        }
        else
        {
            xPlusYOfCenter = unitsPerGridSpace - localXPlusY;
        }
        long yMinusXOfCenter;
        if (yMinusXVelocity < 0)
        {
            yMinusXOfCenter = -localYMinusX;
        }
        else
        {
            yMinusXOfCenter = unitsPerGridSpace - localYMinusX;
        }
        // The incline time competes with tX and the decline time with tY. Only the smallest
        // non-negative time is returned, so which slot each one lands in does not matter.
        if (xPlusYVelocity != 0)
        {
            long tIncline = xPlusYOfCenter / xPlusYVelocity;
            if (tX < 0 || tIncline < tX)
            {
                tX = tIncline;
            }
        }
        if (yMinusXVelocity != 0)
        {
            long tDecline = yMinusXOfCenter / yMinusXVelocity;
            if (tY < 0 || tDecline < tY)
            {
                tY = tDecline;
            }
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
        Move 1 amount of forward. If I collide, I move 1 amount back, then backwards next time

        Returns whether the object has moved to a new grid space.
    */
    public override bool Move(long ticks, GridSpaceOrientation[,] grid, GridPhysicsObject[,] objects)
    {
        // After 10 collisions the point no longer moves.
        if (_collisions >= 10)
        {
            return false;
        }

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

        bool collision;
        // xPlusY compares newX + newY with one cell, and yMinusX compares newY with newX, offset
        // by a cell. Upper_Left blocks when newY < newX, and Upper_Right when the sum is below a
        // cell. Bottom_Left blocks when the sum reaches a cell, and Bottom_Right when newY >=
        // newX. Any other non-None cell blocks entirely.
        long xPlusY = newX + newY;
        long yMinusX = unitsPerGridSpace + newY - newX;
        // Normalized. xPlusY in [0, 2)
        switch (grid[gX, gY])
        {
            case GridSpaceOrientation.Upper_Left_Angled:
                collision = (yMinusX < unitsPerGridSpace);
                break;
            case GridSpaceOrientation.Upper_Right_Angled:
                collision = (xPlusY < unitsPerGridSpace);
                break;
            case GridSpaceOrientation.Bottom_Left_Angled:
                collision = (xPlusY >= unitsPerGridSpace);
                break;
            case GridSpaceOrientation.Bottom_Right_Angled:
                collision = (yMinusX >= unitsPerGridSpace);
                break;
            default:
                collision = (grid[gX, gY] != GridSpaceOrientation.None);
                break;
        }

        // Here tX and tY are positions, not times: the point two ticks before the step's end, in
        // the old cell's coordinates. With a step of t + 1 from TicksUntilNextGridSpace, that is
        // tick t - 1, just short of the boundary crossed.
        long err = ticks - 2;
        // Find ticks, reduce slightly to handle precision
        long tX = _localX + err * _xVelocity;
        long tY = _localY + err * _yVelocity;

        // No collision at all
        if (!collision)
        {
            // Free up the old grid space
            if (objects[_gridX, _gridY] == this)
            {
                objects[_gridX, _gridY] = null;
            }
            // Occupy the new grid space if it's not yet taken
            if (objects[gX, gY] == null)
            {
                objects[gX, gY] = this;
            }

            _lastLocalX = tX;
            _lastLocalY = tY;
            _lastGridX = _gridX;
            _lastGridY = _gridY;

            _localX = newX;
            _localY = newY;
            _gridX = gX;
            _gridY = gY;
            _ticksSinceLastKeyframe += ticks;

            return true;
        }
        _localX = tX;
        _localY = tY;

        // Create a new keyframe
        PhysicsKeyframe keyframe;
        keyframe = new PhysicsKeyframe();
        keyframe.gridX = _gridX;
        keyframe.gridY = _gridY;
        keyframe.localX = _localX;
        keyframe.localY = _localY;
        keyframe.ticks = _ticksSinceLastKeyframe + ticks;
        _keyframes.Add(keyframe);

        _collisions++;

        // On collision, revert to last grid space, switch to other direction, and move forwards
        GridSpaceOrientation orientation = grid[gX, gY];
        if (!GridOrientationUtils.CheckAngled(orientation))
        {
            // Reflect it across a point
            if (xDir != 0)
            {
                _xVelocity = -_xVelocity;
            }
            if (yDir != 0)
            {
                _yVelocity = -_yVelocity;
            }
        }
        else
        {
            // Angled cells reflect across the diagonal by negating one rotated component and
            // rotating back. Velocity (400, 0) hitting Upper_Right_Angled has sum 400 and
            // difference -400, and negating the sum gives (0, -400). Halving is exact because sum
            // and difference share parity.
            long xPlusYVelocity = _xVelocity + _yVelocity;
            long yMinusXVelocity = _yVelocity - _xVelocity;
            // Reflect it around a line
            if (orientation == GridSpaceOrientation.Upper_Right_Angled || orientation == GridSpaceOrientation.Bottom_Left_Angled)
            {
                xPlusYVelocity = -xPlusYVelocity;
            }
            else
            {
                yMinusXVelocity = -yMinusXVelocity;
            }
            _xVelocity = (xPlusYVelocity - yMinusXVelocity) / 2;
            _yVelocity = (xPlusYVelocity + yMinusXVelocity) / 2;
        }
        // The method then returns true after a bounce while fewer than 10 collisions are counted,
        // and false once the tenth is recorded.
        _ticksSinceLastKeyframe = 0;
		
        // On collision, stop calculations
        return _collisions < 10;
    }

    /// <summary>
    /// Uses the position saved by the latest unblocked Move. If the current cell holds a box, the
    /// box receives this point's velocity, and each component whose cell index changed in that step
    /// is reversed. The point then returns to the saved spot in the previous cell, while any other
    /// occupant is ignored.
    /// </summary>
    public override void CheckCollisions(GridPhysicsObject[,] objects)
    {
        // Collision is guaranteed to not occur at the end.
        GridPhysicsObject obj = objects[_gridX, _gridY];
        if (obj == this || obj == null)
        {
            return;
        }
        GridPhysicsBox box = obj as GridPhysicsBox;

        if (box == null)
        {
            return;
        }
        box.Hit(_xVelocity, _yVelocity);
        if (_gridX != _lastGridX)
        {
            _xVelocity = -_xVelocity;
        }
        if (_gridY != _lastGridY)
        {
            _yVelocity = -_yVelocity;
        }
        _gridX = _lastGridX;
        _gridY = _lastGridY;
        _localX = _lastLocalX;
        _localY = _lastLocalY;

        // Create a new keyframe
        PhysicsKeyframe keyframe;
        keyframe = new PhysicsKeyframe();
        keyframe.gridX = _gridX;
        keyframe.gridY = _gridY;
        keyframe.localX = _localX;
        keyframe.localY = _localY;
        keyframe.ticks = _ticksSinceLastKeyframe;
        _keyframes.Add(keyframe);
        _ticksSinceLastKeyframe = 0;

        _collisions++;
    }
}
