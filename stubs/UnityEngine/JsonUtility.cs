// Stand-in for UnityEngine.JsonUtility: Unity's rules (public and [SerializeField] fields, no properties), written by Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityFields(), ObjectCreationHandling = ObjectCreationHandling.Replace };

        public static string ToJson(object obj) => ToJson(obj, false);
        /// <summary>
        /// Indented output here uses Newtonsoft's two-space indent, where Unity's pretty print
        /// indents by four spaces.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        /// <summary>
        /// The type is not checked in this stub; Unity's FromJson throws an ArgumentException for
        /// types derived from UnityEngine.Object, such as MonoBehaviour.
        /// </summary>
        public static object FromJson(string json, Type type) =>
            string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, settings);

        // Unity writes no nulls: a null string becomes "", a null list or array empty, a null object a default one.
        sealed class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t)
            {
                var list = new List<MemberInfo>();
                for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
                    list.InsertRange(0, Array.FindAll(k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                        f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Supported(f.FieldType)));
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                JsonProperty p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                IValueProvider inner = p.ValueProvider;
                p.ValueProvider = new NoNulls(inner, p.PropertyType);
                return p;
            }

            static bool Supported(Type t)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
                if (typeof(IDictionary).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
                if (t.IsArray) return t.GetArrayRank() == 1 && Supported(t.GetElementType());
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Supported(t.GetGenericArguments()[0]);
                return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericTypeDefinition;
            }
        }

        sealed class NoNulls : IValueProvider
        {
            readonly IValueProvider inner; readonly Type type;
            public NoNulls(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
            public void SetValue(object target, object value) => inner.SetValue(target, value);
            public object GetValue(object target)
            {
                object v = inner.GetValue(target);
                if (v != null || typeof(Object).IsAssignableFrom(type)) return v;
                if (type == typeof(string)) return "";
                if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
                return type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
            }
        }
    }
}
