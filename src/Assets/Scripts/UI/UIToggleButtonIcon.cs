/*
 * Mirrors the toggle state by showing the selected icon and hiding the unselected one, or the
 * reverse, each time selected is set.
 */
using UnityEngine;

public class UIToggleButtonIcon : UIToggleButton
{
    public GameObject selectedIcon;
    public GameObject unselectedIcon;

    public override bool selected
    {
        set
        {
            base.selected = value;
            selectedIcon.SetActive(_selected);
            unselectedIcon.SetActive(!_selected);
        }
    }
}
