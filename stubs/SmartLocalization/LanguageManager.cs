// Stands in for Smart Localization's LanguageManager: texts by key from the game's language files (Languages/<code>.txt, KEY=text a line).
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
	public class LanguageManager
	{
		private static LanguageManager instance;
		private Dictionary<string, string> texts = new Dictionary<string, string>();

		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LanguageManager();
					instance.ChangeLanguage("en");
				}
				return instance;
			}
		}

		public void ChangeLanguage(string languageCode)
		{
			string file = Path.Combine(System.AppContext.BaseDirectory, "Languages", languageCode + ".txt");
			if (!File.Exists(file))
			{
				Debug.LogWarning("LanguageManager: no language file " + file);
				return;
			}
			var read = new Dictionary<string, string>();
			foreach (string line in File.ReadAllLines(file))
			{
				int eq = line.IndexOf('=');
				if (eq > 0) read[line.Substring(0, eq)] = line.Substring(eq + 1);
			}
			texts = read;
			Debug.Log("LanguageManager: language " + languageCode);
		}

		// A missing key answers the key itself, so the gap shows on screen.
		public string GetTextValue(string key)
		{
			if (texts.TryGetValue(key, out string text)) return text;
			Debug.LogWarning("LanguageManager: no text for " + key);
			return key;
		}
	}
}
