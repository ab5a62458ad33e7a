/*
 * JSON shape for a language's list of display names, read by Lang.
 */
namespace RenteNor.i18n
{
    public class LangNames
    {
        public string[] names;
    }
}
