/*
 * Spins the assigned spiral transform a full -360 degrees on Z, looping from the start, once the
 * object starts.
 */
using UnityEngine;

public class UILevelButtonSpiral : MonoBehaviour
{
    public Transform spiral;

    private void Start()
    {
        GoKitLite.instance.rotationTo(spiral, 1, new Vector3(0, 0, -360), 0, GoKitLiteEasing.Linear.EaseNone, true)
            .setLoopType(GoKitLite.LoopType.RestartFromBeginning);
    }
}
