/*
 * Radio button that shows one of two icon objects, depending on whether its manager currently has
 * it selected.
 */
using UnityEngine;

public class UIRadioButtonIcon : UIRadioButton
{
	public GameObject				selectedIcon;
	public GameObject				unselectedIcon;

	public override void UpdateSelected()
	{
		base.UpdateSelected();
		
		bool selected = manager.selectedButton == this;
		
		selectedIcon.SetActive(selected);
		unselectedIcon.SetActive(!selected);
	}
}
