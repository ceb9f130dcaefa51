/*
 * Moves the RectTransform children of a Selectable by pressedShift while it is held, and puts them
 * back on click or exit. Start snapshots each child's anchoredPosition once, and every shift is
 * applied relative to that snapshot, so repeated down or enter events never add up. Down and
 * re-entry are ignored when the Selectable is not interactable or not active; click and exit
 * always restore.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

[RequireComponent(typeof(Selectable))]
public class UIButtonShiftChildren : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
	public Vector2						pressedShift;
	protected List<RectTransform>		_children;
	protected Vector2[]					_defaultPositions;
	protected Selectable				_selectable;
	
	#region MonoBehaviour functions
	public UIButtonShiftChildren() {}
	private void Start()
	{
		_selectable						= GetComponent<Selectable>();
		var t							= transform;
		_children						= new List<RectTransform>(t.childCount);
		foreach( Transform child in t )
		{
			// The cast skips children that have a plain Transform rather than a RectTransform.
			var rT						= child as RectTransform;
			if( !rT ) { continue; }
			_children.Add(rT);
		}
		
		_defaultPositions				= new Vector2[_children.Count];
		for( var i=0 ; i<_defaultPositions.Length ; ++i )
		{
			// Positions are stored in the same order as _children, so the indices line up.
			_defaultPositions[i]		= _children[i].anchoredPosition;
		}
	}
	#endregion
	
	#region IPointerClickHandler implementation
	public virtual void OnPointerClick(PointerEventData eventData)
	{
		for( var i=0 ; i<_children.Count ; ++i )
		{
			_children[i].anchoredPosition	= _defaultPositions[i];
		}
	}
	#endregion
	
	#region IPointerDownHandler implementation
	public virtual void OnPointerDown(PointerEventData eventData)
	{
		if( !_selectable.interactable || !_selectable.isActiveAndEnabled ) { return; }
		
		for( var i=0 ; i<_children.Count ; ++i )
		{
			// With pressedShift (0, -4), a child at (10, 20) moves to (10, 16); release or exit
			// returns it to (10, 20).
			_children[i].anchoredPosition	= _defaultPositions[i] + pressedShift;
		}
	}
	#endregion
	
	#region IPointerEnterHandler implementation
	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		if( !_selectable.interactable || !_selectable.isActiveAndEnabled ) { return; }
		
		// The shift comes back only for the object that took the press, when the pointer returns.
		if( eventData.pointerPress == this.gameObject )
		{
			for( var i=0 ; i<_children.Count ; ++i )
			{
				_children[i].anchoredPosition	= _defaultPositions[i] + pressedShift;
			}
		}
	}
	#endregion
	
	#region IPointerExitHandler implementation
	/// <summary>
	/// Exit always restores, even while the pointer is still down.
	/// </summary>
	public virtual void OnPointerExit(PointerEventData eventData)
	{
		for( var i=0 ; i<_children.Count ; ++i )
		{
			_children[i].anchoredPosition	= _defaultPositions[i];
		}
	}
	#endregion
}
