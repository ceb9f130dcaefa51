/*
 * Named list of tutorial steps loaded from Resources under Tutorials/. A null or empty name
 * returns null, and GetActiveTutorial starts a new run that begins the first step at once.
 */
using UnityEngine;

public class TutorialQueue : ScriptableObject
{
	public const string tutorialsPath = "Tutorials/";
	
	public TutorialItem[] items;
	
	public static TutorialQueue Load(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		
		return Resources.Load(tutorialsPath + name) as TutorialQueue;
	}
	
	public ActiveTutorial GetActiveTutorial(LevelManager m)
	{
		return new ActiveTutorial(m, items);
	}
}
