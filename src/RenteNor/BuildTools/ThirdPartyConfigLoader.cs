using System.Collections;

namespace RenteNor.BuildTools
{
    /// <summary>
    /// Takes the config group json and gives back the json to use: it keeps it as given and
    /// finishes at once.
    /// </summary>
    public class ThirdPartyConfigLoader
    {
        private string config;

        public IEnumerator loadConfig(string json, float timeout)
        {
            config = json;
            yield break;
        }

        public string getConfig()
        {
            return config;
        }
    }
}
