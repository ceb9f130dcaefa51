/*
 * A UIButton whose click calls _TEMP_Progress.energy.Cheat, but which destroys its own GameObject
 * in Awake right after the base setup.
 */
using UnityEngine;

public class _TEMP_Energy_Refill : UIButton
{
    protected override void Awake()
    {
        base.Awake();
        Destroy(gameObject);
    }

    protected override void OnClick()
    {
        base.OnClick();
        _TEMP_Progress.energy.Cheat();
    }
}
