/*
 * Holds a radio group. Awake links each button back to this manager and selects the default index.
 * SelectButton swaps the selection and asks both the old and the new button to redraw.
 */
using UnityEngine;

public class UIRadioButtonManager : MonoBehaviour
{
	public UIRadioButton[]				buttons;
	
	/// <summary>
	/// -1, or any index outside the array, leaves nothing selected at start.
	/// </summary>
	public int							defaultSelectedIndex = -1;
	
	public UIRadioButton				selectedButton
	{
		get;
		protected set;
	}
		
	private void Awake()
	{
		for (int i = 0; i < buttons.Length; ++i)
		{
			buttons[i].manager = this;
			
			if (i == defaultSelectedIndex)
			{
				selectedButton = buttons[i];
			}
			
			buttons[i].UpdateSelected();
		}
	}
	
	public void SelectButton(UIRadioButton button)
	{	
		UIRadioButton oldButton = selectedButton;		
		selectedButton = button;
			
		if (oldButton != null)
		{
			oldButton.UpdateSelected();
		}
		
		if (button != null)
		{		
			button.UpdateSelected();
		}
	}
}
