// Stand-in for Unity's serialized ScriptableObject assets: reads <path>.json (the object's public and
// [SerializeField] fields) with Newtonsoft.Json. Nested ScriptableObjects are inline objects (or a Resources path
// string); GameObject/Component fields hold a prefab's Resources path; art fields (Sprite, Material, AudioClip,
// Texture ...) hold a name and get a blank placeholder. An optional "$type" key names the asset's class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal static class DataAssetLoader
    {
        static JsonSerializer s_serializer;
        static JsonSerializer Serializer => s_serializer ??= JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new JsonUtility.UnityFieldContractResolver(),
            Converters = { new UnityObjectConverter() },
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        });

        internal static Object Load(string file, Type type, string path)
        {
            var jo = JObject.Parse(File.ReadAllText(file));
            var so = Create(jo, type, path);
            if (so == null) return null;
            int slash = path.LastIndexOf('/');
            so.name = slash < 0 ? path : path.Substring(slash + 1);
            return so;
        }

        static ScriptableObject Create(JObject jo, Type type, string where)
        {
            var actual = type;
            if (jo.TryGetValue("$type", out var tt))
            {
                var named = StandInWorld.FindTypeByName((string)tt, typeof(ScriptableObject));
                if (named != null && type.IsAssignableFrom(named)) actual = named;
                jo.Remove("$type");
            }
            if (actual.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(actual) || actual == typeof(ScriptableObject))
            {
                Debug.LogError($"Resources: cannot tell which ScriptableObject class '{where}' is (add \"$type\")");
                return null;
            }
            var so = ScriptableObject.CreateSilently(actual);
            using (var r = jo.CreateReader()) Serializer.Populate(r, so);
            return so;
        }

        sealed class UnityObjectConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                if (reader.TokenType == JsonToken.StartObject)
                {
                    if (!typeof(ScriptableObject).IsAssignableFrom(objectType))
                        throw new JsonSerializationException($"a {objectType.Name} field must hold a name or path string");
                    var jo = JObject.Load(reader);
                    var so = Create(jo, objectType, objectType.Name);
                    return so;
                }
                if (reader.TokenType != JsonToken.String)
                    throw new JsonSerializationException($"a {objectType.Name} field must hold a string, not {reader.TokenType}");
                var s = (string)reader.Value;
                if (string.IsNullOrEmpty(s)) return null;
                if (objectType == typeof(GameObject) || typeof(Component).IsAssignableFrom(objectType) || typeof(ScriptableObject).IsAssignableFrom(objectType))
                    return Resources.Load(s, objectType);
                return Resources.Placeholder(objectType, s);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                if (Object.IsNull(value as Object)) writer.WriteNull();
                else writer.WriteValue(((Object)value).name);
            }
        }
    }
}
