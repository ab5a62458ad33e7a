/*
 * Supplies Unity's persistent data path as a DataPath through one shared instance. It reads
 * Application.persistentDataPath on first use and caches the value in a static field.
 */
using UnityEngine;

namespace RenteNor
{
    public class UnityPersistentDataPath : DataPath
    {
        public static readonly UnityPersistentDataPath Instance = new UnityPersistentDataPath();

        private UnityPersistentDataPath()
        { }

        private static string path;
        public string Path
        {
            get
            {
                if (path == null)
                    path = Application.persistentDataPath;
                return path;
            }
        }
    }
}
