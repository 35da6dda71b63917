/*
 * Keeps text in the current language: Localize and LocalizeMeshText look up localizationKey in
 * Locale.CurrentLanguageStrings and write the value to a UI Text or TextMesh, turning backslash-n
 * into a line break. LocalizeBase.Start sets the player language the first time any localizer
 * starts and then updates its own text; SetCurrentLanguage stores a new language and refreshes
 * Localize components.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Localization
{
	[RequireComponent( typeof( Text ) )]
	public class Localize : LocalizeBase {
		Text text;
		public Localize() {
		}
		public override void UpdateLocale() {
			// Start fills text before base.Start calls this; an empty or unknown key leaves the
			// current text in place.
			if ( !text ) {
				return;
			}	
			if ( !string.IsNullOrEmpty( localizationKey ) && Locale.CurrentLanguageStrings.ContainsKey( localizationKey ) ) {
				text.text = Locale.CurrentLanguageStrings[localizationKey].Replace("\\n", string.Empty + '\n');
			}
        }

		protected override void Start() {
			text = GetComponent<Text>();
			base.Start();
		}
	}

	public class LocalizeMeshText : LocalizeBase {
		TextMesh text;
		public LocalizeMeshText() {
		}
		public override void UpdateLocale() {
			if ( !text ) {
				return;
			}
			if ( !string.IsNullOrEmpty( localizationKey ) && Locale.CurrentLanguageStrings.ContainsKey( localizationKey ) ) {
				text.text = Locale.CurrentLanguageStrings[localizationKey].Replace("\\n", string.Empty + '\n');
			}
		}
		protected override void Start() {
			text = GetComponent<TextMesh>();
			base.Start();
		}
	}
	
	public abstract class LocalizeBase : MonoBehaviour {
		public string localizationKey;
		public abstract void UpdateLocale();
		protected virtual void Start() {
			if ( !Locale.currentLanguageHasBeenSet ) {
				Locale.currentLanguageHasBeenSet = true;
				SetCurrentLanguage(Locale.PlayerLanguage);
			}
			UpdateLocale();
        }
        
		public static string GetLocalizedString( string key ) {
			if ( Locale.CurrentLanguageStrings.ContainsKey( key ) ) {
				return Locale.CurrentLanguageStrings[key];
			}
			// A missing key yields an empty string rather than an exception.
			return string.Empty;
		}
		
		public static void SetCurrentLanguage( SystemLanguage language ) {
			Locale.CurrentLanguage = language.ToString();
			Locale.PlayerLanguage = language;
			
			// Only Localize components are refreshed here; LocalizeMeshText picks up the language
			// in its own Start.
			Localize[] localizeObjects = Object.FindObjectsOfType<Localize>();
			for ( int i = 0; i < localizeObjects.Length; ++i ) {
				localizeObjects[i].UpdateLocale();
			}
		}
	}
}
