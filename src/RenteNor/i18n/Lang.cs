/*
 * Lazily created singleton for the language named in AppConfig: on first access it loads
 * Resources/Lang/<lang> JSON into a key-value dictionary, loads the font that file names, and
 * reads the language-name list, falling back to the English list. translate then looks keys up and
 * echoes unknown keys back.
 */
using System.Collections.Generic;
using UnityEngine;
using RenteNor.BuildTools.Config;

namespace RenteNor.i18n
{
    public class Lang
    {
        private static Lang _instance = null;
        private Dictionary<string, string> localizedText;
        public Font Font;
        private LangNames _langNames;
        private string _language;

        public static Lang Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Lang();
                    _instance.init();
                }
                return _instance;
            }
        }

        public LangNames LangNames
        {
            get { return _langNames; }
        }

        public string Language
        {
            get
            {
                return _language;
            }
        }

        public void init()
        {
            string lang = AppConfig.Instance.lang;
            this._language = lang;
            this.localizedText = new Dictionary<string, string>();
            LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(((TextAsset)Resources.Load("Lang/" + lang, typeof(TextAsset))).text);

            for (int i = 0; i < loadedData.items.Length; i++)
            {
                // Dictionary.Add throws ArgumentException on a repeated key, so each key may
                // appear only once per language file.
                this.localizedText.Add(loadedData.items[i].key, loadedData.items[i].value);
            }
            Font = Resources.Load<Font>(loadedData.fontPath);

            TextAsset langName = Resources.Load<TextAsset>("Lang/name/" + lang);
            if (langName == null)
            {
                langName = Resources.Load<TextAsset>("Lang/name/en");
            }

            this._langNames = JsonUtility.FromJson<LangNames>(langName.text);
        }

        public string translate(string key)
        {
            if (this.localizedText.ContainsKey(key))
            {
                return this.localizedText[key];
            }
            else
            {
                // A missing key comes back unchanged, so untranslated text shows its source
                // string.
                return key;
            }
        }
    }
}
