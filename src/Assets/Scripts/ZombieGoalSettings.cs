/*
 * Goal asset loaded by name from Resources under Goals/. CheckZombie compares object names with
 * the goal's zombie prefab, which is how ZombieCollectionSpawner links prefabs to goals.
 */
using UnityEngine;

public class ZombieGoalSettings : ScriptableObject
{
	public const string goalsDirectory = "Goals/";
	
	public Zombie zombie;
	public string displayName;
	public Material image;
	public Sprite sprite;
	public Sprite largeSprite;
	public Color color;
	
	public static ZombieGoalSettings LoadSettings(string n)
	{
		string path = goalsDirectory + n;
		return Resources.Load(path) as ZombieGoalSettings;
	}
	
	public bool CheckZombie(Zombie z)
	{
		return (zombie.name == z.name);
	}
}
