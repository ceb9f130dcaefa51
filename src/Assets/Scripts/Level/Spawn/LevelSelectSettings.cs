/*
 * Serializable name-keyed snapshots of theme and character data for the level select menu, which
 * LevelsDirectory puts into dictionaries for LevelInfo to look up.
 */
using UnityEngine;

[System.Serializable]
public class ThemeMenuSettings{
	public string name;
	public string backgroundName;
	public string backgroundParallaxName;
	public ThemeMenuSettings(ThemeSettings settings)
	{
		name = settings.name;
		Material m = settings.GetBackgroundMaterial();
		backgroundName = m.mainTexture.name;
		// The parallax texture name is read from the material's _Parallax texture property.
		backgroundParallaxName = m.GetTexture("_Parallax").name;
	}
}
[System.Serializable]
public class CharacterMenuSettings{
	public string name;
	public Sprite weaponSprite;

	
	public CharacterMenuSettings(Character character)
	{
		name = character.name;
		weaponSprite = character.weaponSprite;
	}
}
