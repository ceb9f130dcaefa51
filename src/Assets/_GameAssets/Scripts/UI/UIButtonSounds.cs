/*
 * Plays a named sound through SFXManager on pointer down and again when the click completes; a
 * null or empty name skips that sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UIButtonSounds : MonoBehaviour, IPointerClickHandler, IPointerDownHandler
{
	public string onClick;
	public string onDown;
	
	public virtual void OnPointerClick(PointerEventData eventData)
	{
		if (string.IsNullOrEmpty(onClick))
			return;
		
		SFXManager.PlaySound(onClick);
	}

	public virtual void OnPointerDown(PointerEventData eventData)
	{
		if (string.IsNullOrEmpty(onDown))
			return;
		
		SFXManager.PlaySound(onDown);
	}
}
