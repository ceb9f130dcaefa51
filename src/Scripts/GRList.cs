using System.Collections.Generic;

/// <summary>
/// A list made with room for its usual count, so adding to it in play doesn't grow it.
/// </summary>
public class GRList<T>
{
	protected List<T> _items;

	public GRList(int capacity)
	{
		_items = new List<T>(capacity);
	}

	public int Count { get { return _items.Count; } }

	public T this[int i] { get { return _items[i]; } }

	public void Add(T item)
	{
		_items.Add(item);
	}

	public bool Remove(T item)
	{
		return _items.Remove(item);
	}

	public void RemoveAt(int i)
	{
		_items.RemoveAt(i);
	}

	public bool Contains(T item)
	{
		return _items.Contains(item);
	}

	public void Clear()
	{
		_items.Clear();
	}
}
