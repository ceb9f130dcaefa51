/*
 * Holds a named set of firing points, built as one FiringPoint per index in the given list from
 * either LevelSpawns or LevelBaseSettings. Every point gets the same constant 10 along with its
 * index, and the array keeps the order of the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class AreaPermutation
{
    public string name;
    public FiringPoint[] firingPoints;

    public AreaPermutation(string n, LevelSpawns spawns, List<int> fPs)
    {
        name = n;

        firingPoints = new FiringPoint[fPs.Count];
        for (int i = 0; i < firingPoints.Length; i++)
        {
            firingPoints[i] = new FiringPoint(spawns, 10, fPs[i]);
        }
    }

    public AreaPermutation(string n, LevelBaseSettings s, List<int> fPs)
    {
        name = n;

        firingPoints = new FiringPoint[fPs.Count];
        for (int i = 0; i < firingPoints.Length; i++)
        {
            firingPoints[i] = new FiringPoint(s, 10, fPs[i]);
        }
    }
}
