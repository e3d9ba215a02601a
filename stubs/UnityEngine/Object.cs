// Stand-in for Unity's UnityEngine.Object (destroyed objects compare equal to null) and ScriptableObject.
namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        readonly int m_id = ++s_nextId;
        string m_name;
        internal bool m_destroyed;

        internal virtual string GetName() => m_name;
        internal virtual void SetName(string value) => m_name = value;
        public string name { get => GetName(); set => SetName(value); }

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

        /// <summary>Destroyed at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) StandInWorld.QueueDestroy(obj);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj)) StandInWorld.DestroyNow(obj);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_keepOnLoad = true;
        }

        // Only GameObjects are instantiated in this game.
        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
        /// <summary>
        /// A component or other non-GameObject original throws InvalidCastException here, where
        /// Unity would clone it.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)(Object)StandInWorld.Instantiate((GameObject)(Object)original, parent);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var o in StandInWorld.FindObjects(typeof(T))) return (T)(Object)o;
            return null;
        }
    }

    public class ScriptableObject : Object
    {
    }
}
