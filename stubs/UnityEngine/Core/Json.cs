// Stand-in for Unity's UnityEngine.JsonUtility (Unity's field rules on Newtonsoft.Json) and PlayerPrefs (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        // Public and [SerializeField] fields only (no properties, dictionaries or object references); null strings
        // and lists are written as "" and [], as Unity does.
        sealed class Resolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Filler.Fields(objectType).Where(f => !typeof(Object).IsAssignableFrom(Element(f.FieldType))).Cast<MemberInfo>().ToList();
            }

            static Type Element(Type t)
            {
                if (t.IsArray) return t.GetElementType();
                return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : t;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                p.ValueProvider = new NullAsEmpty(p.ValueProvider, ((FieldInfo)member).FieldType);
                return p;
            }
        }

        sealed class NullAsEmpty : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Type type;

            public NullAsEmpty(IValueProvider inner, Type type)
            {
                this.inner = inner;
                this.type = type;
            }

            public void SetValue(object target, object value) { inner.SetValue(target, value); }

            public object GetValue(object target)
            {
                var v = inner.GetValue(target);
                if (v != null) return v;
                if (type == typeof(string)) return "";
                if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
                return typeof(IList).IsAssignableFrom(type) ? Activator.CreateInstance(type) : null;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new Resolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }

        /// <summary>
        /// The target type is not checked here, while Unity's FromJson throws for types derived
        /// from UnityEngine.Object, such as MonoBehaviour or ScriptableObject.
        /// </summary>
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }

        public static object FromJson(string json, Type type) { return JsonConvert.DeserializeObject(json, type, settings); }

        public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, settings); }
    }

    // Kept in memory and in persistentDataPath/PlayerPrefs.json.
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store S
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
                return store;
            }
        }

        internal static void Unload() { store = null; }

        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(S)); }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue) { return S.strings.TryGetValue(key, out var v) ? v : defaultValue; }

        public static void SetString(string key, string value)
        {
            S.ints.Remove(key);
            S.strings[key] = value ?? "";
            // Each set writes the whole store to PlayerPrefs.json at once, while Unity keeps
            // changes in memory and writes them only on Save or when the application quits.
            Save();
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue) { return S.ints.TryGetValue(key, out var v) ? v : defaultValue; }

        public static void SetInt(string key, int value)
        {
            S.strings.Remove(key);
            S.ints[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            store = new Store();
            // This also rewrites the file on disk at once, where Unity waits for Save or quit.
            Save();
        }
    }
}
