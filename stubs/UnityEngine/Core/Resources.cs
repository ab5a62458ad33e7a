// Stand-in for Unity's UnityEngine.Resources and TextAsset: files under Resources/ beside the assembly (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// A prefab is not found through the plain Object type here: only GameObject and component
        /// types reach the prefab branch, whereas Unity's untyped Load also returns prefabs.
        /// </summary>
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (!prefabs.TryGetValue(path, out var go))
                {
                    var prefab = Find(path, true);
                    if (prefab == null) return null;
                    prefabs[path] = go = Filler.Template(File.ReadAllText(prefab), Path.GetFileName(path));
                }
                return type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                var found = Find(path, false);
                if (found != null) return new TextAsset(File.ReadAllBytes(found)) { name = Path.GetFileName(path) };
                if (type == typeof(TextAsset)) return null;
            }
            // Art (Sprite, Font, Texture2D, AudioClip, Material...) is a blank placeholder.
            if (typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                // Unlike Unity, which gives null when no asset is at the path, this returns a new
                // blank asset whether or not a file exists.
                var asset = (Object)Activator.CreateInstance(type);
                asset.name = Path.GetFileName(path);
                return asset;
            }
            return null;
        }

        static string[] files;

        // Like Unity, a path matches whatever its case; the extension is left out of the path.
        static string Find(string path, bool prefab)
        {
            if (!Directory.Exists(Root)) return null;
            files ??= Directory.GetFiles(Root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).ToArray();
            return files.FirstOrDefault(f => (Path.GetExtension(f) == ".prefab") == prefab && string.Equals(
                    Path.GetRelativePath(Root, Path.ChangeExtension(f, null)).Replace('\\', '/'), path, StringComparison.OrdinalIgnoreCase));
        }

        internal static void ResetState() { prefabs.Clear(); }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this("") { }

        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }

        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public byte[] bytes => m_Bytes;
        public string text => Decode(m_Bytes);

        public override string ToString() { return text; }

        // UTF-8 unless a byte order mark says otherwise.
        internal static string Decode(byte[] data)
        {
            using (var reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) return reader.ReadToEnd();
        }
    }
}
