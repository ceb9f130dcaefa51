/*
 * Built in the editor for one grid cell. It casts 180 rays from that cell, one every 2 degrees in
 * the XY plane, and follows each through up to bounces reflections. Every cell a ray crosses gets
 * the weight of that leg, keeping the largest value seen. Draw then shows the weights as gizmos.
 */
using UnityEngine;

/// <summary>
/// A firing point of the level analysis: for every cell of the spawn grid, how few bounces a shot
/// from this point needs to pass through it (1 for a straight shot, 1/2 after one bounce, ...).
/// </summary>
public class FiringPoint
{
    /// <summary>
    /// Index of the firing cell in the width by height grid.
    /// </summary>
    public int index;
    public int width;
    public int height;
    public float[] leastBounceWeights;

    protected int _scale;

    public FiringPoint(LevelSpawns spawns, int bounces, int ind) : this(spawns.settings, bounces, ind)
    {
    }

    public FiringPoint(LevelBaseSettings s, int bounces, int ind)
    {
        index = ind;
        width = s.width;
        height = s.height;
        _scale = s.scale;
        // Cells that no ray reaches stay 0.
        leastBounceWeights = new float[width * height];

        Vector3 origin = GridUtils.PositionAtIndex(width, height, ind, _scale);
        for (int a = 0; a < 360; a += 2)
        {
            Vector3 pos = origin;
            // Rotating Vector3.right about Z keeps every ray in the grid's XY plane.
            Vector3 dir = Quaternion.Euler(0f, 0f, a) * Vector3.right;
            for (int b = 0; b <= bounces; b++)
            {
                RaycastHit hit;
                // Mask 1 is layer 0 only, so only colliders on that layer stop or reflect a ray.
                bool hitSomething = Physics.Raycast(pos, dir, out hit, 1000f, 1);
                // A ray that hits nothing is walked out to 1000 units, and then the loop ends.
                float dist = hitSomething ? hit.distance : 1000f;
                // The weight depends on how many reflections came before this leg: 1 before the
                // first hit, 1/2 after one, 1/3 after two.
                float weight = 1f / (b + 1);
                // Samples every half cell along the leg. For example, with scale 2 a sample is
                // taken every 1 unit.
                for (float d = 0f; d < dist; d += _scale * 0.5f)
                {
                    int i = GridUtils.IndexAtPosition(width, height, pos + dir * d, false, _scale);
                    if (i >= 0)
                        leastBounceWeights[i] = Mathf.Max(leastBounceWeights[i], weight);
                }
                if (!hitSomething)
                    break;
                // Starting 0.01 out along the normal keeps the next ray from hitting the same
                // surface at distance zero.
                pos = hit.point + hit.normal * 0.01f;
                dir = Vector3.Reflect(dir, hit.normal);
            }
        }
    }

    public void Draw()
    {
        for (int i = 0; i < leastBounceWeights.Length; i++)
        {
            // Alpha is half the weight, so a straight-shot cell draws at 0.5 and an unreached cell
            // is invisible.
            Gizmos.color = new Color(1f, 0f, 0f, leastBounceWeights[i] * 0.5f);
            Gizmos.DrawCube(GridUtils.PositionAtIndex(width, height, i, _scale), Vector3.one * _scale);
        }
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(GridUtils.PositionAtIndex(width, height, index, _scale), _scale * 0.5f);
    }
}
