/*
 * Holds one language's strings in memory. Setting CurrentLanguage always replaces the dictionary;
 * reading CurrentLanguageStrings first loads the name of PlayerLanguage, such as "English".
 */
using System.Collections.Generic;
using UnityEngine;

namespace Localization
{
	/// <summary>
	/// The current language and its strings, read from Resources/Localization/(language).txt as key=value lines.
	/// The strings of PlayerLanguage are loaded on first use.
	/// </summary>
	public static class Locale {
		public static bool currentLanguageHasBeenSet = false;
		public static SystemLanguage PlayerLanguage = SystemLanguage.English;
		static string currentLanguage;
		static Dictionary<string, string> currentLanguageStrings;

		public static string CurrentLanguage {
			get {
				return currentLanguage;
			}
			set {
				currentLanguage = value;
				currentLanguageStrings = new Dictionary<string, string>();
				TextAsset strings = Resources.Load<TextAsset>( "Localization/" + value );
				// A missing resource leaves an empty dictionary, not null, so the getter does not
				// retry the load.
				if ( strings == null ) {
					return;
				}
				foreach ( string line in strings.text.Split( '\n' ) ) {
					int separator = line.IndexOf( '=' );
					// A line counts only if its '=' is not the first character; a later line with
					// the same key wins, and "a=b=c" maps a to "b=c".
					if ( separator > 0 ) {
						currentLanguageStrings[line.Substring( 0, separator ).Trim()] = line.Substring( separator + 1 ).Trim();
					}
				}
			}
		}

		public static Dictionary<string, string> CurrentLanguageStrings {
			get {
				if ( currentLanguageStrings == null ) {
					CurrentLanguage = PlayerLanguage.ToString();
				}
				return currentLanguageStrings;
			}
		}
	}
}
