/*
 * Shows one star as inactive or active and, on activation, plays a short burst on a separate
 * effect transform. Awake sets the inactive look; the setter swaps icons and starts a scale-up
 * with a half turn, and when the scale-up completes a shrink runs and then hides the effect.
 */
using UnityEngine;

public class UIStar : MonoBehaviour
{
    public GameObject inactiveIcon;
    public GameObject activeIcon;
    public Transform unlockEffect;
    protected bool _activated = false;
    public bool activated
    {
        get{ return _activated; }
        set
        {
            // Assigning the same value does nothing, so the burst plays only on a false-to-true
            // change; switching off only swaps the icons.
            if(_activated == value)
            {
                return;
            }
            _activated = value;
            inactiveIcon.SetActive(!_activated);
            activeIcon.SetActive(_activated);
            if(_activated)
            {
                unlockEffect.gameObject.SetActive(true);
                // Growing from zero scale over 0.5 s and shrinking over 0.2 s adds up to the 0.7 s
                // rotation, so the spin ends as the effect vanishes.
                unlockEffect.localScale = Vector3.zero;
                GoKitLite.instance.scaleTo(unlockEffect, 0.5f, Vector3.one, 0, GoKitLiteEasing.Back.EaseOut, false, false).setCompletionHandler(OnUnlockEffectShown);
                GoKitLite.instance.rotationTo(unlockEffect, 0.7f, new Vector3(0, 0, 180), 0, GoKitLiteEasing.Quadratic.EaseInOut, true, false);
            }
        }
    }

    private void Awake()
    {
        inactiveIcon.SetActive(true);
        activeIcon.SetActive(false);
        unlockEffect.gameObject.SetActive(false);
    }

    protected void OnUnlockEffectShown()
    {
        GoKitLite.instance.scaleTo(unlockEffect, 0.2f, Vector3.zero, 0, GoKitLiteEasing.Quadratic.EaseIn, false, false).setCompletionHandler(OnUnlockEffectHidden);
    }

    protected void OnUnlockEffectHidden()
    {
        unlockEffect.gameObject.SetActive(false);
    }
}
