// Stand-in for Unity's serialized ScriptableObject assets: reads <path>.json (the object's public and
// [SerializeField] fields) with Newtonsoft.Json. Nested ScriptableObjects are inline objects; GameObject fields hold
// a prefab's Resources path; art fields (Sprite, Material) hold a name and get a blank placeholder.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class DataAssetLoader
    {
        static readonly JsonSerializer s_serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new JsonUtility.UnityFieldContractResolver(),
            Converters = { new UnityObjectConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        });

        internal static Object Load(string file, Type type, string name)
        {
            var so = Create(JObject.Parse(File.ReadAllText(file)), type);
            so.name = name;
            return so;
        }

        static ScriptableObject Create(JObject jo, Type type)
        {
            var so = (ScriptableObject)StandInWorld.CreateRaw(type);
            so.name = "";
            using (var r = jo.CreateReader()) s_serializer.Populate(r, so);
            return so;
        }

        sealed class UnityObjectConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.StartObject) return Create(JObject.Load(reader), objectType);
                var s = (string)reader.Value;
                if (string.IsNullOrEmpty(s)) return null;
                return objectType == typeof(GameObject) ? Resources.Load(s, objectType) : Resources.Placeholder(objectType, s);
            }

            public override bool CanWrite => false;

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
        }
    }
}
