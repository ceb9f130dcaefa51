/*
 * Tracks which UIWeaponButton is selected and fires that button's weapon on request.
 */
using UnityEngine;

public class UIWeaponSelect : MonoBehaviour
{
    public UIWeaponButton selectedButton{ get; protected set; }

    public UIWeaponButton buttonPrefab;
    public Vector2 offsets;
    public Vector2 spacing;

    public void Initialize(LevelSettings s)
    {
    }

    public Bullet FireCurrentWeapon()
    {
        // With nothing selected no shot is fired and null is returned.
        if(selectedButton == null)
        {
            return null;
        }
        return selectedButton.weapon.Fire();
    }

    public void SelectButton(UIWeaponButton b)
    {
        // Reselecting the current button does nothing; passing null turns off the old highlight
        // and leaves nothing selected.
        if(b == selectedButton)
        {
            return;
        }
        if(selectedButton != null)
        {
            selectedButton.SetSelected(false);
        }
        selectedButton = b;
        if(selectedButton != null)
        {
            selectedButton.SetSelected(true);
        }
    }

    public void PassTurn()
    {
    }
}
