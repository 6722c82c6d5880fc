/*
 * Chooses the game language from a saved value or the device language and applies it. A change is
 * saved and broadcast, so listeners can refresh their text.
 */
using UnityEngine;
using SmartLocalization;

public class DMLocalization : MonoBehaviour {
	public const string LanguageKey = "language";

	public const string DMLanguageDidChangeNotification = "DMLanguageDidChangeNotification";
	
	public static string Language;
	
	public static string SystemLanguage {
		get {
			// The code falls back to "en" when the device language's English name matches no
			// supported language.
			string languageCode = "en";
			string system = LanguageManager.Instance.GetSystemLanguageEnglishName();
			foreach(var language in LanguageManager.Instance.GetSupportedLanguages()) {
				if(language.englishName.Equals(system)) {
					languageCode = language.languageCode;
					break;
				}
			}
			return languageCode;
		}
	}
	
	public static void LoadData() {
		Language = DMSave.LoadString(LanguageKey, SystemLanguage);
		SetLanguage(Language);
	}
	public static void SaveData() {
		DMSave.SaveString(LanguageKey, Language);
	}

	public static void SetLanguage(string nextLanguage) {
		// Unsupported codes are ignored, leaving the current language, save and listeners
		// untouched.
		if(!LanguageManager.Instance.IsLanguageSupported(nextLanguage))
			return;
		Language = nextLanguage;
		SaveData();
		LanguageManager.Instance.ChangeLanguage(nextLanguage);

		NotificationCenter.defaultCenter.PostNotification(null, DMLanguageDidChangeNotification, null);
	}

}
