// The game's own third-party config loader (missing from the sources).
using System.Collections;

namespace RenteNor.BuildTools
{
    /// <summary>
    /// Takes the config group json and gives back the json to use. This one keeps it as given and
    /// finishes at once; a loader for a config service overrides loadConfig.
    /// </summary>
    public class ThirdPartyConfigLoader
    {
        protected string config;

        public virtual IEnumerator loadConfig(string json, float timeout)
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
