// Stand-in for Easy Save 3's ES3 static class: keys and typed values in one JSON file, persistentDataPath/SaveFile.es3.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The file holds one JSON object: each key maps to {"__type": type name, "value": value}, as Easy Save writes it.
/// The keys are cached in memory per folder; the cache is dropped on StandIn.OnReset and whenever
/// Application.persistentDataPath changes. Every Save rewrites the file.
/// </summary>
public static class ES3
{
    private const string FileName = "SaveFile.es3";
    private static Dictionary<string, JToken> cache;
    private static string cacheFolder;

    private static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
    {
        DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
        DateParseHandling = DateParseHandling.None,
    });

    static ES3()
    {
        StandIn.OnReset += () => { cache = null; cacheFolder = null; };
    }

    public static void Save<T>(string key, T value)
    {
        JObject entry = new JObject();
        entry["__type"] = typeof(T).FullName;
        entry["value"] = value == null ? JValue.CreateNull() : JToken.FromObject(value, serializer);
        Keys()[key] = entry;
        Write();
    }

    /// <summary>Throws KeyNotFoundException when the key is not in the file, as Easy Save does.</summary>
    public static T Load<T>(string key)
    {
        JToken entry;
        if (!Keys().TryGetValue(key, out entry))
            throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + FileName + "\".");
        return entry["value"].ToObject<T>(serializer);
    }

    public static bool KeyExists(string key)
    {
        return Keys().ContainsKey(key);
    }

    private static Dictionary<string, JToken> Keys()
    {
        string folder = Application.persistentDataPath;
        if (cache != null && cacheFolder == folder) return cache;
        cache = new Dictionary<string, JToken>();
        cacheFolder = folder;
        string path = Path.Combine(folder, FileName);
        if (File.Exists(path))
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(File.ReadAllText(path))))
            {
                reader.DateParseHandling = DateParseHandling.None;
                JToken root = JToken.ReadFrom(reader);
                if (root is JObject obj)
                {
                    foreach (JProperty p in obj.Properties()) cache[p.Name] = p.Value;
                }
            }
        }
        return cache;
    }

    private static void Write()
    {
        JObject root = new JObject();
        foreach (KeyValuePair<string, JToken> kv in cache) root[kv.Key] = kv.Value;
        Directory.CreateDirectory(cacheFolder);
        File.WriteAllText(Path.Combine(cacheFolder, FileName), root.ToString(Formatting.Indented));
    }
}
