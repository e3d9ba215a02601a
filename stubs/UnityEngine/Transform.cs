// Stand-in for Unity's Transform, RectTransform and RectTransformUtility.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        internal Transform() { }

        // Hierarchy
        public Transform parent => m_parent;
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent) return;
            for (var t = p; t != null; t = t.m_parent)
                if (t == this) { Debug.LogError("Cannot make a transform a child of itself."); return; }
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (m_parent != null) m_parent.m_children.Remove(this);
            else StandInWorld.RemoveRoot(gameObject);
            m_parent = p;
            if (p != null) p.m_children.Add(this);
            else if (!gameObject.m_isAsset) StandInWorld.AddRoot(gameObject);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                m_localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            StandInWorld.OnActiveChanged(gameObject, wasActive);
        }
        public int childCount => m_children.Count;
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_children.Count) throw new UnityException("Transform child out of bounds");
            return m_children[index];
        }
        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform found = null;
                foreach (var c in t.m_children) if (c.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }
        // Sibling order among a parent's children (the game only reorders children, never scene roots).
        public int GetSiblingIndex() => m_parent != null ? m_parent.m_children.IndexOf(this) : 0;
        void SetSiblingIndex(int index)
        {
            if (m_parent == null) return;
            var list = m_parent.m_children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

        // Local values
        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
        public Vector3 localEulerAngles { get => m_localRotation.eulerAngles; set => m_localRotation = Quaternion.Euler(value); }

        // World values: composed simply from the parents' position, rotation and scale.
        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }
        Quaternion rotation
        {
            get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        // Engine-side attach, no messages and no root bookkeeping (prefab building and cloning).
        internal void AttachInternal(Transform p) { m_parent = p; p.m_children.Add(this); }

        internal virtual void CopyLocalFrom(Transform src)
        {
            m_localPosition = src.m_localPosition; m_localRotation = src.m_localRotation; m_localScale = src.m_localScale;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        internal RectTransform() { }

        /// <summary>
        /// Anchors and pivot are not modelled, so this is just the local x and y. Unity measures
        /// anchoredPosition from the anchor reference point, so the two agree only for centred
        /// anchors on a parent with a centred pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(m_localPosition.x, m_localPosition.y);
            set => m_localPosition = new Vector3(value.x, value.y, m_localPosition.z);
        }

        internal override void CopyLocalFrom(Transform src)
        {
            base.CopyLocalFrom(src);
            if (src is RectTransform r) sizeDelta = r.sizeDelta;
        }
    }

    public static class RectTransformUtility
    {
        // Stand-in: local = screenPoint - (Vector2)rect.position (no camera projection).
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Unity returns false when the screen point's ray misses the rectangle's plane. This
            // stub always returns true.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
