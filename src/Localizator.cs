using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Texts by key in the player's language. The keys are the English texts, so a key with no entry,
/// or a language with no table, shows the key itself.
/// </summary>
public static class Localizator {
	public static SystemLanguage defaultLanguage = Application.systemLanguage;
	private static Dictionary<string, string> table;
	private static SystemLanguage tableLanguage;

	public static string GetString(string key) {
		// The table is the text resource "Localization/" + language, one key=value a line, read
		// once for each language.
		if (table == null || tableLanguage != defaultLanguage) {
			table = new Dictionary<string, string>();
			tableLanguage = defaultLanguage;
			TextAsset asset = Resources.Load("Localization/" + defaultLanguage) as TextAsset;
			if (asset != null) {
				foreach (string line in asset.text.Split('\n')) {
					int separator = line.IndexOf('=');
					if (separator > 0) {
						table[line.Substring(0, separator)] = line.Substring(separator + 1).TrimEnd('\r');
					}
				}
			}
		}
		string text;
		return table.TryGetValue(key, out text) ? text : key;
	}
}
