// Stand-in for Unity's GameObject and SendMessageOptions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_isAsset;
        internal bool m_keepOnLoad;
        internal bool m_destroying;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { StandInWorld.AddRoot(this); }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }
        // Engine-side constructor: no scene registration (prefab assets, clones, which are placed by the caller).
        internal GameObject(string name, bool asset, bool rect)
        {
            this.name = name;
            m_isAsset = asset;
            m_transform = rect ? new RectTransform() : new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || !m_activeSelf) return false;
                var p = m_transform.m_parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }
        public bool isStatic { get; set; }
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (m_destroyed || m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            StandInWorld.OnActiveChanged(this, was);
        }

        // Components
        public T GetComponent<T>()
        {
            foreach (var c in m_components) if (!c.m_destroyed && c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in m_components) if (!c.m_destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_components) if (!c.m_destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (var c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var go in StandInWorld.Walk(this, includeInactive))
            {
                var c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            foreach (var go in StandInWorld.Walk(this, includeInactive))
            {
                var c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (var go in StandInWorld.Walk(this, includeInactive)) list.AddRange(go.GetComponents<T>());
            return list.ToArray();
        }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            foreach (var go in StandInWorld.Walk(this, includeInactive)) list.AddRange(go.GetComponents(type));
            return list.ToArray();
        }
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = m_transform; t != null; t = t.m_parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = m_transform; t != null; t = t.m_parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => StandInWorld.AddComponent(this, type, true);

        // Finding
        public static GameObject Find(string name) => StandInWorld.FindActive(name);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var root in StandInWorld.RootsSnapshot())
                foreach (var go in StandInWorld.Walk(root, false)) if (go.tag == tag) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var root in StandInWorld.RootsSnapshot())
                foreach (var go in StandInWorld.Walk(root, false)) if (go.tag == tag) list.Add(go);
            return list.ToArray();
        }

        // Messages
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            if (activeInHierarchy)
                foreach (var c in m_components.ToArray())
                    if (!c.m_destroyed) found |= StandInWorld.SendMessageTo(c, methodName, value, true);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            foreach (var go in StandInWorld.Walk(this, false))
                foreach (var c in go.m_components.ToArray())
                    if (!c.m_destroyed) found |= StandInWorld.SendMessageTo(c, methodName, parameter, true);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"BroadcastMessage {methodName} has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            for (var t = m_transform; t != null; t = t.m_parent)
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.m_components.ToArray())
                        if (!c.m_destroyed) found |= StandInWorld.SendMessageTo(c, methodName, value, true);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessageUpwards {methodName} has no receiver!");
        }
    }
}
