// Stand-in for FullSerializer (FullSerializer): JSON parsing and deserialization, the work handed to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace FullSerializer
{
    public sealed class fsData
    {
        internal readonly JToken token;

        internal fsData(JToken token)
        {
            this.token = token;
        }

        public override string ToString()
        {
            return token.ToString(Formatting.None);
        }
    }

    public struct fsResult
    {
        readonly string error;

        public static readonly fsResult Success = new fsResult();

        public static fsResult Fail(string message)
        {
            return new fsResult(message);
        }

        fsResult(string error)
        {
            this.error = error;
        }

        /// <summary>
        /// A default fsResult has a null error, so in this stub it counts as success. In
        /// FullSerializer a default fsResult is failed, because only Success is built with its
        /// success flag set.
        /// </summary>
        public bool Failed { get { return error != null; } }
    }

    public static class fsJsonParser
    {
        public static fsResult Parse(string input, out fsData data)
        {
            try
            {
                data = new fsData(JToken.Parse(input));
                return fsResult.Success;
            }
            catch (JsonException e)
            {
                data = null;
                return fsResult.Fail(e.Message);
            }
        }
    }

    // Members as FullSerializer's defaults: public fields and properties, plus private [SerializeField] fields.
    public class fsSerializer
    {
        readonly JsonSerializer json = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new Resolver() });

        public fsResult TryDeserialize<T>(fsData data, ref T instance)
        {
            try
            {
                if (instance != null && data.token.Type == JTokenType.Object && !typeof(T).IsValueType)
                {
                    using (JsonReader reader = data.token.CreateReader()) json.Populate(reader, instance);
                }
                else
                {
                    instance = data.token.ToObject<T>(json);
                }
                return fsResult.Success;
            }
            catch (Exception e) when (e is JsonException || e is ArgumentException || e is InvalidCastException)
            {
                return fsResult.Fail(e.Message);
            }
        }

        class Resolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = base.GetSerializableMembers(objectType);
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsDefined(typeof(SerializeField), true) && !members.Contains(f)) members.Add(f);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                if (member is FieldInfo field)
                {
                    property.Readable = true;
                    property.Writable = !field.IsInitOnly;
                }
                return property;
            }
        }
    }
}
