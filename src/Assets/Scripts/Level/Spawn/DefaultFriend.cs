/*
 * A named friend picture whose id LevelInfo matches against star friend ids.
 */
using UnityEngine;

[System.Serializable]
public class DefaultFriend{
	public string name;
	public Sprite image;

	[HideInInspector]
	[SerializeField]
	public int id;
}
