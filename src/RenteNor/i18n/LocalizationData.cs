/*
 * JSON shape of a language file: a font resource path and the key-value pairs Lang loads.
 */
namespace RenteNor.i18n
{
    [System.Serializable]
    public class LocalizationData
    {
        public string fontPath = "";
        public LocalizationItem[] items;
    }

    [System.Serializable]
    public class LocalizationItem
    {
        public string key;
        public string value;
    }
}
