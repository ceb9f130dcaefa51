/*
 * Star thresholds stored as ratios of a level's point total, loaded by name from Resources under
 * SpawnSettings/. A list form is also offered, with a null first entry.
 */
using UnityEngine;

public class StarSettings : ScriptableObject
{
	public const string starsDirectory = "SpawnSettings/";
	
	public float twoStarRatio;
	public float threeStarRatio;
	
	public string displayName;
	public Color drawColor;
	
	public static StarSettings LoadSettings(string n)
	{
		if (string.IsNullOrEmpty(n))
		{
			return null;
		}
		
		string path = starsDirectory + n;
		return Resources.Load(path) as StarSettings;
	}
	
	public  static StarSettings[] LoadSettingsList()
	{
		StarSettings[] all = Resources.LoadAll<StarSettings>(starsDirectory);
		StarSettings[] list = new StarSettings[all.Length + 1];
		
		// Slot 0 stays null, and each loaded asset i ends up at index i + 1.
		list[0] = null;
		
		for (int i = 1; i < list.Length; i++)
		{
			list[i] = all[i - 1];
		}
		
		return list;
	}
	
	public int TwoStarPoints(int points)
	{
		// For example, 1000 points at ratio 0.75 gives 750. Mathf.RoundToInt rounds exact halves
		// to the even integer.
		return Mathf.RoundToInt(points * twoStarRatio);
	}
	
	public int ThreeStarPoints(int points)
	{
		return Mathf.RoundToInt(points * threeStarRatio);
	}
}
