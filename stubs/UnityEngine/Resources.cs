// Stand-in for Unity's Resources: prefabs from <ResourcesFolder>/<path>.prefab (text format, see PrefabLoader), data
// assets from <path>.json (see DataAssetLoader); art types (Sprite, Material, AudioClip) are blank placeholders named
// after the last path segment. Loaded assets are cached per path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>A GameObject (or any Object) is the prefab at that path, null when there is none.</summary>
        internal static Object Load(string path, Type type)
        {
            string file = Path.Combine(StandIn.ResourcesFolder, path);
            if (type.IsAssignableFrom(typeof(GameObject)))
                return Cached("prefab|" + path, () => File.Exists(file + ".prefab") ? PrefabLoader.Load(file + ".prefab", path) : null);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return Cached("data|" + type.FullName + "|" + path, () => File.Exists(file + ".json") ? DataAssetLoader.Load(file + ".json", type, LastSegment(path)) : null);
            return Placeholder(type, path);
        }

        /// <summary>A blank art object of that type named after the path's last segment (never null).</summary>
        internal static Object Placeholder(Type type, string path)
        {
            return Cached("art|" + type.FullName + "|" + path, () =>
            {
                var o = (Object)StandInWorld.CreateRaw(type);
                o.name = LastSegment(path);
                return o;
            });
        }

        static string LastSegment(string path) { int i = path.LastIndexOf('/'); return i < 0 ? path : path.Substring(i + 1); }

        static Object Cached(string key, Func<Object> load)
        {
            if (s_cache.TryGetValue(key, out var o) && !Object.IsNull(o)) return o;
            o = load();
            if (o != null) s_cache[key] = o;
            return o;
        }

        internal static void ClearCache() => s_cache.Clear();
    }
}
