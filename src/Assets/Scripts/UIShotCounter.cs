/*
 * Shows the remaining shots as a row of bullet icons. SetShots creates icons as needed and shows
 * the first shots. It enlarges the last visible icon to 1.4 scale as the next to fire. UseShot
 * shrinks that icon away, and when the tween completes it hides the icon and grows the new last
 * one. Initialize must run first, since it creates the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShotCounter : MonoBehaviour
{
	public Transform							bulletPrefab;
	
	public float								spacing;
	
	protected List<Transform>					_bullets;
	
	protected int								_shotCount;
	
	public void Initialize(int shots)
	{
		_bullets = new List<Transform>(shots);
		
		SetShots(shots);
	}
	
	public void UseShot()
	{
		--_shotCount;
		
		GoKitLite.instance.scaleTo(_bullets[_shotCount], 0.2f, Vector3.zero, 0.0f, GoKitLiteEasing.Back.EaseIn)
			.setCompletionHandler(OnAnimateShot);
	}
	
	public void SetShots(int shots)
	{
		_shotCount = shots;
		
		Transform parent = transform;
		// Icons are only ever added; a lower count hides the extras. Example: with spacing 30 and
		// 3 shots, the icons sit at x 0, 30 and 60.
		for (int i = _bullets.Count; i < shots; ++i)
		{
			Transform newBullet = Instantiate(bulletPrefab);
			newBullet.SetParent(parent, false);
			newBullet.localPosition = new Vector3(i * spacing, 0.0f, 0.0f);
		
			_bullets.Add(newBullet);
		}
		
		for (int i = 0; i < _bullets.Count; ++i)
		{
			_bullets[i].gameObject.SetActive(i < _shotCount);	
			_bullets[i].localScale = Vector3.one;
		}
		
		_bullets[_shotCount - 1].localScale = new Vector3(1.4f, 1.4f, 1.4f);
	}
	
	protected void OnAnimateShot()
	{
		// _shotCount already indexes the icon that just shrank, because UseShot decremented it
		// before animating.
		_bullets[_shotCount].gameObject.SetActive(false);
	
		if (_shotCount <= 0)
		{
			return;
		}
	
		GoKitLite.instance.scaleTo(_bullets[_shotCount - 1], 0.2f, new Vector3(1.4f, 1.4f, 1.4f), 0.0f, GoKitLiteEasing.Back.EaseOut);
	}
}
