/*
 * Keeps a fixed pool of InputWrapper slots and a depth-sorted list of registered InputCamera
 * components. Each frame it assigns touches to slots by finger id, then lets every slot update
 * against the cameras. Initialize must run before any camera registers, because it creates the
 * slot array, the camera list and the persistent object whose Update drives everything.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class InputManager : MonoBehaviour {
	public static bool allowInput;
    public static readonly float screenDPI = Screen.dpi;
	public static InputWrapper[] inputs;
    public static bool horizontalSwiping = false;
    public static bool verticalSwiping = false;

    protected static bool _initialized = false;
    protected static List<InputCamera> _cameras;

    public static int inputCount
    {
        get { return inputs.Length; }
        // Existing slots up to the new size are kept and renumbered, and new slots start free;
        // resizing from 2 to 4 keeps slots 0 and 1 and adds fresh 2 and 3, while shrinking drops
        // the extra slots.
        set
        {
            InputWrapper[] newArray = new InputWrapper[value];
            for(int i = 0; i < newArray.Length; i++)
            {
                if (i >= inputs.Length)
                    newArray[i] = new InputWrapper(i);
                else
                {
                    newArray[i] = inputs[i];
                    newArray[i].index = i;
                }
            }
            inputs = newArray;
        }
    }

	/// <summary>
	/// The enum value is the slot count, so Touch creates two slots.
	/// </summary>
	public enum Mode { Touch = 2 } // the number of inputs the mode tracks
	public static void Initialize(Mode mode) { Initialize((int)mode); }
	public static void Initialize(int inputCount)
	{
        // Later calls are ignored, even with a different count.
        if (_initialized)
            return;

        _initialized = true;

        // create the inputs
        inputs = new InputWrapper[inputCount];
        for (int i = 0; i < inputs.Length; i++)
        {
            inputs[i] = new InputWrapper(i);
        }

        _cameras = new List<InputCamera>(5);

        // create ourselves
        GameObject im = new GameObject("_inputManager");
        im.AddComponent<InputManager>();
        DontDestroyOnLoad(im);
	}

    public static void AddCamera(InputCamera cam)
    {
        _cameras.Add(cam);
        // The sort uses InputCamera.CompareTo, so higher depth comes first and ties go by name; a
        // new touch is claimed by the first camera in this order that accepts it.
        _cameras.Sort();
    }

    public static void RemoveCamera(InputCamera cam)
    {
        _cameras.Remove(cam);
    }

	protected virtual void Update()
	{
        // A touch already owned by a slot only refreshes that slot's index into this frame's touch
        // array; otherwise it takes the first slot whose fingerId is negative. If every slot is
        // busy, the touch is ignored.
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.touches[i];

            // if there's anyone that's already processing this touch, then update its index
            InputWrapper w = null;
            for (int j = 0; j < inputs.Length; j++)
            {
                if (t.fingerId != inputs[j].fingerId)
                    continue;

                w = inputs[j];
                w.touchIndex = i;
                break;
            }

            if (w != null)
                continue;

            // find a spot for this touch
            for (int j = 0; j < inputs.Length; j++)
            {
                if (inputs[j].fingerId >= 0)
                    continue;

                w = inputs[j];
                w.fingerId = t.fingerId;
                w.touchIndex = i;
                break;
            }
        }

        // Every slot updates, including slots with no touch, which then report NONE.
        for (int i = 0; i < inputs.Length; i++)
        {
            inputs[i].Update(_cameras);
        }
	}
}
