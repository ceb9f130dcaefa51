using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Sent with OnPress. pressed is true when a press lands on a collider and false when the touch
/// leaves it.
/// </summary>
public struct PressInfo
{
    public bool pressed;
    public InputWrapper input;

    public PressInfo(bool p, InputWrapper w)
    {
        pressed = p;
        input = w;
    }
}

/// <summary>
/// Tracks one touch slot. fingerId and touchIndex are -1 while the slot is free.
/// </summary>
public class InputWrapper
{
    public int index;
    public int touchIndex;
    public int fingerId;
    public Vector2 position { get; protected set; }
    public Vector2 deltaPosition { get; protected set; }
    public float deltaTime { get; protected set; }
    public InputPhase inputPhase { get; protected set; }
    public SwipePhase swipePhase { get; protected set; }
    public bool uncaught { get; protected set; }
    public Ray cameraRay { get; protected set; }
    public RaycastHit selectionInfo { get; protected set; }

    private const float _xSwipeTolerance = 0.1f;
    private const float _ySwipeTolerance = 0.1f;
    private InputCamera _touchCamera;
    private Vector2 _inputStartPosition;
    private Vector2 _lastPosition;
    private float _lastTime;

    public InputWrapper(int ind)
    {
        index = ind;
        fingerId = -1;
        touchIndex = -1;
    }

    public void Update(List<InputCamera> cameras)
    {
        // update the touch's information, unless the corresponding touch isn't active anymore
        if (touchIndex < 0 || touchIndex >= Input.touchCount)
        {
            // A freed slot keeps its last position but reports no phase or swipe.
            inputPhase = InputPhase.NONE;
            swipePhase = SwipePhase.NONE;
            return;
        }

        // add the touch
        TouchPhase tp = Input.touches[touchIndex].phase;
        position = Input.touches[touchIndex].position;
        fingerId = Input.touches[touchIndex].fingerId;

        // before processing the phase, we need to see if there are any cameras processing this input, at its first phase
        if (tp == TouchPhase.Began)
        {
            // Must run before UpdateInputPhase, because the phase is NONE until a camera is
            // chosen.
            BeginInput(cameras);
        }

        inputPhase = UpdateInputPhase(tp);
        // Runs before EndInput, which clears the camera and selection that the OnClick dispatch
        // needs.
        UpdateClickedCollider();

        // once the touch has ended or been cancelled, release this input
        if (tp == TouchPhase.Ended || tp == TouchPhase.Canceled)
        {
            EndInput();
        }

        // if there's no input being held, we're done here
        if (inputPhase == InputPhase.NONE)
        {
            return;
        }

        // An ended touch still has phase ENDED here, so the deltas cover its final frame.
        deltaPosition = position - _lastPosition;
        deltaTime = Time.time - _lastTime;
        _lastPosition = position;
        _lastTime = Time.time;
        swipePhase = UpdateSwipePhase();
    }

    private void BeginInput(List<InputCamera> cameras)
    {
        _inputStartPosition = position;
        _lastPosition = position;
        _lastTime = Time.time;

        // if we're over a UI element, then it doesn't count, otherwise we should find which camera is allowed to process this input
        if (EventSystem.current != null && (EventSystem.current.currentSelectedGameObject != null || EventSystem.current.IsPointerOverGameObject(fingerId)))
            return;

        // A touch that started over UI gets no camera and stays NONE until released. The first
        // accepting camera wins, so list order decides priority.
        for(int i = 0; i < cameras.Count; i++)
        {
            if (!CheckInput(cameras[i]))
                continue;
            _touchCamera = cameras[i];
            break;
        }
    }

    private void EndInput()
    {
        fingerId = -1;
        touchIndex = -1;
        _touchCamera = null;
        selectionInfo = new RaycastHit();
    }

    private bool CheckInput(InputCamera cam)
    {
        // check to see if and input camera is enabled and able to process inputs
        // check to see if the camera is processing all inputs or just objects in some layers (collisionLayers)
        if (!cam.inputEnabled)
            return false;

        if (cam.catchAllInputs)
            return true;

        // do a raycast from this camera, see if it returns something
        Ray r = cam.attachedCamera.ScreenPointToRay(position);
        // The raycast reaches 1000 units. catchAllInputs skips it entirely.
        if (Physics.Raycast(r, 1000, cam.collisionLayers.value))
            return true;
        return false;
    }

    private void UpdateClickedCollider()
    {
        if (inputPhase == InputPhase.NONE)
            return;

        // _touchCamera is set here, because UpdateInputPhase returns NONE without one.
        cameraRay = _touchCamera.attachedCamera.ScreenPointToRay(position);
        RaycastHit output;

        // if there are no colliders clicked, fire off an OnPress event (press = true) if Physics raycast passed
        if (selectionInfo.collider == null)
        {
            // A collider can only be picked on the BEGAN frame. Sliding onto one later does
            // nothing.
            if (inputPhase != InputPhase.BEGAN)
                return;

            // uncaught is only recomputed on BEGAN frames.
            uncaught = !Physics.Raycast(cameraRay, out output, 1000, _touchCamera.collisionLayers.value);
            if (uncaught)
                return;

            selectionInfo = output;
            selectionInfo.collider.SendMessage("OnPress", new PressInfo(true, this), SendMessageOptions.DontRequireReceiver);
        }
        // if we're clicking off of the collider, fire off an OnPress event (press = false)
        else if (!selectionInfo.collider.Raycast(cameraRay, out output, 1000))
        {
            // Once the touch leaves the collider, the selection is dropped and not regained for
            // this touch, so no OnClick follows.
            Collider c = selectionInfo.collider;
            selectionInfo = new RaycastHit();
            c.SendMessage("OnPress", new PressInfo(false, this), SendMessageOptions.DontRequireReceiver);
        }
        // if it's the same collider, then we send OnClick to that collider
        else
        {
            selectionInfo = output;

            // OnClick requires the touch to end while still over the pressed collider.
            if (inputPhase == InputPhase.ENDED)
                selectionInfo.collider.SendMessage("OnClick", this, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// allowedInputs counts slots from index 0. With a value of 1, only the first slot can use the
    /// camera.
    /// </summary>
    private InputPhase UpdateInputPhase(TouchPhase phase)
    {
        // if we don't have a camera for this input, return NONE
        if (_touchCamera == null || _touchCamera.allowedInputs <= index)
            return InputPhase.NONE;

        if (phase == TouchPhase.Began)
            return InputPhase.BEGAN;
        if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
            return InputPhase.ENDED;
        return InputPhase.HELD;
    }

    private SwipePhase UpdateSwipePhase()
    {
        bool horizontal, vertical;
        if (_touchCamera != null)
        {
            horizontal = _touchCamera.horizontalSwiping;
            vertical = _touchCamera.verticalSwiping;
        }
        else
        {
            horizontal = InputManager.horizontalSwiping;
            vertical = InputManager.verticalSwiping;
        }

        if (!horizontal && !vertical)
            return SwipePhase.NONE;

        // if there's no input being held, we don't care
        if (inputPhase == InputPhase.ENDED || inputPhase == InputPhase.NONE)
            return SwipePhase.NONE;

        // if we're already swiping, don't bother.
        if (swipePhase != SwipePhase.NONE)
            return SwipePhase.SWIPEHELD;

        // get physical distance from the original point
        Vector2 worldDist = (_inputStartPosition - position) / InputManager.screenDPI;
        // Distance is in inches (pixels over DPI). For example, at 320 DPI a 40 px move right
        // gives -0.125, past the 0.1 tolerance, so the result is SWIPERIGHT. Disabled axes are
        // zeroed so they cannot win.
        if (!horizontal)
            worldDist.x = 0;
        if (!vertical)
            worldDist.y = 0;

        // After a direction is reported, every later frame of the touch reports SWIPEHELD. Equal
        // magnitudes fall to the vertical branch.
        if (Mathf.Abs(worldDist.x) > Mathf.Abs(worldDist.y))
        {
            if (worldDist.x < -_xSwipeTolerance)
                return SwipePhase.SWIPERIGHT;
            if (worldDist.x > _xSwipeTolerance)
                return SwipePhase.SWIPELEFT;
        }
        else
        {
            if (worldDist.y < -_ySwipeTolerance)
                return SwipePhase.SWIPEUP;
            if (worldDist.y > _ySwipeTolerance)
                return SwipePhase.SWIPEDOWN;
        }

        // Movement within tolerance reports NONE, so a direction can still be detected on later
        // frames.
        return SwipePhase.NONE;
    }
}
