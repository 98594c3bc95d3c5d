using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// The locale tables in Resources/Localization/&lt;SystemLanguage&gt;.json (a JSON object of key
/// and text); loads them, lets listeners drop locales, and looks texts up in the current one.
/// </summary>
public static class Localization
{
	static Dictionary<SystemLanguage, Dictionary<string, string>> locales;
	static Dictionary<string, string> messages = new Dictionary<string, string>();
	static SystemLanguage locale = SystemLanguage.English;

	/// <summary>
	/// Raised by Load with every locale found, before one is chosen; handlers may remove locales.
	/// </summary>
	public static event EventHandler<LoadLocalesEventArgs> LoadLanguages;

	/// <summary>
	/// The language whose texts are used. Before Load it is the wish that Load honours when that
	/// language is there; after Load a language that was not loaded is ignored.
	/// </summary>
	public static SystemLanguage currentLocale
	{
		get { return locale; }
		set {
			if (locales == null) {
				locale = value;
				return;
			}
			Dictionary<string, string> table;
			if (locales.TryGetValue(value, out table)) {
				locale = value;
				messages = table;
			}
		}
	}

	/// <summary>
	/// Reads the tables that exist, raises LoadLanguages, then selects the current language if it
	/// is left, else English, else the first one left.
	/// </summary>
	public static void Load()
	{
		LoadLocalesEventArgs args = new LoadLocalesEventArgs();
		string folder = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization");
		foreach (SystemLanguage language in Enum.GetValues(typeof(SystemLanguage))) {
			string path = Path.Combine(folder, language.ToString() + ".json");
			if (File.Exists(path)) {
				Dictionary<string, string> table = new Dictionary<string, string>();
				foreach (KeyValuePair<string, JValue> pair in (JObject)JValue.Parse(File.ReadAllText(path))) {
					table[pair.Key] = pair.Value.String();
				}
				args.locales[language] = table;
			}
		}

		if (LoadLanguages != null) {
			LoadLanguages(null, args);
		}

		locales = args.locales;
		messages = new Dictionary<string, string>();
		if (locales.ContainsKey(locale)) {
			currentLocale = locale;
		} else if (locales.ContainsKey(SystemLanguage.English)) {
			currentLocale = SystemLanguage.English;
		} else {
			foreach (SystemLanguage language in locales.Keys) {
				currentLocale = language;
				break;
			}
		}
	}

	/// <summary>
	/// The text for the key, or the key itself when it is missing.
	/// </summary>
	public static string GetMessage(string key)
	{
		return GetMessageDefault(key) ?? key;
	}

	/// <summary>
	/// The text for the key, or null when it is missing.
	/// </summary>
	public static string GetMessageDefault(string key)
	{
		string text;
		return key != null && messages.TryGetValue(key, out text) ? text : null;
	}
}

public class LoadLocalesEventArgs : EventArgs
{
	public Dictionary<SystemLanguage, Dictionary<string, string>> locales = new Dictionary<SystemLanguage, Dictionary<string, string>>();
}
