using FullSerializer;
using UnityEngine;

namespace DalnoRa.Core
{
    public static class FileUtils
    {
        /// <summary>
        /// Whether a text asset exists at the Resources path (for example "Levels/3").
        /// </summary>
        public static bool FileExists(string path)
        {
            return Resources.Load<TextAsset>(path) != null;
        }

        /// <summary>
        /// Reads the Resources text asset and deserialises its JSON into a T. Returns null when the
        /// asset is missing or the JSON does not parse.
        /// </summary>
        public static T LoadJsonFile<T>(fsSerializer serializer, string resourceName) where T : class
        {
            TextAsset asset = Resources.Load<TextAsset>(resourceName);
            if (asset == null)
            {
                Debug.LogError("Json file not found: " + resourceName);
                return null;
            }

            fsData data;
            fsResult result = fsJsonParser.Parse(asset.text, out data);
            if (result.Failed)
            {
                Debug.LogError("Json file " + resourceName + " does not parse");
                return null;
            }

            T value = null;
            result = serializer.TryDeserialize(data, ref value);
            if (result.Failed)
            {
                Debug.LogError("Json file " + resourceName + " does not fit " + typeof(T).Name);
                return null;
            }
            return value;
        }
    }
}
