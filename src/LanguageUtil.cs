using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Localised texts and per-locale resource paths. The texts of the current locale are read from the
/// Resources text table "Language/&lt;locale&gt;/Text": one "key=value" a line, '#' starts a comment
/// line, and "\n" in a value stands for a line break.
/// </summary>
public class LanguageUtil
{
	private static Dictionary<string, string> sTexts = null;
	private static string sLoadedLocale = null;

	/// <summary>
	/// Resources path of a per-locale asset, e.g. "musicList" gives "Language/cn/musicList".
	/// </summary>
	public static string getLanguagePath(string name)
	{
		return "Language/" + AppInfo.Locale + "/" + name;
	}

	/// <summary>
	/// The text of a key; a key missing from the table is returned as it is.
	/// </summary>
	public static string getText(string key)
	{
		loadTexts();
		string text;
		if (key != null && sTexts.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}

	/// <summary>
	/// The texts of several keys joined together.
	/// </summary>
	public static string getText(string[] keys)
	{
		StringBuilder sb = new StringBuilder();
		foreach (string key in keys)
		{
			sb.Append(getText(key));
		}
		return sb.ToString();
	}

	// Static fields (gLocalization) can ask for texts before the locale is known, so the table is
	// read again once AppInfo.Locale has changed.
	private static void loadTexts()
	{
		if (sTexts != null && sLoadedLocale == AppInfo.Locale)
		{
			return;
		}

		sTexts = new Dictionary<string, string>();
		sLoadedLocale = AppInfo.Locale;
		if (string.IsNullOrEmpty(sLoadedLocale))
		{
			return;
		}

		TextAsset table = Resources.Load(getLanguagePath("Text")) as TextAsset;
		if (table == null)
		{
			Debug.LogWarning("LanguageUtil: no text table for locale " + sLoadedLocale);
			return;
		}

		string[] lines = table.text.Split(new char[] { '\n' });
		foreach (string raw in lines)
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			int pos = line.IndexOf('=');
			if (pos <= 0)
			{
				continue;
			}
			string key = line.Substring(0, pos).Trim();
			string value = line.Substring(pos + 1).Trim().Replace("\\n", "\n");
			sTexts[key] = value;
		}
	}
}
