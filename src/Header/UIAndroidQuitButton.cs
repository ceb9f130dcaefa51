/*
 * Quits the application when clicked or when the back button is pressed. It stays registered with
 * BackButtonRegister for its whole lifetime.
 */
using UnityEngine;

public class UIAndroidQuitButton : MonoBehaviour, IBackButtonListener
{
	private void Awake()
	{
		BackButtonRegister.instance.RegisterListener(this);
	}
	
	private void OnDestroy()
	{
		// The register may already be destroyed during teardown, so it is checked before
		// unregistering.
		if( !BackButtonRegister.instance ) { return; }
		BackButtonRegister.instance.UnRegisterListener(this);
	}
	
	public void OnClick()
	{
		Application.Quit();
	}
	
	#region IBackButtonListener implementation
	public void OnBackButtonClicked()
	{
		OnClick();
	}
	#endregion
}
