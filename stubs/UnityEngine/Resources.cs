// Stand-in for Unity's Resources (and ResourceRequest): prefabs from <ResourcesFolder>/<path>.prefab (text format,
// see PrefabLoader), data assets from <path>.json (see DataAssetLoader), text from .txt; art types (Sprite, Texture,
// Material, AudioClip ...) are blank placeholders named after the last path segment. Loaded assets are cached per path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;
        public Object asset => m_asset;
        internal ResourceRequest(Object asset) { m_asset = asset; SetDone(); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            var type = systemTypeInstance ?? typeof(Object);
            path = path.Replace('\\', '/').Trim('/');
            string basePath = Path.Combine(StandIn.ResourcesFolder, path);
            string prefabFile = basePath + ".prefab", jsonFile = basePath + ".json";

            bool wantsPrefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (wantsPrefab || (type == typeof(Object) && File.Exists(prefabFile)))
            {
                var go = Cached("prefab|" + path, () => File.Exists(prefabFile) ? PrefabLoader.Load(prefabFile, path) : null) as GameObject;
                if (go == null) return null;
                return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || ((type == typeof(Object)) && File.Exists(jsonFile)))
            {
                var so = Cached("data|" + type.FullName + "|" + path, () => File.Exists(jsonFile) ? DataAssetLoader.Load(jsonFile, type, path) : null);
                return so != null && type.IsInstanceOfType(so) ? so : null;
            }
            if (typeof(TextAsset).IsAssignableFrom(type))
            {
                return Cached("text|" + path, () =>
                {
                    foreach (var ext in new[] { ".txt", ".json", ".bytes", ".csv", ".xml" })
                        if (File.Exists(basePath + ext)) return new TextAsset(File.ReadAllText(basePath + ext)) { name = LastSegment(path) };
                    return null;
                });
            }
            if (type == typeof(Object)) return null;
            return Placeholder(type, path);
        }

        /// <summary>A blank art object of that type named after the path's last segment (never null).</summary>
        internal static Object Placeholder(Type type, string path)
        {
            if (type == typeof(Texture) || type.IsAbstract) type = typeof(Texture2D);
            path = (path ?? "").Replace('\\', '/').Trim('/');
            return Cached("art|" + type.FullName + "|" + path, () =>
            {
                var o = (Object)StandInWorld.CreateRaw(type);
                o.name = LastSegment(path);
                if (o is Sprite s) s.texture = (Texture2D)Placeholder(typeof(Texture2D), path);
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

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            string dir = Path.Combine(StandIn.ResourcesFolder, (path ?? "").Replace('\\', '/').Trim('/'));
            if (!Directory.Exists(dir)) return list.ToArray();
            var seen = new HashSet<string>();
            foreach (var f in Directory.GetFiles(dir))
            {
                string rel = Path.GetRelativePath(StandIn.ResourcesFolder, f).Replace('\\', '/');
                rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                if (!seen.Add(rel)) continue;
                if (Load(rel, typeof(T)) is T t) list.Add(t);
            }
            return list.ToArray();
        }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest(Load<T>(path));
        public static ResourceRequest LoadAsync(string path) => new ResourceRequest(Load(path));
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest(Load(path, type));
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() => new ResourceRequest(null);

        internal static void ClearCache() => s_cache.Clear();
    }
}
