/*
 * Splits a level into analysed areas. The constructor generates grid colliders and frames one set
 * of screen bounds per area around grid point (i * segmentWidth + 1, 0). It builds a LevelArea
 * from each set of bounds and that area's firing points, then destroys both groups of colliders.
 * Draw shows one firing point picked by the two draw indices.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEditor;

public class LevelAnalysis
{
    public LevelArea[] areas;

    [HideInInspector]
    public int firingPointDrawIndex;
    [HideInInspector]
    public int areaDrawIndex = -1;

    public LevelAnalysis(Transform t, LevelBaseSettings s, Grid grid, PlayerPath path)
    {
        List<BoxCollider> colliders = grid.GenerateColliders(0, true);

        ScreenBounds sb = new ScreenBounds(s, 0);

        Platform[] plats = t.GetComponentsInChildren<Platform>();
        List<Platform> randomPlats = new List<Platform>(plats.Length);
        for (int i = 0; i < plats.Length; i++)
        {
            if (plats[i].odds <= 1)
            {
                continue;
            }
            randomPlats.Add(plats[i]);
        }

        areas = new LevelArea[s.areas];
        for (int i = 0; i < areas.Length; i++)
        {
            // With segmentWidth 12, areas 0, 1 and 2 are framed at columns 1, 13 and 25. Bounds is
            // a struct, so each area keeps the bounds exactly as they were framed for it.
            GridPoint pointLeft = new GridPoint((i * s.segmentWidth) + 1, 0);
            sb.FrameFiringPoint(pointLeft);

            areas[i] = new LevelArea(s, randomPlats, sb.bounds, path.GetFiringPointsList(i));
        }

        sb.DestroyColliders();

        for (int i = 0; i < colliders.Count; i++)
        {
            Object.DestroyImmediate(colliders[i].gameObject);
        }
    }

    public bool Draw()
    {
        // The default of -1 keeps Draw off until an area is chosen. Only the first permutation is
        // drawn, and both indices must be in range.
        if (areaDrawIndex < 0)
        {
            return false;
        }
        areas[areaDrawIndex].permutations[0].firingPoints[firingPointDrawIndex].Draw();
        return true;
    }
}
