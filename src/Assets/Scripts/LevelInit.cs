/*
 * Creates the level manager at startup, gives it the HUD, and loads the level selected by
 * LevelConfig.levelId.
 */
using UnityEngine;

public class LevelInit : MonoBehaviour 
{		
	public _TEMP_Hud hud;

    void Start () 
	{
		GameObject gm = new GameObject ("_levelManager");
		LevelManager m = gm.AddComponent<LevelManager>();
		m.hud = hud;

		_TEMP_Progress.levelsDirectory.LoadLevel(m, LevelConfig.levelId);
	}
}
