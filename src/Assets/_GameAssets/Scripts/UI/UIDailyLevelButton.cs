/*
 * Shows a daily level's weapon sprite and turns on the first info.stars star objects, e.g. 2 of 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDailyLevelButton : MonoBehaviour
{
	public Image weapon;
	public GameObject[] stars;

	protected LevelInfo _level;

	public void SetLevel(LevelInfo info)
	{
		_level = info;
		
		weapon.sprite = info.weaponSprite;

		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].SetActive(i < info.stars);
		}
	}
}
