using UnityEngine;
using System;

// Attach this to every camera that you want to receive inputs. Set the corresponding variables if you need to.
public class InputCamera : MonoBehaviour, IComparable
{
	public LayerMask collisionLayers; // The collision layers to be checked by the camera in case it's processing inputs.
	public bool catchAllInputs = false; // If "true", input over all collision layers will be processed by this camera. Else only the chosen collisionLayers will be checked.
    public bool horizontalSwiping = false;
    public bool verticalSwiping = false;
    public int depth = 0;
    /// <summary>
    /// Only inputs whose index is below this value can use this camera, so the default 0 accepts
    /// none.
    /// </summary>
    public int allowedInputs = 0;

    public Camera attachedCamera { get; protected set; }

    public bool inputEnabled { get { return enabled && gameObject.activeInHierarchy; } }

    private void Start()
    {
        attachedCamera = GetComponent<Camera>();
        // The camera list is created in InputManager.Initialize, so Initialize must have run
        // before this Start.
        InputManager.AddCamera(this);
    }

    private void OnDestroy()
    {
        InputManager.RemoveCamera(this);
    }

    /// <summary>
    /// Sorts higher depth first, then by name. This camera sorts before null or non-InputCamera
    /// objects.
    /// </summary>
    public int CompareTo(System.Object obj)
    {
        if (obj == null)
            return -1;

        InputCamera o = obj as InputCamera;
        if (o == null)
            return -1;

        // do the depth check first, since it's faster than testing strings
        if (depth > o.depth)
            return -1;

        if (depth < o.depth)
            return 1;

        // alphanumeric checking
        return this.name.CompareTo(o.name);
    }
}
