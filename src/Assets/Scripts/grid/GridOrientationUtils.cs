/*
 * Builds level geometry from a flat grid of GridSpaceOrientation values, addressed here as index =
 * x + y * width. It classifies each space's tile shape from a 5x5 neighbourhood. It also flags
 * which spaces border open space and turns those flags into box and diagonal collider
 * descriptions, and it builds 2D shadow quads. GetSurroundingIndices produces the slot array that
 * GetSpaceOrientation and its helpers read, while GetEdges or GetConnectedPoints produce a
 * per-space flag byte that SampleBlockColliders and SampleAngledColliders consume. All members are
 * static and keep no state between calls; the only shared data are the caller's arrays.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridOrientationUtils
{
    #region Constants

    /// <summary>
    /// Per-space flag bits stored in the byte arrays built by GetConnectedPoints and GetEdges; a
    /// space can carry several at once. selectedBit marks spaces picked by a flood fill or, in the
    /// grid-only GetEdges, every space that is not filled.
    /// </summary>
    public const byte selectedBit = (1 << 0);
    /// <summary>
    /// Set once a space has been visited; SetPointOccupied returns on spaces already carrying it,
    /// and SampleAngledColliders only considers spaces that carry it.
    /// </summary>
    public const byte checkedBit = (1 << 1);
    /// <summary>
    /// Marks a space bordering the selected region; SampleBlockColliders starts a collider run only
    /// at a space carrying this bit.
    /// </summary>
    public const byte edgeBit = (1 << 2);

    #endregion Constants

    #region Class Functions

    /// <summary>
    /// Maps each position of the row-major 5x5 scan in GetSurroundingIndices to the slot it is
    /// written to in the returned array. Scan position 0, at (x-2, y-2), goes to slot 9, and scan
    /// position 12, the requested index itself, goes to slot 0. GetSpaceOrientation and its helpers
    /// read fixed slots of the result, so editing this table changes which cell every slot refers
    /// to.
    /// </summary>
    public static readonly int[] surroundingOrder = new int[]
    {
        9,  10, 11, 12, 13, 14,
        1,  2,  3,  15, 16,  4,
        0,  5,  17, 18,  6,  7,
        8,  19, 20, 21, 22, 23, 24
    };

    /// <summary>
    /// Relies on enum order: every value at or after Upper_Left_Angled counts as angled, so
    /// non-angled orientations must be declared before it.
    /// </summary>
    public static bool CheckAngled(GridSpaceOrientation orientation)
    {
        return (int)orientation >= (int)GridSpaceOrientation.Upper_Left_Angled;
    }

    /// <summary>
    /// True only strictly between None and Upper_Left_Angled; None, any value below it and every
    /// angled value count as not filled.
    /// </summary>
    public static bool CheckFilled(GridSpaceOrientation orientation)
    {
        return ((int)orientation > (int)GridSpaceOrientation.None 
            && (int)orientation < (int)GridSpaceOrientation.Upper_Left_Angled);
    }


    /// <summary>
    /// Returns an 5x5 list of indices surrounding the given index. 
    /// 
    /// (-1) is given for invalid indices falling outside the given width and height.
    /// 
    /// </summary>
    public static int[] GetSurroundingIndices(int width, int height, int index)
    {
        int arrayWidth = 5;
        int[] toReturn = new int[25];
        // Splits the index into row and column of a row-major grid; width 10 and index 23 give y
        // 2, x 3. The caller must pass an index inside the grid, as it is not range-checked here.
        int yCoord = index / width;
        int xCoord = index - (yCoord * width);

        // Corner of the 5x5 window in index terms; the window spans x-2..x+2 and y-2..y+2.
        int lowerX = xCoord - 2;
        int lowerY = yCoord - 2;

        for (int i = 0; i < toReturn.Length; i++)
        {
            int iYCoord = i / arrayWidth;
            int iXCoord = i - (iYCoord * arrayWidth);

            int checkX = lowerX + iXCoord;
            int checkY = lowerY + iYCoord;

            // Scatters rather than copies: the value for scan position i lands in slot
            // surroundingOrder[i]. With width 10 and index 23, scan position 0 is (1, 0), index 1,
            // and is written to slot 9.
            int indicesIndex = surroundingOrder[i];

            // Columns are tested on their own because a column outside the width would otherwise
            // wrap into the neighbouring row's index range.
            if (checkX < 0 || checkX >= width)
            {
                toReturn[indicesIndex] = -1;
            }
            else if (checkY < 0 || checkY >= height)
            {
                toReturn[indicesIndex] = -1;
            }
            else
            {
                toReturn[indicesIndex] = checkX + (checkY * width);
            }
        }

        return toReturn;
    }

    /// <summary>
    /// Classifies the space at slot 12 of an array from GetSurroundingIndices. An empty or off-grid
    /// space gives None and an angled space goes to AngledOrientation. Any other space takes
    /// NormalOrientation's result, which some cases then swap for a _Special variant.
    /// </summary>
    public static GridSpaceOrientation GetSpaceOrientation(int[] indices, GridSpaceOrientation[] grid, bool explicitValue = false)
    {
        // Slot 12 being -1 means off-grid, and values at or below None mean empty; both yield None
        // before any neighbour is read.
        if (indices[12] < 0) return GridSpaceOrientation.None;
        if ((int)grid[indices[12]] <= (int)GridSpaceOrientation.None) return GridSpaceOrientation.None;

        //Angled Case 
        if (CheckAngled(grid[indices[12]])) return AngledOrientation(indices, grid, explicitValue);

        //Regular Case
        GridSpaceOrientation result = NormalOrientation(indices, grid);

        // Off-grid slots read as Bottom_Left and so count as present; only an in-grid None clears
        // these flags. Slot 22 drives the bottom, left and right variants below, slot 2 the top
        // ones.
        bool cornerAlt = (OrientationAtIndex(indices[22], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None);
        bool sideAlt = (OrientationAtIndex(indices[2], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None);

        // Each listed case returns its _Special variant when its extra slot is empty and otherwise
        // breaks to return the plain result; orientations not listed return straight through
        // default.
        switch (result)
        {
            #region Corners
            case GridSpaceOrientation.Top_Left:
                {
                    if (!sideAlt)
                    {
                        return GridSpaceOrientation.Top_Left_Special;
                    }
                }
                break;
            case GridSpaceOrientation.Top_Right:
                {
                    if (!sideAlt)
                    {
                        return GridSpaceOrientation.Top_Right_Special;
                    }
                }
                break;
            case GridSpaceOrientation.Bottom_Left:
                {
                    if (!cornerAlt)
                    {
                        return GridSpaceOrientation.Bottom_Left_Special;
                    }
                }
                break;
            case GridSpaceOrientation.Bottom_Right:
                {
                    if (!cornerAlt)
                    {
                        return GridSpaceOrientation.Bottom_Right_Special;
                    }
                }
                break;
            #endregion
            #region Sides
            case GridSpaceOrientation.Top_Surrounded:
                {
                    if (!sideAlt)
                    {
                        return GridSpaceOrientation.Top_Surrounded_Special;
                    }
                }
                break;
            case GridSpaceOrientation.Bottom_Surrounded:
                {
                    if (!cornerAlt)
                    {
                        return GridSpaceOrientation.Bottom_Surrounded_Special;
                    }
                }
                break;
            case GridSpaceOrientation.Left_Surrounded:
                {
                    if (!cornerAlt)
                    {
                        return GridSpaceOrientation.Left_Surrounded_Special;
                    }
                }
                break;
            case GridSpaceOrientation.Right_Surrounded:
                {
                    if (!cornerAlt)
                    {
                        return GridSpaceOrientation.Right_Surrounded_Special;
                    }
                }
                break; 
            #endregion
            default:
                {
                    return result;
                }
        }

        return result;
    }

    /// <summary>
    /// Flood fills from index and returns the per-space flags: reached spaces carry checkedBit, and
    /// those matching val also carry selectedBit. With val true the fill spreads through angled and
    /// None spaces, with val false through every other space. Each direction stops at the first
    /// non-matching space, which stays checked but unselected.
    /// </summary>
    public static byte[] GetConnectedPoints(int index, int width, int height, GridSpaceOrientation[] grid, bool val)
    {
        byte[] open = new byte[grid.Length];

        // GridUtils converts the index to a point; SetPointOccupied then works in x, y and
        // rebuilds the index with the x + y * width layout.
        GridPoint p = GridUtils.IndexToPoint(width, height, index);

        SetPointOccupied(p.x, p.y, open, grid, width, val);

        return open;
    }

    /// <summary>
    /// Flags solid spaces touching the open region reachable from the start points. The region is
    /// flood filled with val true, so it includes angled spaces. A space outside it gets edgeBit
    /// when one of its four in-grid neighbours is selected and not angled, so touching only an
    /// angled selected space does not make an edge.
    /// </summary>
    public static byte[] GetEdges(int width, int height, GridSpaceOrientation[] grid, List<GridPoint> startIndices)
    {
        byte[] edges = new byte[grid.Length];

        //Set start as checked
        for (int i = 0; i < startIndices.Count; i++)
        {
            // All fills share one array, so a start point inside an area already filled from an
            // earlier start returns at once on checkedBit.
            SetPointOccupied(startIndices[i].x, startIndices[i].y, edges, grid, width, true);
        }

        //Check unselected spaces for surrounding selected spaces
        for (int i = 0; i < edges.Length; i++)
        {
            // Selected spaces form the open region and never get edgeBit; unreached empty spaces
            // are not selected and can still be flagged.
            if ((edges[i] & selectedBit) == selectedBit)
            {
                continue;
            }

            GridPoint pos = GridUtils.IndexToPoint(width, height, i);
            int newIndex;

            // A negative index is treated as off-grid here; the first matching side sets edgeBit
            // and the remaining sides are skipped.
            newIndex = GridUtils.PointToIndex(width, height, new GridPoint(pos.x, pos.y + 1)); //Check Above

            if (newIndex >= 0 && (edges[newIndex] & selectedBit) == selectedBit && !CheckAngled(grid[newIndex]))
            {
                edges[i] |= edgeBit;
                continue;
            }

            newIndex = GridUtils.PointToIndex(width, height, new GridPoint(pos.x, pos.y - 1)); //Check Below

            if (newIndex >= 0 && (edges[newIndex] & selectedBit) == selectedBit && !CheckAngled(grid[newIndex]))
            {
                edges[i] |= edgeBit;
                continue;
            }

            newIndex = GridUtils.PointToIndex(width, height, new GridPoint(pos.x - 1, pos.y)); //Check Left

            if (newIndex >= 0 && (edges[newIndex] & selectedBit) == selectedBit && !CheckAngled(grid[newIndex]))
            {
                edges[i] |= edgeBit;
                continue;
            }

            newIndex = GridUtils.PointToIndex(width, height, new GridPoint(pos.x + 1, pos.y)); //Check Right

            if (newIndex >= 0 && (edges[newIndex] & selectedBit) == selectedBit && !CheckAngled(grid[newIndex]))
            {
                edges[i] |= edgeBit;
                continue;
            }
        }

        return edges;
    }

    /// <summary>
    /// Grid-wide variant without a flood fill. Every space is checked, and every space that is not
    /// filled (None, angled or below None) is selected. Each filled space becomes an edge if any
    /// in-grid neighbour is exactly None, so an angled neighbour does not make an edge here.
    /// </summary>
    public static byte[] GetEdges(int width, int height, GridSpaceOrientation[] grid)
    {
        byte[] edges = new byte[grid.Length];


        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                int index = GridUtils.PointToIndex(width, height, new GridPoint(x, y));

                // Set on every space, so SampleAngledColliders accepts any angled space in a grid
                // flagged by this overload.
                edges[index] |= checkedBit;

                if (!CheckFilled(grid[index]))
                {
                    edges[index] |= selectedBit;
                    continue;
                }
                
                int newIndex = GridUtils.PointToIndex(width, height, new GridPoint(x, y + 1));
                
                // Only None counts as open; a neighbour holding an angled value or a value below
                // None does not.
                if (newIndex >= 0 && grid[newIndex] == GridSpaceOrientation.None) //Check Above
                {
                    edges[index] |= edgeBit;
                    continue;
                }

                newIndex = GridUtils.PointToIndex(width, height, new GridPoint(x, y - 1));
                
                if (newIndex >= 0 && grid[newIndex] == GridSpaceOrientation.None) //Check Below
                {
                    edges[index] |= edgeBit;
                    continue;
                }

                newIndex = GridUtils.PointToIndex(width, height, new GridPoint(x - 1, y)); 
                
                if (newIndex >= 0 && grid[newIndex] == GridSpaceOrientation.None) //Check Left
                {
                    edges[index] |= edgeBit;
                    continue;
                }

                newIndex = GridUtils.PointToIndex(width, height, new GridPoint(x + 1, y));

                if (newIndex >= 0 && grid[newIndex] == GridSpaceOrientation.None) //Check Right
                {
                    edges[index] |= edgeBit;
                    continue;
                }

            }
        }

        return edges;
    }

    /// <summary>
    /// Turns edge flags into horizontal box colliders one row tall. Each row is scanned in index
    /// order: a run starts at an edgeBit space and ends before the next selected space, or at the
    /// last edgeBit space when the row or array ends. Boxes that Merge accepts are then combined,
    /// and four border boxes are added unless createBorders is false.
    /// </summary>
    public static List<BlockColliderData> SampleBlockColliders(int width, int height, byte[] gridEdges, bool createBorders = true, float scale = 1)
    {
        List<BlockColliderData> data = new List<BlockColliderData>();

        // Z extent of every collider; it is not multiplied by scale.
        float depth = 30;
        int startIndex = -1;
        int endIndex = -1;

        // Index of the first space in the next row; reaching it closes any open run so a box never
        // spans two rows.
        int rowMarker = width;

        for (int i = 0; i < gridEdges.Length; i++)
        {
            // Checked before space i is examined, so space i is handled as the first space of its
            // new row.
            if (i == rowMarker)
            {
                rowMarker += width;

                if (startIndex != -1)
                {
                    // At a row end the run stops at endIndex, the last edgeBit space, so trailing
                    // non-edge spaces are dropped: flags edge, plain, edge, plain end the box
                    // after the third space.
                    data.Add(SampleBlockColliderData(startIndex, endIndex, width, height, depth, scale));
                    startIndex = -1;
                    endIndex = -1;
                }
            }

            if (startIndex == -1) //Looking for start
            {
                if ((gridEdges[i] & edgeBit) == edgeBit)
                {
                    startIndex = i;
                    endIndex = i;
                }
            }
            else
            {
                // Ending at a selected space uses i - 1, so plain spaces between edges are
                // covered: flags edge, plain, edge, selected at indices 0..3 give one box over
                // 0..2, width 3.
                if ((gridEdges[i] & selectedBit) == selectedBit) //End sample
                {
                    data.Add(SampleBlockColliderData(startIndex, i - 1, width, height, depth, scale));
                    startIndex = -1;
                    endIndex = -1;
                }

                // Moves the run end forward whenever the current space is an edge; a new run start
                // resets endIndex anyway.
                if ((gridEdges[i] & edgeBit) == edgeBit)
                {
                    endIndex = i;
                }
            }
        }

        //Add last edge on right
        if (startIndex != -1)
        {
            // Closes a run still open at the last space of the array.
            data.Add(SampleBlockColliderData(startIndex, endIndex, width, height, depth, scale));
        }

        //Merge Adjacent Block Colliders
        for (int i = 0; i < data.Count; i++)
        {
            for (int j = i + 1; j < data.Count;)
            {
                // When Merge returns true the j entry is removed and the same j is tested again
                // because the list has shifted, so every later entry is still compared with
                // data[i].
                if (data[i].Merge(data[j]))
                {
                    data.RemoveAt(j);
                }
                else
                {
                    j += 1;
                }
            }
        }

        if (!createBorders)
        {
            return data;
        }

        // Border slabs one unit thick, placed half a grid plus half a unit from the origin on each
        // side; height 10 puts the top slab at y 5.5. Top and bottom are width + 2 long to close
        // the corners, and all four use unscaled width and height, unlike the sampled boxes.
        BlockColliderData b1 = new BlockColliderData();
        b1.position = new Vector3(0, (height * 0.5f) + 0.5f, 0);
        b1.scale = new Vector3(width + 2, 1, depth);

        BlockColliderData b2 = new BlockColliderData();
        b2.position = new Vector3(0, -((height * 0.5f) + 0.5f), 0);
        b2.scale = new Vector3(width + 2, 1, depth);

        BlockColliderData b3 = new BlockColliderData();
        b3.position = new Vector3(-((width * 0.5f) + 0.5f), 0, 0);
        b3.scale = new Vector3(1, height, depth);

        BlockColliderData b4 = new BlockColliderData();
        b4.position = new Vector3((width * 0.5f) + 0.5f, 0, 0);
        b4.scale = new Vector3(1, height, depth);

        data.Add(b1);
        data.Add(b2);
        data.Add(b3);
        data.Add(b4);

        return data;
    }

    /// <summary>
    /// Builds one diagonal collider per run of equal angled spaces. Spaces are visited in index
    /// order and each run is sampled from its first space. SampleAngledColliderData marks every
    /// space of the run in gridAngled, so later members are skipped.
    /// </summary>
    public static List<AngledColliderData> SampleAngledColliders(int width, int height, byte[] gridEdges, GridSpaceOrientation[] grid, float scale = 1)
    {
        List<AngledColliderData> data = new List<AngledColliderData>();
        float depth = 30;

        bool[] gridAngled = new bool[grid.Length];

        for (int i = 0; i < gridAngled.Length; i++)
        {
            if (gridAngled[i])
            {
                continue;
            }

            AngledColliderData d;

            // A space needs checkedBit in gridEdges, so with the flood-filled GetEdges only angled
            // spaces the fill reached produce colliders.
            if (CheckAngled(grid[i]) && ((gridEdges[i] & checkedBit) == checkedBit)
                && SampleAngledColliderData(width, height, i, gridAngled, grid, depth, scale, out d))
            {
                data.Add(d);             
            }
        }

        return data;
    }

    /// <summary>
    /// Builds one shadow quad for each of the first count blocks, so count must not exceed
    /// blocks.Count. The light angle picks a quadrant, and the quadrant picks two opposite block
    /// corners as the casting edge. The far edge is that edge moved distance along (sin, cos) of
    /// the angle: angle 0 casts toward +y and 90 toward +x.
    /// </summary>
    public static ShadowData[] GenerateShadows(Grid grid, List<BlockColliderData> blocks, int count, float lightingAngle, float distance)
    {
        // Corners are in order: Bottom Left, Bottom Right, Top Left, Top Right
        int lampDirection;

        // Below 90 is quadrant 0, below 180 is 1, below 270 is 2, and everything else, including
        // 360 and above, is 3; negative angles fall in 0.
        if (lightingAngle < 90)
        {
            lampDirection = 0;
        }
        else if (lightingAngle < 180)
        {
            lampDirection = 1;
        }
        else if (lightingAngle < 270)
        {
            lampDirection = 2;
        }
        else
        {
            lampDirection = 3;
        }

        Vector3 shadowDir = new Vector3(
            Mathf.Sin(lightingAngle * Mathf.Deg2Rad),
            Mathf.Cos(lightingAngle * Mathf.Deg2Rad),
            0);

        ShadowData[] shadows = new ShadowData[count];

        // Z rises linearly with a block's y from the grid's lower edge at -height / 2, reaching 4
        // at the upper edge; with height 10 a block at y 0 gets (0 + 5) * 0.4 = 2.
        float zPerHeight = 4f / grid.height;
        float botPos = -grid.height * 0.5f;

        for (int i = 0; i < count; i++)
        {
            Vector3 p1;
            Vector3 p2;

            switch (lampDirection)
            {
                case 0:
                {
                    p1 = blocks[i].bottomRight;
                    p2 = blocks[i].topLeft;
                    break;
                }
                case 1:
                {
                    p1 = blocks[i].bottomLeft;
                    p2 = blocks[i].topRight;
                    break;
                }
                case 2:
                {
                    p1 = blocks[i].topLeft;
                    p2 = blocks[i].bottomRight;
                    break;
                }
                default:
                {
                    p1 = blocks[i].topRight;
                    p2 = blocks[i].bottomLeft;
                    break;
                }
            }

            //Calculate z for depth
            float zPos = (blocks[i].position.y - botPos) * zPerHeight;
            p1.z = zPos;
            p2.z = zPos; 

            ShadowData shadow = new ShadowData();
            // topLeft and topRight hold the casting edge and the bottom pair is that edge pushed
            // away from the light; the other overloads fill the quad the same way.
            shadow.topLeft = p1;
            shadow.topRight = p2;
            shadow.bottomLeft = p1 + shadowDir * distance;
            shadow.bottomRight = p2 + shadowDir * distance;
            shadows[i] = shadow;
        }

        return shadows;
    }

    /// <summary>
    /// Box-collider variant: the quadrant comes from the light angle plus each block's z rotation,
    /// corners are chosen in the collider's local box and moved to world space, and z is forced to
    /// 0. The offset direction comes from lightingAngle alone.
    /// </summary>
    public static ShadowData[] GenerateShadows(Grid grid, List<BoxCollider> blocks, int count, float lightingAngle, float distance)
    {
        // Corners are in order: Bottom Left, Bottom Right, Top Left, Top Right

        Vector3 shadowDir = new Vector3(
            Mathf.Sin(lightingAngle * Mathf.Deg2Rad),
            Mathf.Cos(lightingAngle * Mathf.Deg2Rad),
            0);

        ShadowData[] shadows = new ShadowData[count];

        for (int i = 0; i < count; i++)
        {
            Transform blockTransform = blocks[i].transform;

            float blockAngle = lightingAngle + blockTransform.eulerAngles.z;

            // Wraps by one turn each way only; exactly 360 is left as is and lands in quadrant 3.
            if (blockAngle > 360f)
            {
                blockAngle -= 360f;
            }

            if (blockAngle < 0f)
            {
                blockAngle += 360f;
            }

            int lampDirection;

            if (blockAngle < 90)
            {
                lampDirection = 0;
            }
            else if (blockAngle < 180)
            {
                lampDirection = 1;
            }
            else if (blockAngle < 270)
            {
                lampDirection = 2;
            }
            else
            {
                lampDirection = 3;
            }

            Vector3 p1;
            Vector3 p2;
            // BoxCollider center and size are in the collider's local space, so corners are built
            // locally and TransformPoint then applies the block's position, rotation and scale.
            Bounds bounds = new Bounds(blocks[i].center, blocks[i].size);

            switch (lampDirection)
            {
                case 0:
                {
                    p1 = new Vector3(bounds.max.x, bounds.min.y, 0);
                    p2 = new Vector3(bounds.min.x, bounds.max.y, 0);
                    break;
                }
                case 1:
                {
                    p1 = new Vector3(bounds.min.x, bounds.min.y, 0);
                    p2 = new Vector3(bounds.max.x, bounds.max.y, 0);
                    break;
                }
                case 2:
                {
                    p1 = new Vector3(bounds.min.x, bounds.max.y, 0);
                    p2 = new Vector3(bounds.max.x, bounds.min.y, 0);
                    break;
                }
                default:
                {
                    p1 = new Vector3(bounds.max.x, bounds.max.y, 0);
                    p2 = new Vector3(bounds.min.x, bounds.min.y, 0);
                    break;
                }
            }

            p1 = blockTransform.TransformPoint(p1);
            p2 = blockTransform.TransformPoint(p2);

            float zPos = 0; 
            p1.z = zPos;
            p2.z = zPos;

            ShadowData shadow = new ShadowData();
            shadow.topLeft = p1;
            shadow.topRight = p2;
            shadow.bottomLeft = p1 + shadowDir * distance;
            shadow.bottomRight = p2 + shadowDir * distance;
            shadows[i] = shadow;
        }

        return shadows;
    }

    /// <summary>
    /// Builds shadow edges from the grid itself rather than from colliders. It emits one segment
    /// for each run of filled spaces whose neighbour on the tested side is None, first along
    /// columns and then along rows. It then emits one segment for each diagonal run of the angled
    /// orientation chosen from the light angle. Finally every segment is pushed away from the light
    /// by distance.
    /// </summary>
    public static List<ShadowData> GenerateShadows(Grid grid, float lightingAngle, float distance)
    {
        // Corners are in order: Bottom Left, Bottom Right, Top Left, Top Right
        int lampDirection;

        if (lightingAngle < 90)
        {
            lampDirection = 0;
        }
        else if (lightingAngle < 180)
        {
            lampDirection = 1;
        }
        else if (lightingAngle < 270)
        {
            lampDirection = 2;
        }
        else
        {
            lampDirection = 3;
        }

        Vector3 shadowDir = new Vector3(
            Mathf.Sin(lightingAngle * Mathf.Deg2Rad),
            Mathf.Cos(lightingAngle * Mathf.Deg2Rad),
            0);

        // Initial capacity only; the list grows as needed.
        List<ShadowData> shadows = new List<ShadowData>(100);

        // Offset from a space to the neighbour tested for None: quadrant 0 looks at +x and +y, 1
        // at +x and -y, 2 at -x and -y, 3 at -x and +y.
        int xMod, yMod;

        switch (lampDirection)
        {
            case 0:
                {
                    xMod = 1;
                    yMod = 1;
                    break;
                }
            case 1:
                {
                    xMod = 1;
                    yMod = -1;
                    break;
                }
            case 2:
                {
                    xMod = -1;
                    yMod = -1;
                    break;
                }
            default:
                {
                    xMod = -1;
                    yMod = 1;
                    break;
                }
        }

        //Add Horizontal Segments
        int xLower = Mathf.Max(-xMod, 0);
        // Keeps i + xMod inside the grid: with xMod 1, columns 0..width-2 are scanned; with -1,
        // columns 1..width-1.
        int xMax = Mathf.Min(grid.width, grid.width - xMod);

        for (int i = xLower; i < xMax; i++)
        {
            int length = -1;

            // j runs one past the last row as a sentinel so a run reaching the final row is still
            // closed; length is -1 while no run is open and otherwise run size minus 1.
            for (int j = 0; j <= grid.height; j++)
            {
                bool addToLength = (j != grid.height);

                if (addToLength)
                {
                    addToLength &= CheckFilled(grid[new GridPoint(i, j)]);
                    addToLength &= (grid[new GridPoint(i + xMod, j)] == GridSpaceOrientation.None);
                }

                if (addToLength)
                {
                    length += 1;
                    continue;
                }
                else
                {
                    if (length < 0) //Continue if no segment already found
                    {
                        continue;
                    }

                    // The segment lies on the face shared with the tested neighbour, from the last
                    // run space j - 1 (+0.5 y) to the first, j - (length + 1) (-0.5 y). A run over
                    // rows 3..5 closes at j 6 with length 2, so its first space is row 6 - 3 = 3.
                    Vector3 p1 = GridUtils.PositionAtPoint(grid.width, grid.height, new GridPoint(i, j - 1), 1) + new Vector3(xMod * 0.5f, 0.5f, 0);
                    Vector3 p2 = GridUtils.PositionAtPoint(grid.width, grid.height, new GridPoint(i, j - (length + 1)), 1) + new Vector3(xMod * 0.5f, -0.5f, 0);

                    ShadowData shad = new ShadowData();

                    // Point order depends on the quadrant: 0 and 1 put the first run space in
                    // topLeft, 2 and 3 the last.
                    if (lampDirection < 2)
                    {
                        shad.topLeft = p2;
                        shad.topRight = p1;
                    }
                    else
                    {
                        shad.topLeft = p1;
                        shad.topRight = p2;
                    }
                    shadows.Add(shad);

                    length = -1;
                }
            }
        }


        //Add Vertical Segments
        int yLower = Mathf.Max(-yMod, 0);
        // Same bounds rule for rows: i + yMod stays within the height.
        int yMax = Mathf.Min(grid.height, grid.height - yMod);

        for (int i = yLower; i < yMax; i++)
        {
            int length = -1;

            for (int j = 0; j <= grid.width; j++)
            {
                bool addToLength = (j != grid.width);

                if (addToLength)
                {
                    addToLength &= CheckFilled(grid[new GridPoint(j, i)]);
                    // Here each row is scanned along x, testing the neighbouring row chosen by
                    // yMod.
                    addToLength &= (grid[new GridPoint(j, i + yMod)] == GridSpaceOrientation.None);
                }

                if (addToLength)
                {
                    length += 1;
                    continue;
                }
                else
                {
                    if (length < 0) //Continue if no segment already found
                    {
                        continue;
                    }

                    Vector3 p1 = GridUtils.PositionAtPoint(grid.width, grid.height, new GridPoint(j - 1, i), 1) + new Vector3(0.5f, yMod * 0.5f, 0);
                    Vector3 p2 = GridUtils.PositionAtPoint(grid.width, grid.height, new GridPoint(j - (length + 1), i), 1) + new Vector3(-0.5f, yMod * 0.5f, 0);

                    ShadowData shad = new ShadowData();

                    // Quadrants 0 and 3 put the last run space in topLeft, 1 and 2 the first.
                    if (lampDirection == 0 || lampDirection == 3)
                    {
                        shad.topLeft = p1;
                        shad.topRight = p2;
                    }
                    else
                    {
                        shad.topLeft = p2;
                        shad.topRight = p1;
                    }
                    shadows.Add(shad);

                    length = -1;
                }
            }
        }



        // Offsets the light angle by 45 degrees before the diagonal choices; only one wrap is
        // applied, so angles below -315 stay negative.
        float angleDiff = lightingAngle - 45;

        if (angleDiff < 0)
        {
            angleDiff += 360;
        }

        int maxLength = grid.height - 1;

        GridSpaceOrientation lookingOrientation;

        // angleDiff below 180 looks for Bottom_Right_Angled runs on the x - y diagonals, otherwise
        // Upper_Left_Angled.
        if (angleDiff < 180)
        {
            lookingOrientation = GridSpaceOrientation.Bottom_Right_Angled;
        }
        else
        {
            lookingOrientation = GridSpaceOrientation.Upper_Left_Angled;
        }

        //Add Bottom Left -> Upper Right Segments
        for (int j = -maxLength; j < grid.width; j++)
        {
            // j is the diagonal offset x - y, from -(height - 1) to width - 1, and each diagonal
            // starts where it enters the grid. With width 4 and height 3, j 1 visits (1,0), (2,1),
            // (3,2) and stops at the sentinel x 4.
            int y = Mathf.Max(-j, 0);
            int startX = Mathf.Max(j, 0);

            // max is one past the last x, limited so y never passes height - 1; reaching it closes
            // any open run.
            int max = Mathf.Min(j + maxLength + 1, grid.width);
            int k = -1;

            for (int i = startX; i <= max; i++, y++)
            {
                bool addToLength = (i != max);

                if (addToLength)
                {
                    addToLength &= (grid[new GridPoint(i, y)] == lookingOrientation);
                }

                if (addToLength)
                {
                    k += 1;
                    continue;
                }
                else
                {
                    if (k < 0) // Segment count not yet reached
                    {
                        continue;
                    }

                    // The segment goes corner to corner along the run, from the last space offset
                    // (+0.5, +0.5) to the first offset (-0.5, -0.5); k is run size minus 1.
                    Vector3 p1 = GridUtils.PositionAtPoint(grid.width, grid.height, new GridPoint(i - 1, y - 1), 1) + new Vector3(0.5f, 0.5f, 0);
                    Vector3 p2 = GridUtils.PositionAtPoint(grid.width, grid.height, new GridPoint(i - (k + 1), y - (k + 1)), 1) + new Vector3(-0.5f, -0.5f, 0);

                    ShadowData shad = new ShadowData();

                    if (lookingOrientation == GridSpaceOrientation.Bottom_Right_Angled)
                    {
                        shad.topLeft = p2;
                        shad.topRight = p1;
                    }
                    else
                    {
                        shad.topLeft = p1;
                        shad.topRight = p2;
                    }

                    shadows.Add(shad);

                    k = -1;
                }
            }
        }

        // Anti-diagonal runs use Upper_Right_Angled when angleDiff is below 90 or above 270,
        // otherwise Bottom_Left_Angled.
        if (angleDiff < 90 || angleDiff > 270)
        {
            lookingOrientation = GridSpaceOrientation.Upper_Right_Angled;
        }
        else
        {
            lookingOrientation = GridSpaceOrientation.Bottom_Left_Angled;
        }

        //Add Bottom Right -> Upper Left Segments
        for (int j = grid.width + maxLength - 1; j >= 0; j--)
        {
            // j is x + y, from width + height - 2 down to 0, and each anti-diagonal starts at its
            // largest in-grid x, walking toward smaller x and larger y. With width 4 and height 3,
            // j 3 visits (3,0), (2,1), (1,2) and stops at the sentinel x 0.
            int y = Mathf.Max(j - grid.width + 1, 0);
            int startX = Mathf.Min(j, grid.width - 1);

            int max = Mathf.Max(j - maxLength - 1, -1);
            int k = -1;

            for (int i = startX; i >= max; i--, y++)
            {
                bool addToLength = (i != max);

                if (addToLength)
                {
                    addToLength &= (grid[new GridPoint(i, y)] == lookingOrientation);
                }

                if (addToLength)
                {
                    k += 1;
                    continue;
                }
                else
                {
                    if (k < 0) // Segment count not yet reached
                    {
                        continue;
                    }

                    // The segment runs from the last space offset (-0.5, +0.5) to the first offset
                    // (+0.5, -0.5), following the anti-diagonal.
                    Vector3 p1 = GridUtils.PositionAtPoint(grid.width, grid.height, new GridPoint(i + 1, y - 1), 1) + new Vector3(-0.5f, 0.5f, 0);
                    Vector3 p2 = GridUtils.PositionAtPoint(grid.width, grid.height, new GridPoint(i + (k + 1), y - (k + 1)), 1) + new Vector3(0.5f, -0.5f, 0);

                    ShadowData shad = new ShadowData();

                    if (lookingOrientation == GridSpaceOrientation.Upper_Right_Angled)
                    {
                        shad.topLeft = p2;
                        shad.topRight = p1;
                    }
                    else
                    {
                        shad.topLeft = p1;
                        shad.topRight = p2;
                    }

                    shadows.Add(shad);

                    k = -1;
                }
            }
        }

        //Calc bottom Corners
        for (int i = 0; i < shadows.Count; i++)
        {
            // Assigning through the list indexer compiles only because ShadowData is a reference
            // type; each far edge is the casting edge moved distance along the light direction.
            shadows[i].bottomLeft = shadows[i].topLeft + shadowDir * distance;
            shadows[i].bottomRight = shadows[i].topRight + shadowDir * distance;
        }

        return shadows;
    }

    #endregion Class Functions

    #region Helper Functions

    /// <summary>
    /// One box over spaces start..end of the same row, centred between their two positions and as
    /// wide as the space count: start 12, end 14 gives width 3. Position and x, y size are scaled;
    /// depth is not.
    /// </summary>
    protected static BlockColliderData SampleBlockColliderData(int start, int end, int width, int height, float depth, float scale)
    {
        Vector3 position = (Vector3.Lerp(GridUtils.PositionAtIndex(width, height, start),
                            GridUtils.PositionAtIndex(width, height, end),
                            0.5f)) * scale;

        float cubeHeight = 1;
        float cubeWidth = (end - start) + 1;

        return new BlockColliderData()
        {
            position = position,
            scale = new Vector3(cubeWidth * scale, cubeHeight * scale, depth)
        };
    }

    /// <summary>
    /// Walks one diagonal from index while spaces keep the same orientation, marking each in
    /// angledGrid, and returns a square collider sized by the count. Orientations other than the
    /// four base angled values leave addVal 0 and return false, as does width 1 for the first pair,
    /// where width - 1 is 0.
    /// </summary>
    protected static bool SampleAngledColliderData(int width, int height, int index, bool[] angledGrid, GridSpaceOrientation[] grid, float depth, float gridScale, out AngledColliderData d)
    {
        d = new AngledColliderData();

        int addVal = 0;

        switch (grid[index])
        {
            case GridSpaceOrientation.Upper_Right_Angled:
            case GridSpaceOrientation.Bottom_Left_Angled:
                {
                    // A step of width - 1 moves to the next row one column lower in x; width + 1
                    // moves to the next row one column higher.
                    addVal = width - 1; //Check positions down and left
                }
                break;
            case GridSpaceOrientation.Upper_Left_Angled:
            case GridSpaceOrientation.Bottom_Right_Angled:
                {
                    addVal = width + 1; //Check positions down and right
                }
                break;
        }

        if (addVal == 0)
        {
            return false; //early exit
        }

        int checkIndex = index;
        bool check = true;
        float size = 0;

        Vector3 start = GridUtils.PositionAtIndex(width, height, checkIndex);
        Vector3 end = start;
        

        while (check)
        {
            // Stepping past either end of the array finishes the run, and the last in-range space
            // stays as end.
            if (checkIndex >= grid.Length || checkIndex < 0)
            {
                break;
            }

            check = grid[checkIndex] == grid[index];

            if (check)
            {
                size += 1;
                angledGrid[checkIndex] = true;
                end = GridUtils.PositionAtIndex(width, height, checkIndex);

                checkIndex += addVal;
                // Detects wrapping: a +1-column step landing in column 0, or a -1-column step
                // landing in column width - 1, has crossed the row's side. Width 8 from index 5
                // with width + 1 steps visits 5, 14, 23; then 32 lands in column 0 and the walk
                // stops at size 3.
                check = checkIndex % width != (addVal == width + 1 ? 0 : width - 1); //Stop where a step wraps past the side
            }
        }

        // Centre is halfway between the first and last space positions; the square's side equals
        // the run length, scaled by gridScale.
        d.position = Vector3.Lerp(start, end, 0.5f) * gridScale;
        d.scale = new Vector3(size * gridScale, size * gridScale, depth);
        d.direction = grid[index];

        return true;
    }

    /// <summary>
    /// Picks the angled value for an angled space. Without explicitValue the result depends only on
    /// which of slots 17, 11, 13 and 7 (the top, left, right and bottom flags) are filled. Exactly
    /// one of the four listed horizontal-plus-vertical pairs gives a base angled value; anything
    /// else gives None. With explicitValue the space keeps its own angled family and only the
    /// _Horizontal or _Vertical suffix is chosen.
    /// </summary>
    protected static GridSpaceOrientation AngledOrientation(int[] indices, GridSpaceOrientation[] grid, bool explicitValue)
    {
        bool top, left, bottom, right;

        //Check explicit
        if (!explicitValue)
        {
            // CheckFilled is used, so angled or None neighbours count as absent; off-grid slots
            // read as Bottom_Left.
            top = CheckFilled(OrientationAtIndex(indices[17], grid, GridSpaceOrientation.Bottom_Left));
            left = CheckFilled(OrientationAtIndex(indices[11], grid, GridSpaceOrientation.Bottom_Left));

            right = CheckFilled(OrientationAtIndex(indices[13], grid, GridSpaceOrientation.Bottom_Left));
            bottom = CheckFilled(OrientationAtIndex(indices[7], grid, GridSpaceOrientation.Bottom_Left));

            if (right && bottom && !left && !top)
            {
                return GridSpaceOrientation.Upper_Left_Angled;
            }

            if (left && bottom && !right && !top)
            {
                return GridSpaceOrientation.Upper_Right_Angled;
            }

            if (right && top && !left && !bottom)
            {
                return GridSpaceOrientation.Bottom_Left_Angled;
            }

            if (left && top && !right && !bottom)
            {
                return GridSpaceOrientation.Bottom_Right_Angled;
            }

            return GridSpaceOrientation.None;
        }

        //Allow duplication if direction is similar
        top = OrientationAtIndex(indices[17], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;
        // In explicit mode any value other than None counts as present, angled neighbours
        // included.
        left = OrientationAtIndex(indices[11], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;

        right = OrientationAtIndex(indices[13], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;
        bottom = OrientationAtIndex(indices[7], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;

        GridSpaceOrientation o = OrientationAtIndex(indices[12], grid, GridSpaceOrientation.Bottom_Left);

        // Both neighbours of the family's pair give the base value, only the horizontal one gives
        // _Horizontal, only the vertical one gives _Vertical, and neither falls through to None.
        // An Upper_Left family space with right present and bottom absent becomes
        // Upper_Left_Angled_Horizontal.
        switch (o)
        {
            case GridSpaceOrientation.Upper_Left_Angled:
            case GridSpaceOrientation.Upper_Left_Angled_Vertical:
            case GridSpaceOrientation.Upper_Left_Angled_Horizontal:
                {
                    if (right)
                    {
                        if (bottom)
                        {
                            return GridSpaceOrientation.Upper_Left_Angled;
                        }

                        return GridSpaceOrientation.Upper_Left_Angled_Horizontal; 
                    }
                    else if (bottom)
                    {
                        return GridSpaceOrientation.Upper_Left_Angled_Vertical;
                    }
                }
                break;
            case GridSpaceOrientation.Upper_Right_Angled:
            case GridSpaceOrientation.Upper_Right_Angled_Vertical:
            case GridSpaceOrientation.Upper_Right_Angled_Horizontal:
                {
                    if (left)
                    {
                        if (bottom)
                        {
                            return GridSpaceOrientation.Upper_Right_Angled;
                        }

                        return GridSpaceOrientation.Upper_Right_Angled_Horizontal;
                    }
                    else if (bottom)
                    {
                        return GridSpaceOrientation.Upper_Right_Angled_Vertical;
                    }
                }
                break;
            case GridSpaceOrientation.Bottom_Left_Angled:
            case GridSpaceOrientation.Bottom_Left_Angled_Vertical:
            case GridSpaceOrientation.Bottom_Left_Angled_Horizontal:
                {
                    if (right)
                    {
                        if (top)
                        {
                            return GridSpaceOrientation.Bottom_Left_Angled;
                        }

                        return GridSpaceOrientation.Bottom_Left_Angled_Horizontal;
                    }
                    else if (top)
                    {
                        return GridSpaceOrientation.Bottom_Left_Angled_Vertical;
                    }

                }
                break;
            case GridSpaceOrientation.Bottom_Right_Angled:
            case GridSpaceOrientation.Bottom_Right_Angled_Vertical:
            case GridSpaceOrientation.Bottom_Right_Angled_Horizontal:
                {
                    if (left)
                    {
                        if (top)
                        {
                            return GridSpaceOrientation.Bottom_Right_Angled;
                        }

                        return GridSpaceOrientation.Bottom_Right_Angled_Horizontal;
                    }
                    else if (top)
                    {
                        return GridSpaceOrientation.Bottom_Right_Angled_Vertical;
                    }
                }
                break;
        }

        return GridSpaceOrientation.None;
    }

    /// <summary>
    /// Chooses a tile shape for a filled space from eight neighbour flags, each true unless its
    /// slot holds None, so off-grid slots count as present. The tests run from most to least
    /// specific, so their order decides which shape wins. For example, the filled-diagonal tests
    /// must precede the two-side corner tests that the same flags would also match.
    /// </summary>
    protected static GridSpaceOrientation NormalOrientation(int[] indices, GridSpaceOrientation[] grid)
    {
        bool top, left, bottom, right;

        top = OrientationAtIndex(indices[17], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;
        left = OrientationAtIndex(indices[11], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;

        right = OrientationAtIndex(indices[13], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;
        bottom = OrientationAtIndex(indices[7], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;

        bool primaryCorner, alternateCorner;

        // Slots 16, 18, 6 and 8 feed the four diagonal flags, named primary, alternate, secondary
        // and secondary alternate.
        primaryCorner = OrientationAtIndex(indices[16], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;
        alternateCorner = OrientationAtIndex(indices[18], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;

        bool secondaryCorner, secondaryAlternateCorner;

        secondaryCorner = OrientationAtIndex(indices[6], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;
        secondaryAlternateCorner = OrientationAtIndex(indices[8], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;

        //Centrals
        if (!primaryCorner && !alternateCorner && !secondaryCorner && !secondaryAlternateCorner)
        {
            if (left && right && top && !bottom)
            {
                return GridSpaceOrientation.Upward_T_Hub;
            }
            else if (left && right && !top && bottom)
            {
                return GridSpaceOrientation.Downward_T_Hub;
            }
            else if (left && !right && top && bottom)
            {
                return GridSpaceOrientation.Leftward_T_Hub;
            }
            else if (!left && right && top && bottom)
            {
                return GridSpaceOrientation.Rightward_T_Hub;
            }
        }

        if (top && left && right && bottom)
        {
            // With all sides present, exactly one empty diagonal picks an inner corner: empty slot
            // 8 gives Bottom_Right, 16 Top_Left, 18 Top_Right, 6 Bottom_Left; any other diagonal
            // mix is Centre_Surrounded.
            if (!primaryCorner && !alternateCorner && !secondaryCorner && !secondaryAlternateCorner)
            {
                return GridSpaceOrientation.Cross_Hub;
            }
            else if (primaryCorner && alternateCorner && secondaryCorner && !secondaryAlternateCorner)
            {
                return GridSpaceOrientation.Bottom_Right_Inner_Corner;
            }
            else if (!primaryCorner && alternateCorner && secondaryCorner && secondaryAlternateCorner)
            {
                return GridSpaceOrientation.Top_Left_Inner_Corner;
            }
            else if (primaryCorner && !alternateCorner && secondaryCorner && secondaryAlternateCorner)
            {
                return GridSpaceOrientation.Top_Right_Inner_Corner;
            }
            else if (primaryCorner && alternateCorner && !secondaryCorner && secondaryAlternateCorner)
            {
                return GridSpaceOrientation.Bottom_Left_Inner_Corner;
            }

            return GridSpaceOrientation.Centre_Surrounded;
        }

        // With no sides, slots 16 and 8 alone give Right_Diagonal, slots 18 and 6 alone give
        // Left_Diagonal, and anything else is Centre_Alone.
        if (!top && !left && !right && !bottom)
        {
            if (primaryCorner && secondaryAlternateCorner && !alternateCorner && !secondaryCorner)
            {
                return GridSpaceOrientation.Right_Diagonal;
            }
            else if (!primaryCorner && !secondaryAlternateCorner && alternateCorner && secondaryCorner)
            {
                return GridSpaceOrientation.Left_Diagonal;
            }

            return GridSpaceOrientation.Centre_Alone;
        }

        //Filled Diagonals
        if (!top && !left && !primaryCorner && right && bottom && alternateCorner && secondaryCorner)
        {
            return GridSpaceOrientation.Upper_Left_Filled_Diagonal;
        }

        if (!top && !right && !alternateCorner && left && bottom && primaryCorner && secondaryAlternateCorner)
        {
            return GridSpaceOrientation.Upper_Right_Filled_Diagonal;
        }

        if (!bottom && right && secondaryAlternateCorner && !left && !secondaryCorner && primaryCorner && top)
        {
            return GridSpaceOrientation.Lower_Left_Filled_Diagonal;
        }

        if (!bottom && !right && !secondaryAlternateCorner && left && secondaryCorner && alternateCorner && top)
        {
            return GridSpaceOrientation.Lower_Right_Filled_Diagonal;
        }

        //Sides
        if (left && right && top)
        {
            // Three-sided results name the missing side: left, right and top present give
            // Bottom_Surrounded.
            return GridSpaceOrientation.Bottom_Surrounded;
        }

        if (left && right && bottom)
        {
            return GridSpaceOrientation.Top_Surrounded;
        }

        if (top && bottom && left)
        {
            return GridSpaceOrientation.Right_Surrounded;
        }

        if (top && bottom && right)
        {
            return GridSpaceOrientation.Left_Surrounded;
        }

        if (left && right)
        {
            return GridSpaceOrientation.Centre_Horizontal_Surrounded;
        }

        if (top && bottom)
        {
            return GridSpaceOrientation.Centre_Vertical_Surrounded;
        }

        //Corners
        if (top && left)
        {
            // Corner names are opposite to the present sides: top and left present give
            // Bottom_Right.
            return GridSpaceOrientation.Bottom_Right;
        }

        if (top && right)
        {
            return GridSpaceOrientation.Bottom_Left;
        }

        if (bottom && left)
        {
            return GridSpaceOrientation.Top_Right;
        }

        if (bottom && right)
        {
            return GridSpaceOrientation.Top_Left;
        }

        if (right)
        {
            return GridSpaceOrientation.Left_Alone;
        }

        if (left)
        {
            return GridSpaceOrientation.Right_Alone;
        }

        if (bottom)
        {
            return GridSpaceOrientation.Top_Alone;
        }

        if (top)
        {
            return GridSpaceOrientation.Bottom_Alone;
        }

        return GridSpaceOrientation.None;
    }

    /// <summary>
    /// Reads a space, returning defaultOrientation for negative indices, which
    /// GetSurroundingIndices writes for off-grid cells; indices past the end get no such handling.
    /// </summary>
    protected static GridSpaceOrientation OrientationAtIndex(int index, GridSpaceOrientation[] grid, GridSpaceOrientation defaultOrientation = GridSpaceOrientation.Bottom_Left)
    {
        if (index < 0)
        {
            return defaultOrientation;
        }

        return grid[index];
    }

    /// <summary>
    /// Recursive four-way flood fill used by GetConnectedPoints and GetEdges. A space is selected
    /// when (angled or None) equals val, and only selected spaces spread the fill.
    /// </summary>
    protected static void SetPointOccupied(int x, int y, byte[] open, GridSpaceOrientation[] grid, int width, bool val)
    {
        int index = x + (y * width);

        // x is tested on its own so a step off the left or right side does not wrap into the
        // adjacent row; a row outside the grid is caught by the index range test.
        if (x < 0 || x >= width || index >= open.Length || index < 0) return;

        // Marking a space checked before recursing stops revisits; without it neighbouring spaces
        // would call each other forever.
        if ((open[index] & checkedBit) == checkedBit) return;

        open[index] |= checkedBit;

        if ((CheckAngled(grid[index]) || grid[index] == GridSpaceOrientation.None) == val)
        {
            open[index] |= selectedBit;
        }
        else
        {
            return;
        }

        SetPointOccupied(x - 1, y, open, grid, width, val);
        SetPointOccupied(x + 1, y, open, grid, width, val);
        SetPointOccupied(x, y + 1, open, grid, width, val);
        SetPointOccupied(x, y - 1, open, grid, width, val);
    }

    #endregion Helper Functions
}
