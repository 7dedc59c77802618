// Stand-in for I2 Localization: a language for each terms file in Resources/Localization (terms.txt English, terms.<Language>.txt the others; one Term=Text a line); a term a language lacks is read in English.
using System;
using System.Collections.Generic;
using System.IO;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		static string currentLanguage = "English";
		static Dictionary<string, string> terms;

		static LocalizationManager()
		{
			UnityEngine.EngineLoop.Resetting += () => CurrentLanguage = "English";
		}

		public static string CurrentLanguage
		{
			get { return currentLanguage; }
			set
			{
				currentLanguage = value;
				terms = null;
			}
		}

		public static bool HasLanguage(string language)
		{
			return File.Exists(TermsFile(language));
		}

		static string TermsFile(string language)
		{
			return Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", language == "English" ? "terms.txt" : "terms." + language + ".txt");
		}

		internal static string Translate(string term)
		{
			if (terms == null)
			{
				terms = new Dictionary<string, string>();
				Load("English");
				Load(currentLanguage);
			}
			string text;
			return term != null && terms.TryGetValue(term, out text) ? text : term;
		}

		static void Load(string language)
		{
			if (!HasLanguage(language))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(TermsFile(language)))
			{
				int eq = line.IndexOf('=');
				if (eq > 0 && !line.StartsWith("#"))
				{
					terms[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
				}
			}
		}
	}

	public static class ScriptLocalization
	{
		// A term missing from the file comes back as the term itself, so callers' Replace calls still work.
		public static string Get(string term)
		{
			return LocalizationManager.Translate(term);
		}
	}
}
