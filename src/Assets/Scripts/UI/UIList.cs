/*
 * Generic scroll list that keeps one UIListElement<T> per item under a ScrollRect's content. Awake
 * caches the ScrollRect and content, so it has to run before Initialize. Initialize takes the
 * caller's item list by reference and builds elements. Refresh brings the element count back in
 * line after the caller changes that list. UpdateElementPositions stacks the elements by their
 * content bounds and resizes the content to fit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIList<T> : MonoBehaviour
{
	public GameObject elementPrefab;

	protected List<T> _items;
	protected List<UIListElement<T>> _listElements;
	protected ScrollRect _scrollRect;
	protected RectTransform _scrollArea; 

	#region Properties

	public List<T> items{get{return _items;}}

	#endregion

	public virtual void Awake()
	{
		_scrollRect = GetComponent<ScrollRect>();
		_scrollArea = _scrollRect.content;
	}

	public virtual void Initialize(List<T> listItems)
	{
		// The list is kept, not copied. Elements read their item through items[index], so caller
		// changes appear after Refresh.
		_items = listItems; 
		_listElements = new List<UIListElement<T>>(_items.Count);

		for (int i = 0; i < _items.Count; i++)
		{
			CreateElement(i);
		}
		UpdateElementPositions();
	}

	public virtual void Refresh()
	{
		if (_items.Count > _listElements.Count)
		{
			// New items get elements at their own indices. Existing elements keep their index and
			// are not rebuilt.
			for (int i = _listElements.Count; i < _items.Count; i++)
			{
				CreateElement(i);
			}
		}
		else if (_items.Count < _listElements.Count)
		{
			// For example, with 5 elements and 3 items, elements 3 and 4 are removed, then
			// RemoveRange(3, 2) drops them from the list.
			for (int j = _items.Count; j < _listElements.Count; j++)
			{
				_listElements[j].Remove();
			}
			_listElements.RemoveRange(_items.Count, _listElements.Count - _items.Count);
		}



		for (int i = 0; i < _listElements.Count; i++)
		{
			_listElements[i].Refresh();
		}
		UpdateElementPositions();
	}

	// I suppose there are some embedded assumptions. Like the table size
	// will be the same height no greater than this list's current height 
	// and that the width will be static.

	public virtual void UpdateElementPositions()
	{
		bool vertical = _scrollRect.vertical;
		Vector3 pos = Vector3.zero;

		for (int i = 0; i < _listElements.Count; i++)
		{
			_listElements[i].CenterToPosition(pos);

			Bounds bounds = _listElements[i].contentBounds;
			if(vertical)
			{
				// Vertical lists grow downward from 0 and horizontal lists grow rightward. Three
				// elements 100 high sit at y 0, -100 and -200, leaving pos.y at -300.
				pos.y -= bounds.size.y;
			}
			else
			{
				pos.x += bounds.size.x;
			}
		}

		Vector3 totalSize = _scrollArea.sizeDelta;
		if(vertical)
		{
			// The content size along the scroll axis becomes the summed element size, 300 in the
			// example above. The other axis is left unchanged.
			totalSize.y = Mathf.Abs(pos.y);
		}
		else
		{
			totalSize.x = Mathf.Abs(pos.x);
		}

        _scrollArea.sizeDelta = totalSize;



	}

	protected virtual void CreateElement(int index)
	{
		// The prefab must carry a UIListElement<T> component for the same T, and Awake must have
		// already set _scrollArea.
		UIListElement<T> element = Instantiate<GameObject>(elementPrefab).GetComponent<UIListElement<T>>();
		_listElements.Add(element);
		element.transform.SetParent(_scrollArea, false);
		element.Initialize(this, index);
	} 
}
