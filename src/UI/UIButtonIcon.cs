/*
 * Shows enabledIcon or disabledIcon to match buttonEnabled whenever the property is set, on top of
 * the UIMessageButton behaviour.
 */
using UnityEngine;

public class UIButtonIcon : UIMessageButton
{
	public GameObject enabledIcon;
	public GameObject disabledIcon;
	
	public UIButtonIcon() {}
	
	/// <summary>
	/// Only the setter is overridden; reads use the inherited getter.
	/// </summary>
	public override bool buttonEnabled
	{
		set
		{
			base.buttonEnabled			= value;
			enabledIcon.SetActive(_buttonEnabled);
			disabledIcon.SetActive(!_buttonEnabled);
		}
	}
	
}
