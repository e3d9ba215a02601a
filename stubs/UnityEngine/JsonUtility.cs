// Stand-in for Unity's UnityEngine.JsonUtility (handed on to Newtonsoft.Json: public and [SerializeField] fields, as Unity serialises).
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>Serialises the fields Unity serialises: public instance fields and non-public ones marked [SerializeField], never properties.</summary>
        internal sealed class UnityFieldContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                // Base class fields first, as Unity writes them; a hidden field keeps the most derived one.
                List<Type> chain = new List<Type>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    chain.Insert(0, t);
                foreach (Type t in chain)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral)
                            continue;
                        // Auto-property backing fields are always skipped here, even with [field:
                        // SerializeField], which Unity does serialise.
                        if (f.Name.Contains("k__BackingField"))
                            continue;
                        if (!f.IsPublic && f.GetCustomAttribute<SerializeField>(true) == null)
                            continue;
                        members.RemoveAll(m => m.Name == f.Name);
                        members.Add(f);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }

        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldContractResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        /// <summary>
        /// Unlike Unity, nested class fields need no [Serializable] attribute and top-level arrays
        /// or dictionaries are accepted, because Newtonsoft.Json decides both here.
        /// </summary>
        public static string ToJson(object obj)
        {
            return obj == null ? string.Empty : JsonConvert.SerializeObject(obj, Formatting.None, Settings);
        }

        public static T FromJson<T>(string json)
        {
            return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json, Settings);
        }
    }
}
