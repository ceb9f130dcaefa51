/*
 * Theme asset for a level. It holds block collections, the wall prefab, background material names,
 * parallax, markers, decorations and ambient audio. LoadSettings prefers the current holiday theme
 * during play and falls back to the named one. LoadSettingsList returns every theme behind a null
 * default entry. GetBackgroundMaterial picks the full or flattened background by quality setting.
 */
using UnityEngine;

public class ThemeSettings : ScriptableObject
{
	public const string backgroundsDirectory = "Backgrounds/";
	public const string themesDirectory = "Themes/";

	public const string halloweenTheme = "Theme_Halloween";
	public const string christmasTheme = "Theme_Christmas";
	public const string easterTheme = "Theme_Easter";

	public BlockCollection collection;
	public BlockCollection destructibleCollection;
	public BlockCollection destructibleCollectionDestroyed;
	public Wall wallPrefab;

	public string backgroundMaterialName;
	public string flattenedBackgroundMaterialName;
	public float lightingAngle;

	public ParallaxSettings backgroundParallax;
	public FirePoint firePoint;
	public Transform blockade;
	public SpawnMarker spawnMarker;
	public Decoration[] decorations;

	public AudioClip ambientLoop;
	/// <summary>
	/// Default applied to newly created assets only; saved assets keep their own value.
	/// </summary>
	public float ambientLoopVolume = 0.25f;

	public string displayName;
	public Color drawColor;

	public static ThemeSettings LoadSettings(string n)
	{
		// Try getting the holiday theme first
		ThemeSettings s = Resources.Load(themesDirectory + GetAppropriateThemeName(n)) as ThemeSettings;
		
		if (s != null)
		{
			return s;
		}
		
		// Fail over to the normal theme
		return Resources.Load(themesDirectory + n) as ThemeSettings;
	}

	public static ThemeSettings[] LoadSettingsList()
	{
		// An index into this list is one more than the index into settings.
		ThemeSettings[] settings = Resources.LoadAll<ThemeSettings>(themesDirectory);
		ThemeSettings[] list = new ThemeSettings[settings.Length + 1];

		// Default theme
		list[0] = null;

		for (int i = 1; i < list.Length; i++)
		{
			list[i] = settings[i - 1];
		}

		return list;
	}
	
	public static string GetAppropriateThemeName(string originalName)
	{
		// Outside play mode the holiday check is skipped, so editor tools always get the theme
		// they ask for.
		if (Application.isPlaying)
		{
			// Halloween is checked before Christmas and Christmas before Easter, so the first true
			// flag wins.
			if (Holidays.isHalloween)
			{
				return halloweenTheme;
			}
			else if (Holidays.isChristmas)
			{
				return christmasTheme;
			}
			else if (Holidays.isEaster)
			{
				return easterTheme;
			}
		}
		
		return originalName;
	}

	public Material GetBackgroundMaterial()
	{
		// Outside play mode the full material is always loaded, whatever the quality setting.
		if (!Application.isPlaying)
		{
			return Resources.Load<Material>(backgroundsDirectory + backgroundMaterialName);
		}

		if (SZ3QualitySettings.highQuality)
		{
			return Resources.Load<Material>(backgroundsDirectory + backgroundMaterialName);
		}
		else
		{
			// Low quality uses the flattened material name; both come from Backgrounds/.
			return Resources.Load<Material>(backgroundsDirectory + flattenedBackgroundMaterialName);
		}
	}
}
