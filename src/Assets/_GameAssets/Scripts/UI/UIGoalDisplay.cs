/*
 * Lays out up to goalImages.Length goal images in a row centered on the origin, and forwards fade,
 * counter and refresh calls to them. CollectCounters waits for every image to report back, hidden
 * ones included, before running its callback once.
 */
using UnityEngine;
using System;

public class UIGoalDisplay : TweenVisible
{
	public UIGoalImage[] goalImages;
	public float spacing;
	
	protected int _collectionCount;
	protected Action _collectionCallback;

	public void Initialize(IGoal[] goals, UIStarDisplay stars, UIPointManager points, Action collectPointsCallback)
	{
		// Centers the row: 3 goals with spacing 100 start at -100, giving positions -100, 0 and
		// 100.
		float startingPosition = (goals.Length - 1) * spacing * -.5f;
		
		for (int i = 0; i < goalImages.Length; i++)
		{
			// Spare images are hidden, and goals beyond the image count get no image.
			if (i >= goals.Length)
			{
				goalImages[i].gameObject.SetActive(false);
				continue;
			}

			goalImages[i].Initialize(goals[i], stars, points, collectPointsCallback);
			
			Transform t = goalImages[i].transform;
			t.localPosition = new Vector3(startingPosition + i * spacing, 0f, 0f);
		}
	}

	public void Refresh()
	{
		for (int i = 0; i < goalImages.Length; i++)
		{
			goalImages[i].Refresh();
		}
	}

	public void FadeGoalsIn()
	{
		for (int i = 0; i < goalImages.Length; i++)
		{
			goalImages[i].FadeIn();
		}
	}

	public void FadeGoalsOut()
	{
		for (int i = 0; i < goalImages.Length; i++)
		{
			goalImages[i].FadeOut();
		}
	}

	public void ShowCounters()
	{
		for (int i = 0; i < goalImages.Length; i++)
		{
			goalImages[i].ShowCounter();
		}
	}

	public void CollectCounters(Action callback)
	{
		_collectionCount = 0;
		// The counter and callback are reset, so a new collection replaces one still in progress.
		_collectionCallback = callback;
		
		for (int i = 0; i < goalImages.Length; i++)
		{
			goalImages[i].CollectCounter(OnCollectCounter);
		}
	}

	protected void OnCollectCounter()
	{
		_collectionCount++;
		
		// Counts against goalImages.Length, not the goal count, so every image's CollectCounter
		// must call back or the callback never runs.
		if(_collectionCount < goalImages.Length)
			return;

		Action callback = _collectionCallback;
		_collectionCallback = null;
		
		if(callback != null)
			callback();
	}
}
