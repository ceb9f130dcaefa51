/*
 * Keeps the powerup box prefabs chosen for a level and an extra-turn count, and tracks the boxes
 * spawned from those prefabs in a parallel list where slot i belongs to prefab i. SpawnBox fills a
 * slot on demand. ReclaimBoxes destroys boxes that have drifted off the left of a camera's view
 * and empties their slots. UseBox removes a box together with its prefab. neededCount and the
 * indexer read the slot list to report how many slots are empty and whether a given slot is live.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerupBoxSettings
{
    public PowerupBoxSettings(List<PowerupBox> b, int turns)
    {
        extraTurns = turns;
        _boxPrefabs = b;
        _spawnedBoxes = new List<PowerupBox>(2);
    }

    public int extraTurns { get; protected set; }

    public int totalCount { get { return _boxPrefabs.Count; } }

    public int neededCount
    {
        get
        {
            // Counts empty slots, whether ReclaimBoxes nulled them or SpawnBox added them as
            // padding; Unity's overloaded == also treats a destroyed box as null.
            int c = 0;
            for (int i = 0; i < _spawnedBoxes.Count; i++)
            {
                if (_spawnedBoxes[i] == null)
                {
                    c++;
                }
            }

            return c;
        }
    }

    public string selectedPowerupNames
    {
        get
        {
            string n = string.Empty;
            for (int i = 0; i < _boxPrefabs.Count; i++)
            {
                n += _boxPrefabs[i].name;
                if (i < _boxPrefabs.Count - 1)
                {
                    n += ", ";
                }
            }

            // The turn bonus is listed after the prefab names, with a comma only when names come
            // before it; for example, boxes named A and B plus extra turns give "A, B,
            // powerup_turns".
            if (extraTurns > 0)
            {
                n += _boxPrefabs.Count > 0 ? ", powerup_turns" : "powerup_turns";
            }

            return n;
        }
    }

    public bool this[int i]
    {
        get
        {
            // An index past the end of the spawned list counts as no box instead of throwing.
            if (_spawnedBoxes.Count <= i)
            {
                return false;
            }
            return _spawnedBoxes[i] != null;
        }
    }

    public void SpawnBox(int i, Vector3 pos)
    {
        // A live box at i is kept as it is; otherwise the list is padded with nulls so slot i
        // exists, and i must also be a valid prefab index.
        if (i < _spawnedBoxes.Count && _spawnedBoxes[i] != null)
        {
            return;
        }

        while (_spawnedBoxes.Count <= i)
        {
            _spawnedBoxes.Add(null);
        }

        // The box appears half a unit above pos, and Spawn is handed this settings object.
        _spawnedBoxes[i] = Object.Instantiate(_boxPrefabs[i], pos + new Vector3(0f, 0.5f, 0f), Quaternion.identity) as PowerupBox;
        _spawnedBoxes[i].Spawn(this);
    }

    public void UseBox(PowerupBox b)
    {
        // b must be a spawned box; removing the same index from both lists keeps prefab and box
        // slots aligned.
        int i = _spawnedBoxes.IndexOf(b);
        _boxPrefabs.RemoveAt(i);
        _spawnedBoxes.RemoveAt(i);
    }

    public void ReclaimBoxes(Camera c)
    {
        for (int i = 0; i < _spawnedBoxes.Count; i++)
        {
            if (_spawnedBoxes[i] == null)
            {
                continue;
            }

            // A viewport x of 0 or less means the box is at or beyond the camera's left edge;
            // nulling the slot lets SpawnBox fill it again.
            if (c.WorldToViewportPoint(_spawnedBoxes[i].transform.position).x <= 0f)
            {
                Object.Destroy(_spawnedBoxes[i].gameObject);
                _spawnedBoxes[i] = null;
            }
        }
    }

    public LevelManager manager;

    protected List<PowerupBox> _boxPrefabs;

    protected List<PowerupBox> _spawnedBoxes;
}
