/*
 * Sets the _ignoreHighlight flag inherited from UIImageHighlight while the Button is held, driven
 * by pointer events. The inherited per-frame update is skipped while the Button is not
 * interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class UIButtonHighlight : UIImageHighlight, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
	protected Button _button;
	
	public UIButtonHighlight() {}
	
	protected override void Awake()
	{
		base.Awake();
		_button = GetComponent<Button>();
	}
	
	protected override void Update()
	{
		// While the Button is not interactable, the base Update is skipped entirely.
		if( !_button.interactable ) { return; }
		base.Update();
	}
	
	#region IPointerClickHandler implementation
	public virtual void OnPointerClick(PointerEventData eventData)
	{
		_ignoreHighlight = false;
	}
	#endregion
	
	#region IPointerDownHandler implementation
	public virtual void OnPointerDown(PointerEventData eventData)
	{
		// Pressing sets the flag; click or exit clears it, and re-entering with the same press
		// sets it again.
		_ignoreHighlight = true;
	}
	#endregion
	
	#region IPointerEnterHandler implementation
	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		if( eventData.pointerPress != this.gameObject ) { return; }
		_ignoreHighlight = true;
	}
	#endregion
	
	#region IPointerExitHandler implementation
	public virtual void OnPointerExit(PointerEventData eventData)
	{
		_ignoreHighlight = false;
	}
	#endregion
}
