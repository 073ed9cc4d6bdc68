/*
 * Holds one language's key-to-text table, loaded from a Resources asset named after that language.
 * English is the fallback when that asset is absent. Initialize reads the saved language from
 * PlayerPrefs, defaulting to the system language, and builds the single instance.
 * SetActiveLanguage reloads and saves the choice. RefreshAll makes every LocalizedText found
 * redraw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager
{
	private const string TablePath = "Localization/";
	private const string LanguagePrefsKey = "Settings.language";

	public static LocalizationManager Instance { get; private set; }

	public SystemLanguage ActiveLanguage { get; private set; }

	private readonly Dictionary<string, string> strings = new Dictionary<string, string>();

	public static void Initialize()
	{
		SystemLanguage language;
		string saved = PlayerPrefs.GetString(LanguagePrefsKey, Application.systemLanguage.ToString());
		if(!Enum.TryParse(saved, out language))
		{
			language = SystemLanguage.English;
		}

		Instance = new LocalizationManager();
		Instance.Load(language);
	}

	public void SetActiveLanguage(SystemLanguage language)
	{
		Load(language);
		// ActiveLanguage is saved rather than the requested language, so after a fallback English
		// is what gets stored.
		PlayerPrefs.SetString(LanguagePrefsKey, ActiveLanguage.ToString());
	}

	public string Get(string key)
	{
		string value;
		if(key != null && strings.TryGetValue(key, out value))
		{
			return value;
		}
		return key;
	}

	public static void RefreshAll()
	{
		foreach(LocalizedText localizedText in UnityEngine.Object.FindObjectsOfType<LocalizedText>())
		{
			localizedText.Refresh();
		}
	}

	private void Load(SystemLanguage language)
	{
		LocalizationTable table = Resources.Load<LocalizationTable>(TablePath + language);
		if(table == null)
		{
			language = SystemLanguage.English;
			table = Resources.Load<LocalizationTable>(TablePath + language);
		}

		ActiveLanguage = language;
		strings.Clear();

		if(table != null && table.entries != null)
		{
			foreach(LocalizationTable.Entry entry in table.entries)
			{
				// Indexer assignment lets a later duplicate key overwrite an earlier one.
				strings[entry.key] = entry.value;
			}
		}
	}
}
