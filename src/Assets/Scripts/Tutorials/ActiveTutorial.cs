/*
 * Runs TutorialItems in order. The constructor begins the first item, and Update is polled until
 * it returns true. When an item's Update passes, that item is ended and the next begun in the same
 * call.
 */
using UnityEngine;

public class ActiveTutorial
{
	public TutorialItem[] items;
	public LevelManager manager;
	
	protected int _currentItem;
	
	public ActiveTutorial(LevelManager m, TutorialItem[] i)
	{
		manager = m;
		items = i;
		
		_currentItem = 0;
		
		if (items.Length > 0)
		{
			items[0].Begin(manager);
		}
	}
	
	public bool Update()
	{
		// An empty list counts as finished at once.
		if (items.Length == 0)
		{
			return true;
		}

		if (!items[_currentItem].Update(manager))
		{
			return false;
		}
		
		items[_currentItem].End(manager);
		_currentItem++;
		
		if (_currentItem >= items.Length)
		{
			return true;
		}
		
		items[_currentItem].Begin(manager);
		
		return false;
	}
}
