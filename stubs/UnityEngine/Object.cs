// Stand-in for Unity's UnityEngine.Object (destroyed objects compare equal to null), ScriptableObject and HideFlags.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int s_nextId;
        readonly int m_id = ++s_nextId;
        string m_name;
        internal bool m_destroyed;
        public HideFlags hideFlags;

        internal virtual string GetName() => m_name;
        internal virtual void SetName(string value) => m_name = value;
        public string name { get => GetName(); set => SetName(value); }

        public int GetInstanceID() => m_id;
        public override string ToString() => IsNull(this) ? "null" : $"{name} ({GetType().FullName})";
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && m_destroyed);
        public override int GetHashCode() => m_id;

        internal static bool IsNull(Object o) => (object)o == null || o.m_destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        // Destruction
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            StandInWorld.QueueDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            StandInWorld.DestroyNow(obj);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_keepOnLoad = true;
        }

        // Instantiation
        public static T Instantiate<T>(T original) where T : Object => (T)StandInWorld.Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)StandInWorld.Instantiate(original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var clone = (T)StandInWorld.Instantiate(original, null);
            var t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (t != null && parent != null) t.SetParent(parent, worldPositionStays);
            return clone;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var clone = (T)StandInWorld.Instantiate(original, parent);
            var t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return clone;
        }
        public static Object Instantiate(Object original) => StandInWorld.Instantiate(original, null);
        public static Object Instantiate(Object original, Transform parent) => StandInWorld.Instantiate(original, parent);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Instantiate<Object>(original, parent, instantiateInWorldSpace);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Instantiate<Object>(original, position, rotation, null);

        // Finding
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);
        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (var o in StandInWorld.FindObjects(type, includeInactive)) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var list = new List<T>();
            foreach (var o in StandInWorld.FindObjects(typeof(T), includeInactive)) list.Add((T)o);
            return list.ToArray();
        }
        public static Object[] FindObjectsOfType(Type type) => new List<Object>(StandInWorld.FindObjects(type, false)).ToArray();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(string className)
        {
            var t = StandInWorld.FindTypeByName(className, typeof(ScriptableObject));
            return t == null ? null : CreateInstance(t);
        }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)StandInWorld.CreateRaw(type);
            so.name = "";
            StandInWorld.SendMessageTo(so, "Awake", null);
            StandInWorld.SendMessageTo(so, "OnEnable", null);
            return so;
        }
        // Data assets are created without messages (the loader fills them in).
        internal static ScriptableObject CreateSilently(Type type) { var so = (ScriptableObject)StandInWorld.CreateRaw(type); so.name = ""; return so; }
    }
}
