/*
 * Recolors the direct child Text components of a Selectable while it is held, and restores their
 * original colors on click or exit. Start records the children and their colors as parallel lists,
 * so children added or colors changed afterwards are not tracked. Down and re-entry recolor only
 * while the Selectable is interactable and active; click and exit always restore.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

[RequireComponent(typeof(Selectable))]
public class UIButtonChangeTextColor : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
	public Color						pressedColor;
	protected List<Text>				_children;
	protected Color[]					_defaultColors;
	protected Selectable				_selectable;
	
	#region MonoBehaviour functions
	public UIButtonChangeTextColor() {}
	private void Start()
	{
		_selectable	= GetComponent<Selectable>();
		var t		= transform;
		_children	= new List<Text>(t.childCount);
		// Only direct children are scanned, not deeper descendants.
		foreach( Transform child in t )
		{
			var tC	= child.GetComponent<Text>();
			if( !tC ) { continue; }
			_children.Add(tC);
		}
		
		_defaultColors	= new Color[_children.Count];
		for( var i=0 ; i<_defaultColors.Length ; ++i )
		{
			// Index i in _defaultColors matches index i in _children.
			_defaultColors[i]	= _children[i].color;
		}
	}
	#endregion
	
	#region IPointerClickHandler implementation
	/// <summary>
	/// Releasing over the object ends the pressed look.
	/// </summary>
	public virtual void OnPointerClick(PointerEventData eventData)
	{
		for( var i=0 ; i<_children.Count ; ++i )
		{
			_children[i].color	= _defaultColors[i];
		}
	}
	#endregion
	
	#region IPointerDownHandler implementation
	public virtual void OnPointerDown(PointerEventData eventData)
	{
		if( !_selectable.interactable || !_selectable.isActiveAndEnabled ) { return; }
		
		for( var i=0 ; i<_children.Count ; ++i )
		{
			_children[i].color	= pressedColor;
		}
	}
	#endregion
	
	#region IPointerEnterHandler implementation
	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		if( !_selectable.interactable || !_selectable.isActiveAndEnabled ) { return; }
		
		// Re-entering brings back the pressed look only if this object still holds the press, i.e.
		// the pointer left and returned while still down.
		if( eventData.pointerPress == this.gameObject )
		{
			for( var i=0 ; i<_children.Count ; ++i )
			{
				_children[i].color	= pressedColor;
			}
		}
	}
	#endregion
	
	#region IPointerExitHandler implementation
	/// <summary>
	/// Leaving while still pressed shows the normal look, which OnPointerEnter undoes when the
	/// pointer returns.
	/// </summary>
	public virtual void OnPointerExit(PointerEventData eventData)
	{
		for( var i=0 ; i<_children.Count ; ++i )
		{
			_children[i].color	= _defaultColors[i];
		}
	}
	#endregion
}
