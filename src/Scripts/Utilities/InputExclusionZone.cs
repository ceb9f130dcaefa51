/*
 * Holds a screen-space rectangle and draws it as a wire box in front of a camera for scene-view
 * display.
 */
using UnityEngine;

[System.Serializable]
public class InputExclusionZone
{
    public Rect exclusionRect;

    public void Draw(Camera c)
    {
        Vector3 topLeft = (Vector3)exclusionRect.min;
        Vector3 bottomRight = (Vector3)exclusionRect.max;

        // Each corner is projected to one unit in front of the camera, then moved into
        // camera-local space so the box lines up with the camera's matrix.
        topLeft = c.ScreenToWorldPoint(new Vector3(topLeft.x, topLeft.y, 1));
        bottomRight = c.ScreenToWorldPoint(new Vector3(bottomRight.x, bottomRight.y, 1));

        topLeft = c.transform.InverseTransformPoint(topLeft);
        bottomRight = c.transform.InverseTransformPoint(bottomRight);

        // Gizmos.matrix stays set to the camera's transform for later gizmo calls.
        Gizmos.matrix = c.transform.localToWorldMatrix;
        Gizmos.DrawWireCube(Vector3.Lerp(topLeft, bottomRight, 0.5f), bottomRight - topLeft);
    }
}
