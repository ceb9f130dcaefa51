// Stands in for M2H's Localization package (Language): string tables in Resources/Languages/<CODE>.txt, one KEY=value a line.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Language
{
	static LanguageCode _current = LanguageCode.EN;
	static Dictionary<string, string> _strings;

	// the text for key in the current language; the key itself when the table lacks it
	public static string Get(string key)
	{
		if (_strings == null)
			SwitchLanguage(_current);

		string value;
		return key != null && _strings.TryGetValue(key, out value) ? value : key;
	}

	public static void SwitchLanguage(string code)
	{
		LanguageCode language;
		if (Enum.TryParse(code, true, out language))
			SwitchLanguage(language);
		else
			Debug.LogError("Unknown language code " + code);
	}

	public static void SwitchLanguage(LanguageCode code)
	{
		TextAsset table = Resources.Load("Languages/" + code) as TextAsset;
		if (table == null)
		{
			Debug.LogError("Could not switch from language " + _current + " to " + code);
			if (_strings != null)
				return;
			code = LanguageCode.EN;
			table = Resources.Load("Languages/" + code) as TextAsset;
		}

		_current = code;
		_strings = new Dictionary<string, string>();
		foreach (string line in table.text.Split('\n'))
		{
			int split = line.IndexOf('=');
			if (split > 0)
				_strings[line.Substring(0, split).Trim()] = line.Substring(split + 1).TrimEnd('\r');
		}
	}

	public static LanguageCode CurrentLanguage()
	{
		return _current;
	}
}
