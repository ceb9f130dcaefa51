/*
 * Turns the map's path data into level and gate buttons. A LevelPathSegment covers a run of levels
 * from start to end along one PathLayout. CreatePoints samples positions along that path, adds a
 * gate point before each level that has a gate, and stores the points in the layout's local space.
 * MovePoint and Draw work on those stored points. At runtime, UILevelLayout.Start has each segment
 * spawn a UILevelButton or UIGateButton per point in order. FindSegments and SampleSegment rebuild
 * the segment data from child paths and the levels directory.
 */
using UnityEngine;

[System.Serializable]
public class LevelPathSegmentPoint
{
    public Vector2 position;
    public LevelPathSegmentPointType type;

    public LevelPathSegmentPoint(Vector2 pos, LevelPathSegmentPointType t)
    {
        position = pos;
        type = t;
    }
}

[System.Serializable]
public class LevelPathSegment
{
    public PathLayout path;
    /// <summary>
    /// Stored in the layout transform's local space. A gate point comes right before the level
    /// point it belongs to.
    /// </summary>
    public LevelPathSegmentPoint[] points = new LevelPathSegmentPoint[0];
    /// <summary>
    /// start is one-based and end is the last level, inclusive. Zero-based, the segment holds
    /// levels start-1 through end-1.
    /// </summary>
    public int start;
    public int end;

    public void CreateLevels(Transform parent, Menu manager, UILevelButton button, UIGateButton gateButton)
    {
        // The index rises only on level points, so a gate gets the index of the level right after
        // it. This matches how CreatePoints places gates.
        int levelIndex = start - 1;
        for(int i = 0; i < points.Length; i++)
        {
            if(points[i].type == LevelPathSegmentPointType.LEVEL)
            {
                UILevelButton instance = Object.Instantiate<UILevelButton>(button);
                instance.transform.SetParent(parent, false);
                instance.transform.localPosition = points[i].position;
                instance.Initialize(manager, levelIndex);

                levelIndex++;
            }
            else
            {
                UIGateButton instance = Object.Instantiate<UIGateButton>(gateButton);
                instance.transform.SetParent(parent, false);
                instance.transform.localPosition = points[i].position;
                instance.Initialize(manager, levelIndex);
            }
        }
    }

    public void CreatePoints(Transform t, GateInfo[] gates)
    {
        int firstLevel = start - 1;
        // For example, start 1 and end 3 give firstLevel 0 and 3 level points. A gate with level 1
        // falls in [0, 3) and makes the total 4.
        int totalPoints = end - firstLevel;
        for(int i = 0; i < gates.Length; i++)
        {
            if(gates[i].level >= firstLevel && gates[i].level < end)
            {
                totalPoints++;
            }
        }

        Vector2[] positions = path.PlacePoints(totalPoints);

        points = new LevelPathSegmentPoint[positions.Length];

        int currentLevel = 0;
        // Tracing start 1, end 3, gate at level 1: point 0 is level 0. Point 1 is the gate. The
        // loop then advances, so point 2 is level 1 and point 3 is level 2.
        for (int i = 0; i < points.Length; i++)
        {
            foreach (GateInfo g in gates)
            {
                if(g.level == firstLevel + currentLevel)
                {
                    points[i] = new LevelPathSegmentPoint(t.InverseTransformPoint(positions[i]), LevelPathSegmentPointType.GATE);
                    i++;
                    break;
                }
            }

            points[i] = new LevelPathSegmentPoint(t.InverseTransformPoint(positions[i]), LevelPathSegmentPointType.LEVEL);
            currentLevel++;
        }
    }

    public void MovePoint(Transform t, int ind, Vector2 pos)
    {
        if (ind < 0 || ind >= points.Length)
        {
            return;
        }

        // Snaps the moved point onto the path before converting it to local space, so edited
        // points stay on the path.
        points[ind].position = t.InverseTransformPoint(path.ClosestPointOnPath(pos));
    }

    public void Draw(float scale)
    {
        for (int i = 0; i < points.Length; i++)
        {
            // Level points are drawn white and gate points cyan. The sphere positions are local,
            // which relies on the gizmo matrix set in OnDrawGizmos.
            Gizmos.color = points[i].type == LevelPathSegmentPointType.LEVEL ? Color.white : Color.cyan;
            Gizmos.DrawSphere(points[i].position, scale);
        }
    }
}

public class UILevelLayout : MonoBehaviour
{
    public Menu manager;
    public UILevelButton levelButton;
    public UIGateButton gateButton;
    public LevelPathSegment[] segments;
   
    public float pointScale;

	protected void Start()
    {
        Transform t = transform;

        // Segments are built in array order, so buttons are created segment by segment in the
        // order FindSegments stored the paths.
        for (int i = 0; i < segments.Length; i++)
        {
            segments[i].CreateLevels(t, manager, levelButton, gateButton);
        }
    }

    public void SampleSegment(int index)
    {
        // Without a levels directory the segment keeps its current points.
        LevelsDirectory d = LevelsDirectory.LoadDirectory();

        if(d == null)
        {
            return;
        }

        segments[index].CreatePoints(transform, d.gates);
    }

    public void FindSegments()
    {
        PathLayout[] paths = GetComponentsInChildren<PathLayout>();

        // Replaces all segment data with one empty segment per child PathLayout. Any stored points
        // are lost until each segment is sampled again.
        segments = new LevelPathSegment[paths.Length];
        for(int i = 0; i < segments.Length; i++)
        {
            segments[i] = new LevelPathSegment();
            segments[i].path = paths[i];
        }
    }

    void OnDrawGizmos()
    {
        // Lets the segments draw their local-space points straight into this transform's space.
        Gizmos.matrix = transform.localToWorldMatrix;
        for (int i = 0; i < segments.Length; i++)
        {
            segments[i].Draw(pointScale);
        }
    }
}
