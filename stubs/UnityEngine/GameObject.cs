// Stand-in for Unity's GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_isAsset;
        internal bool m_keepOnLoad;
        internal bool m_destroying;

        public GameObject(string name) : this(name, false, false) { StandInWorld.AddRoot(this); }
        public GameObject(string name, params Type[] components) : this(name, false, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            StandInWorld.AddRoot(this);
            foreach (var t in components) if (t != typeof(RectTransform)) StandInWorld.AddComponent(this, t);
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

        public void SetActive(bool value)
        {
            if (m_destroyed || m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            StandInWorld.OnActiveChanged(this, was);
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_components) if (!c.m_destroyed && c is T t) return t;
            return default;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_components) if (!c.m_destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>()
        {
            foreach (var go in StandInWorld.Walk(this, false))
            {
                var c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (var go in StandInWorld.Walk(this, includeInactive)) list.AddRange(go.GetComponents<T>());
            return list.ToArray();
        }

        public T AddComponent<T>() where T : Component => (T)StandInWorld.AddComponent(this, typeof(T));

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name) => StandInWorld.FindActive(name);

        /// <summary>Calls the method of that name, with the value when it takes one, on every component; logs when none has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool found = false;
            if (activeInHierarchy)
                foreach (var c in m_components.ToArray())
                    if (!c.m_destroyed) found |= StandInWorld.SendMessageTo(c, methodName, new[] { value });
            if (!found) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
    }
}
