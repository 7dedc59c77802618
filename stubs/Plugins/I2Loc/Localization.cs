// Stand-in for I2 Localization: English only; terms are read from Resources/Localization/terms.txt (one Term=Text a line).
using System;
using System.Collections.Generic;
using System.IO;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		static Dictionary<string, string> terms;

		public static string CurrentLanguage
		{
			get { return "English"; }
			set { }
		}

		public static bool HasLanguage(string language)
		{
			return language == "English";
		}

		internal static string Translate(string term)
		{
			if (terms == null)
			{
				terms = Load();
			}
			string text;
			return term != null && terms.TryGetValue(term, out text) ? text : term;
		}

		static Dictionary<string, string> Load()
		{
			var result = new Dictionary<string, string>();
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", "terms.txt");
			if (!File.Exists(path))
			{
				return result;
			}
			foreach (string line in File.ReadAllLines(path))
			{
				int eq = line.IndexOf('=');
				if (eq > 0 && !line.StartsWith("#"))
				{
					result[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
				}
			}
			return result;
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
