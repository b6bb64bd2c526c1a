using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// A set of texts by key, read with XmlSerializer from a Resources file. A key without a text in
/// the current language comes back as the key itself.
/// </summary>
public class LocalizationModel
{
	[XmlElement("Entry")]
	public List<LocalizationEntry> Entries = new List<LocalizationEntry>();

	private Dictionary<string, LocalizationEntry> entriesByKey;

	/// <summary>
	/// The current platform's text in the current language, else that language's Default text.
	/// </summary>
	public string GetText(string key)
	{
		if (entriesByKey == null)
		{
			entriesByKey = new Dictionary<string, LocalizationEntry>();
			foreach (LocalizationEntry entry in Entries)
			{
				entriesByKey[entry.Key] = entry;
			}
		}

		LocalizationEntry found;
		if (!entriesByKey.TryGetValue(key, out found))
		{
			return key;
		}

		SystemLanguage language = Localization.Instance.CurrentLanguage;
		Localization.Platform platform = Localization.Instance.CurrentPlatform;
		string text = key;
		foreach (Translation translation in found.Translations)
		{
			if (translation.Language != language)
			{
				continue;
			}
			if (translation.Platform == platform)
			{
				return translation.Value;
			}
			if (translation.Platform == Localization.Platform.Default)
			{
				text = translation.Value;
			}
		}
		return text;
	}

	public string GetFormattedText(string key, params object[] args)
	{
		return string.Format(GetText(key), args);
	}
}
