/*
 * A button in a radio group. Presses and clicks on the already selected button are ignored. A
 * click first has the manager select this button, then runs the base click. UpdateSelected is the
 * hook subclasses override to redraw.
 */
using UnityEngine;

public class UIRadioButton : UIButton
{	
	[HideInInspector]
	public UIRadioButtonManager				manager;
		
	public virtual void UpdateSelected()
	{
	}
	
	protected override void OnPress(PressInfo p)
	{
		if (manager.selectedButton == this)
		{
			return;
		}
	
		base.OnPress(p);
	}
		
	protected override void OnClick()
	{
		if (manager.selectedButton == this)
		{
			return;
		}
		
		manager.SelectButton(this);
		
		base.OnClick();
	}
}
