/*
 * On Awake, replaces a UI Text's authored string with its translation, applies a shared
 * replacement font for languages other than cn, and applies the first per-language layout override
 * that matches. LangTextConfig entries, set in the inspector, give best-fit, font size and height
 * for one language name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenteNor.i18n
{
    /// <summary>
    /// this will auto set language
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class LangText : MonoBehaviour
    {
        private Text text;
        /// <summary>
        /// Static, so the font is loaded once and shared by every LangText component.
        /// </summary>
        private static Font defaultFont;

        public LangTextConfig[] langConfigs;

        private void Awake()
        {
            if (defaultFont == null && !"cn".Equals(Lang.Instance.Language))
            {
                defaultFont = Resources.Load<Font>("new");
            }
            this.text = this.GetComponent<Text>();
            // The string typed in the editor serves as the translation key; unknown keys stay as
            // typed.
            this.text.text = Lang.Instance.translate(this.text.text);
            if (defaultFont != null)
            {
                this.text.font = defaultFont;
            }

            if (langConfigs != null)
            {
                for (int i = 0; i < langConfigs.Length; i++)
                {
                    var config = langConfigs[i];
                    if (config.langName.Equals(Lang.Instance.Language))
                    {
                        this.text.resizeTextForBestFit = config.bestFit;
                        // Zero means keep the Text's current size; height follows the same rule.
                        if (config.fontSize != 0)
                        {
                            this.text.fontSize = config.fontSize;
                        }
                        if (config.height != 0)
                        {
                            var rectTransform = this.transform.GetComponent<RectTransform>();
                            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, config.height);
                        }
                        // Only the first entry for the current language is applied.
                        break;
                    }
                }
            }
        }
    }

    [System.Serializable]
    public class LangTextConfig
    {
        public string langName;
        public bool bestFit;
        public int fontSize;
        public int height;
    }
}
