// Stand-in for the missing part of FullSerializer: serialization handed on to Newtonsoft.Json. Objects keep their
// public fields and [SerializeField] ones (not properties), enums are written by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace FullSerializer
{
    public struct fsAotVersionInfo { }

    public sealed class fsData
    {
        internal readonly JToken token;
        internal fsData(JToken token) { this.token = token; }
        public override string ToString() => token.ToString(Formatting.None);
    }

    public struct fsResult
    {
        readonly string error;
        internal fsResult(string error) { this.error = error; }


        /// <summary>
        /// This stub has no warnings, so only an error throws. FullSerializer's method also throws
        /// when a successful result carries warnings.
        /// </summary>
        public fsResult AssertSuccessWithoutWarnings()
        {
            if (error != null)
                throw new Exception(error);
            return this;
        }
    }

    public class fsSerializer
    {
        class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var members = new List<MemberInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    members.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializer json = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            Converters = { new StringEnumConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
        });

        /// <summary>
        /// The storageType argument is ignored, so no type metadata is written. FullSerializer
        /// records the runtime type when it differs from storageType.
        /// </summary>
        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            try
            {
                data = new fsData(instance == null ? JValue.CreateNull() : JToken.FromObject(instance, json));
                return new fsResult();
            }
            catch (JsonException e)
            {
                data = null;
                return new fsResult(e.Message);
            }
        }

        // An existing object is filled in place (its fields not in the data keep their values).
        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            try
            {
                if (result != null && data.token is JObject o && !storageType.IsValueType)
                {
                    using (JsonReader reader = o.CreateReader())
                        json.Populate(reader, result);
                }
                else
                    result = data.token.ToObject(storageType, json);
                return new fsResult();
            }
            catch (Exception e) when (e is JsonException || e is ArgumentException)
            {
                return new fsResult(e.Message);
            }
        }
    }

    public static class fsJsonPrinter
    {
        public static string CompressedJson(fsData data) => data.token.ToString(Formatting.None);
    }

    public static class fsJsonParser
    {
        // Throws on malformed input, as the one-argument form of the library does.
        public static fsData Parse(string input)
        {
            using (var reader = new JsonTextReader(new System.IO.StringReader(input)) { DateParseHandling = DateParseHandling.None })
                return new fsData(JToken.ReadFrom(reader));
        }
    }
}
