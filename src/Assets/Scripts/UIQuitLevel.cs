/*
 * Quit confirmation popup that pauses the game by setting the time scale to zero when prompted.
 * Accept closes the popup and passes on the stored accept callback; Close restores the time scale
 * to 1.
 */
using UnityEngine;

public class UIQuitLevel : UIPopup
{
	protected System.Action 			_acceptCallback;
	
	public void Prompt(System.Action onAccept, System.Action onCancel)
	{
		_acceptCallback = onAccept;
		
		Time.timeScale = 0.0f;
		
		Show(null, onCancel, 0.0f);
	}
	
	public void Accept()
	{
		ClosePopup(_acceptCallback);
	}
	
	public override void Close()
	{
		Time.timeScale = 1.0f;
		
		base.Close();
	}
	
	protected override void ClosePopup(System.Action callback)
	{
		_acceptCallback = null;
		
		base.ClosePopup(callback);
	}
}
