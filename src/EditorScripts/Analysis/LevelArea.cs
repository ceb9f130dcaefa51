/*
 * Pairs an area's screen bounds with a list of permutations. Construction stores the bounds and
 * adds exactly one unnamed permutation, built from the level settings and the area's firing-point
 * indices.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelArea
{
    public List<AreaPermutation> permutations;
    public Bounds screenBounds;

    public LevelArea(LevelBaseSettings s, List<Platform> plats, Bounds bounds, List<int> firingPoints)
    {
        screenBounds = bounds;

        permutations = new List<AreaPermutation>(1);
        AddPermutation(s, firingPoints);
    }

    protected void AddPermutation(LevelSpawns spawns, List<int> fPs)
    {
        permutations.Add(new AreaPermutation(string.Empty, spawns, fPs));
    }

    protected void AddPermutation(LevelBaseSettings s, List<int> fPs)
    {
        permutations.Add(new AreaPermutation(string.Empty, s, fPs));
    }
}
