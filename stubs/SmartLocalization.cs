// Stand-in for the SmartLocalization library: reads plain language files from Resources/Localization,
// one "key=value" file per language code, listed with their English names in Languages.txt.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;
        public string englishName;
    }

    public class LanguageManager
    {
        static LanguageManager instance;
        readonly List<SmartCultureInfo> languages = new List<SmartCultureInfo>();
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance { get { return instance ?? (instance = new LanguageManager()); } }

        LanguageManager()
        {
            foreach (string line in lines("Localization/Languages"))
            {
                string[] parts = line.Split(',');
                languages.Add(new SmartCultureInfo { languageCode = parts[0], englishName = parts[1] });
            }
            if (languages.Count > 0) ChangeLanguage(languages[0].languageCode);
        }

        static string[] lines(string path)
        {
            TextAsset asset = Resources.Load<TextAsset>(path);
            return asset == null ? new string[0] : asset.text.Split(new[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        public List<SmartCultureInfo> GetSupportedLanguages() { return languages; }

        public bool IsLanguageSupported(string languageCode) { return languages.Exists(l => l.languageCode == languageCode); }

        public string GetSystemLanguageEnglishName() { return CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0]; }

        public void ChangeLanguage(string languageCode)
        {
            texts.Clear();
            foreach (string line in lines("Localization/" + languageCode))
            {
                int separator = line.IndexOf('=');
                if (separator > 0) texts[line.Substring(0, separator)] = line.Substring(separator + 1);
            }
        }

        public string GetTextValue(string key)
        {
            return texts.TryGetValue(key, out string value) ? value : null;
        }

        /// <summary>
        /// A texture key's value is the path of the texture under Resources.
        /// </summary>
        public Texture GetTexture(string key) { return Resources.Load<Texture2D>(GetTextValue(key)); }
    }
}
