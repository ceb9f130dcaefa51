/*
 * Base class for a row of UIList<T>. Each element stores its list and index and reads its item
 * from the list's items. The list stacks elements using contentBounds, so subclasses or the
 * inspector must give it a real size. Refresh, Remove, CenterToPosition and CheckVisible are the
 * overridable hooks.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIListElement<T> : MonoBehaviour
{
	public Bounds contentBounds;

	protected UIList<T> _list;
	protected int _index;
	protected RectTransform _transform;

	public T item
	{
		// Looks up the list's current item at this index, so it reflects changes to the shared
		// list and is not a stored copy.
		get {return _list.items[_index];}
	}

	public virtual void Initialize(UIList<T> parent, int listIndex)
	{
		_transform = GetComponent<RectTransform>();
		_list = parent;
		_index = listIndex;
	}

	public virtual void Remove()
	{
		Destroy(gameObject);
	}

	public virtual void Refresh()
	{

	}

	public virtual void CenterToPosition(Vector3 localPos)
	{
		_transform.anchoredPosition = localPos;
	}

	public virtual bool CheckVisible(Transform listTransform)
	{
		return true;
	}
}
