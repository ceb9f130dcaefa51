/*
 * Draws scene-view gizmos for a grid laid out by GridUtils: cell boundary lines, and solid cubes
 * for occupied spaces.
 */
using UnityEngine;

public class GridGizmoUtils
{
    public static void DrawGrid(int w, int h, float s=1f)
    {
        Vector3 from = Vector3.zero;
        Vector3 to = Vector3.zero;
        // One line per column, offset half a cell left of that column's positions and reaching
        // half a cell past the first and last rows; w of 3 gives three lines here.
        for (int i = 0; i < w; i++)
        {
            from = GridUtils.PositionAtPoint(w, h, new GridPoint(i, 0), s) + new Vector3(-0.5f*s, -0.5f*s, 0f);
            to = GridUtils.PositionAtPoint(w, h, new GridPoint(i, h - 1), s) + new Vector3(-0.5f*s, 0.5f*s, 0f);
            Gizmos.DrawLine(from, to);
        }

        from += new Vector3(s, 0f, 0f);
        // Shifting the last column's line one cell width closes the far edge, giving w+1 lines;
        // with w of 0 this is a zero-length line at (s,0,0).
        to += new Vector3(s, 0f, 0f);
        Gizmos.DrawLine(from, to);

        for (int j = 0; j < h; j++)
        {
            from = GridUtils.PositionAtPoint(w, h, new GridPoint(0, j), s) + new Vector3(-0.5f*s, -0.5f*s, 0f);
            to = GridUtils.PositionAtPoint(w, h, new GridPoint(w - 1, j), s) + new Vector3(0.5f*s, -0.5f*s, 0f);
            Gizmos.DrawLine(from, to);
        }

        from += new Vector3(0f, s, 0f);
        // The same closing step for rows gives h+1 horizontal lines.
        to += new Vector3(0f, s, 0f);
        Gizmos.DrawLine(from, to);
    }


    public static void DrawGridBlocks(Grid g, Color c)
    {
        // Gizmos.color stays set for later gizmo calls; spaces marked None get no cube.
        Gizmos.color = c;

        float scale = g.scale;

        for (int i = 0; i < g.gridSpaces.Length; i++)
        {
            if (g.gridSpaces[i] == GridSpaceOrientation.None)
                continue;

            Gizmos.DrawCube(GridUtils.PositionAtIndex(g.width, g.height, i, scale), Vector3.one * scale);
        }
    }
}
